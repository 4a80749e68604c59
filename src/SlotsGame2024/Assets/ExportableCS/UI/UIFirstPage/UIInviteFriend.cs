/*
 * Sets up an invite window by matching the direct children of Container by name and wiring each
 * one to InviteMgr, to a close button or to an instantiated button set. Names not listed are left
 * untouched. The window closes itself once InviteMgr reports that every send reward has been
 * collected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInviteFriend : UIWin
{
    [SerializeField] GameObject _buttonsPrefab;
    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    private void InitUI()
    {
        Transform container = _transform.Find("Container");
        for (int i = 0, count = container.childCount; i < count; i++)
        {
            Transform transform = container.GetChild(i);
            switch (transform.name)
            {
                case "Inset":
                    MonoSingleton<InviteMgr>.Instance.SetupInset(transform);
                    break;
                case "InviteTitle":
                    MonoSingleton<InviteMgr>.Instance.SetupInsetTitle(transform);
                    break;
                case "Top":
                    transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
                    {

                        Close();
                    });
                    break;
                case "ButtonAnchor":
                    // The button prefab is placed under ButtonAnchor with its local layout kept,
                    // and it gets OnGetRewardSuccess as its reward callback.
                    Transform btns = UnityEngine.Object.Instantiate(_buttonsPrefab).transform;
                    btns.SetParent(transform, false);
                    btns.GetComponent<InviteButtons>().Init(OnGetRewardSuccess);
                    break;
            }
        }
    }
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // Raised on each open, while InitUI runs only once from OnAwake.
        EventCenter.Invoke("UpdateNoticeNum");
    }

    private void OnGetRewardSuccess()
    {
        if (MonoSingleton<InviteMgr>.Instance.HasGetAllSendReward())
        {
            Close();
        }
    }
}
