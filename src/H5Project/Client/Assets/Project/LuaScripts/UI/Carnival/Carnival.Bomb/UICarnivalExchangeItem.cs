/*
 * One row of a carnival exchange list: it shows the cost item with its owned/required count, the
 * exchange limit and the first reward of a CarnivalExchangeData, and sends an exchange request on
 * click. SetItem stores the data and redraws. OnEnable redraws again if data was set earlier and
 * subscribes to ExchangeSuccess, which redraws only rows whose PropertyKey matches the event
 * argument. OnExchange refuses a wheelSkin reward already in the unlock list, and a row whose
 * count has reached its limit, before it sends the request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

public class UICarnivalExchangeItem : MonoBehaviour
{
    [SerializeField]
    private Text _title;        //道具名称
    [SerializeField]
    private Text _limitTxt;        //兑换每个礼包的限制数量
    [SerializeField]
    private Text _expendTxt;        //消耗数量
    [SerializeField]
    private Image _ExtendItemImage;   //兑换礼包图标
    [SerializeField]
    private RewardPreviewItem _gainItem;               //兑换礼包道具 
    [SerializeField]
    private Button _exchangeBtn;          //兑换按钮
    [SerializeField]
    private Button _propTipBtn;           //消耗道具按钮
    private CarnivalExchangeData _data;
    /// <summary>
    /// Set by the owner to show a tip. ActiveTip passes it the cost icon's position raised 0.8
    /// units on Y, and does nothing while it is unset.
    /// </summary>
    public Action<Vector3> activeTipCall;



    private void Awake()
    {
        _exchangeBtn.onClick.AddListener(OnExchange);
        _propTipBtn.onClick.AddListener(ActiveTip);
    }

    void OnEnable()
    {
        // Skipped before the first SetItem, since every ViewUpdate step reads _data.
        if (this._data != null)
        {
            ViewUpdate();
        }
        // Subscribed only while enabled and removed in OnDisable, so a hidden row ignores success
        // events.
        EventCenter.AddListener("ExchangeSuccess", OnExchangeSucc);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("ExchangeSuccess", OnExchangeSucc);
    }

    void OnExchangeSucc(System.Object args)
    {
        string key = (string)args;
        // The argument is compared with this row's PropertyKey, so every row that shares the same
        // cost item refreshes.
        if (this._data != null && key.Equals(this._data.PropertyKey))
        {
            this.ViewUpdate();
        }
    }

    public void SetItem(CarnivalExchangeData data)
    {
        this._data = data;
        this.ViewUpdate();
    }

    private void ViewUpdate()
    {
        _limitTxt.text = string.Format(Language.GetText("Carnival.Bomb.LimitTip"), _data.ExchangeLimit);
        this.SetButtonState();
        this.SetExtendItem();
        this.SetGainItem();
    }

    private void SetButtonState()
    {
        // When Afford is false the Button component is disabled, so clicks are ignored, and the
        // same flag is handed to the grey helper for the button hierarchy.
        _exchangeBtn.enabled = _data.Afford;
        Utils.SetGreyStatusRecursively(_exchangeBtn.gameObject, _data.Afford);
    }

    private void SetExtendItem()
    {
        // The icon loads in a coroutine owned by this row. The text shows owned over required, so
        // ownNum 3 and ExtendNum 5 give 3/5.
        StartCoroutine(PropertyUtils.SetPropertyIcon(_ExtendItemImage, _data.PropertyKey));
        this._expendTxt.text = string.Format("{0}/{1}", _data.ownNum, _data.ExtendNum);
    }

    private void SetGainItem()
    {
        // Only the first reward is shown, and its key and subKey also build the title.
        RewardDetailData rewardData = _data.RewardInfo.GetRewardByIndex(0);
        _gainItem.SetItem(rewardData);
        _title.text = string.Format(Language.GetText("Carnival.Bomb.ItemTitle"), PropertyUtils.GetPropertyNameText(rewardData.propertyKey, rewardData.subKey));
    }

    public void OnExchange()
    {
        //皮肤判断
        if (MonoSingleton<WheelSkinMgr>.Instance.skinData != null && _data.RewardInfo != null)
        {
            // Only the first reward is checked. A wheelSkin whose subKey matches an unlocked Id
            // shows a tip, and no request is sent.
            RewardDetailData reward = _data.RewardInfo.GetRewardByIndex(0);
            if (reward != null && reward.propertyKey == "wheelSkin")
            {
                int skinId = reward.subKey;
                List<WheelSkinDetail> skinList = MonoSingleton<WheelSkinMgr>.Instance.skinData.unlockList;
                for (int i = 0; i < skinList.Count; i++)
                {
                    if (skinList[i].Id == skinId)
                    {
                        TopTip.Show(Language.GetText("Carnival.Bomb.Reward.AlreadyOwn"));
                        return;
                    }
                }
            }
        }

        // A count equal to or above the limit stops here; for example, limit 2 with count 2 is
        // refused.
        if (_data.hasExchangeCount >= _data.ExchangeLimit)
        {
            TopTip.Show(Language.GetText("Carnival.Bomb.Reward.limit"));
            return;
        }

        // Input stays disabled until the value returned by RequestExchangeReward completes. The
        // row is not redrawn here.
        GameStateUtils.DisableInputUntil(MonoSingleton<CarnivalMgr>.Instance.RequestExchangeReward(_data));
    }


    private void ActiveTip()
    {
        if (activeTipCall != null)
        {
            activeTipCall(this._ExtendItemImage.transform.position + Vector3.up * 0.8f);//往上抬一点
        }
    }

}
