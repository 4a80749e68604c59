/*
 * Detects when the player's star total has moved them past friends on the friend leaderboard, and
 * shows a panel of that change. The friend-list refresh event and ShowBeyondFriendRank both
 * compute the player's place as one plus the number of friends with at least as many stars, and
 * keep it in _currLeaderboardRank. ShowBeyondFriendRank builds a small JSON list around the
 * player. OpenBeyondRankPanel parses that list into _rankData and _myRankData, then queues a
 * reused GameTask that opens the panel in a coroutine once CanShowBeyondFriendPanel holds. Closing
 * the panel completes that task.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using LitJson;
using XLua;

[Hotfix]
public class BeyondFriendController: CSharpSingleton<BeyondFriendController> {
    BeyondFriendRankData _myRankData;
    List<BeyondFriendRankData> _rankData;

    GameTask _rankTask;

    /// <summary>
    /// The player's last known place among friends: one more than the count of friends with stars
    /// at or above the player's.
    /// </summary>
    int _currLeaderboardRank = 0;

    public BeyondFriendController() {
        _rankData = new List<BeyondFriendRankData>();
        // Recomputes the stored place whenever the friend list refreshes, so ShowBeyondFriendRank
        // compares against current data.
        EventCenter.AddListener("OnRefreshFriendList", OnRefreshFriend);
    }

    public void InitData() {
        OnRefreshFriend(null);
    }

    public BeyondFriendRankData GetMyRankData() {
        return _myRankData;
    }

    public List<BeyondFriendRankData> GetRankData() {
        return _rankData;
    }

    public void OnRefreshFriend(System.Object obj) {
        _currLeaderboardRank = GetBeyondMyFriendMinRankNum() + 1;
    }

    public void OpenBeyondRankPanel(JsonData json) {
        // Nothing is parsed or shown while a guide is running, although ShowBeyondFriendRank has
        // already advanced the stored place by then.
        if (json == null || GuideMgr.Instance.IsGuideing) return;

        InitRankData(json);

        if (isCanOpenBeyondFriendPanel()) {
            CreatGameTaskToOpenBeyondRankPanel();
        }
    }

    public void InitRankData(JsonData json) {
        JsonData[] friendRankJson = JsonUtils.ToArray(JsonUtils.GetJson(json, "friendRank"));
        _rankData.Clear();
        for (int i = 0; i < friendRankJson.Length; i++) {
            BeyondFriendRankData beyondFriendRankData = new BeyondFriendRankData();
            beyondFriendRankData.ParseData(friendRankJson[i]);

            // The entry whose uid matches the current user becomes _myRankData and is flagged as
            // self.
            if (beyondFriendRankData.uid == Global.userData.uid) {
                _myRankData = beyondFriendRankData;
                beyondFriendRankData.isSelf = true;
            }

            _rankData.Add(beyondFriendRankData);
        }
    }

    private bool isCanOpenBeyondFriendPanel() {
        // A single entry never opens the panel. When the player is first, a former place of 3
        // needs at least three entries; when not first, three entries are always needed.
        if (_rankData.Count <= 1) return false;

        if (_myRankData.rank == 1) {
            if (_myRankData.oldRank == 3 && _rankData.Count <= 2) return false;
            if (_myRankData.oldRank == 2 && _rankData.Count < 2) return false;
        } else if (_rankData.Count <= 2) {
            return false;
        }
        return true;
    }

    public void CreatGameTaskToOpenBeyondRankPanel() {
        // The task is created once and reused on later calls. Its action starts the panel
        // coroutine, and its condition is CanShowBeyondFriendPanel.
        _rankTask = _rankTask ?? new GameTask(() => { CoroutineProxy.Start(ShowBeyondFriendRankPanel()); }, 0, () => { return CanShowBeyondFriendPanel(); });
        _rankTask.Invoke();
    }

    private int GetBeyondMyFriendMinRankNum() {
        var friendDatas = MonoSingleton<FriendMgr>.Instance.GetFriendListByType(FriendType.FBandTencent, FriendType.Search);
        // With friends sorted by stars in descending order, the last index whose stars reach the
        // player's, plus one, equals the number of friends tied with or ahead of the player. A
        // result of 0 means the player leads.
        friendDatas.Sort(FriendDataSortStar);

        int minRank = 0;
        for (int i = 0, max = friendDatas.Count; i < max; ++i) {
            if (friendDatas[i].star >= Global.userData.stars) {
                minRank = i + 1;
            }
        }
        return minRank;
    }

    public void ShowBeyondFriendRank() {
        var friendDatas = MonoSingleton<FriendMgr>.Instance.GetFriendListByType(FriendType.FBandTencent, FriendType.Search);
        friendDatas.Sort(FriendDataSortStar);

        if (friendDatas.Count == 0) return;

        int minRank = 0;
        for (int i = 0, max = friendDatas.Count; i < max; ++i) {
            if (friendDatas[i].star >= Global.userData.stars) {
                minRank = i + 1;
            }
        }

        JsonData list = new JsonData();
        list.SetJsonType(JsonType.Array);
        // The player leads everyone. Skip if the stored place is already 1; otherwise show self at
        // rank 1 above the top one or two friends.
        if (minRank == 0) {
            if (minRank >= _currLeaderboardRank - 1) return;
            if (friendDatas.Count == 1) {
                list.Add(SetSelfFriendData(1, 2));
                list.Add(SetOtherFriendData(friendDatas[0], 2));
            } else {
                list.Add(SetSelfFriendData(1, _currLeaderboardRank));
                list.Add(SetOtherFriendData(friendDatas[0], 2));
                list.Add(SetOtherFriendData(friendDatas[1], 3));
            }
        } else {
            // Shown only when the place improved. Example: stored place 5 and now 2 friends ahead
            // (minRank 2) give friend index 1 at rank 2, self at rank 3 with oldRank 5, and friend
            // index 2 at rank 4. The stored place becomes 3.
            if (friendDatas.Count == 1 || minRank >= _currLeaderboardRank - 1) return;
            list.Add(SetOtherFriendData(friendDatas[minRank - 1], minRank));
            list.Add(SetSelfFriendData(minRank + 1, _currLeaderboardRank));
            list.Add(SetOtherFriendData(friendDatas[minRank], minRank + 2));
        }
        // The stored place advances before the panel request, so the same improvement is not shown
        // twice.
        _currLeaderboardRank = minRank + 1;

        JsonData jsonObj = new JsonData();
        jsonObj["friendRank"] = list;

        OpenBeyondRankPanel(jsonObj);
    }

    private JsonData SetSelfFriendData(int newRank, int oldRank) {
        JsonData jsonObj = new JsonData();
        jsonObj["uid"] = Global.userData.uid;
        jsonObj["name"] = Global.userData.nick;
        jsonObj["rank"] = newRank;
        jsonObj["star"] = Global.userData.stars;
        jsonObj["fbpic"] = Global.userData.headUrl;
        jsonObj["oldRank"] = oldRank;
        return jsonObj;
    }

    private JsonData SetOtherFriendData(FriendData friendData, int newRank) {
        JsonData jsonObj = new JsonData();
        jsonObj["uid"] = friendData.uid;
        jsonObj["name"] = friendData.name;
        jsonObj["rank"] = newRank;
        jsonObj["star"] = friendData.star;
        jsonObj["fbpic"] = friendData.headUrl;
        return jsonObj;
    }

    private int FriendDataSortStar(FriendData data1, FriendData data2) {
        // Sorts in descending order of stars. List.Sort is unstable, so friends with equal stars
        // may come out in any order.
        if (data1.star > data2.star) {
            return -1;
        } else if (data1.star < data2.star) {
            return 1;
        }
        return 0;
    }

    private IEnumerator ShowBeyondFriendRankPanel() {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.BeyondFriendPanel, CloseBeyondFriendPanelCallBack, null);

        // The server report runs only after the OpenWin yield finishes, and only if the daily
        // mission exists.
        if (MonoSingleton<MissionMgr>.Instance.HasDailyMission("rankBeyondFri")) {
            yield return ReportBeyondFriend();
        }
    }

    private IEnumerator ReportBeyondFriend() {
        HTTPOperation rp = HTTP.Submit("report/beyondFriend", true);
        yield return rp;
        pb.BeyondFriendResportRsp response = (pb.BeyondFriendResportRsp)rp.GetProtoData();
        // A ret of 0 counts as success and adds one to the daily mission's progress.
        if (0 == response.ret) {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("rankBeyondFri", 1);
        }
    }

    private bool CanShowBeyondFriendPanel() {
        return Global.Camera.IsAlmostPlayOrIsland && GameStateMgr.Instance.ContentEnabled;
    }

    private void CloseBeyondFriendPanelCallBack(object obj) {
        // Marks the shared task complete when the panel closes; the task instance itself is kept
        // for the next open.
        if (_rankTask != null) _rankTask.Complete();
    }
}
