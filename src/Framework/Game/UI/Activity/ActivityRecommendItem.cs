/*
 * Shows one recommendation tile with its image and routes taps. Time-limited and long-running
 * activities are raised as a "ToActivityItem" event carrying the jump value. Any other jump type
 * closes the activity panel and starts a jump coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityRecommendItem : MonoBehaviour
{
    [SerializeField] private UICdnImage _recommendActImg;//图片
    [SerializeField] private Button _recommendActBtn;

    private RecommendActionData _data;

    private void Awake()
    {
        _recommendActBtn.onClick.AddListener(RecommendActBtnClick);
        // Resetting the local transform places the tile at its parent's origin at normal scale.
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public void Init (RecommendActionData data)
    {
        // Null data leaves the tile as it was, still inactive if it was never shown.
        if (null == data) return;
        _data = data;
        // The image path is the data's imgUrl under the img/changeLog/ folder.
        _recommendActImg.url = $"img/changeLog/{_data.imgUrl}";
        gameObject.SetActive (true);
    }

    private void RecommendActBtnClick()
    {
        // A None jump makes the tap do nothing.
        if(_data.jumpType == JumpType.None) return;
        if (_data.jumpType == JumpType.LimitTimeAct || _data.jumpType == JumpType.LongTimeAct)
        {
            EventCenter.Invoke ("ToActivityItem", _data.jumpValue);
        }
        else
        {
            //1.关闭活动中心，内部关闭引导界面
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityPanel);
            //2.跳转到指定地点
            CoroutineProxy.Start (JumpInfoHelper.Jump (_data.jumpType, JumpFormType.ActionPanel, null));
        }
    }
}
