/*
 * Reads one friend's id, nickname and avatar link from JSON and tracks whether that friend has
 * been invited; missing fields become empty strings.
 */
using LitJson;

public class CronyFriendData
{
    public string Openid { get; private set; }
    public string Name { get; private set; }
    public string HeadUrl { get; private set; }
    public bool IsInvited { get; private set; }

    public void ParseData(JsonData json)
    {
        // On WeiXin only "sopenid" is read; elsewhere "openid" is tried first, falling back to
        // "sopenid" when it is missing or empty.
        if(Global.isWeiXin)
        {
            Openid = JsonUtils.GetString(json, "sopenid", string.Empty);
        }   
        else
        {
            Openid = JsonUtils.GetString(json, "openid", string.Empty);
            if (string.IsNullOrEmpty(Openid))
            {
                Openid = JsonUtils.GetString(json, "sopenid", string.Empty);
            }
        }
        Name = JsonUtils.GetString(json, "nick_name", string.Empty);
        HeadUrl = JsonUtils.GetString(json, "head_img_url", string.Empty);
    }

    public void SetInvieted()
    {
        // Parsing never sets this, so it changes only through this call.
        IsInvited = true;
    }
}
