/*
 * One reward slot in the sign-in window. Init stores an index and a reward, shows the reward
 * preview and keeps a callback that the button calls with that index. Pressing on the reward shows
 * a localized tip looked up from the reward's property key, and releasing hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewbieLoginRewardSelectItem : MonoBehaviour
{
    [SerializeField]
    private Text _rewardTipText;
    [SerializeField]
    private Button _selectBtn;
    [SerializeField]
    private GameObject _rewardTipGo;
    [SerializeField]
    private RewardPreviewItem _rewardPreviewItem;
    /// <summary>
    /// Index passed back to the callback; the window sends it to the server as the choice index.
    /// </summary>
    private int _rewardIndex = 0;
    /// <summary>
    /// 选择明日奖励回调
    /// </summary>
    private System.Action<int> _selectRewardCallBack;
    private RewardDetailData _detailData;

    private void Awake()
    {
        // The button is optional, so a slot used only for display works without one.
        if (null != _selectBtn)
        {
            _selectBtn.onClick.AddListener(SelectTomrrowReward);
        }
        _rewardTipGo.SetActive(false);
    }

    /// <summary>
    /// 初始化选择活动奖励的数据
    /// </summary>
    /// <param name="data"></param>
    public void Init(int rewardIndex, RewardDetailData data, System.Action<int> selectRewardCallBack = null)
    {
        _rewardIndex = rewardIndex;
        _detailData = data;
        gameObject.SetActive(true);
        _rewardPreviewItem.SetItem(_detailData);
        this._selectRewardCallBack = selectRewardCallBack;
    }

    private void SelectTomrrowReward()
    {
        // With no callback, as when the window shows an already chosen reward, pressing does
        // nothing.
        if (_selectRewardCallBack != null)
            _selectRewardCallBack.Invoke(_rewardIndex);
    }

    /// <summary>
    /// 根据列表中的道具Key值获取奖励治疗
    /// </summary>
    /// <returns></returns>
    private string GetTipByPropKey()
    {
        // For example, a propertyKey of gold gives the text key UI.NewbieLogin.PropTip.gold.
        string key = "UI.NewbieLogin.PropTip." + _detailData.propertyKey;
        return Language.GetText(key);
    }

    /// <summary>
    /// 鼠标点击预览
    /// </summary>
    public void OnRewardItemClickDown()
    {
        _rewardTipText.text = GetTipByPropKey();
        _rewardTipGo.SetActive(true);
    }
    public void OnRewardItemClickUp()
    {
        _rewardTipGo.SetActive(false);
    }
}
