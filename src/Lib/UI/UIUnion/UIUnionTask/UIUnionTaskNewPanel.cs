/*
 * Drives the union task tab: when shown, it reveals its container, triggers the union task guide
 * and requests task data, whose callback fills the task and reward panels. While enabled, it
 * listens for a task-finish event and plays a staggered animation that moves material icons from
 * the finished task's slot to the reward panel's total counters. The help and rank buttons open
 * their windows through the UI manager. Hide(bool) only toggles the container.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIUnionTaskNewPanel  : TabSelectItem
{
    [SerializeField]
    private Button _helpBtn;
    [SerializeField]
    private Button _rankBtn;
    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private UIUnionDinnerTaskPanel _taskPanel;
    [SerializeField]
    private UIUnionDinnerRewardPanel _rewardPanel;
    [SerializeField]
    private FinishTaskImage[] _finishTaskImages;
    [SerializeField]
    private Sprite[] _foodsSprite;
    /// <summary>
    /// Delay in seconds after each finished-task animation; task 4's second material starts after
    /// half of it.
    /// </summary>
    public float FinishImageWaitiem = 0.2f;
    /// <summary>
    /// True until the first data request, so only that request passes true.
    /// </summary>
    bool _isFrist = true;
    void Awake()
    {
        this._helpBtn.onClick.AddListener(this.OnHelpClickCallBack);
        this._rankBtn.onClick.AddListener(this.OnRankClickCallBack);

       // The container stays hidden until Show is called.
       this._container.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so finish events are handled only while the panel
        // is enabled.
        EventCenter.AddListener("UnionTaskFinishPlayEffect", OnTaskFinishToPlayEffect);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("UnionTaskFinishPlayEffect", OnTaskFinishToPlayEffect);
    }

    public override void Show()
    {
        base.Show();
        this._container.gameObject.SetActive(true);
        GuideMgr.Instance.ActiveGuide(GuideID.UnionTask);
        RequestTaskData();
        // Material icon slots 2 and 3 get sprites 1 and 2 of _foodsSprite; a slot that returns
        // null is skipped.
        Transform t = _taskPanel.GetFinishMatrailIconTransform(2);
        if (t != null)
        {
            t.gameObject.GetComponent<Image>().sprite = _foodsSprite[1];
        }

        Transform t2 = _taskPanel.GetFinishMatrailIconTransform(3);
        if (t2 != null)
        {
            t2.gameObject.GetComponent<Image>().sprite = _foodsSprite[2];
        }
        
    }
    

    public override void Hide()
    {
        base.Hide();
    }
    
    private void OnTaskFinishToPlayEffect(object obj)
    {
        // Payloads that are not an int task id are ignored.
        if (obj is int)
        {
            int taskId = (int) obj;
            StartCoroutine(ShowTaskFinish(taskId));
        }
    }

    private void SetTaskImageInfo(int index,int DicIndex =0)
    {
        // Images are indexed by slot plus material index, so task 4's second material uses image
        // 5.
        int indexs = index + DicIndex;
        int type = (int)CSharpSingleton<UnionData>.Instance.TaskData.GetTaskFInishMaterail(index).Materails[DicIndex].type;
        
        _finishTaskImages[indexs].gameObject.SetActive(true);
        // Material types start at 1, while sprites and reward total icons start at 0: type 2 uses
        // sprite 1 and total icon 1.
        _finishTaskImages[indexs].SetImage(_foodsSprite[type -1]);
        _finishTaskImages[indexs].SetInitPostion(_taskPanel.GetFinishMatrailIconTransform(index, DicIndex).position);
        _finishTaskImages[indexs].SetEndPosition(_rewardPanel.GetTotalMatrailTransform(type-1).position, type-1);
        
        _finishTaskImages[indexs].SetTaskImage(CSharpSingleton<UnionData>.Instance.TaskData.GetTaskFInishMaterail(index).Materails[DicIndex].Num);
    }

    IEnumerator ShowTaskFinish(int taskId)
    {
        // Waits until the current frame has rendered before reading icon positions from the
        // panels.
        yield return new WaitForEndOfFrame();
        // Only the slot that matches taskId animates; the other slots among the five are hidden,
        // and those after the match are hidden only once its delay has passed.
        for (var i = 0; i < 5; i++)
        {
            if (taskId == i)
            {
                // Task 4 has two materials; with the default 0.2 delay, the second starts 0.1
                // seconds after the first.
                if (i==4)
                {
                    SetTaskImageInfo(i);
                    yield return new WaitForSeconds(FinishImageWaitiem/2);
                    SetTaskImageInfo(i,1);
                    
                }
                else
                {
                    SetTaskImageInfo(i);    
                }
                
                
                yield return new WaitForSeconds(FinishImageWaitiem);
            }
            else
            {
                _finishTaskImages[i].gameObject.SetActive(false);
            }
            
        }
    }

    private void RequestTaskData()
    {
        UnionRequest.UnionUserCTBRequest(CSharpSingleton<UnionData>.Instance.UnionId,OnRequestDataCallBack,_isFrist);
        _isFrist = false;
    }

    private void OnRequestDataCallBack(LitJson.JsonData json)
    {
        // The task data is stored before the panels read it back from UnionData.
        CSharpSingleton<UnionManager>.Instance.Task.InitTaskData(json);
        CSharpSingleton<UnionManager>.Instance.UnionLog.Message(UnionLogType.UnionTaskSkip, LitJson.JsonMapper.ToJson(json));
        
        // The panels are filled only if this object is still active when the response arrives.
        if (this.gameObject.activeSelf)
        {
            this._rewardPanel.Init(CSharpSingleton<UnionData>.Instance.TaskData);
            this._taskPanel.Init(CSharpSingleton<UnionData>.Instance.TaskData);   
            
        }
    }

    private void OnHelpClickCallBack()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionTaskHelpPanel));
    }

    private void OnRankClickCallBack()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionTaskMyRank));
    }

    public void Hide(bool isShow = false)
    {
        // Unlike the Hide override, this only toggles the container; the default of false hides
        // it.
        this._container.gameObject.SetActive(isShow);
    }

}
