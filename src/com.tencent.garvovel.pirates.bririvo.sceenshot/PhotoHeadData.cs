/// <summary>
/// 头像数据
/// </summary>
public class PhotoHeadData
{
    public int head;
    public string headUrl;
    public int stealNum;
    /// <summary>
    /// PhotoWanted reads head, headUrl and name for WantedOrder shares.
    /// </summary>
    public string name;
    public string platformId;
}
