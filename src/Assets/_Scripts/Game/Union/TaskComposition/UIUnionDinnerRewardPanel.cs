/*
 * Drives the union dinner reward panel: it shows contribution totals against the current dinner
 * tier's requirements, plays the cake and role Spine animations, and claims the reward through a
 * server request. Init must run first, because it stores the task data that OnUnionTaskFinish and
 * InitTotalContri reuse. A reward click sends the request when CanReward holds and otherwise shows
 * the chef dialog. The reply flows through GetBoxReward and then UpdateTaskData, which either
 * switches to the finished state or plays the cake level-up. A self-restarting coroutine shows a
 * random chef line now and then.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会大奖
/// </summary>
public class UIUnionDinnerRewardPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject _dialogObj;
    [SerializeField]
    private Text _dialogText;
    [SerializeField]
    private Button _rewardBtn;
    [SerializeField]
    private Button _roleBtn;
    [SerializeField]
    private SkeletonGraphic _roleSkelet;
    [SerializeField]
    private SkeletonGraphic _cakeSkelet;
    [SerializeField]
    private GameObject _finishImage;
    [SerializeField]
    private Sprite[] _matrailSprites;
    [SerializeField]
    private UIUnionMyContriItem[] TatalContris;

    /// <summary>
    /// Handle of the running ShowDialogSysn cycle; each cycle stores its successor here so
    /// ShowDialog can stop the current one.
    /// </summary>
    private Coroutine DialogCoroutine;
    private bool isCanClickRewardBtn;

    public float ShowDialogWaitTime = 2f;

    /// <summary>
    /// Maps the stored dinner index to the tier shown: stored 0 gives 1, stored 2 gives 3, and
    /// stored 3 stays 3.
    /// </summary>
    private int currentDinnerIndex
    {
        get
        {
            return (CSharpSingleton<UnionData>.Instance.TaskData.CurrentDinnerIndex != 3)
                ? CSharpSingleton<UnionData>.Instance.TaskData.CurrentDinnerIndex + 1
                : 3;
        }
    }

    private bool CanReward
    {
        get
        {
            return CSharpSingleton<UnionManager>.Instance.CanReward;
        }
    }

    private bool finishReward;

    private UnionTaskData _taskData;

    /// <summary>
    /// Set while a reward request is in flight and cleared in the callback, so repeated clicks send
    /// no second request.
    /// </summary>
    private bool _isRewardRequesting;


    private void Awake()
    {
        _rewardBtn.onClick.AddListener(OnRewardClickCallBack);
        _roleBtn.onClick.AddListener(OnRoleClickCallBack);
    }

    private void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so a hidden panel ignores these events.
        EventCenter.AddListener("UnionTaskFinish", OnUnionTaskFinish);
        EventCenter.AddListener("UnionGetRewardFinish", OnUnionGetRewardFinish);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("UnionTaskFinish", OnUnionTaskFinish);
        EventCenter.RemoveListener("UnionGetRewardFinish", OnUnionGetRewardFinish);
    }

    private void OnUnionTaskFinish(object obj)
    {
        // Re-runs Init with the task data saved by the last Init call.
        Init(_taskData);
    }

    public void Init(UnionTaskData taskData)
    {
        _taskData = taskData;
        InitTotalContri();
        InitCakeSkeleton();
        PlayRoleSkeleton("loop");
    }

    public Transform GetTotalMatrailTransform(int index)
    {
        if (index >= TatalContris.Length)
        {
            return null;
        }
        return TatalContris[index].transform.parent;
    }

    /// <summary>
    /// Slot i shows material type i+1: the first value comes from the union's total materials, the
    /// second from the config of the current tier.
    /// </summary>
    private void InitTotalContri()
    {
        UnionMaterailData matrailData = _taskData.TotalMaterailData;
        UnionMaterailData congigMatrailData = _taskData.DinnerConfig[currentDinnerIndex];
        for (int i = 0; i < TatalContris.Length; i++)
        {
            int needMatrail = matrailData.GetMaterailNum((UnionMaterailType) (i + 1));
            int cakeMatrail = congigMatrailData.GetMaterailNum((UnionMaterailType) (i + 1));
            TatalContris[i].SetData(needMatrail, cakeMatrail);
        }
    }

    private void InitCakeSkeleton()
    {
        if (CanReward)
        {
            //播放打开的动画
            PlayOpenCakeSkeleton(currentDinnerIndex);
        }
        else
        {
            PlayLoopCakeSkeleton(currentDinnerIndex);
        }
    }

    private void PlayRoleSkeleton(string playName)
    {
        _roleSkelet.SetTime();
        _roleSkelet.ChangeAnimation(playName, true);
    }

    private void PlayLoopCakeSkeleton(int index)
    {
        _cakeSkelet.gameObject.SetActive(true);
        _cakeSkelet.SetTime();
        _cakeSkelet.ChangeAnimation("loop" + index, true);
    }

    private void PlayOpenCakeSkeleton(int index)
    {
        _cakeSkelet.gameObject.SetActive(true);
        _cakeSkelet.SetTime();
        _cakeSkelet.ChangeAnimation("dangao" + index, true);
    }

    /// <summary>
    /// Unlike the loop and open animations, the level-up animation plays once without looping.
    /// </summary>
    private void PlayLevelUpCakeSkeleton(int index)
    {
        _cakeSkelet.gameObject.SetActive(true);
        _cakeSkelet.SetTime();
        _cakeSkelet.ChangeAnimation("dakai" + index, false);
    }

    private void OnRewardClickCallBack()
    {
        //是否可以点击
        isCanClickRewardBtn = true;
        if (!isCanClickRewardBtn) return;
        if (_isRewardRequesting) return;

        if (!CanReward)
        {
            ShowDialog(true);
        }
        else
        {
            _isRewardRequesting = true;
            UnionRequest.UnionGetRewardRequest(CSharpSingleton<UnionData>.Instance.UnionId, OnGetRewardCallBack);
        }
    }

    private void OnGetRewardCallBack(LitJson.JsonData json)
    {
        _isRewardRequesting = false;
        StartCoroutine(GetBoxReward(json));
    }

    /// <summary>
    /// The dinner index is updated from "dnLevel" (0 if absent) before the reward is shown, so
    /// UpdateTaskData and the level-up animation already see the new tier.
    /// </summary>
    private IEnumerator GetBoxReward(LitJson.JsonData json)
    {
        var data = JsonUtils.GetJson(json, "data");
        CSharpSingleton<UnionData>.Instance.TaskData.SetCurrentDinnerIndex(
            JsonUtils.GetInt(json, "dnLevel", 0));
        CSharpSingleton<UnionManager>.Instance.SetDinnerData();
        var optionalData = JsonUtils.GetJson(json, "props");
        // A "data" reward is shown directly, and a "props" reward is shown as an optional choice
        // using the select request; with neither, the coroutine ends and UpdateTaskData is
        // skipped.
        if (data != null)
        {
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(data).Display().WaitForComplete();
        }
        else if (optionalData != null)
        {
            yield return
                MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(json)
                    .SetOptionalReward(optionalData, UnionRequest.UnionSelectRewardRequest, 1, false)
                    .Display()
                    .WaitForComplete();
        }
        else
        {
            yield break;
        }

        //获取宝箱之后
        UpdateTaskData();
    }

    private void UpdateTaskData()
    {
        // From stored index 3 on, the panel switches to its finished state instead of advancing
        // the cake.
        if (CSharpSingleton<UnionData>.Instance.TaskData.CurrentDinnerIndex >= 3)
        {
            OnUnionGetRewardFinish(null);
            return;
        }
        if (CanReward)
        {
            CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.ApplyMessage, CanReward);
            isCanClickRewardBtn = true;
        }
        else
        {
            isCanClickRewardBtn = false;
        }
        PlayRoleSkeleton("loop");

        StartCoroutine(CakeLevelUpIEnumerator());
        //重新初始化
        InitTotalContri();
    }

    private void OnUnionGetRewardFinish(object obj = null)
    {
        PlayRoleSkeleton("loop");
        _cakeSkelet.gameObject.SetActive(false);
        _finishImage.gameObject.SetActive(true);
        finishReward = true;
    }

    /// <summary>
    /// 切换下一份大奖
    /// </summary>
    /// <returns></returns>
    IEnumerator CakeLevelUpIEnumerator()
    {
        PlayLevelUpCakeSkeleton(currentDinnerIndex);
        PlayRoleSkeleton("dakai");
        yield return new WaitForSeconds(2.5f);
        PlayRoleSkeleton("loop");
        InitCakeSkeleton();
    }

    private void OnRoleClickCallBack()
    {
    }

    /// <summary>
    /// Stops the current idle cycle. On a click it hides the bubble and starts the delayed response
    /// message, then restarts the idle cycle from the beginning.
    /// </summary>
    private void ShowDialog(bool isClick = false)
    {
        if (DialogCoroutine != null)
        {
            StopCoroutine(DialogCoroutine);
        }
        if (isClick)
        {
            _dialogObj.SetActive(false);
            StopCoroutine(DialogIEnumerator());
            StartCoroutine(DialogIEnumerator());
        }
        DialogCoroutine = StartCoroutine(ShowDialogSysn());
    }

    /// <summary>
    /// One idle cycle with a random length from GetRandomTime(10, 20): for example, with 15 the
    /// bubble hides at 4s, a chef line appears at 15s, hides at 19s, and the next cycle starts.
    /// </summary>
    IEnumerator ShowDialogSysn()
    {
        var time = CSharpSingleton<UnionManager>.Instance.UUtils.GetRandomTime(
            10,
            20);
        yield return new WaitForSeconds(4);
        _dialogObj.SetActive(false);
        yield return new WaitForSeconds(time - 4);
        _dialogText.text = CSharpSingleton<UnionManager>.Instance.UUtils.GetCheifDialog();

        _dialogObj.SetActive(true);
        yield return new WaitForSeconds(4);

        _dialogObj.SetActive(false);
        DialogCoroutine = StartCoroutine(ShowDialogSysn());
    }

    IEnumerator DialogIEnumerator()
    {
        isCanClickRewardBtn = true;
        yield return new WaitForSeconds(ShowDialogWaitTime);

        // Picks the message: the finished text once the final reward is claimed, otherwise "come"
        // if the player has contributed and "needfood" if not.
        if (finishReward)
        {
            _dialogText.text = Language.GetText("UI.task.cheif.finishfood");
            _dialogObj.SetActive(true);
        }
        else
        {
            if (CSharpSingleton<UnionData>.Instance.IsHaveContri)
            {
                _dialogText.text = Language.GetText("UI.task.cheif.come");
            }
            else
            {
                _dialogText.text = Language.GetText("UI.task.cheif.needfood");
            }
            _dialogObj.SetActive(true);
        }
    }
}
