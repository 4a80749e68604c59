/*
 * The daily sign-in window, built on UIWin. Each open first hides every privilege block and day
 * cell. It then either draws at once from cached model data, or runs LoadData, which starts a
 * request if none is running and waits frame by frame until Requesting clears. SetContent locks
 * the claim button once rewarded and initialises each cell with its array index. SetPrivilege
 * shows extra-money blocks by privilege type and login type. A claim goes through
 * DailySignModel.GetReward, then redraws and displays the granted rewards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDailySign : UIWin
{
    [SerializeField]
    private TaskSignItem[] items;
    [SerializeField]
    private GameObject _qqCneter;
    [SerializeField]
    private GameObject _qqVip;
    [SerializeField]
    private GameObject _qqSVip;
    [SerializeField]
    private GameObject _wcCenter;
    [SerializeField]
    private GameObject _iOSGuestTencent;
    [SerializeField]
    private Text _qqCenterReward;
    [SerializeField]
    private Text _qqVipReward;
    [SerializeField]
    private Text _qqSVipReward;
    [SerializeField]
    private Text _wcCenterReward;
    [SerializeField]
    private Text _iOSGuestTencentReward;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _rewardBtn;


    protected override void OnAwake()
    {
        base.OnAwake();

        _rewardBtn.onClick.AddListener(RewardBtnClick);
        _closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
    }


    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        HideDetail();
        if (DailySignModel.Instance.IsDataBack)
        {
            // Stops any LoadData still waiting from an earlier open before drawing from the cached
            // data.
            this.StopAllCoroutines();
            SetContent();
            SetPrivilege();
        }
        else
        {
            StartCoroutine(LoadData());
        }
    }

    IEnumerator LoadData()
    {
        // Stays 0 when this coroutine did not start the request, or when the request succeeded,
        // since the model reports only nonzero codes.
        int ret = 0;
        if (!DailySignModel.Instance.Requesting && !DailySignModel.Instance.IsDataBack)
        {
            DailySignModel.Instance.ReqeustData((r) =>
            {
                ret = r;
            });
        }
        // Also waits on a request started elsewhere, such as one already in flight when the window
        // opened.
        while (DailySignModel.Instance.Requesting)
        {
            yield return null;
        }

        // Failure is detected by IsDataBack still being false rather than by ret, so ret may still
        // be 0 when it is passed on.
        if (!DailySignModel.Instance.IsDataBack)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
        }
        else
        {
            this.StopAllCoroutines();
            SetContent();
            SetPrivilege();
        }
    }

    private void HideDetail()
    {
        this._qqCneter.SetActive(false);
        this._qqVip.SetActive(false);
        this._qqSVip.SetActive(false);
        this._wcCenter.SetActive(false);
        this._iOSGuestTencent.SetActive(false);

        if (this.items == null)
        {
            return;
        }

        for (int i = 0, imax = this.items.Length; i < imax; i++)
        {
            this.items[i].Clear();
        }
    }

    private void SetContent()
    {
        if (this.items == null)
        {
            return;
        }
        // Locked while Rewarded is true, so a redraw after a successful claim blocks a second
        // claim. A null items array returns before this step.
        Utils.SetButtonLocked(this._rewardBtn, DailySignModel.Instance.Rewarded);

        for (int i = 0, imax = this.items.Length; i < imax; i++)
        {
            // Cell i shows day i, so the array order sets the day order against the reward list.
            this.items[i].Init(i);
        }
    }

    /// <summary>
    /// 设置特权显示
    /// </summary>
    private void SetPrivilege()
    {
        //QQVip
        if (Global.userData.qqPrivilege == QQVipType.vip && DailySignModel.Instance.QQVipExtraMoney > 0)
        {
            // The vip and sVip blocks both show QQVipExtraMoney. Only qqPrivilege decides which
            // one appears.
            this._qqVip.SetActive(true);
            this._qqVipReward.text = Utils.ShortenMoney(DailySignModel.Instance.QQVipExtraMoney, true);
        }

        //QQSVip
        if (Global.userData.qqPrivilege == QQVipType.sVip && DailySignModel.Instance.QQVipExtraMoney > 0)
        {
            this._qqSVip.SetActive(true);
            this._qqSVipReward.text = Utils.ShortenMoney(DailySignModel.Instance.QQVipExtraMoney, true);
        }

        // The login-type blocks below need privilegeEnter equal to 1 and a positive
        // LoginExtraMoney. Otherwise only the blocks above can show.
        if (Global.userData.privilegeEnter != 1 || DailySignModel.Instance.LoginExtraMoney <= 0)
            return;
        //WX登陆
        if (Global.loginType == 4)
        {
            this._wcCenter.SetActive(true);
            this._wcCenterReward.text = Utils.ShortenMoney(DailySignModel.Instance.LoginExtraMoney, true);
        }

        //qq登陆
        if (Global.loginType == 3)
        {
            this._qqCneter.SetActive(true);
            this._qqCenterReward.text = Utils.ShortenMoney(DailySignModel.Instance.LoginExtraMoney, true);
        }

        if (Global.loginType == 10)
        {
            if (DailySignModel.Instance.LoginExtraMoney > 0)
            {
                this._iOSGuestTencent.SetActive(true);
                this._iOSGuestTencentReward.text = Utils.ShortenMoney(DailySignModel.Instance.LoginExtraMoney, true);
            }
        }

    }

    void RewardBtnClick()
    {
        DailySignModel.Instance.GetReward((json) =>
        {
            // The model runs this callback on failure too, so the result code is checked here
            // before redrawing.
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
                return;
            }
            // Because Rewarded is now true, the redraw marks today's cell done and locks the claim
            // button.
            this.SetContent();
            var info = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));
            // The reward popup is built from the reply's data object and shown with a 0.8 mask
            // alpha.
            info.SetMaskAlpha(0.8f).Display();
        });
    }
}
