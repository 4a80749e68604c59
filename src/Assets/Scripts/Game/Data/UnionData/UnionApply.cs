/*
 * Loads union lists from the family/familyList endpoint for the apply screen and sends join
 * applications. RequestRecommendUnion resets paging to page 1 and RequestNextPageRecommendUnion
 * advances it up to page 3, both reporting parsed lists through OnRecommendUnionChangedEvent;
 * RequestQueryUnion searches by name and reports through OnQueryUnionRefreshEvent. Paging shares
 * _currentPageIndex, so the first-page request should come before next-page calls. Join
 * applications go through UnionRequest and their outcome is broadcast with EventCenter.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using LitJson;

public class UnionApply {

    /// <summary>
    /// Once _currentPageIndex reaches 3, next-page calls send nothing and raise no event.
    /// </summary>
    private const int MAX_APPLY_PAGE = 3;

    private int _currentPageIndex;
    private List<ApplyUnionInfo> _currentRecommendUnion;

    public event Action<List<ApplyUnionInfo>> OnRecommendUnionChangedEvent;
    public event Action<List<ApplyUnionInfo>> OnQueryUnionRefreshEvent;

    public UnionApply() {
        this._currentPageIndex = 1;
        _currentPageIndex = 1;
        _currentRecommendUnion = new List<ApplyUnionInfo>();
    }

    //获取当前推荐战团列表
    public List<ApplyUnionInfo> GetCurrentRecommendUnion() {
        return _currentRecommendUnion;
    }

    //请求推荐战团
    public void RequestRecommendUnion() {
        // Restarting at page 1 means the next next-page call asks for page 2.
        _currentPageIndex = 1;

        List<ApplyUnionInfo> recommendUnionList = new List<ApplyUnionInfo>();

        GetRecommendUnionRequest(_currentPageIndex, json => {
            recommendUnionList = JsonToUnionInfoList(json);

            // Only this first page is reordered so that up to two unions needing no approval lead
            // the list.
            SortApproveUnionList(recommendUnionList);
            if (OnRecommendUnionChangedEvent != null) {
                OnRecommendUnionChangedEvent(recommendUnionList);
            }
        });
    }

    private void GetRecommendUnionRequest(int pageIndex, UnityAction<JsonData> callBack = null) {
        WWWForm form = new WWWForm();
        form.AddField("familyName", string.Empty);
        // The page sent is read from _currentPageIndex, which both callers set before calling.
        form.AddField("page", _currentPageIndex);


        HTTP.Submit("family/familyList", form, (json, protoData) => {
            // A ret of 0 means success; any other code goes to the general error handler and the
            // callback never runs, so no event fires.
            int result = JsonUtils.GetRequestRet(json);
            if (result == 0) {
                if (callBack != null) {
                    callBack(json);
                }
            }
            else {
                ErrorCodeHelper.ProcessErrorCodeGenerally(result, "UnionRequest", new object[0]);
            }
        }, false);
    }

    private void GetQueryRecommendUnionRequest(string queryKey, UnityAction<JsonData> callBack = null) {
        WWWForm form = new WWWForm();
        form.AddField("familyName", queryKey);
        // Name searches always fetch the first page only.
        form.AddField("page", 1);

        HTTP.Submit("family/familyList", form, (json, protoData) => {
            int result = JsonUtils.GetRequestRet(json);
            if (result == 0) {
                if (callBack != null) {
                    callBack(json);
                }
            }
            else {
                ErrorCodeHelper.ProcessErrorCodeGenerally(result, "UnionRequest", new object[0]);
            }
        }, false);
    }

    //请求下一页推荐联盟
    public void RequestNextPageRecommendUnion() {
        List<ApplyUnionInfo> recommendUnionList = new List<ApplyUnionInfo>();
        if (_currentPageIndex < MAX_APPLY_PAGE) {
            _currentPageIndex++;

            GetRecommendUnionRequest(_currentPageIndex, json => {
                recommendUnionList = JsonToUnionInfoList(json);

                if (OnRecommendUnionChangedEvent != null) {
                    OnRecommendUnionChangedEvent(recommendUnionList);
                }
            });
        }
    }

    public void RequestQueryUnion(string queryKey) {
        List<ApplyUnionInfo> recommendUnionList = new List<ApplyUnionInfo>();
        GetQueryRecommendUnionRequest(queryKey, json => {
            recommendUnionList = JsonToUnionInfoList(json);
            //找到匹配的，放到第一位
            for (int i = 0; i < recommendUnionList.Count; i++) {
                ApplyUnionInfo info = recommendUnionList[i];
                if (info.Name.Equals(queryKey)) {
                    ApplyUnionInfo tempInfo = info;
                    recommendUnionList[i] = recommendUnionList[0];
                    recommendUnionList[0] = tempInfo;
                }
            }

            if (OnQueryUnionRefreshEvent != null) {
                OnQueryUnionRefreshEvent(recommendUnionList);
            }
        });
    }

    //申请加入战团
    public void ApplyJoinUnion(int applyUnionId) {
        UnionRequest.RequestApplyJoinUnion(applyUnionId, ApplyUnionCallback);
    }

    //回调
    private static void ApplyUnionCallback(JsonData json) {
        JsonData msg = JsonUtils.GetJson(json, "msg");
        int familyId = JsonUtils.GetInt(msg, "familyId", 0);
        int applyStatus = JsonUtils.GetInt(msg, "status", 0);
        //直接加入
        if (applyStatus == 1) {
            TopTip.Show(Language.GetText("UI.union.join.succ", true), 2f, null);
            EventCenter.Invoke("UnionJoin", familyId);
            EventCenter.Invoke("OpenUnion", null);
        }
        else if (applyStatus == 0) {
            TopTip.Show(Language.GetText("UI.union.nonunion.applyWait", true), 2f, null);
            EventCenter.Invoke("UnionApplyBack", familyId);
        }
    }

    //解析JSON
    private List<ApplyUnionInfo> JsonToUnionInfoList(JsonData json) {
        List<ApplyUnionInfo> unionList = new List<ApplyUnionInfo>();
        // A null response yields an empty list rather than null.
        if (json != null) {
            JsonData jsonList = JsonUtils.GetJson(json, "list");
            foreach (JsonData unionInfo in JsonUtils.ToArray(jsonList)) {
                ApplyUnionInfo applyUnion = new ApplyUnionInfo(unionInfo);
                unionList.Add(applyUnion);
            }
        }
        return unionList;
    }

    //排序，将无需审核的排在前面
    private void SortApproveUnionList(List<ApplyUnionInfo> unionList) {
        // Example: approval types [R, A, R, A] become [A, A, R, R]; the first A swaps into index
        // 0, the second into index 1, then the loop stops at checkCount. Displaced entries take
        // the moved union's old slot, so the remaining order is not kept.
        int checkCount = 2;
        int topIndex = 0;
        ApplyUnionInfo useUnion = null;

        for (int i = 0; i < unionList.Count; i++) {
            if (unionList[i].ApproveType == UnionApproveType.AnyOne) {
                useUnion = unionList[i];
            }
            if (useUnion != null && (unionList[topIndex].ApproveType != UnionApproveType.AnyOne || topIndex == i)) {
                unionList[i] = unionList[topIndex];
                unionList[topIndex] = useUnion;
                if (++topIndex >= checkCount) {
                    break;
                }
                useUnion = null;
            }
        }
    }
}
