/*
 * Reward window for one slot of the shared AngryBird data. OnOpen reads the slot index from
 * openParams, rebuilds the reward items and sets the exchange button state; exchanging posts the
 * slot to the server and, on success, updates the data, raises AngryBirdUpdateProp, shows the
 * rewards and closes.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdRewardPanel : UIWin
{
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _exchangeBtn;
    [SerializeField]
    private Transform _rewardList;
    [SerializeField]
    private GameObject _rewardItemPrefab;

    private int _index;

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(() => Close(null));
        _exchangeBtn.onClick.AddListener(OnExchangeClick);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // openParams must be a boxed int, or the cast throws.
        _index = (int)openParams;
        AngryBirdData data = AngryBirdContext.Instance.data;
        // Removes items from a previous open before building the new list.
        for (int i = _rewardList.childCount - 1; i >= 0; i--)
        {
            Destroy(_rewardList.GetChild(i).gameObject);
        }
        // An index past rewardList leaves the list empty but still updates the button.
        if (_index < data.rewardList.Count)
        {
            RewardData rewards = data.rewardList[_index];
            for (int i = 0; i < rewards.RewardCount; i++)
            {
                RewardItem item = Instantiate(_rewardItemPrefab).GetComponent<RewardItem>();
                item.InitItem(i, _rewardList, null);
                item.SetItem(rewards.GetRewardByIndex(i));
            }
        }
        _exchangeBtn.interactable = !data.IsCanExchange(_index) && !data.IsReachExchangeGiftLimit;
    }

    private void OnExchangeClick()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "slingshot");
        // The server index is one-based: local index 0 is sent as 1.
        form.AddField("index", _index + 1);
        GameStateUtils.ActiveLoadingUntil(HTTP.Submit("action/reward/", form, (json, protoData) =>
        {
            int ret = JsonUtils.GetRequestRet(json);
            // A nonzero ret goes to the shared error handler and the window stays open.
            if (ret != 0)
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(ret, string.Empty);
                return;
            }
            AngryBirdContext.Instance.data.OnExchange(JsonUtils.GetJson(json, "data"));
            EventCenter.Invoke("AngryBirdUpdateProp", null);
            MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).Display();
            Close(null);
        }, true));
    }
}
