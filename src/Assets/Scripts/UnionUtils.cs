/*
 * Holds client-side helpers for union rules. Material names and approve types are mapped to and
 * from enums, with approve types going through an index dictionary built in the constructor.
 * Member ranks and approve types are turned into localized text, and star requirements are looked
 * up in UnionDefine.UnionStarConfig. Server timestamps in seconds are converted to local DateTime,
 * and a child Transform can be found by name. Descending comparison methods are provided for
 * sorting member and union lists, and JSON config is loaded from Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using System.IO;

/*
 * 服务器所做的规则，方便客户端按配置读取信息
 * 
*/
public class UnionUtils
{
    /// <summary>
    /// Maps each approve type to its list index, 0 to 2. GetArrpoveTypeIndex reads it forward and
    /// GetArrpoveType searches it in reverse.
    /// </summary>
    private Dictionary<UnionApproveType, int> _approveTypeList = new Dictionary<UnionApproveType, int>();

    public UnionUtils()
    {
        SetApproveTypeList();
    }
    /// <summary>
    /// 取得原料的类型
    /// </summary>
    /// <param name="material"></param>
    /// <returns></returns>
    public UnionMaterailType GetMaterailType(string material)
    {
        UnionMaterailType  retType = UnionMaterailType.None;
        // A string that matches no case, null included, leaves the result at
        // UnionMaterailType.None.
        switch (material)
        {
            case "aftEnergy":
                retType = UnionMaterailType.AftEnergy;
                break;
            case "goodMood":
                retType = UnionMaterailType.GoodMood;
                break;
            case "seasoning":
                retType = UnionMaterailType.Seasoning;
                break;
        }
        return retType;
    }

    /// <summary>
    /// Inverse of GetMaterailType. None, or any unlisted value, returns an empty string.
    /// </summary>
    public string GetMaterailDesc(UnionMaterailType type)
    {
        string str = string.Empty;
        switch (type)
        {
            case UnionMaterailType.AftEnergy:
                str = "aftEnergy";
                break;
            case UnionMaterailType.GoodMood:
                str = "goodMood";
                break;
            case UnionMaterailType.Seasoning:
                str = "seasoning";
                break;
        }
        return str;
    }

    /// <summary>
    /// 加入公会的审核方式
    /// </summary>
    private void SetApproveTypeList()
    {
        _approveTypeList.Add(UnionApproveType.AnyOne, 0);       //任意人加入
        _approveTypeList.Add(UnionApproveType.NeedApprove, 1);  //审核加入
        _approveTypeList.Add(UnionApproveType.NotAllow, 2);     //不允许加入
    }

    public int GetArrpoveTypeIndex(UnionApproveType type)
    {
        // An unknown type returns 0, the same index as AnyOne.
        if(_approveTypeList.ContainsKey(type) == false)
        {
            return 0;
        }
        return _approveTypeList[type];

    }

    public UnionApproveType GetArrpoveType(int index)
    {
        // Linear search by value. An index with no entry, such as 5, falls back to
        // UnionDefine.UnionDefaultApprove.
        foreach(var v in _approveTypeList)
        {
            if(v.Value == index)
            {
                return v.Key;
            }
        }
        return UnionDefine.UnionDefaultApprove;
    }

    public int GetApproveTypeListCount()
    {
        return _approveTypeList.Count;
    }
     //公会职位
     public string GetUnionMemberTypeDesc(UnionMemberType type)
    {
        string str = string.Empty;
        switch (type)
        {
            case UnionMemberType.Chief://会长
                str = "union.MemberType.Chief";
                break;
            case UnionMemberType.Deputy://副会长
                str = "union.MemberType.Deputy";
                break;
            case UnionMemberType.Elder://公会元老
                str = "union.MemberType.Elder";
                break;
            // Member and every unlisted rank share the plain member text key.
            default:
                str = "union.MemberType.Member";
                break;

        }
        if(!string.IsNullOrEmpty(str))
            return Language.GetText(str);

        return string.Empty;
    }
    /// <summary>
    /// The rank's integer value minus one indexes the tag sprites, so a rank with value 1 uses the
    /// first sprite.
    /// </summary>
    public Sprite GetUnionMemberTypeBG(UnionMemberType type)
    {
        //公会职位 leader chiefAssist elder
        return Global.assets.nickAssets.GetBGTag((int)type - 1);
    }

    public DateTime StampToDateTime(string timeStamp)
    {
        // The Unix epoch is shifted to the local time zone, so the result is local time, not UTC.
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        //将服务器传来的时间戳格式化为例如2015-10-10 12:30:28的DateTime格式
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }

    public string GetUnionApproveTypeDesc(UnionApproveType type)
    {
        string str = string.Empty;
        switch (type)
        {
            case UnionApproveType.AnyOne:    //任意加入
                str = "union.ApproveType.AnyOne";
                break;
            case UnionApproveType.NeedApprove:
                str = "union.ApproveType.NeedApprove";
                break;
            case UnionApproveType.NotAllow:
                str = "union.ApproveType.NotAllow";
                break;
            // Any unlisted approve type is shown with the NotAllow text.
            default:
                str = "union.ApproveType.NotAllow";
                break;
        }
        return Language.GetText(str);
    }

    /// <summary>
    /// 取得公会等级对应的需求数量 根据索引取值
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int GetUnionNeedStarDesc(int index)
    {
        // An index outside the config array returns int.MaxValue instead of throwing.
        if(index >= 0 && index < UnionDefine.UnionStarConfig.Length)
        {
            return UnionDefine.UnionStarConfig[index];
        }
        else
        {
            return int.MaxValue;
        }
    }

    public int GetMaxUnionNeedStarIndex()
    {
        return UnionDefine.UnionStarConfig.Length - 1;
    }

    /// <summary>
    /// Returns the index of the first exact match. A star value not in the config returns 0, the
    /// same as a match on the first entry.
    /// </summary>
    public int GetUnionNeedStarIndex(int star)
    {
        for(int i = 0; i< UnionDefine.UnionStarConfig.Length; i++)
        {
            if(star == UnionDefine.UnionStarConfig[i])
            {
                return i;
            }
        }
        return 0;
    }

    public int GetStartTimeDay()
    {
        return UnionDefine.StartTime.RemainTimeDay;
    }

    /// <summary>
    /// Depth-first, pre-order search that starts with parent itself. GetChild also visits inactive
    /// children, so hidden objects are found. It returns the first match or null.
    /// </summary>
    public Transform FindHideChildGameObject(Transform parent, string childName)
    {
        if (parent.name == childName)
            return parent;
        if (parent.transform.childCount < 1)
            return null;

        Transform node = null;
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Transform t = parent.transform.GetChild(i);
            node = FindHideChildGameObject(t, childName);
            if (node != null)
                break;
        }
        
        return node;
    }

    public int GetRandomTime(int min, int Max)
    {
        // The integer overload of Random.Range excludes the upper bound, so (1, 5) yields 1 to 4.
        return UnityEngine.Random.Range(min, Max);
       
    }

    /// <summary>
    /// Comparison for List.Sort that puts higher ContributeDay first. Ties return 0, and List.Sort
    /// does not keep the order of equal items. The sort methods below follow the same descending
    /// pattern on their own fields.
    /// </summary>
    public int SortDay(UnionMemberData data1, UnionMemberData data2)
    {
        if (data1.ContributeDay > data2.ContributeDay)
        {
            return -1;
        }
        else if (data1.ContributeDay < data2.ContributeDay)
        {
            return 1;
        }
      

        return 0;
    }

    public int SortUnionStar(UnionInfoData data1, UnionInfoData data2)
    {
        if (data1.TotalStars > data2.TotalStars)
        {
            return -1;
        }
        else if (data1.TotalStars < data2.TotalStars)
        {
            return 1;
        }


        return 0;
    }

    public int SortUnionContri(UnionInfoData data1, UnionInfoData data2)
    {
        if (data1.Contribution > data2.Contribution)
        {
            return -1;
        }
        else if (data1.Contribution < data2.Contribution)
        {
            return 1;
        }


        return 0;
    }

    public int SortStar(UnionMemberData data1, UnionMemberData data2)
    {
        if (data1.Star > data2.Star)
        {
            return -1;
        }
        else if (data1.Star < data2.Star)
        {
            return 1;
        }

        return 0;
    }

    public int SortWeek(UnionMemberData data1, UnionMemberData data2)
    {
        if(data1.ContributeWeeky > data2.ContributeWeeky)
        {
            return -1;
        }
        else if(data1.ContributeWeeky < data2.ContributeWeeky)
        {
            return 1;

        }

        return 0;
    }

    public string GetCheifDialog()
    {
        // The array is used only for its length. The text is then read by an indexed key, so
        // picking index 2 reads "UI.task.cheif.dialog2".
        string[] strs = Language.GetArray("UI.task.cheif.dialog");

        int key = UnityEngine.Random.Range(0, strs.Length);
        return Language.GetText(string.Format("UI.task.cheif.dialog{0}", key));
    }

    public string GetMessageAboutUnion(string type, string position)
    {
        string message = string.Empty;
        // An unrecognised type returns an empty string. Only "Appoint" puts position into its
        // format text.
        switch(type)
        {
            case "Kicking":
                message = Language.GetText("UI.union.message.kicking");
                break;
            case "AgreeJoin":   //同意进入 
                message = Language.GetText("UI.union.message.agreeJoin");
                break;
            case "Appoint":     //任命
                message = string.Format(Language.GetText("UI.union.message.appoint"), position);
                break;
            case "quit":        //退出
                message = Language.GetText("UI.union.message.quit");
                break;
        }
        return message;

    }

    public JsonData ReadData(string fileName = "test")
    {
        //从Resources下加载
        JsonData jsonData = null;
        string content = null;
        // Only the file name without its extension is used, so "union.json" loads Resources
        // "Config/union".
        TextAsset textAssetTemp = Resources.Load<TextAsset>("Config/" + Path.GetFileNameWithoutExtension(fileName));
        if (textAssetTemp != null && !string.IsNullOrEmpty(textAssetTemp.text))
            content = textAssetTemp.text;


        if (!string.IsNullOrEmpty(content))
        {
            // A parse failure is logged with its stack trace, and the method returns null.
            try
            {
                //解析数据
                jsonData = JsonMapper.ToObject(content);
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }

        if (jsonData != null)
        {
            // Callers get the "_d" member of the parsed root, not the whole document.
            JsonData jsonTemp = JsonUtils.GetJson(jsonData, "_d");
            return jsonTemp;
        }
        return null;
    }
}
