/*
 * Builds one relation entry from a JSON object, using a default for each missing key.
 */
using LitJson;

public class RelationData
{
    public enum inviteStatus
    {
        getApply,
        pass,
        recommend,
        recommendApply,
    }

    public int uid;
    public string nick;
    public string headUrl;
    public SexClassify.Sex sex;
    public bool isVIP;
    public int star;
    public inviteStatus status;
    public int FriCount;
    public string RecommendText;

    public RelationData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        nick = JsonUtils.GetString(json, "name", string.Empty);
        int curPic = JsonUtils.GetInt(json, "cur_pic", 0);
        // A positive cur_pic gives a built-in path, so cur_pic 7 gives "head/7"; otherwise the
        // fbpic string is used.
        headUrl = curPic > 0 ? string.Format("head/{0}", curPic) : JsonUtils.GetString(json, "fbpic", string.Empty);
        // Only "m" maps to male; any other value, including a missing one, maps to female.
        sex = JsonUtils.GetString(json, "sex", string.Empty) == "m" ? SexClassify.Sex.male : SexClassify.Sex.female;
        isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;
        star = JsonUtils.GetInt(json, "star", 0);
        // status is cast straight to the enum: 0 getApply, 1 pass, 2 recommend, 3 recommendApply.
        status = (inviteStatus)JsonUtils.GetInt(json, "status", 0);
        FriCount = JsonUtils.GetInt(json, "friCount", 0);
        RecommendText = JsonUtils.GetString(json, "desc", string.Empty);
    }
}
