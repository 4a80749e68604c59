using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMenu : MonoBehaviour
{
    public static UIMenu Instance { get; private set; }

    [SerializeField]
    private Button _switchBtn;
    [SerializeField]
    private GameObject _noticeGo;
    [SerializeField]
    private GameObject _menuGo;
    [SerializeField]
    private Transform _upperContent;
    [SerializeField]
    private Transform _normalContent;
    [SerializeField]
    private GameObject _itemPrefab;

    private List<MenuFunctionItem> _items = new List<MenuFunctionItem>();

    public Transform SwitchTrans { get { return _switchBtn.transform; } }
    public bool HasPopup { get { return _menuGo.activeSelf; } }

    public static void Initialize()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(GameAssets.Load<GameObject>("Common/Menu/UI_Menu"));
            go.name = "UI_Menu";
        }
    }

    private void Awake()
    {
        Instance = this;
        _switchBtn.onClick.AddListener(ToggleMenu);
        _menuGo.SetActive(false);

        MenuFunctionData[] datas =
        {
            new MenuBuildData(true), new MenuGoldMineData(true), new MenuHandbookData(true),
            new MenuInviteData(false), new MenuLeaderboardData(false), new MenuMessageCenterData(false),
            new MenuShopData(false), new MenuBadguyData(false), new MenuCommunityData(false), new MenuSettingData(false)
        };
        foreach (MenuFunctionData data in datas)
        {
            GameObject go = Instantiate(_itemPrefab, data.IsUpper ? _upperContent : _normalContent, false);
            MenuFunctionItem item = go.GetComponent<MenuFunctionItem>();
            item.InitItem(data);
            _items.Add(item);
        }
    }

    private void Update()
    {
        if (Time.frameCount % 30 == 0)
        {
            RefreshNotice();
        }
    }

    private void RefreshNotice()
    {
        bool notice = false;
        foreach (MenuFunctionItem item in _items)
        {
            notice |= item.RefreshStatus();
        }
        _noticeGo.SetActive(notice);
    }

    public void ToggleMenu()
    {
        bool open = !_menuGo.activeSelf;
        _menuGo.SetActive(open);
        AudioPlayer.Play(open ? "PanelShow.mp3" : "PanelHide.mp3");
        GuideMgr.Instance.InvokeEvent(GuideEvent.MainMenuShow, open);
        if (open)
        {
            RefreshNotice();
            int index = 0;
            foreach (MenuFunctionItem item in _items)
            {
                if (item.IsShow())
                {
                    StartCoroutine(item.PlayAppearEffect(index++));
                }
            }
        }
    }
}
