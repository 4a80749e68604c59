/*
 * Lazily loaded singleton popup that shows the summon cost and lets the player enter the dungeon.
 * Init loads the prefab once with input disabled until it arrives, instantiates it into mInstance
 * and shows it; Show announces the window with Hide as its close action, and Hide plays the prop's
 * "xiaoshi" trigger, hides the popup and sends "CloseWindow". OnDestroy clears mInstance and
 * unloads the asset, so the next Init loads it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonUseSummon : MonoBehaviour
{
    public static UIDungeonUseSummon mInstance;
    public Popup popup;
    public Text detail;
    [SerializeField] private GameObject _closeBtn = null;
    [SerializeField] private RectTransform _guideClickTarget = null;

    /// <summary>
    /// Kept static so OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest request;

    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonUseSummon");
            yield return GameStateUtils.DisableInputUntil(request);
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDungeonUseSummon>();
        }

        yield return mInstance.Show();
    }

    /// <summary>
    /// Runs during Instantiate in Init, before Show, so the cost text and guide target are ready
    /// when the popup appears.
    /// </summary>
    private void Awake()
    {
        detail.text = string.Format(Language.GetText("UI.Dungeon.UseSummon.Detail"), MonoSingleton<DungeonMgr>.Instance.Data.summonConsume);
        popup.isPopup = false;

        GuideMgr.Instance.SetTarget(GuideTargetID.DungeonClickOpenBtn, _guideClickTarget, GuideTargetType.UI);
    }

    IEnumerator Show()
    {
        yield return popup.Show();
        BackInfo backInfo = new BackInfo(mInstance.name);
        backInfo.close = mInstance.Hide;
        EventCenter.Invoke("WindowChange", backInfo);
    }

    public void Hide()
    {
        PropHide();
        StartCoroutine(popup.Hide());
        BackInfo backInfo = new BackInfo(mInstance.name);
        backInfo.isCleanList = false;
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    [SerializeField]
    private Animator PropAnimator;

    public void EnterDungeon()
    {
        // The popup hides only when battle creation reports success; otherwise it stays open.
        MonoSingleton<DungeonMgr>.Instance.CreateBattle((isSuccess) =>
        {
            if (isSuccess)
            {
                Hide();
            }
        });
    }

    private void OnDestroy()
    {
        mInstance = null;
        request.Unload();
    }

    private void PropHide()
    {
        PropAnimator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("xiaoshi"));
    }

    //外部调用
    public bool Visible
    {
        get { return popup.visible; }
    }

    public RectTransform GetGuideClickRectTransform()
    {
        return _guideClickTarget;
    }

    public void SetCloseBtnActive(bool enable)
    {
        _closeBtn.SetActive(enable);
    }
}
