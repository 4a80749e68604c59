/*
 * Turns a server reply into two arrays of entries, attack and steal, held in a BadGuysDataSummary
 * at indexes 0 and 1. Each entry reads player, union and wanted fields with defaults, and the Is
 * properties compare its type against fixed codes.
 */
using LitJson;

public class BadGuysData
{
    /// <summary>
    /// Known codes for the type field; a type outside these matches no Is property.
    /// </summary>
    private const int TypeNormal = 0;
    private const int TypeIWanted = 11;
    private const int TypeWantedFinish = 12;
    private const int TypeWantedMe = 21;
    private const int TypeOnWanted = 31;

    public string uid;
    public string nick;
    public int head;
    public string headUrl;
    public string sex;
    public bool isVIP;
    public int star;
    public int attack;
    public int steal;
    public int count;
    public int status;
    public int type;
    public string unionName;
    public int unionFlag;
    public long overTime;
    public JsonData json;

    public BadGuysData(JsonData data)
    {
        // uid is kept as a string and defaults to "0" when absent.
        uid = JsonUtils.GetString(data, "uid", "0");
        nick = JsonUtils.GetString(data, "name", string.Empty);
        // cur_pic and fbpic are both stored; this class does not choose between them.
        head = JsonUtils.GetInt(data, "cur_pic", 0);
        headUrl = JsonUtils.GetString(data, "fbpic", string.Empty);
        sex = JsonUtils.GetString(data, "sex", string.Empty);
        isVIP = JsonUtils.GetInt(data, "vip", 0) == 1;
        star = JsonUtils.GetInt(data, "star", 0);
        attack = JsonUtils.GetInt(data, "attack", 0);
        steal = JsonUtils.GetInt(data, "steal", 0);
        // A missing count defaults to attack plus steal, so 3 and 2 give 5; this relies on both
        // being read first.
        count = JsonUtils.GetInt(data, "count", attack + steal);
        status = JsonUtils.GetInt(data, "status", 0);
        type = JsonUtils.GetInt(data, "type", TypeNormal);
        unionName = JsonUtils.GetString(data, "familyName", string.Empty);
        unionFlag = JsonUtils.GetInt(data, "icon", 0);
        overTime = JsonUtils.GetLong(data, "overTime", 0L);
        // The nested result object is kept as raw JSON.
        json = JsonUtils.GetJson(data, "result");
    }

    public bool IsNormal
    {
        get { return type == TypeNormal; }
    }

    public bool IsIWanted
    {
        get { return type == TypeIWanted; }
    }

    public bool IsWantedFinish
    {
        get { return type == TypeWantedFinish; }
    }

    public bool IsWantedMe
    {
        get { return type == TypeWantedMe; }
    }

    public bool IsOnWanted
    {
        get { return type == TypeOnWanted; }
    }

    public static BadGuysDataSummary AnalyseData(JsonData root)
    {
        // Argument order sets the indexes: attack lists are at 0 and steal lists at 1.
        return new BadGuysDataSummary(Parse(JsonUtils.GetArray(root, "attack")), Parse(JsonUtils.GetArray(root, "steal")));
    }

    private static BadGuysData[] Parse(JsonData[] array)
    {
        // Makes one entry per input element, in the same order.
        BadGuysData[] datas = new BadGuysData[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            datas[i] = new BadGuysData(array[i]);
        }
        return datas;
    }
}
