/// <summary>
/// Returns true when the current user's uid matches the team captain's; a null team gives false.
/// </summary>
public class UnionCompetitionUtil {

    public static bool IsMeCaptain(UnionCompetitionModelTeam teamModel) {
        return teamModel != null && (long)teamModel.CaptainModel.GetCaptainUid() == Global.userData.uid;
    }
}
