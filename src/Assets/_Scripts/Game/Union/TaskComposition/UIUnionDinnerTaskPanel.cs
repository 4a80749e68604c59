/*
 * Shows the union task list and lets the player pay diamonds to reroll it. Init fills the item
 * views by position from the task data. The refresh button opens a confirm window, checks
 * diamonds, then sends the update request. The reply rebuilds the task list and animates each item
 * in turn with a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会任务面板
/// </summary>
public class UIUnionDinnerTaskPanel : MonoBehaviour
{
    [SerializeField]
    private Button _refrashTaskBtn;
    [SerializeField]
    private UIUnionTaskItem[] _taskItems;

    private UnionTaskData _taskData;

    public float RefreshTaskWaitTime = .1f;

    private List<UnionTaskInfoData> _taskDataList = new List<UnionTaskInfoData>();

    private void Awake()
    {
        _refrashTaskBtn.onClick.AddListener(OnRefrashTaskClickCallBack);
    }

    public void Init(UnionTaskData taskData)
    {
        _taskData = taskData;
        _taskDataList = _taskData.GetTaskData();
        for (int i = 0; i < _taskDataList.Count; i++)
        {
            _taskItems[i].Init(_taskDataList[i]);
        }
    }

    /// <summary>
    /// taskId is used directly as a position in _taskItems.
    /// </summary>
    public Transform GetFinishMatrailIconTransform(int taskId, int index = 0)
    {
        return _taskItems[taskId].GetRewaradIconTransform(index);
    }

    private void OnRefrashTaskClickCallBack()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionRefreshTask, OnSureRefrashTask));
    }

    private void OnSureRefrashTask(object obj)
    {
        // Only a true bool from the confirm window continues; any other result does nothing.
        if (obj is bool)
        {
            var isSelectOk = (bool)obj;
            if (isSelectOk)
            {
                // With too few diamonds the pay prompt opens and no request is sent.
                if (Global.userData.Diamond.Value < UnionDefine.UpdateTaskNeedDiamandNum)
                {
                    //钻石不足 需要购买
                    UIPayVerify.Show(UnionDefine.UpdateTaskNeedDiamandNum, new ReportModules(ReportPrimaryModuleID.family));
                    return;
                }
                UnionRequest.UnionUpdateTaskRequest(Global.userData.uid, OnRefreshFinishCallBack);
            }
        }
    }

    private void OnRefreshFinishCallBack(LitJson.JsonData json)
    {
        if (json == null)
        {
            return;
        }
        CSharpSingleton<UnionManager>.Instance.UnionLog.Message(UnionLogType.UnionTaskSkip, "OnRefreshCallBack:" + LitJson.JsonMapper.ToJson(json));
        LitJson.JsonData[] datas = JsonUtils.GetArray(json, "list");
        // Diamonds take the server's "diamond" value, falling back to the current balance if it is
        // missing.
        CSharpSingleton<UnionManager>.Instance.SetDiamaond(JsonUtils.GetInt(json, "diamond", Global.userData.Diamond.ValueInt));
        _taskDataList.Clear();
        for (int i = 0; i < datas.Length; i++)
        {
            UnionTaskInfoData data = new UnionTaskInfoData();
            data.InitData(datas[i]);
            // Index is 1-based: the first entry in "list" gets 1.
            data.Index = i + 1;
            _taskDataList.Add(data);
        }
        StartCoroutine(ShowNickTween());

        TopTip.Show(Language.GetText("ui.union.task.updateSucce"));
    }

    /// <summary>
    /// Waits 0.5s, then animates items 0.1s apart by default (three tasks start at 0.5, 0.6 and 0.7
    /// seconds), stopping at the shorter of the data list and the item array.
    /// </summary>
    IEnumerator ShowNickTween()
    {
        yield return new WaitForSeconds(.5f);
        for (int i = 0; i < _taskDataList.Count && i < _taskItems.Length; i++)
        {
            _taskItems[i].DoNickTween(_taskDataList[i]);
            AudioPlayer.Play("unionTask_Refresh.mp3");
            yield return new WaitForSeconds(RefreshTaskWaitTime);
        }
    }
}
