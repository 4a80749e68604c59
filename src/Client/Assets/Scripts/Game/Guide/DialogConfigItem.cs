/*
 * Holds one guide dialog entry that ParseData fills from a JSON object and ConfigToJson writes
 * back under the same keys. On read, the audio name gets an ".mp3" suffix whenever one is given,
 * and IsAudio records whether any name was present.
 */
using LitJson;
using System;
using System.Text;
/// <summary>
/// 配置文件数据
/// </summary>
public class DialogConfigItem
{

    public int Id;
    /// <summary>
    /// IsNext, IsMask and FoldoutDetail are not read by ParseData or written by ConfigToJson, so
    /// they keep their initial values.
    /// </summary>
    public float Pos = 0;
    public bool IsNext = false;
    public float Dislay;
    public string Context;
    public string AudioName;
    public bool IsMask;
    public string Desc;
    public bool FoldoutDetail;
    public GuideID type;
    public bool IsAudio;
    public DialogConfigItem()
    {
    }
    /// <summary>
    /// 分析数据转换到结构体中
    /// </summary>
    /// <param name="configItem">Config item.</param>
    public void ParseData(JsonData configItem)
    {
        Id = JsonUtils.GetInt(configItem, "id", 0);
        Pos = JsonUtils.GetFloat(configItem, "pos", 0f);
        Context = JsonUtils.GetString(configItem, "content", string.Empty);
        Desc = JsonUtils.GetString(configItem, "desc", string.Empty);
        type = (GuideID)JsonUtils.GetInt(configItem, "type", 0);
        Dislay = JsonUtils.GetFloat(configItem, "display", 0f);
        string audioName = JsonUtils.GetString(configItem, "audioName", string.Empty);
        // A missing "audioName" key falls back to an empty string, which makes IsAudio false.
        IsAudio = !string.IsNullOrEmpty(audioName);
        // Contains checks anywhere in the name, so "click" becomes "click.mp3", "click.mp3" is
        // kept as is, and an empty name stays empty instead of becoming ".mp3".
        if (!audioName.Contains(".mp3"))
        { 
            AudioName = IsAudio ? string.Format("{0}.mp3", audioName) : audioName;
        }
        else
        {
            AudioName = audioName;
        }
    }
    /// <summary>
    /// 转换到json数据,用于编辑器保存文本
    /// </summary>
    /// <returns></returns>
    public JsonData ConfigToJson()
    {
        JsonData itemData = new JsonData();
        itemData["id"] = Id;
        itemData["pos"] = Pos;
        itemData["content"] = Context;
        // The enum is stored as its integer, matching the cast in ParseData.
        itemData["type"] = (int) type;
        itemData["display"] = Dislay;
        // The name is saved with its extension, so parsing it again gives the same AudioName.
        itemData["audioName"] = IsAudio ? AudioName : string.Empty;
        itemData["desc"] = Desc;
        return itemData;
    }

    public override string ToString()
    {
        // The output starts with the base ToString text, followed by one "key:value" line per
        // field, using the JSON key names.
        StringBuilder sb = new StringBuilder(base.ToString());
        sb.AppendLine("id:" + Id);
        sb.AppendLine("pos:" + Pos);
        sb.AppendLine("content:" + Context);
        sb.AppendLine("type:" + type);
        sb.AppendLine("display:" + Dislay);
        sb.AppendLine("audioName:" + (IsAudio ? AudioName : string.Empty));
        sb.AppendLine("desc:"+Desc);
        return sb.ToString();
    }

}
