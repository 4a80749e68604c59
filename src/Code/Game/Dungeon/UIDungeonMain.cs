using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonMain : MonoBehaviour
{
    public static UIDungeonMain mInstance;
    private static GameAssetRequest request;

    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private Button _summonBtn;
    [SerializeField]
    private Button _friendListBtn;
    [SerializeField]
    private Button _rewardListBtn;
    [SerializeField]
    private Button _ruleBtn;
    [SerializeField]
    private GameObject _summonEffect;
    [SerializeField]
    private GameObject _multipleGo;
    [SerializeField]
    private Text _multipleText;

    private DungeonMultipleInfo _multipleInfo;

    public bool visible { get; private set; }

    public static IEnumerator Init(DungeonMultipleInfo multipleInfo)
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonMain");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDungeonMain>();
            mInstance.gameObject.SetActive(false);
        }
        mInstance._multipleInfo = multipleInfo;
        mInstance.RefreshView(false);
    }

    private void Awake()
    {
        _summonBtn.onClick.AddListener(OnSummonClick);
        _friendListBtn.onClick.AddListener(() => StartCoroutine(UIDungeonFriendList.Show()));
        _rewardListBtn.onClick.AddListener(() => StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIDungeonRewardList)));
        _ruleBtn.onClick.AddListener(() => StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIDungeonRule)));
        _summonEffect.SetActive(false);
        GuideMgr.Instance.SetTarget(GuideTargetID.DungeonClickSummon, _summonBtn.transform, GuideTargetType.UI);
        EventCenter.AddListener("ExitDungeon", OnExitDungeon);
    }

    private void OnEnable()
    {
        SetVisible();
    }

    private void OnDestroy()
    {
        mInstance = null;
        request.Unload();
        EventCenter.RemoveListener("ExitDungeon", OnExitDungeon);
    }

    private void OnExitDungeon(object args)
    {
        Destroy(gameObject);
    }

    private void OnSummonClick()
    {
        if (MonoSingleton<DungeonMgr>.Instance.IsSelfBossSummoned())
        {
            return;
        }
        StartCoroutine(UIDungeonUseSummon.Init());
    }

    public void SetVisible()
    {
        visible = MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.NotInBattle);
        _container.SetActive(visible);
    }

    public void RefreshView(bool playEffect)
    {
        _summonBtn.interactable = !MonoSingleton<DungeonMgr>.Instance.IsSelfBossSummoned();
        bool hasMultiple = _multipleInfo != null && _multipleInfo.Multiple > 1 && _multipleInfo.Expire > 0;
        _multipleGo.SetActive(hasMultiple);
        if (hasMultiple)
        {
            _multipleText.text = string.Format("x{0}", _multipleInfo.Multiple);
        }
        if (playEffect)
        {
            PlaySummonEff();
        }
    }

    public static void PlaySummonEff()
    {
        if (mInstance == null)
        {
            return;
        }
        mInstance._summonEffect.SetActive(false);
        mInstance._summonEffect.SetActive(true);
    }
}
