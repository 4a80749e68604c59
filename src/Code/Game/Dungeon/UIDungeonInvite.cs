using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonInvite : MonoBehaviour
{
    public static UIDungeonInvite mInstance;
    private static GameAssetRequest request;

    [SerializeField]
    private Button _inviteAllBtn;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Transform _content;
    [SerializeField]
    private GameObject _itemPrefab;

    private Popup _popup;

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonInvite");
            yield return GameStateUtils.DisableInputUntil(request);
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDungeonInvite>();
        }
        yield return mInstance.Show();
    }

    private void Awake()
    {
        _popup = GetComponent<Popup>();
        _inviteAllBtn.onClick.AddListener(OnInviteAllClick);
        _closeBtn.onClick.AddListener(Hide);
        GuideMgr.Instance.SetTarget(GuideTargetID.UIDungeonInviteBtn, _inviteAllBtn.transform, GuideTargetType.UI);
    }

    private void OnDestroy()
    {
        mInstance = null;
        request.Unload();
    }

    private IEnumerator Show()
    {
        for (int i = _content.childCount - 1; i >= 0; i--)
        {
            Destroy(_content.GetChild(i).gameObject);
        }
        foreach (FriendData friend in MonoSingleton<FriendMgr>.Instance.GetAllFriendList())
        {
            Instantiate(_itemPrefab, _content, false).GetComponent<UIDungeonInviteItem>().Init(friend);
        }
        yield return _popup.Show();
        BackInfo info = new BackInfo(name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
    }

    public static void RemoveBtnListener()
    {
        if (mInstance != null)
        {
            mInstance._inviteAllBtn.onClick.RemoveAllListeners();
        }
    }

    private void OnInviteAllClick()
    {
        if (CSharpSingleton<UnionManager>.Instance.IsHaveUnion)
        {
            CSharpSingleton<AdditionalChatMgr>.Instance.SendDungeonHelp(MyChatMgr.RoomType.Union);
        }
        MonoSingleton<DungeonMgr>.Instance.DailyTaskRecordInviteFriend();
        TopTip.Show(Language.GetText("UI.MyFriends.Toptip.friendInvite", true), 2f, null);
        Hide();
    }

    public void Hide()
    {
        CoroutineProxy.Start(_popup.Hide());
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
    }
}
