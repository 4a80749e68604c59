/*
 * Builds and drives the dungeon battle HUD. The static Init coroutine loads the damage-row prefab
 * and the HUD prefab, then instantiates one HUD. Visibility needs three conditions at once, and
 * Show and Hide slide the damage list, shell panel and crony panel between positions recorded in
 * Awake. Events route into RefreshView, which resizes and reorders the damage rows to match
 * DungeonMgr data and updates the shell count and the crony button. The loaded asset handles are
 * static and are unloaded when the HUD is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using XLua;

public class UIDungeonBattle : MonoBehaviour
{
    /// <summary>
    /// Set by Init and cleared in OnDestroy; while it is non-null, Init skips loading.
    /// </summary>
    public static UIDungeonBattle mInstance;
    static GameObject item;
    /// <summary>
    /// Holds the load handles in load order: index 0 is the row prefab and index 1 is the HUD
    /// prefab, as Init reads them.
    /// </summary>
    static List<GameAssetRequest> request = new List<GameAssetRequest>();

    public GameObject extraRewardDesc;
    public Transform list;
    public RectTransform listUI;
    public Text timeRemainText;
    public Text shellNum;
    public Text extraRewardText;
    public Text CronyNum;
    public GameObject inviteBtn;
    public RectTransform CronyRect;
    public GameObject CronyBtn;
    public Spine.Unity.SkeletonGraphic spine;
    public GameObject extraReward;

    /// <summary>
    /// Guards Show and Hide so repeated calls don't restart the slide tweens.
    /// </summary>
    bool visible;
    /// <summary>
    /// The joinExtraRewardRate last shown; OrderList compares against it to detect a change.
    /// </summary>
    int currentExtraReward;
    GameObject mContainer;
    /// <summary>
    /// Lazily cached first child; its own first child is the shell panel that Show and Hide slide.
    /// </summary>
    GameObject container
    {
        get
        {
            if (mContainer == null)
                mContainer = transform.GetChild(0).gameObject;
            return mContainer;
        }
    }
    Vector2 listVisiblePos;
    Vector2 listHidePos;
    Vector2 shellUIVisiblePos;
    Vector2 shellUIHidePos;
    Vector2 cronyVisiblePos;
    Vector2 cronyHidePos;

    /// <summary>
    /// Records on-screen positions and derives hidden ones: the list sits 350 units up, and the
    /// crony and shell panels sit 110 units right. For example, a list at (0,-100) hides at
    /// (0,250). All panels are then parked hidden, so Start's Show slides them in.
    /// </summary>
    void Awake()
    {
        listVisiblePos = listUI.anchoredPosition;
        listHidePos = listUI.anchoredPosition + Vector2.up * 350;

        cronyVisiblePos = CronyRect.anchoredPosition;
        cronyHidePos = CronyRect.anchoredPosition + Vector2.right * 110;
        CronyRect.anchoredPosition = cronyHidePos;

        shellUIVisiblePos = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        shellUIHidePos = shellUIVisiblePos + Vector2.right * 110;

        listUI.anchoredPosition = listHidePos;
        transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = shellUIHidePos;
        CronyBtn.gameObject.GetComponent<Button>().onClick.AddListener(OnClickCrony);
        CronyBtn.gameObject.SetActive(false);
        // Removed in OnDestroy rather than OnDisable, so it stays subscribed while the object is
        // disabled.
        GameStateMgr.Instance.UIExtraVisible.OnValueChanged += OnVisibleChanged;
    }
    
    void Start()
    {
        SetVisible(true);
    }

    /// <summary>
    /// Event listeners live only while the object is enabled; each is paired with a removal in
    /// OnDisable.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener("ExitDungeonBattle", OnExitBattle);
        EventCenter.AddListener("ExitDungeon", OnExitDungeon);
        EventCenter.AddListener("DungeonBattleViewUpdate", RefreshView);
        EventCenter.AddListener("ShellChanged", RefreshView);
        EventCenter.AddListener("CronyInviteFinish", CronyInviteFinish);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("ExitDungeonBattle", OnExitBattle);
        EventCenter.RemoveListener("ExitDungeon", OnExitDungeon);
        EventCenter.RemoveListener("DungeonBattleViewUpdate", RefreshView);
        EventCenter.RemoveListener("ShellChanged", RefreshView);
        EventCenter.RemoveListener("CronyInviteFinish", CronyInviteFinish);
    }

    void OnExitBattle(object args)
    {
        SetVisible(false);
    }

    void OnExitDungeon(object args)
    {
        // Destruction runs OnDestroy, which unloads the assets and clears mInstance, so a later
        // Init loads everything again.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        GameStateMgr.Instance.UIExtraVisible.OnValueChanged -= OnVisibleChanged;
        mInstance = null;
        // The loop variable item shadows the static prefab field of the same name.
        foreach (var item in request)
            item.Unload();

        // Emptying the list lets the next Init fill indices 0 and 1 again.
        request.Clear();
    }

    void OnClickCrony()
    {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UICrony, null, CronyType.Dungeon));
    }

    void OnVisibleChanged(bool value)
    {
        SetVisible(value);
    }

    /// <summary>
    /// Shows only when UIExtraVisible, value and IsInBattle are all true; for example, value true
    /// outside battle still hides.
    /// </summary>
    public void SetVisible(bool value)
    {
        if (GameStateMgr.Instance.UIExtraVisible && value && DungeonMgr.Instance.IsInBattle())
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Each asset load is yielded before the next starts, and the HUD is instantiated only after
    /// the row prefab is stored in item.
    /// </summary>
    public static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonDamageItem"));
            yield return request[0];
            item = request[0].asset as GameObject;
            request.Add(GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonBattle"));
            yield return request[1];
            mInstance =( Instantiate(request[1].asset as GameObject)).GetComponent<UIDungeonBattle>();
        }
    }

    void Show()
    {
        if (visible)
            return;

        visible = true;

        // The rate is shown before currentExtraReward is stored, so later refreshes detect only
        // changes made after this point.
        UpdateExtraReward();
        currentExtraReward = DungeonMgr.Instance.Data.joinExtraRewardRate;
        spine.gameObject.SetActive(false);
        // The invite button appears only in the player's own battle and never during guiding.
        if (DungeonMgr.Instance.IsStage(DungeonStage.InMyBattle) && !DungeonMgr.Instance.Data.isGuiding)
            inviteBtn.SetActive(true);
        else
            inviteBtn.SetActive(false);
        timeRemainText.gameObject.SetActive(true);
        RectTransform shellUI = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        container.SetActive(true);
        // Killing without completion stops any running Hide slide, so its OnComplete can't
        // deactivate the container Show just reactivated.
        DOTween.Kill(listUI);
        DOTween.Kill(shellUI);
        DOTween.Kill(CronyRect);
        listUI.DOAnchorPos(listVisiblePos, 0.4f);
        shellUI.DOAnchorPos(shellUIVisiblePos, 0.4f);
        CronyRect.DOAnchorPos(cronyVisiblePos, 0.4f);
        RefreshView();
        ShowCronyBtn();
    }
    
    void CronyInviteFinish(object obj)
    {
        ShowCronyBtn();
    }

    /// <summary>
    /// Shows the button only when invites are allowed, the player has no shells and invites remain:
    /// 2/3 with 0 shells shows it, while 3/3 hides it.
    /// </summary>
    void ShowCronyBtn()
    {
        var data = CSharpSingleton<CronyMgr>.Instance.GetCronyInviteItem(CronyType.Dungeon);
        if (data != null)
        {
            CronyNum.text = string.Format("{0}/{1}", data.CurrentNum, data.MaxNum);
            CronyBtn.gameObject.SetActive(CSharpSingleton<CronyMgr>.Instance.CanInviteByType(CronyType.Dungeon) && DungeonMgr.Instance.Data.shellNum == 0 && data.CurrentNum < data.MaxNum);
        }
        else
        {
            CronyBtn.gameObject.SetActive(false);
        }
    }

    void Hide()
    {
        if (!visible)
            return;
        visible = false;
        timeRemainText.gameObject.SetActive(false);
        RectTransform shellUI = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        DOTween.Kill(listUI);
        DOTween.Kill(shellUI);
        DOTween.Kill(CronyRect);
        // The container is deactivated only after the list has finished sliding away.
        listUI.DOAnchorPos(listHidePos, 0.4f).OnComplete(delegate () { container.SetActive(false); });
        shellUI.DOAnchorPos(shellUIHidePos, 0.4f);
        CronyRect.DOAnchorPos(cronyHidePos, 0.4f);
    }

    void Update()
    {
        // Refreshes the countdown text every 30th frame and stops updating it once the boss is
        // defeated.
        if (Time.frameCount % 30 == 0)
        {
            if (!DungeonSceneManager.Instance.IsBossDeafeat)
                timeRemainText.text = DungeonSceneManager.Instance.GetBattleExpireStr();
        }
    }

    /// <summary>
    /// Adds or removes rows until childCount equals damageList.Count, passing the final count back
    /// by ref. New rows are appended, and removals take the first child.
    /// </summary>
    void PrepareListItem(ref int childCount)
    {
        while (DungeonMgr.Instance.Data.damageList.Count != childCount)
        {
            if (DungeonMgr.Instance.Data.damageList.Count > childCount)
            {
                GameObject newItem = Instantiate(item);
                newItem.transform.SetParent(list);
                newItem.transform.localScale = Vector3.one;
                newItem.transform.localPosition = Vector3.zero;
                childCount++;
            }
            else
            {
                Transform _item = list.GetChild(0);
                // Detached before Destroy, because Destroy waits until frame end; this way the
                // list's child count and GetChild indices in OrderList already exclude the removed
                // row.
                _item.parent = null;
                Destroy(_item.gameObject);
                childCount--;
            }
        }
    }

    /// <summary>
    /// Takes an unused object parameter so it can serve directly as an EventCenter listener.
    /// </summary>
    void RefreshView(object obj = null)
    {
        ShowCronyBtn();
        int childCount = list.childCount;
        PrepareListItem(ref childCount);
        OrderList(childCount);
        shellNum.text = DungeonMgr.Instance.Data.shellNum + "/" + DungeonMgr.Instance.Data.shellNumEveryDay;
    }

    /// <summary>
    /// For each entry i, moves the row whose data uid matches to sibling index i, then writes entry
    /// i into whatever row now sits at i. New rows have null data and are skipped in the search
    /// until they are written. For example, with rows [B,A] and data [A,B], i=0 finds A at j=1 and
    /// moves it first, giving [A,B].
    /// </summary>
    void OrderList(int childCount)
    {
        for (int i = 0; i < DungeonMgr.Instance.Data.damageList.Count; i++)
        {
            int j;
            for (j = 0; j < childCount; j++)
            {
                UIDungeonDamageItem itemComponent = list.GetChild(j).GetComponent<UIDungeonDamageItem>();;
                if (itemComponent.data == null)
                    continue;
                if (itemComponent.data.uid == DungeonMgr.Instance.Data.damageList[i].uid)
                {
                    GameObject itemGo = list.GetChild(j).gameObject;
                    itemGo.transform.SetSiblingIndex(i);
                    break;
                }
            }

            UIDungeonDamageItem itemComponent2 = list.GetChild(i).GetComponent<UIDungeonDamageItem>();
            itemComponent2.data = DungeonMgr.Instance.Data.damageList[i];
            itemComponent2.isPlayCannonIconAni = DungeonMgr.Instance.Data.damageList[i].hasChange;
            // The effect plays when the rate has changed and this entry is flagged. Updating
            // currentExtraReward right away makes it play only once per change, even if several
            // entries are flagged.
            if (DungeonMgr.Instance.Data.joinExtraRewardRate != currentExtraReward && DungeonMgr.Instance.Data.damageList[i].hasChange)
            {
                PlayExtraRewardEffect();
                itemComponent2.PlayExtraRewardEffect();
                currentExtraReward = DungeonMgr.Instance.Data.joinExtraRewardRate;
                UpdateExtraReward();
            }
            
            // Clearing the flag on the shared data stops the cannon animation and reward effect
            // from replaying on the next refresh.
            DungeonMgr.Instance.Data.damageList[i].hasChange = false;
        }
    }

    void UpdateExtraReward()
    {
        extraReward.SetActive(!DungeonMgr.Instance.Data.isGuiding);
        extraRewardText.text = "+" + DungeonMgr.Instance.Data.joinExtraRewardRate + "%";
    }

    void PlayExtraRewardEffect()
    {
        StartCoroutine(PlaySpine());
    }

    /// <summary>
    /// Clears startingAnimation and waits one end of frame before enabling the graphic. It then
    /// starts "animation" through ChangeAnimation and hides the graphic again after
    /// WaitForCompletion.
    /// </summary>
    IEnumerator PlaySpine()
    {
        spine.startingAnimation = string.Empty;
        yield return new WaitForEndOfFrame();

        spine.gameObject.SetActive(true);
        spine.ChangeAnimation("animation", true);
        yield return spine.WaitForCompletion();
        spine.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turning the panel off and then on re-runs its disable and enable handling, even when it is
    /// already open.
    /// </summary>
    public void OnClickExtraReward()
    {
        extraRewardDesc.SetActive(false);
        extraRewardDesc.SetActive(true);
    }

    public void HideExtraReward()
    {
        extraRewardDesc.SetActive(false);
    }

    /// <summary>
    /// Invites are allowed only in the player's own battle with HP left; once HP reaches 0, only a
    /// completion tip is shown.
    /// </summary>
    public void InviteFriend()
    {
        if (!DungeonMgr.Instance.IsStage(DungeonStage.InMyBattle))
            return;

        if (DungeonMgr.Instance.Data.joinRemainHp <= 0)
        {
            TopTip.Show(Language.GetText("UI.Dungeon.Battle.Complete", true));
            return;
        }

        StartCoroutine(ShowList());
    }

    IEnumerator ShowList()
    {
        yield return UIDungeonInvite.Init();
    }

    public void QuickPay()
    {
        QuickBuyProp.Buy("dungeongun", new ReportModules(ReportPrimaryModuleID.dungeon));
    }
}
