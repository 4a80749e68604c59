/*
 * Holds per-CronyType friend-invite activity data and the requests that fill and change it.
 * RequestCronyData sets the IsWX sync flag and then runs RequestData for each of three types in
 * turn. Each successful list response goes through InitData into _dataDic and refreshes the red
 * point. The query methods read that dictionary, and most of them also require IsOpen. SendMsgList
 * and GetBoxReward post to the server and update the stored data from the reply. A "Logout" event
 * runs Reset and unhooks the listener.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class CronyMgr : CSharpSingleton<CronyMgr> {
  private Dictionary<CronyType, CronyActivityData> _dataDic;
  /// <summary>
  /// Paging cursor per type for GetCronyList: it stores the last list index scanned, and the next
  /// isChange call resumes one past it.
  /// </summary>
  private Dictionary<CronyType, int> _cronyPages;
  /// <summary>
  /// Set from dynamic config in RequestCronyData; while true, IsWX is false whatever the platform
  /// flag says.
  /// </summary>
  private bool _syncWXandQQ;
  private bool _unityEditorTest;

  public CronyMgr() {
    _cronyPages = new Dictionary<CronyType, int>();
    _dataDic = new Dictionary<CronyType, CronyActivityData>();
    EventCenter.AddListener("Logout", OnLogout);
  }

  public bool IsWX {
    get {
      // Stays false until RequestCronyData has read the config, unless the platform flag is false.
      return !_syncWXandQQ && Global.isWeiXin;
    }
  }

  private bool ContainsType(CronyType type) {
    return _dataDic.ContainsKey(type);
  }

  private int GetCronyModelByType(CronyType type) {
    if(ContainsType(type)) {
      return _dataDic[type].ModelId;
    }
    return 0;
  }

  public CronyInviteData GetCronyInviteItem(CronyType type) {
    if(ContainsType(type)) {
      return _dataDic[type].GetInviteData();
    }
    return null;
  }

  public void SetCronyInvited(CronyType type, string openid) {
    if(!ContainsType(type)) {
      return;
    }
    _dataDic[type].SetCronyInvited(openid);
  }

  public void SetCronyInvited(CronyType type, List<string> openidList) {
    if(!ContainsType(type)) {
      return;
    }
    _dataDic[type].SetCronyInvited(openidList);
    // Only the list overload disables quick pay, and SendMsg reaches it through SendMsgList, so
    // every send path disables it.
    CSharpSingleton<ShortCutManager>.Instance.DisableAutoShowQuickPay();
  }

  public void SetFinishBoxRewrad(CronyType type, int target) {
    if(!ContainsType(type)) {
      return;
    }
    _dataDic[type].FinishBoxReward(target);
  }

  private List<CronyFriendData> GetCanInviteFriendData(CronyType type) {
    if(!ContainsType(type)) {
      return new List<CronyFriendData>();
    }
    return _dataDic[type].GetCanInviteFriendData();
  }

  void OnLogout(object obj) {
    Reset();
    EventCenter.RemoveListener("Logout", OnLogout);
  }
  bool IsOpen() {
    string host = GameSettings.Instance.GetInUseServerHost();
    // The feature works only when the in-use server host matches one of these two exact strings;
    // every IsOpen-gated query returns false on any other host.
    return host == "live.game-server.example:8443" || host == "test.game-server.example:8600";
  }
  //无体力和金币可以打开
  bool NoEnergyAndMoneyCanCrony() {
    // Without the "closeFriend" activity entry, neither branch below is tried.
    if(MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("closeFriend") == null) {
      return false;
    }
    if(!IsWX) {
      return CanInviteByType(CronyType.Normal);
    }
    // When IsWX, this returns true only once per calendar day: the first call stores today's date,
    // and later calls on the same date see it and return false.
    string dateTimeStr = System.DateTime.Now.ToString("yyyy-MM-dd");
    string date = UserPrefs.GetString("QuickOpenCrony", string.Empty);
    if(date.Equals(dateTimeStr)) {
      return false;
    }
    UserPrefs.SetString("QuickOpenCrony", dateTimeStr);
    return true;
  }
  // 是否显示红点
  private bool CanShowRed() {
      if(!MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("closeFriend")) {
      return false;
    }
    // The red point needs an invitable Normal friend and also needs the activity detail to be
    // unchecked today.
    return CanInviteByType(CronyType.Normal) && !MonoSingleton<ActivityCenterMgr>.Instance.HasCheckDetailToday("closeFriend");
  }

  public void SetupRedPoint(CronyType type) {
    if(type == CronyType.Normal) {
      MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("closeFriend", CanShowRed());
    }
  }
  public bool NoEnergyAndMoneyOpenCrony() {
    // The daily check runs before IsOpen, so on the IsWX path today's date is stored even when
    // IsOpen turns out false.
    if(NoEnergyAndMoneyCanCrony() && IsOpen()) {
      return true;
    }
    return false;
  }
  public void InitData(CronyType type, JsonData json) {
    // The entry is created on the first data for a type and reused after that. A type that has an
    // entry counts as bound in HaveCrony.
    if(!ContainsType(type)) {
      _dataDic.Add(type, new CronyActivityData(type));
    }
    _dataDic[type].ParseData(json);
    SetupRedPoint(type);
  }
  public bool CanGetBoxReward(CronyType type) {
    if(!IsOpen() || !ContainsType(type)) {
      return false;
    }
    return _dataDic[type].CanGetBoxReward();
  }

  public bool CanInviteByType(CronyType type) {
    if(!IsOpen()) {
      return false;
    }
    // An empty invitable list rules out inviting before the data's own CanInvite check is made.
    if(!ContainsType(type) || _dataDic[type].GetCanInviteFriendData().Count == 0) {
      return false;
    }
    return _dataDic[type].CanInvite();
  }

  ///标记cronyType有没有绑定好友
  public bool HaveCrony(CronyType type) {
    // Only checks that a successful list response has been stored for the type, not how many
    // friends it holds.
    return IsOpen() && _dataDic.ContainsKey(type);
  }

  public IEnumerator RequestCronyData() {
    _syncWXandQQ = DynamicConfig.GetInt(DynamicConfigKeys.CronySyncWXandQQ) == 1;
    //常规活动
    yield return RequestData(CronyType.Normal);
    //国庆boss活动
    yield return RequestData(CronyType.Dungeon);
    //愤怒的小鸟活动
    yield return RequestData(CronyType.AngryBird);
  }
  //需要拿到好友的列表再进入活动
  public IEnumerator GetCronyList(CronyType type, int count = int.MaxValue, UnityAction<List<CronyFriendData>> getCallback = null, bool isChange = false) {
    if(!ContainsType(type)) {
      // Fetch only when no data is stored yet. If the request fails or IsOpen is false, the list
      // below comes back empty.
      yield return RequestData(type);
    }
    yield return new WaitForEndOfFrame();
    List<CronyFriendData> dataList = GetCanInviteFriendData(type);
    List<CronyFriendData> resultDateList = new List<CronyFriendData>();
    int index = 0;
    // Example: the last scan stopped at index 2, so the cursor is 2. GetStartIndex raises it to 3
    // and scanning starts there. If 3 is past the end, scanning wraps to 0.
    if(isChange) {
      index = GetStartIndex(type);
      if(index >= dataList.Count) {
        index = 0;
      }
    }
    for(int i = index; i < dataList.Count; i++) {
      CronyFriendData data = dataList[i];
      if(!data.IsInvited) {
        resultDateList.Add(data);
      }
      // Records each scanned index, including invited entries that are skipped, so the next page
      // starts after everything looked at. An empty list leaves the cursor unchanged.
      SetStartIndex(type, i);
      // The default count of int.MaxValue collects every uninvited friend from the start index on.
      if(resultDateList.Count >= count) {
        break;
      }
    }
    // The coroutine has no other way to hand back its result, so without a callback the collected
    // list is dropped.
    if(getCallback != null) {
      getCallback(resultDateList);
      getCallback = null;
    }
  }

  int GetStartIndex(CronyType type) {
    if(!_cronyPages.ContainsKey(type)) {
      _cronyPages.Add(type, 0);
    }
    // Increments before returning, so the first call for a new type returns 1, not 0.
    _cronyPages[type]++;
    return _cronyPages[type];
  }
  void SetStartIndex(CronyType type, int index) {
    // The indexer adds the key if it is missing, so no ContainsKey check is needed here.
    _cronyPages[type] = index;
  }
  IEnumerator RequestData(CronyType type) {
    if(!IsOpen()) {
      yield break;
    }
    WWWForm form = new WWWForm();
    form.AddField("type", GetCronyTypeDesc(type));
    form.AddField("loginType", LoginPlatformManager.Instance.CurrentLoginPlatform.LoginPlatformType);
    form.AddField("openid", Utils.ConvertNullString(Global.tencentUserData.OpenID));
    form.AddField("accessToken", Utils.ConvertNullString(Global.tencentUserData.AccessTokenRealTime));
    if(_unityEditorTest)// for test
    {
      InitData(type, CSharpSingleton<UnionManager>.Instance.UUtils.ReadData("test"));
    } else
    {
      HTTPOperation wwwOperation = HTTP.Submit("closeFriend/list", form,false);
      yield return wwwOperation;
      JsonData json = wwwOperation.GetJsonData();
      // On a nonzero ret nothing is stored, so ContainsType stays false and later GetCronyList
      // calls request again.
      if(JsonUtils.GetRequestRet(json) == 0) {
        InitData(type, json);
      }
    }
    
  }

  ///邀请好友游戏  当前选中的openid，则直接邀请当前好友，否则需要显示若干个好友，给玩家列表选取发送参加
  public void SendMsg(CronyType type, string openid, UnityAction<List<string>> callback) {
    SendMsgList(type, new List<string> {openid}, callback);
  }

  public void SendMsgList(CronyType type, List<string> openidList, UnityAction<List<string>> callback) {
    WWWForm form = new WWWForm();
    form.AddField("type", GetCronyTypeDesc(type));
    form.AddField("sopenid", GetOpenIdListString(openidList));
    form.AddField("loginType", LoginPlatformManager.Instance.CurrentLoginPlatform.LoginPlatformType);
    form.AddField("openid", Utils.ConvertNullString(Global.tencentUserData.OpenID));
    form.AddField("accessToken", Utils.ConvertNullString(Global.tencentUserData.AccessTokenRealTime));
    form.AddField("model_id", GetCronyModelByType(type));
    if(_unityEditorTest) {
      // The test path treats every openid as a success, with no request sent.
      List<string> resultList = new List<string>(openidList);
      SetCronyInvited(type, resultList);
      callback(resultList);
      return;
    }
    Coroutine co = HTTP.Submit("closeFriend/sendMsg", form, (json, resultObject) => {
      if(JsonUtils.GetRequestRet(json) == 0) {
        JsonData[] list = JsonUtils.GetArray(json, "list");
        // The server's "list" holds the failed openids. Example: sending [a,b,c] and getting [b]
        // back leaves [a,c] marked invited, and the tip shows 1 failure.
        List<string> resultList = new List<string>(openidList);
        for(int i = 0; i < list.Length; i++) {
          string failOpenid = list[i].ToString();
          if(resultList.Contains(failOpenid)) {
            resultList.Remove(failOpenid);
          }
        }

        SetCronyInvited(type, resultList);
        JsonData boxRewardData = JsonUtils.GetJson(json, "data");
        if(boxRewardData != null && boxRewardData.Count != 0) {
          MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(boxRewardData).MultipleWithBox(string.Empty, "box3").Display();
        }
        if(list != null && list.Length > 0) {
          TopTip.Show(string.Format(Language.GetText("ui.crony.invite.failNum"), list.Length));
        } else {
          TopTip.Show(Language.GetText("ui.crony.invite.succsce"));
        }
        callback(resultList);
        CSharpSingleton<CronyMgr>.Instance.ReportData(type, ReportAction.Share, ReportOperationType.Automatic);
      } else {
        TopTip.Show(Language.GetText("ui.crony.invite.fail"));
      }
    });
    // Shows the loading state until the request coroutine finishes.
    GameStateUtils.ActiveLoadingUntil(co);
  }

  ///领取盒子
  public void GetBoxReward(CronyType type, int target) {
    if(_unityEditorTest) {
      JsonData boxRewardData = JsonUtils.GetJson(CSharpSingleton<UnionManager>.Instance.UUtils.ReadData("test"), "boxRewardData");
      MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(boxRewardData).Display();
      SetFinishBoxRewrad(type, target);
      EventCenter.Invoke("CronyGetBoxRewardFinish", target);
    }
    WWWForm form = new WWWForm();
    form.AddField("type", GetCronyTypeDesc(type));
    form.AddField("target", target);
    Coroutine co = HTTP.Submit("closeFriend/reward", form, (json, resultObject) => {
      if(JsonUtils.GetRequestRet(json) == 0) {
        JsonData boxRewardData = JsonUtils.GetJson(json, "data");
        // Shows the reward from "data" and then marks the target box as finished locally, so the
        // box state changes only after the server reports success.
        MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(boxRewardData).Display();
        SetFinishBoxRewrad(type, target);
        EventCenter.Invoke("CronyGetBoxRewardFinish", target);
      }
    });
    GameStateUtils.ActiveLoadingUntil(co);
  }
  public string GetQuietReportType(CronyType type) {
    if (type == CronyType.Normal) {
      return "CronyNormal";
    }
    if (type == CronyType.Dungeon) {
      return  "CronyDungeon";
    }
    if (type == CronyType.AngryBird) {
      return  "CronyAngryBird";
    }
    // Any other type maps to an empty string.
    return string.Empty;

  }
  private string GetCronyTypeDesc(CronyType type) {
    if (type == CronyType.Normal) {
      return "common";
    }
    if (type == CronyType.Dungeon) {
      return "boss";
    }
    if (type == CronyType.AngryBird) {
      return "bird";
    }
    return string.Empty;
  }
  private string GetOpenIdListString(List<string> list) {
    string resultStr = string.Empty;
    for(int i = 0; i < list.Count; i++) {
      // Joins the ids with commas: ["a","b"] gives "a,b", and an empty list gives an empty string.
      resultStr += list[i];
      if(i != list.Count - 1) {
        resultStr += ",";
      }
    }
    return resultStr;
  }
  public void ReportData(CronyType type, ReportAction action, ReportOperationType operationType) {
    // The ternary module ID is the CronyType's integer value plus 2; for example, a type with
    // value 0 reports ternary ID 2.
    ReportOptionalData reportData = new ReportOptionalData (action, operationType, new ReportModules (ReportPrimaryModuleID.action, ReportSecondaryModuleID.closeFriend, (ReportTernaryModuleID)((int)type + 2)));
    ReportHelper.ReportAction (reportData);
  }
}
