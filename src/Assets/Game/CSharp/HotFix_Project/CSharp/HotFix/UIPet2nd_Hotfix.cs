/*
 * Runs the detail popup for one pet. Show looks up its PetData, and ShowPanel plays the popup in,
 * fills the title, energy and level-up parts through RefreshPanel, and announces the window. Hide
 * plays it out. While visible, the panel handles "PetDataChange" events for its pet by replaying a
 * level-up effect or a feed charge effect. The buttons only route to tips, purchases or PetMgr
 * calls, and the redraw comes from those events.
 */
using System;
using System.Collections;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIPet2nd : MonoBehaviour
{
    private UIPet _uiBG;
    private static UIPet2nd _2nd;
    private static GameAssetRequest _request;

    public Transform energyTransForPetGuide;
    public Transform levelUpTransForPetGuide;
    public Transform firstCloseTransForPetGuide;

    [SerializeField]
    private Popup popUp;
    [SerializeField]
    private RectTransform _bg;
    [SerializeField]
    private UIPet2ndTitle title;
    [SerializeField]
    private UIPet2ndEnergy energy;
    [SerializeField]
    private UIPetLvUpInfo lvUpInfo;

    private PetData data;

    [SerializeField]
    private CanvasGroup mask;
    [SerializeField]
    private Text titleLevel;
    [SerializeField]
    private Text txtBtnBottom;
    [SerializeField]
    private Transform petEffectPos;
    [SerializeField]
    private Transform endOfVolume;
    [SerializeField]
    private Button btnLvUp;

    public bool active
    {
        get { return gameObject.activeInHierarchy; }
    }

    public int id
    {
        get
        {
            if (data == null)
            {
                return 0;
            }
            return data.id;
        }
    }

    /// <summary>
    /// Starts hidden with the mask transparent. Listeners are added here, and events that arrive
    /// while the panel is hidden are dropped by the activeInHierarchy check in OnDataChange.
    /// </summary>
    private void Awake()
    {
        ResetBgSize();
        gameObject.SetActive(false);
        petEffectPos.gameObject.SetActive(false);
        mask.alpha = 0f;
        mask.gameObject.SetActive(false);
        btnLvUp.onClick.AddListener(OnBtnLvUpClick);
        EventCenter.AddListener("PetDataChange", OnDataChange);
        EventCenter.AddListener("Logout", OnLogout);
    }

    private void ResetBgSize()
    {
        // Grows the background on screens taller than 16:9 portrait. At 2340x1080, extra =
        // 2340/1080*9/16 - 1 ≈ 0.219 and offset ≈ 28.4, so the height grows by about 56.9 and y
        // moves up by 28.4. At 1920x1080, extra is 0 and the defaults apply.
        float extra = (float)Screen.height / (float)Screen.width / 16f * 9f - 1f;
        if (extra <= 0f)
        {
            _bg.anchoredPosition = new Vector2(0f, -26.75f);
            _bg.sizeDelta = new Vector2(550f, 780f);
            return;
        }
        float offset = extra * 130f;
        _bg.sizeDelta = new Vector2(550f, 780f + offset * 2f);
        _bg.anchoredPosition = new Vector2(0f, -26.75f + offset);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("PetDataChange", OnDataChange);
        EventCenter.RemoveListener("Logout", OnLogout);
        CSharpSingleton<UIPetMgr>.Instance.OnGameObjectDestroy<UIPet2nd>(this);
    }

    private void OnLogout(object obj)
    {
        // These are the same removals as in OnDestroy, so after logout the panel stops reacting to
        // pet data.
        EventCenter.RemoveListener("PetDataChange", OnDataChange);
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    public void OnBtnFeedClick()
    {
        if (!data.CanFeed)
        {
            TopTip.Show(Language.GetText("UI.Pet.Detail.FullEnergy", true), 2f, null);
            return;
        }
        if (Global.userData.Heart.Value <= 0L)
        {
            QuickBuyProp.Buy("heart", new ReportModules(ReportPrimaryModuleID.pet));
            StartCoroutine(CSharpSingleton<UIPetMgr>.Instance.HideGoofs());
        }
        else
        {
            PetMgr.Instance.Feed(id, 1);
        }
    }

    private void OnBtnLvUpClick()
    {
        // Checks run in order: unowned pets get the patch tip, then the pet's own cap, then the
        // manager's MaxLevel, and only then the patch count through CanLevelUp, so the cap
        // messages win over the patch tip.
        if (!PetMgr.Instance.OwnPet(id))
        {
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPetPatchTip, null, data.id));
            StartCoroutine(CSharpSingleton<UIPetMgr>.Instance.HideGoofs());
            return;
        }
        if (data.level >= data.lvMax)
        {
            TopTip.Show(Language.GetText("UI.Pet.Detail.lvMax", true), 2f, null);
            return;
        }
        if (data.level >= PetMgr.Instance.MaxLevel)
        {
            TopTip.Show(Language.GetText("UI.Pet.Detail.needNextIsland", true), 2f, null);
            return;
        }
        if (!data.CanLevelUp)
        {
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPetPatchTip, null, data.id));
            StartCoroutine(CSharpSingleton<UIPetMgr>.Instance.HideGoofs());
            return;
        }
        PetMgr.Instance.LevelUp(id);
    }

    private void OnDataChange(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        Hashtable ht = (Hashtable)obj;
        if ((int)ht["id"] != id)
        {
            return;
        }
        // The level in titleLevel is taken as the level before this change. If data.level differs,
        // the event is handled as a level-up and any feed flag in it is ignored.
        if (data.level != Convert.ToInt32(titleLevel.text))
        {
            OnLvUp();
            return;
        }
        if (ht.ContainsKey("feed") && (bool)ht["feed"])
        {
            OnFeed(ht);
        }
    }

    private void OnLvUp()
    {
        // Input stays blocked until the effect finishes. Energy refreshes at once, while the panel
        // redraws only when lvUpInfo's text effect calls back.
        GameStateUtils.DisableInputUntil(PetLvUpEffect.Show(btnLvUp.transform.position, petEffectPos.position, id));
        energy.UpdateEnergy();
        StartCoroutine(lvUpInfo.PlayTextEffect(() =>
        {
            StartCoroutine(PetLvUpEffect.ShowHit(btnLvUp.transform.position, 0f));
            RefreshPanel();
        }));
    }

    private void OnFeed(Hashtable ht)
    {
        if (!PetMgr.Instance.OwnPet(data.id))
        {
            return;
        }
        GameStateUtils.DisableInputUntil(Feed(ht));
    }

    private IEnumerator Feed(Hashtable ht)
    {
        // Stops the once-a-second energy refresh so it can't overwrite the bar while the charge
        // effect, which calls UpdateEnergyDynamic, plays.
        energy.DisableUpdateEnergy = true;
        yield return PetChargeEffect.ShowOnUI(CSharpSingleton<UIPetMgr>.Instance.HeartPos, Vector3.zero, energy.btnFeedPos, endOfVolume, energy.UpdateEnergyDynamic);
        energy.DisableUpdateEnergy = false;
        // Only pet id 5 reads the event's "repair" entry.
        if (id == 5)
        {
            yield return Repair((JsonData)ht["repair"]);
        }
    }

    private IEnumerator Repair(JsonData json)
    {
        // The value is unwrapped again by the same key. With no keys nothing happens; otherwise
        // the pet UI quits, the camera returns to the island, the repair runs, and one daily
        // mission use is recorded.
        json = JsonUtils.GetJson(json, "repair");
        if (json == null || json.Keys.Count <= 0)
        {
            yield break;
        }
        CSharpSingleton<UIPetMgr>.Instance.Quit();
        yield return Global.Camera.Play(CameraStatus.Island);
        yield return PetMgr.Instance.RepairSelfIsland(json);
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("seaStarSkill", 1);
    }

    public void Show(int id, Action callBack = null)
    {
        data = PetMgr.Instance.GetData(id);
        // Awake leaves this object inactive, and an inactive MonoBehaviour can't start coroutines,
        // so ShowPanel runs through CoroutineProxy.
        CoroutineProxy.Start(ShowPanel(callBack));
        transform.SetAsLastSibling();
    }

    private IEnumerator ShowPanel(Action callBack)
    {
        AudioPlayer.Play("petDetailShowTime.mp3");
        petEffectPos.gameObject.SetActive(true);
        RefreshPanel();
        EventCenter.Invoke("PetRawImg", Utils.Hash(new object[] { "id", id, "show", true }));
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = OnBtnCloseClick;
        EventCenter.Invoke("WindowChange", backInfo);
        // The key joins the user id and the pet id, so uid 42 and pet 7 give "PetNew427". It is
        // deleted whenever this pet's detail opens.
        string newKey = string.Format("PetNew{0}{1}", Global.userData.uid, id);
        if (PlayerPrefs.HasKey(newKey))
        {
            PlayerPrefs.DeleteKey(newKey);
        }
        yield return popUp.Show();
        mask.gameObject.SetActive(true);
        mask.alpha = 0f;
        mask.DOFade(1f, 0.3f).SetDelay(0.2f);
        // The pet voice plays one second after the popup unless the pet guide is running. The
        // callback runs last either way.
        if (!GuideMgr.Instance.IsGuideingById(GuideID.Pet))
        {
            yield return new WaitForSeconds(1f);
            GuideAudioPlayer.Instance.PlayPetAudio(id);
        }
        if (callBack != null)
        {
            callBack();
        }
    }

    public void OnBtnCloseClick()
    {
        AudioPlayer.Play("petDetailHideTime.mp3");
        CSharpSingleton<UIPetMgr>.Instance.OnBtnBackClick();
    }

    public IEnumerator Hide(Action callBack = null)
    {
        GuideAudioPlayer.Instance.StopPetAudio();
        transform.SetAsLastSibling();
        petEffectPos.gameObject.SetActive(false);
        PetCameraController.Instance.HideDraw(false);
        BackInfo backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);
        // The mask fade isn't awaited and runs alongside popUp.Hide. The callback fires once the
        // popup has hidden.
        mask.DOFade(0f, 0.2f).OnComplete(() => mask.gameObject.SetActive(false));
        yield return popUp.Hide();
        if (callBack != null)
        {
            callBack();
        }
    }

    private void RefreshPanel()
    {
        PetCameraController.Instance.DrawPet(id, false, default(Vector3), 60f);
        title.Init(data);
        energy.Init(data);
        lvUpInfo.Show(data);
        if (PetMgr.Instance.OwnPet(data.id))
        {
            txtBtnBottom.text = Language.GetText("UI.MapGold.levelup", true);
        }
        else
        {
            txtBtnBottom.text = Language.GetText("UI.Pet.UnLock", true);
        }
    }
}
