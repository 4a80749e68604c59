using UnityEngine;
using UnityEngine.UI;

public class UISubscription : UIWin
{
    [SerializeField]
    private Button _closeBtn;

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(() => Close(null));
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        StartCoroutine(MonoSingleton<SubscriptionMgr>.Instance.RequestData());
    }
}
