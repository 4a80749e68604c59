#if UNITY_EDITOR
using UnityEditor;
#endif

using LitJson;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GuideLocalData : CSharpSingleton<GuideLocalData>
{

#region Public

    /// <summary>
    /// 新手引导教学
    /// </summary>
    public int Guide
    {
        get { return Global.userData.Guide; }
        set
        {
            Global.userData.Guide = value;
            if (Guide > 0 && _localData != null)
            {
                _localData["guide"] = Guide;
            }
        }
    }

    /// Prefs saving key
    string prefsKey { get { return "NewbieGuide.data_" + Global.userData.uid; } }

    /// Guide islandData
    IslandData islandData { get { return Global.islandData; } }

    /// Local data for guide day
    public JsonData LocalData { get { return _localData; } }

    /// 初始的建筑配置
    public string InitBuildings { get { return _initBuildings; } }
#endregion


    /// 新手教学的数据
    private JsonData[] _guideDatas;
    /// 新手教学的本地数据
    private JsonData _localData;
    private string _initBuildings = string.Empty;
    private int[] _initBuildingsLevel;

    private bool alwaysShowSkipButton = true;
#region

    /// <summary>
    /// Initialize
    /// </summary>
    private void Init()
    {
        _guideDatas = null;
        _localData = null;
    }

    /// <summary>
    /// Check is guide infomation null
    /// </summary>
    public bool IsGuideInfoNull()
    {
        return (_guideDatas == null);
    }

    public bool IsContains(string modAct)
    {
        JsonData json = _guideDatas[Guide];
        return json.Keys.Contains(modAct);
    }

    /// <summary>
    /// Save guide data, and combine guide data and local data
    /// </summary>
    public void InitData(JsonData json, string buildings)
    {
        CombineData(json);
        

        Global.wheelData.GuideCashking(_guideDatas[18]["userweapon_steal"]["data"]["stealInfo"][1]);

        if (!string.IsNullOrEmpty(buildings))
        { 
            _initBuildings = buildings;
        }

        _initBuildingsLevel = new int[Global.islandConfigs.BuildingNum];
        //init local data
        InitLocalData();
        //parse local data
        ParseMoneyValue();
        islandData.ParseBuildings(_localData, false);
        islandData.islandId = 1;
    }

    /// <summary>
    /// Parse local data and notice user data to change
    /// </summary>
    void ParseMoneyValue()
    {
        //guide
        Guide = JsonUtils.GetInt(_localData, "guide", 0);
        //money
        Global.userData.Money.Value = JsonUtils.GetLong(_localData, "money", 0);
        //stars
        Global.userData.stars = JsonUtils.GetInt(_localData, "star", 0);
        //energy 
        Global.userData.Energy.Value = JsonUtils.GetInt(_localData, "tili", 0);
    }

    /// <summary>
    /// Init local data
    /// </summary>
    void InitLocalData()
    {
        if (PlayerPrefs.HasKey(prefsKey))
        {
            try
            {
                _localData = JsonMapper.ToObject(PlayerPrefs.GetString(prefsKey));
                //判断是否拿到BOSS的奖励
                if (Guide > 9)
                {
                    JsonData[] buildingDatas = JsonUtils.GetArray(_localData, "building");
                    JsonData shields = new JsonData();
                    shields.SetJsonType(JsonType.Array);
                    for (int i = 0, count = buildingDatas.Length; i < count; i++)
                    {
                        JsonData data = buildingDatas[i];
                        data["hp"] = 1;
                        shields.Add(data);
                    }
                    _localData["building"] = shields;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }

        if (_localData == null || !_localData.Keys.Contains("guide"))
        {
            _localData = new JsonData();
            _localData["money"] = GetGuideInitMoney();
            _localData["tili"] = 10;
            _localData["star"] = 0;
            _localData["shild"] = 0;
            _localData["guide"] = 1;

            int itemStar = 0;
            if (!string.IsNullOrEmpty(_initBuildings))
            {
                var order = _initBuildings.Split(',');
                foreach (var item in order)
                {
                    var tmp = item.Trim().Split('_');
                    int index = 1;
                    int level = 0;
                    int.TryParse(tmp[0].Trim(), out index);
                    int.TryParse(tmp[1].Trim(), out level);
                    _initBuildingsLevel[index-1] = level;
                    itemStar += level;
                }

                _localData["star"] = itemStar;
            }

            JsonData buildingArray=new JsonData();
            buildingArray.SetJsonType(JsonType.Array);
            int buildingCount= Global.islandConfigs.BuildingNum;
            for(int i=0;i< buildingCount;++i)
            {
                JsonData data=new JsonData();
                data["lv"] =_initBuildingsLevel[i];
                data["st"]=0;
                data["hp"]=1;
                buildingArray.Add(data);
            }
            _localData["building"] = buildingArray;
        }
    }

    int GetGuideInitMoney()
    {
        int initMoney = 0;
        initMoney = islandData.config.GetBuildingPrice(0, 0);

        for (int i = 0; i < 3; i++)
        {
            initMoney += islandData.config.GetBuildingPrice(2, i);
            if (i == 2) // 给BOSS升级附加1/2款项
            {
                initMoney += islandData.config.GetBuildingPrice(2, i) * 1 / 2;
            }
        }

        return initMoney;
    }

    /// <summary>
    /// Combine the guide data
    /// </summary>
    void CombineData(JsonData json)
    {
        JsonData[] array = JsonUtils.ToArray(json);
        _guideDatas = GuideConfig.Instance.GetGuideInfos();
        for (int i = 0; i < array.Length; i++)
        {
            JsonData result = array[i];
            int id = JsonUtils.GetInt(result, "id", 0);

            if (id == 8 || id == 16)
            {
                _guideDatas[id]["d"] = result["d"];
            }
            else if (id == 10 || id == 13)
            {
                _guideDatas[id] = GetAttackData(_guideDatas[id], result);
            }
            else if (id == 18)
            {
                _guideDatas[id] = GetStealData(_guideDatas[id], result);
            }
        }
    }

    private JsonData GetStealData(JsonData curData, JsonData json)
    {
        curData["d"]["stealTarget"] = GetStealTargetData(curData["d"]["stealTarget"], json["d"]["stealTarget"]);
        curData["userweapon_steal"] = GetUserWeaponStealData(curData["userweapon_steal"], json["userweapon_steal"]);
        return curData;
    }

    private JsonData GetUserWeaponStealData(JsonData curData, JsonData json)
    {
        curData["data"]["nextTarget"] = json["data"]["nextTarget"];
        curData["data"]["stealInfo"] = json["data"]["stealInfo"];
        return curData;
    }

    private JsonData GetStealTargetData(JsonData curData, JsonData json)
    {
        curData[0] = GetStealTargetPlanet(curData[0], json[0]);
        curData[1] = GetStealTargetPlanet(curData[1], json[1]);
        curData[2] = GetStealTargetPlanet(curData[2], json[2]);
        return curData;
    }
    private JsonData GetStealTargetPlanet(JsonData curData, JsonData json)
    {
        JsonData planet = new JsonData();
        planet["cur_planet"] = json["planet"]["cur_planet"];
        int starCount = 0;
        JsonData buildingArray = new JsonData();
        for (int j = 0; j < 5; j++)
        {
            JsonData building = new JsonData();
            building["st"] = 0;
            int val = UnityEngine.Random.Range(1, 5);
            starCount += val;
            building["lv"] = val;
            building["hp"] = 1;
            buildingArray.Add(building);
        }

        planet["building"] = buildingArray;
        starCount = starCount + JsonUtils.GetInt(json["planet"], "cur_planet", 0) * 25 - 25;
        planet["star"] = starCount;

        curData["planet"] = planet;
        if (!string.IsNullOrEmpty(JsonUtils.GetString(curData, "uid", string.Empty)))
        {
            curData["uid"] = json["uid"];
        }
        return curData;
    }
    private JsonData GetAttackData(JsonData curData, JsonData json)
    {
        curData["d"]["fireTarget"] = GetFireTargetData(curData["d"]["fireTarget"], json["d"]["fireTarget"]);

        curData["d"]["tili"] = json["d"]["tili"];
        if (!string.IsNullOrEmpty(JsonUtils.GetString(curData["d"], "uid", string.Empty)))
        {
            curData["d"]["uid"] = json["d"]["uid"];
        }

        JsonData userplanet_get = JsonUtils.GetJson(curData, "userplanet_get");
        if (userplanet_get != null)
        {
            curData["userplanet_get"] = GetUserPlanetGetData(curData["userplanet_get"], json["userplanet_get"]);
            //为了保证复仇后 守军的建筑保持一致 对守军建筑星级值进行同步
            curData["d"]["fireTarget"]["revenge"]["list"][0]["star"] = curData["userplanet_get"]["planet"]["star"];
        }
        curData["userweapon_attack"] = curData["userweapon_attack"];
        return curData;
    }
    private JsonData GetUserPlanetGetData(JsonData curData, JsonData json)
    {
        if(curData == null)
        {
            return null;
        }
        JsonData planet = new JsonData();
        planet["cur_planet"] = json["planet"]["cur_planet"];
        int starCount = 0;
        JsonData buildingArray = new JsonData();
        for (int j = 0; j < 5; j++)
        {
            JsonData building = new JsonData();
            building["st"] = 0;
            int val = UnityEngine.Random.Range(1, 5);
            starCount += val;
            building["lv"] = val;
            building["hp"] = 1;
            buildingArray.Add(building);
        }

        planet["building"] = buildingArray;
        starCount = starCount + JsonUtils.GetInt(json["planet"], "cur_planet", 0) * 25 - 25;
        planet["star"] = starCount;

        curData["planet"] = planet;
        return curData;
    }
    private JsonData GetRevengeData(JsonData curData, JsonData json)
    {
        JsonData[] curRevenges = JsonUtils.GetArray(curData, "list");
        if (curRevenges.Length == 0)
        {
            return new JsonData();
        }

        curData["list"][0]["cur_pic"] = json["list"][0]["cur_pic"];
        curData["list"][0]["fbpic"] = json["list"][0]["fbpic"];
        curData["list"][0]["name"] = json["list"][0]["name"];
        curData["list"][0]["sex"] = json["list"][0]["sex"];
        curData["list"][0]["star"] = json["list"][0]["star"];
        curData["list"][0]["uid"] = json["list"][0]["uid"];
        curData["list"][0]["vip"] = json["list"][0]["vip"];
        return curData;
    }
    private JsonData GetFireTargetData(JsonData curData, JsonData json)
    {
        curData["cur_pic"] = json["cur_pic"];
        curData["fbpic"] = json["fbpic"];
        curData["name"] = json["name"];
        JsonData planet = new JsonData();
        planet["cur_planet"] = json["planet"]["cur_planet"];
        int starCount = 0;
        JsonData buildingArray = new JsonData();
        for (int j = 0; j < 5; j++)
        {
            JsonData building = new JsonData();
            building["st"] = 0;
            int val = UnityEngine.Random.Range(1, 5);
            starCount += val;
            building["lv"] = val;
            building["hp"] = 1;
            buildingArray.Add(building);
        }

        planet["building"] = buildingArray;
        int cur_planet = JsonUtils.GetInt(json["planet"], "cur_planet", 0);
        starCount = starCount + cur_planet * 25 - 25;
        planet["star"] = starCount;

        curData["planet"] = planet;
        curData["revenge"] = GetRevengeData(curData["revenge"], json["revenge"]);
        curData["sex"] = json["sex"];
        curData["star"] = starCount;
        curData["uid"] = json["uid"];
        curData["vip"] = json["vip"];
        return curData;
    }

    /// <summary>
    /// Save to PlayerPrefs
    /// </summary>
    public void SaveToLocal()
    {
        PlayerPrefs.SetString(prefsKey, _localData.ToJson());
        PlayerPrefs.Save();
    }

    public JsonData GetAttackedData()
    {
        JsonData fireData = _guideDatas[Guide]["d"];
        JsonData result = new JsonData();
        result["result"] = "damage";
        result["id"] = 3;
        result["name"] = fireData["name"];

        //shield
        _localData["shield"] = Global.islandData.shield = Mathf.Max(JsonUtils.GetInt(_localData, "shield", 0) - 1, 0);

        //planet
        JsonData planet = new JsonData();
        planet["cur_planet"] = 1; //gurading first planet

        JsonData building = new JsonData();
        for (int i = 0; i < 5; i++)
        {
            JsonData data = new JsonData();
            data["st"] = 0;
            if (i == 2)
            {
                data["lv"] = 3;
                data["hp"] = 0.5;
            }
            else if (i == 0)
            {
                data["lv"] = 1;
                data["hp"] = 1;
            }
            else
            {
                data["lv"] = 0;
                data["hp"] = 1;
            }

            building.Add(data);
        }

        planet["building"] = _localData["building"] = building;
        result["planet"] = planet;
        return result;
    }

    public JsonData GetWheel()
    {
        int subStep = 0;

        JsonData data = _guideDatas[Guide];
        JsonData wheelData = new JsonData();
        wheelData["ret"] = 0;
        wheelData["data"] = data["d"];

        int reward = JsonUtils.GetInt(data["d"], "rewardId", 0);
        WheelItem item;
        int length = Global.wheelData.items.Length;
        for (int i = 0; i < length; i++)
        {
            item = Global.wheelData.items[i];
            if (item.id == reward)
            {
                switch (item.type)
                {
                    case "money":
                        subStep = 0;
                        wheelData["data"]["money"] = _localData["money"] = Global.userData.Money.realValue + item.value;
                        break;
                    default:
                        subStep = 1;
                        break;
                }

                break;
            }
        }

        if (data["d"].Keys.Contains("tili"))
        {
            wheelData["data"]["tili"] = _localData["tili"] = (int)data["d"]["tili"];
        }

        if (data["d"].Keys.Contains("shield"))
        {
            _localData["shield"] = (int)data["d"]["shield"];
        }

        wheelData["subStep"] = subStep;
        return wheelData;
    }

    public JsonData GetWheelReward()
    {
        var data = _guideDatas[Guide];
        JsonData rewardData = new JsonData();
        rewardData["ret"] = 0;
        rewardData["tili"] = _localData["tili"] = (int)data["d"]["tili"];
        rewardData["money"] = (int)data["d"]["money"];
        return rewardData;
    }

    public JsonData GetBuyBuilding()
    {
        JsonData result = new JsonData();
        JsonData planet = new JsonData();
        JsonData buildings = new JsonData();
        buildings.SetJsonType(JsonType.Array);
        for (int i = 0; i < islandData.buildings.Length; i++)
        {
            JsonData building = new JsonData();
            building["lv"] = islandData.buildings[i];
            building["hp"] = islandData.buildingHps[i];
            building["st"] = islandData.GetBuildingStatus(i);
            buildings.Add(building);
        }

        planet["cur_planet"] = islandData.islandId;
        planet["star"] = _localData["star"] = (JsonData)Global.userData.__stars;
        planet["building"] = _localData["building"] = buildings;
        result["planet"] = planet;
        result["money"] = _localData["money"] = (JsonData)Global.userData.Money.realValue;
        result["ret"] = 0;
        return result;
    }
    public JsonData GetAttackRequest(string url)
    {
        JsonData requestData = new JsonData();
        string modAct = NetUtils.GetFunctionName(url);
        JsonData data = _guideDatas[Guide];
        requestData = data[modAct];
        requestData["money"] = _localData["money"] = Global.userData.Money.realValue + JsonUtils.ToLong(requestData["reward"]);
        return requestData;
    }
    public JsonData GetStealRequest(string url, WWWForm form)
    {
        JsonData requestData = new JsonData();
        string modAct = NetUtils.GetFunctionName(url);
        JsonData data = _guideDatas[Guide];

        requestData = data[modAct];
        int r = Convert.ToInt32(GetFormField(form, "id"));
        JsonData stealInfo = requestData["data"]["stealInfo"];
        if (r != 1)
        {
            var tmp1 = stealInfo[0];
            var tmp2 = stealInfo[1];
            var tmp3 = stealInfo[2];
            if (r == 0)
            {
                stealInfo[0] = tmp2;
                stealInfo[1] = tmp1;
                stealInfo[2] = tmp3;
            }
            else if (r == 2)
            {
                stealInfo[0] = tmp1;
                stealInfo[1] = tmp3;
                stealInfo[2] = tmp2;
            }
        }

        requestData["money"] = _localData["money"] = Global.userData.Money.realValue + JsonUtils.ToLong(stealInfo[r]["money"]);
        requestData["data"]["money"] = requestData["money"];
        
        return requestData;
    }

    private string GetFormField(WWWForm form, string fieldName)
    {
        string value = string.Empty;

        string formString = System.Text.Encoding.Default.GetString(form.data);
        string[] fields = formString.Split('&');

        foreach (string field in fields)
        {
            string[] keyAndValue = field.Split('=');
            if (keyAndValue[0] == fieldName)
            {
                if (keyAndValue.Length > 1)
                {
                    value = keyAndValue[1];
                }
                break;
            }
        }

        return value;
    }

    /// 用于复仇地图
    Dictionary<int, JsonData> revengeIslands = new Dictionary<int, JsonData>();
    readonly bool multiRevenge = false;
    public JsonData GetIsland(string url, WWWForm form)
    {
        JsonData result = new JsonData();
        string modAct = NetUtils.GetFunctionName(url);
        JsonData data = _guideDatas[Guide];
        JsonData planet = new JsonData();
        JsonData building = new JsonData();
        result = data[modAct];

        if (multiRevenge)
        {
            int puid = Convert.ToInt32(GetFormField(form, "puid"));
            if (revengeIslands.ContainsKey(puid))
                result = revengeIslands[puid];
            else
            {
                result = new JsonData();
                planet = new JsonData();
                building = new JsonData();
                building.SetJsonType(JsonType.Array);
                int cur_planet = UnityEngine.Random.Range(1, 3);
                int star_count = (cur_planet - 1) * 25;
                for (int i = 0; i < islandData.buildings.Length; i++)
                {
                    int lv = UnityEngine.Random.Range(1, 5);
                    star_count += lv;
                    JsonData _building = new JsonData();
                    _building["lv"] = lv;
                    _building["st"] = 0;
                    _building["hp"] = 1;
                    building.Add(_building);
                }

                planet["cur_planet"] = cur_planet;
                planet["star"] = star_count;
                planet["building"] = building;
                result["planet"] = planet;
                result["ret"] = 0;
                revengeIslands[puid] = result;
            }
        }
        return result;
    }
    public JsonData GetRepairData()
    {
        JsonData result = new JsonData();
        JsonData data = _guideDatas[Guide];
        JsonData planet = new JsonData();
        result["ret"] = 0;
        planet["cur_planet"] = 1;
        long _cost=JsonUtils.GetLong(JsonUtils.GetJson(data, "d"), "money", 0);
        result["money"] = _localData["money"] = Global.userData.Money.realValue + _cost;
        JsonData buildingArray = new JsonData();
        buildingArray.SetJsonType(JsonType.Array);
        for (int i = 0; i < 5; i++)
        {
            JsonData building = new JsonData();
            building["st"] = 0;
            if (i == 2)
            {
                building["lv"] = 3;
                building["hp"] = 1;
            }
            else if (i == 0)
            {
                building["lv"] = 1;
                building["hp"] = 1;
            }
            else
            {
                building["lv"] = 0;
                building["hp"] = 1;
            }

            buildingArray.Add(building);
        }

        planet["building"] = _localData["building"] = buildingArray;
        result["planet"] = planet;
        return result;
    }
    public JsonData GetLightHandbook()
    {
        JsonData result = new JsonData();
        JsonData data = _guideDatas[Guide];
        result["ret"] = 0;
        result["build"] = 3;
        result["status"] = 1;
        JsonData curJson= JsonUtils.GetJson(data, "d");
        result["lightTime"] =JsonUtils.GetJson(curJson,"lightTime");
        JsonData confJson = JsonUtils.GetJson(curJson, "conf");
        result["conf"] =confJson;


        return result;
    }
    public void SetSkipGuideData()
    {
        _localData["money"] = Global.userData.Money.Value;
        _localData["energy"] = 0;
        EventCenter.Invoke("AddEnergy", Utils.Hash("energy", 0));

        if (Guide <= 18)
        {
            Global.wheelData.cashKing = Global.wheelData.guideCashking;
            EventCenter.Invoke("CashKingChange", true);
        }

        if (Global.islandData.shield > 0)
        {
            _localData["shield"] = Mathf.Max(JsonUtils.GetInt(_localData, "shield", 0) - 1, 0);
            EventCenter.Invoke("ShieldAttacked", null);
        }
    }

    public void ResetData()
    {
        Reset();
        PlayerPrefs.DeleteKey(prefsKey);
    }

#endregion
}
