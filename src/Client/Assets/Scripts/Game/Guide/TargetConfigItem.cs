/*
 * Holds one guide target entry: which target it is, the mask shape, scale and offset values, and
 * the window name. It is read from and written to JSON under matching keys. Flags are stored as
 * 0/1 integers, and ParseData treats only 1 as true.
 */
using LitJson;
using System.Text;
/// <summary>
/// 定义引导目标配置文件参数
/// </summary>
public class TargetConfigItem
{
    public GuideTargetID TargetID;
    /// <summary>
    /// Defaults to an empty string rather than null, the same fallback that ParseData uses.
    /// </summary>
    public string TargetWin = string.Empty;
    public string Desc = string.Empty;
    /// <summary>
    /// 蒙版类型
    /// 正方形，圆形
    /// </summary>
    public bool MaskImageType;
    /// <summary>
    /// 宽度
    /// </summary>
    public float ScaleX;
    /// <summary>
    /// 高度
    /// </summary>
    public float ScaleY;
    public float OffsetX;
    public float OffsetY;
    /// <summary>
    /// FoldoutDetail and targetType are not part of the JSON round trip, so they keep their
    /// defaults after ParseData.
    /// </summary>
    public bool FoldoutDetail;
    public GuideTargetType targetType;
    /// <summary>
    /// 是否需要窗口名称
    /// </summary>
    public bool IsNeedWin = true;

    public TargetConfigItem()
    {
    }

    public void ParseData(JsonData configItem)
    {
        // A missing "targetid" becomes the enum value for 0.
        TargetID = (GuideTargetID) JsonUtils.GetInt(configItem, "targetid", 0);
        ScaleX = JsonUtils.GetFloat(configItem, "scaleX", 0f);
        ScaleY = JsonUtils.GetFloat(configItem, "scaleY", 0f);
        OffsetX = JsonUtils.GetFloat(configItem, "offsetX", 0f);
        OffsetY = JsonUtils.GetFloat(configItem, "offsetY", 0f);
        Desc = JsonUtils.GetString(configItem, "desc", string.Empty);
        // Only 1 maps to true; any other number, including a missing key, gives false.
        MaskImageType = JsonUtils.GetInt(configItem, "maskImageType", 0) == 1;
        TargetWin = JsonUtils.GetString(configItem, "targetwin", string.Empty);
        // This overrides the field's initial true: if the "iswin" key is absent, IsNeedWin ends up
        // false.
        IsNeedWin = JsonUtils.GetInt(configItem, "iswin", 0) == 1;
    }

    /// <summary>
    /// 转换成json
    /// </summary>
    /// <returns></returns>
    public JsonData ConfigToJson()
    {
        JsonData itemData = new JsonData();
        itemData["targetid"] = (int) TargetID;
        itemData["scaleX"] = ScaleX;
        itemData["scaleY"] = ScaleY;
        itemData["offsetX"] = OffsetX;
        itemData["offsetY"] = OffsetY;
        // Flags are written back as 1 or 0, so ParseData reads the same values again.
        itemData["maskImageType"] = MaskImageType ? 1 : 0;
        itemData["desc"] = Desc;
        itemData["targetwin"] = TargetWin;
        itemData["iswin"] = IsNeedWin ? 1 : 0;
        return itemData;
    }

    public override string ToString()
    {
        // Prints the same keys as ConfigToJson, with flags shown as 1/0, after the base ToString
        // text.
        StringBuilder sb = new StringBuilder(base.ToString());
        sb.AppendLine("targetid:" + TargetID);
        sb.AppendLine("scaleX:" + ScaleX);
        sb.AppendLine("scaleY:" + ScaleY);
        sb.AppendLine("offsetX:" + OffsetX);
        sb.AppendLine("offsetY:" + OffsetY);
        sb.AppendLine("maskImageType:" + (MaskImageType ? 1 : 0));
        sb.AppendLine("desc:" + Desc);
        sb.AppendLine("targetwin:" + TargetWin);
        sb.AppendLine("iswin:" + (IsNeedWin ? 1 : 0));
        return sb.ToString();
    }
}
