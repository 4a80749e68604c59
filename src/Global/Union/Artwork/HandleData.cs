/*
 * Holds one union action's subject and member types. It is filled either from a local member
 * record or from a server JSON message whose type string picks the action.
 */
using LitJson;

public class HandleData
{
    public UnionHandleType HandleType;
    public int UId;
    public string Name;
    public UnionMemberType MemberType;
    public UnionMemberType NewMemberType;
    public int FamilyId;

    public void PareMemberData(UnionMemberData memberData)
    {
        UId = memberData.Uid;
        Name = memberData.Name;
        MemberType = memberData.GetMemberType();
        // Set equal to MemberType, so a record built from local data describes no change.
        NewMemberType = MemberType;
    }

    public void PareJsonData(JsonData json)
    {
        UId = JsonUtils.GetInt(json, "uid", 0);
        Name = JsonUtils.GetString(json, "name", string.Empty);
        // oldPosition and position are cast straight to the member type enum; a missing key gives
        // 0.
        MemberType = (UnionMemberType)JsonUtils.GetInt(json, "oldPosition", 0);
        NewMemberType = (UnionMemberType)JsonUtils.GetInt(json, "position", 0);
        FamilyId = JsonUtils.GetInt(json, "familyId", 0);
        // An unknown type string leaves HandleType unchanged.
        switch (JsonUtils.GetString(json, "type", string.Empty))
        {
            case "AgreeJoin":
                HandleType = UnionHandleType.Join;
                break;
            case "Kicking":
                HandleType = UnionHandleType.Fire;
                break;
            case "quit":
                HandleType = UnionHandleType.Exit;
                break;
            case "Appoint":
                // Appoint splits three ways: a change to Chief is Transfer, a smaller number than
                // before is Post, and an equal or larger one is Demation. For example, oldPosition
                // 2 to position 3 is Demation.
                if (NewMemberType == UnionMemberType.Chief)
                {
                    HandleType = UnionHandleType.Transfer;
                }
                else
                {
                    HandleType = NewMemberType < MemberType ? UnionHandleType.Post : UnionHandleType.Demation;
                }
                break;
        }
    }
}
