/*
 * Drives the main HUD panel that shows money, stars, diamonds and up to three shield icons, and
 * animates shields and coins flying into or out of it. Initialize builds a single instance from a
 * prefab and stores it in uimain. Awake works out the on-screen and off-screen positions of the
 * left and right panels. Start caches sprites, prefabs and effect objects, registers nine
 * EventCenter listeners and a visibility callback, and OnDestroy removes the same ones. Events
 * then refresh the displayed values, slide the panels, fade the buy buttons and start coroutines
 * that move shield and coin objects with DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMain : MonoBehaviour {

    /// <summary>
    /// Builds the instance only while uimain is null, so repeated calls reuse the first one.
    /// SetAsFirstSibling puts the new root object first among its siblings. Awake runs inside
    /// Instantiate, so uimain is still null while Awake executes.
    /// </summary>
    public static void Initialize()
    {
        if (uimain == null)
        {
            GameObject _go = (GameObject)GameObject.Instantiate(Global.assets.uiMainPrefab);
            _go.name = "UI_Main";
            _go.transform.SetAsFirstSibling();
            uimain = _go.GetComponent<UIMain>();
        }
    }

	/// <summary>
	/// Stays null until Initialize runs. GoldFlyBackCoroutine checks it and stops at once when it
	/// is null.
	/// </summary>
	public static UIMain uimain;
    /// <summary>
    /// Has three slots, but Start fills only indices 0 and 1.
    /// </summary>
    public static Sprite[] shields;
    /// <summary>
    /// Filled in Start with prefabs: index 0 is CoinFly, used by CreateGold and CreateGlodMoveBack,
    /// and index 1 is ShieldTale, used by CreateShieldTale.
    /// </summary>
    List<GameObject> objs = new List<GameObject>();
	/// <summary>
	/// refreshShield reads indices 0 to 2, so the array needs at least three entries.
	/// </summary>
	public Image[] shieldDisplay;
    public Text  moneyDisplay;
	public Text  starsDisplay;
    public Text diamondDisplay;
	public Transform rightBuyArea;
	public Transform leftBuyArea;
	private GameObject ShieldEffect;
	private GameObject ShieldCrash;
	private GameObject ShieldExpo;
	private GameObject shieldTale;
	private GameObject MoneyEff;
    private GuideTarget targetForVipEarning;

    private Canvas _canvas;
    [SerializeField]private RectTransform shieldTransform;

    /// <summary>
    /// Set in Awake. The show positions are the authored anchored positions, and the hide positions
    /// move each panel sideways off screen.
    /// </summary>
    private Vector2 rightShowPosition       ;
    private Vector2 rightHidePosition       ;
    private Vector2 leftShowPosition       ;
    private Vector2 leftHidePosition       ;
    /// <summary>
    /// Always false during the novice guide, whatever SetBuyActive receives. UIMainToggle reapplies
    /// it whenever the panels are shown.
    /// </summary>
    private bool buyActive = true;
    private Vector3 destPosition;
    private Vector3 mStartPosition;
    public static int fullShieldCountForBet;

    void Awake()
    {
        // Sorting order 20 is the resting layer. GoldFlyBackCoroutine raises it to 30 for the
        // length of the effect and then sets it back to 20.
        _canvas = GetComponent<Canvas>();
        SetCanvasLayer(20);

        rightHidePosition =  rightShowPosition = right.anchoredPosition;
		// The hidden x is the panel width plus a 15 unit margin. For example, a right panel 300
		// wide hides at x = 315 and a left panel 300 wide hides at x = -315. The y value keeps the
		// shown position.
		rightHidePosition.x = right.sizeDelta.x + 15f;
        leftHidePosition = leftShowPosition = left.anchoredPosition;
		leftHidePosition.x = -left.sizeDelta.x - 15f;
        left.anchoredPosition = leftHidePosition;
    }

    void Start()
    {
        // Expects an ObjectCache on the same GameObject. The Find paths below must exist under
        // Left, or the .gameObject access throws.
        ObjectCache objectCache = gameObject.GetComponent<ObjectCache>();

        shields = new Sprite[3];
        shields[0] = objectCache.GetSprite("dun");
        shields[1] = objectCache.GetSprite("dundisable1");

        objs.Add(objectCache.Get("CoinFly") as GameObject);   //0
        objs.Add(objectCache.Get("ShieldTale") as GameObject);   //1
        ShieldEffect = transform.Find("Left/ShieldEffect").gameObject;
        MoneyEff = transform.Find("Left/MoneyEffect").gameObject;
        ShieldExpo = transform.Find("Left/ShieldExpo").gameObject;
        ShieldCrash = transform.Find("Left/ShieldCrash").gameObject;
        // Both panels start hidden. They slide in only when UIMainVisible changes and UIMainToggle
        // runs.
        right.anchoredPosition = rightHidePosition;
        left.anchoredPosition = leftHidePosition;

        // A nested Canvas with overrideSorting lets flying coins sort on the "Front UI" layer,
        // apart from the parent canvas's order.
        Canvas canvas = coinflyContainer.gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerID = SortingLayer.NameToID("Front UI");

        Transform target = left.Find("Money");
        GuideMgr.Instance.SetTarget(GuideTargetID.Money, target, GuideTargetType.UI);
        targetForVipEarning = new GuideTarget(left, Vector2.one);

        // Each AddListener here is paired with a RemoveListener in OnDestroy. Without that
        // pairing, events would reach a destroyed component.
        EventCenter.AddListener("DiamondChanged", RefreshData);
        EventCenter.AddListener("GameUpdated", RefreshData);
        EventCenter.AddListener("ShieldFly", ShieldFly);
        EventCenter.AddListener("ShieldAttacked", ShieldAttacked);
        EventCenter.AddListener("GameStart", RefreshData);
        EventCenter.AddListener("GoldClaim", MapGoldClaimAni);
        EventCenter.AddListener("VIPGoldClaim", VIPGoldClaimAni);
        EventCenter.AddListener("RefreshUIMain", RefreshData);

        EventCenter.AddListener("UIMainBuyActive", SetBuyActive);

        GameStateMgr.Instance.UIMainVisible.OnValueChanged += UIMainToggle;
    }

    void OnDestroy(){
        EventCenter.RemoveListener("DiamondChanged", RefreshData);
        EventCenter.RemoveListener("GameUpdated", RefreshData);
        EventCenter.RemoveListener("ShieldFly", ShieldFly);
        EventCenter.RemoveListener("ShieldAttacked", ShieldAttacked);
        EventCenter.RemoveListener("GameStart", RefreshData);
        EventCenter.RemoveListener("GoldClaim", MapGoldClaimAni);
        EventCenter.RemoveListener("VIPGoldClaim", VIPGoldClaimAni);
        EventCenter.RemoveListener("RefreshUIMain", RefreshData);
        EventCenter.RemoveListener("UIMainBuyActive", SetBuyActive);
        GameStateMgr.Instance.UIMainVisible.OnValueChanged -= UIMainToggle;
    }

    /// <summary>
    /// args must be a boxed bool, or the cast throws. When the HUD is hidden, only the flag is
    /// stored, and UIMainToggle applies it on the next show.
    /// </summary>
    void SetBuyActive(object args){
        buyActive = (bool)args && !Global.userData.IsOnNoviceGuide;

        if(GameStateMgr.Instance.UIMainVisible)
        {
            float endValue = !buyActive ? 0 : 1;
            // DOKill stops a scale tween that is still running without firing its OnComplete, so
            // an older SetActive callback cannot override this one. The areas are activated first
            // so the shrink animation stays visible.
            leftBuyArea.DOKill();
            leftBuyArea.gameObject.SetActive(true);
            leftBuyArea.DOScale(endValue, 0.15f).OnComplete(()=>{leftBuyArea.gameObject.SetActive(buyActive);});
            rightBuyArea.DOKill();
            rightBuyArea.gameObject.SetActive(true);
            rightBuyArea.DOScale(endValue, 0.15f).OnComplete(()=>{rightBuyArea.gameObject.SetActive(buyActive);});
        }
    }

    void updateViewData()
    {
        // RefreshData ignores its argument, so passing true has no effect.
        RefreshData(true);
    }
    //************************
    /// <summary>
    /// 刷新UI  分为两个刷新方法   钻石   星级     上边两个
    /// </summary>
    public void RefreshData(object o = null)
    {
        refreshProperty();
        refreshShield();
    }

    void refreshShield(bool refreshPreshield = false)
    {
        int _shield = Global.islandData.shield;

        // Icon i shows when the shield count is greater than i. For example, a count of 2 shows
        // the first two icons. Counts of 3 or more show all three, and 0 or below shows none.
        shieldDisplay[0].enabled = _shield > 0;
        shieldDisplay[1].enabled = _shield > 1;
        shieldDisplay[2].enabled = _shield > 2;
    }

    void refreshProperty()
    {
        moneyDisplay.text = Global.userData.Money.ValueText;
        starsDisplay.text = Global.userData.stars.ToString();

        diamondDisplay.text = Global.userData.Diamond.ValueText;
    }

    public void clickDelegate(Hashtable ht)
    {
		// Acts only on "mainUIEvt" clicks that carry a targetName. A non-empty "param" takes
		// priority, and an empty one falls back to targetName. Unmatched names do nothing.
		if (ht.ContainsKey("type") && ht.ContainsKey("targetName") && (string)ht["type"] == "mainUIEvt") {
			string param = (string)ht ["param"];
			if (param.Length == 0) {
				param = (string)ht ["targetName"];
			}
            switch (param) {
            case "Buy":
                UIShop.Show(1);
                break;
            case "Diamond":
                UIShop.Show(3);
                break;
            case "Star":
                // The stars assistant window is blocked while the novice guide runs. The other
                // buttons are not.
                if (!Global.userData.IsOnNoviceGuide) {
                    StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIAssistant, null, UIAssistant.Scene.Star));
                }
                break;
            case "Head":
                StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIProfile));
                break;
            }
        }
    }

	/// <summary>
	/// On show, the panels are activated before their slide so the tween can be seen. The buy areas
	/// snap straight to the buyActive state with no animation. On hide, each panel is deactivated
	/// only when its slide finishes.
	/// </summary>
	void UIMainToggle(bool active){
        if (active)
        {
            right.gameObject.SetActive(true);
            right.localEulerAngles = Vector2.zero;
            left.gameObject.SetActive(true);
            leftBuyArea.DOKill();
            leftBuyArea.localScale = !buyActive ? Vector3.zero : Vector3.one;
            leftBuyArea.gameObject.SetActive(buyActive);
            rightBuyArea.DOKill();
            rightBuyArea.gameObject.SetActive(buyActive);
            rightBuyArea.localScale = !buyActive ? Vector3.zero : Vector3.one;
        }

        Vector2 endValue = !active ? rightHidePosition : rightShowPosition;
        right.DOKill();
        // DOKill before each slide drops a tween that is still running, so quick toggles cannot
        // leave a panel stuck at a stale target. Each slide is then passed to
        // GameStateUtils.DisableContentUntil.
        Tween t = right.DOAnchorPos(endValue, Config.MainUITweenDuration).SetEase(Ease.OutQuad).OnComplete(delegate () {
            if (!active)
            {
                right.gameObject.SetActive(false);
            }
        }) as Tween;

        GameStateUtils.DisableContentUntil(t);

        endValue = !active ? leftHidePosition : leftShowPosition;
        left.DOKill();
        t = left.DOAnchorPos(endValue, Config.MainUITweenDuration).SetEase(Ease.OutQuad).OnComplete(delegate () {
            if (!active)
            {
                left.gameObject.SetActive(false);
            }
        }) as Tween;

        GameStateUtils.DisableContentUntil(t);
    }

    void ShieldFly(object args)
    {
        StartCoroutine(ShieldAni(args));
    }

    //*************************
    //动画更新
    IEnumerator ShieldAni(object args)
    {
        Hashtable dataObject = (Hashtable)args;
        Vector3 position = new Vector3(-11.9f, 68.1f, 0);
        if(dataObject.ContainsKey("position")){
       		position = (Vector3)dataObject["position"];
        }

        if (Global.islandData.shield == 3 && Global.islandData.preShield == 3)
        {
            AudioPlayer.Play("ShiledGainFail.mp3");
        }
        else
        {
            //播放声音
            AudioPlayer.Play("ShieldFly.mp3");
        }


        shieldTransform.position = position;

        shieldTransform.gameObject.SetActive(true);
        // The target slot is preShield + 1, clamped to 1..3. For example, preShield 0 aims at
        // Shield1, and preShield 3 aims at Shield3.
        RectTransform r = transform.FindChild("Left/Shield" + Mathf.Clamp(Global.islandData.preShield + 1, 1, 3)).GetComponent<RectTransform>();
        destPosition = r.position;
        
        // When energyDiff is above 0, the shield crashes against the frame instead of slotting in.
        // ShieldBack starts now and waits until the flying icon is deactivated further down before
        // playing the explosion particles.
        if (Wheel.Instance.energyDiff > 0)
        {
            StartCoroutine(ShieldBack(shieldTransform));
            Tween t = shieldTransform.DOMove(destPosition, 0.43333334f).SetEase(Ease.Linear);
            yield return t.WaitForCompletion();
            yield return new WaitForSeconds(0.1f);
            AudioPlayer.Play("ShieldToFrame.mp3");
            ShieldCrash.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Play();
            Shake();
            // ShieldExpo is placed here, before the icon is hidden, so ShieldBack plays the
            // explosion at this spot.
            ShieldExpo.transform.position = shieldTransform.position;
            CreateShieldTale();
        }
        else
        {
            Tween t = shieldTransform.DOMove(destPosition, 0.43333334f).SetEase(Ease.Linear);
            yield return t.WaitForCompletion();
            yield return new WaitForSeconds(0.1f);

            ShieldEffect.transform.position = destPosition;
            ShieldEffect.SetActive(true);
            AudioPlayer.Play("InsetBoard.mp3");
            Shake();
        }

        shieldTransform.position = destPosition;
        //--------------------------- 处理结果
        Hashtable ht;
        string sfx = string.Empty;

        ht = new Hashtable()
        {
            { "Play", 1 }
        };

        // Hiding the icon here is what releases the ShieldBack loop. refreshShield then redraws
        // the icons from the current count.
        shieldTransform.gameObject.SetActive(false);
        refreshShield();

        if (Wheel.Instance.energyDiff > 0)
        {
            ht["type"] = "ShieldFail";

            destPosition = shieldTransform.position;
            destPosition.y -= 0.01f;
            // Converts to screen space and back with z fixed at 7.8. This turns the point into a
            // world position 7.8 units from the camera, along the same screen ray, for whoever
            // handles WheelShieldToSpin.
            Vector3 screenPosition = Global.Camera.CameraComponent.WorldToScreenPoint (destPosition);
            screenPosition.z = 7.8f;
            destPosition = Global.Camera.CameraComponent.ScreenToWorldPoint(screenPosition);
            ht["source"] = "Wheel";
            ht["position"] = destPosition;
            // The listener receives "Play", "type", "source", "position" and "energy". After that,
            // the coroutine waits 1.5 seconds before it ends.
            ht["energy"] = Wheel.Instance.energyDiff;
            EventCenter.Invoke("WheelShieldToSpin", ht);
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            sfx = "ShiledGainSucces.mp3";
            EventCenter.Invoke("GetShield", null);
			destPosition = shieldTransform.position;

			Vector3 vector = Global.Camera.CameraComponent.WorldToScreenPoint (destPosition);
			vector.z -= 0.1f;
			destPosition = Global.Camera.CameraComponent.ScreenToWorldPoint (vector);
            AudioPlayer.Play(sfx);

			// Runs through CoroutineProxy rather than this component's StartCoroutine.
			CoroutineProxy.Start(ShortCutManager.Instance.CheckEnergy(new ReportModules(ReportPrimaryModuleID.play)));
        }
    }

    //播放护盾震动
    void Shake()
    {
        // Scales the left panel for 0.8 seconds with strength 0.05 on each axis, vibrato 10 and
        // randomness 0, fading out as it goes.
        left.DOShakeScale(0.8f, Vector3.one * 0.05f, 10, 0, true);
    }
    
    void CreateShieldTale()
    {
        GameObject go = objs[1];
        // Instantiated with no parent. shieldTale keeps only the latest copy.
        shieldTale = Instantiate(go) as GameObject;
        shieldTale.transform.localScale = Vector3.one;
    }

    void SetCanvasLayer(int sortingOrder)
    {
        _canvas.sortingLayerID = SortingLayer.NameToID("UI");
        _canvas.sortingOrder = sortingOrder;
    }

    /// <summary>
    /// Polls once per frame until the flying shield is inactive in the hierarchy. It then plays
    /// every ParticleSystem under ShieldExpo.
    /// </summary>
    IEnumerator ShieldBack(RectTransform shieldTransform)
    {
        while (shieldTransform.gameObject.activeInHierarchy)
        {
            yield return null;
        }

        ParticleSystem[] particles = ShieldExpo.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            ParticleSystem particle = particles[i];
            particle.Play();
        }
    }
    

    //修改为护盾被使用完
    void ShieldAttacked(object o){
        StartCoroutine(ShieldBroken());
    }

    //--------------------------
    IEnumerator ShieldBroken()
    {
        if (Global.islandData.shield >= 0)
        {
            Transform target;
            target = ((Transform)transform.FindChild("Left/Shield" + (Global.islandData.shield + 1)));
            if (target != null)
            {
                Animator anim = target.GetComponent<Animator>();
                anim.enabled = true;
                // Status 1 plays for one second. The animator is then turned off and scale and
                // rotation are reset, so the icon is not left at a mid-animation pose.
                anim.SetInteger("Status", 1);
                yield return new WaitForSeconds(1);
                anim.SetInteger("Status", 0);

                anim.enabled = false;
                target.localScale = Vector3.one;
                target.localEulerAngles = Vector3.zero;

                RefreshShield();

                Hashtable ht = new Hashtable();

                Vector3 destPosition = target.position;
                destPosition.y -= 0.01f;
                Vector3 localVector = Global.Camera.CameraComponent.WorldToScreenPoint(destPosition);

				// Depth is 3 when the camera is not in the Play status and 7.8 otherwise. This
				// places the event position at that distance in front of the camera.
				localVector.z = Global.Camera.Status != CameraStatus.Play ? 3f : 7.8f;

                destPosition = Global.Camera.CameraComponent.ScreenToWorldPoint(localVector);

                ht["source"] = "attacked";
                ht["position"] = destPosition;

                EventCenter.Invoke("WheelShieldToSpin", ht);
            }
        }
    }

    /// <summary>
    /// Applies the same count rule as refreshShield, but looks up Shield1 to Shield3 by path
    /// instead of using shieldDisplay.
    /// </summary>
    void RefreshShield()
    {
        Image shield1 = ((Transform)transform.FindChild("Left/Shield1")).GetComponent<Image>();
        Image shield2 = ((Transform)transform.FindChild("Left/Shield2")).GetComponent<Image>();
        Image shield3 = ((Transform)transform.FindChild("Left/Shield3")).GetComponent<Image>();
        shield1.enabled = Global.islandData.shield > 0;
        shield2.enabled = Global.islandData.shield > 1;
        shield3.enabled = Global.islandData.shield > 2;
    }

    void MapGoldClaimAni(object obj){
        StartCoroutine(MapGoldClaim(obj));
    }

    /// <summary>
    /// Static, so any caller can run it on the singleton. Each pass spawns one coin moving from the
    /// container to rect and flashes the money text red, then white. The wait starts at 0.021
    /// seconds and grows by 0.001 every pass. The last pass can finish slightly after the period
    /// ends.
    /// </summary>
    public static IEnumerator GoldFlyBackCoroutine(RectTransform rect, float period, float delay = 0)
    {
        if (uimain == null)
        {
            yield break;
        }
        uimain.SetCanvasLayer(30);
        yield return Yielders.GetWaitForSeconds(delay);
        float endTime = Time.time + period;
        float iid = 0.02f;
        while(endTime > Time.time){
            iid += 0.001f;
            uimain.moneyDisplay.color = Color.red;
            uimain.CreateGlodMoveBack(rect);
            yield return Yielders.GetWaitForSeconds(iid);
            uimain.moneyDisplay.color = Color.white;
            yield return Yielders.GetWaitForSeconds(iid);
        }

        Global.userData.Money.ResumeValue();
        uimain.moneyDisplay.color = Color.white;
        uimain.SetCanvasLayer(20);
    }

    IEnumerator MapGoldClaim(object obj){
        RectTransform rect = (RectTransform)obj;
        yield return null;
        // Waits one frame, then spawns a coin every 0.1 seconds as long as UISavingPot is both
        // claiming and shown.
        while(UISavingPot.Instance.onClaim && UISavingPot.Instance.IsShow){
            CreateGold(rect);
            yield return new WaitForSeconds(0.1f);
        }

        Global.userData.Money.ResumeValue();
    }

    void VIPGoldClaimAni(object obj){
        StartCoroutine(VIPGoldClaim(obj));
    }

    IEnumerator VIPGoldClaim(object obj){
        RectTransform rect = (RectTransform)obj;
        yield return null;
        WaitForSeconds w = new WaitForSeconds(0.1f);
        // freezeTime drops by 0.1 each 0.1 second wait, so coins spawn for about half a second
        // while input is disabled for that long. The VIP earning mask target is cleared two
        // seconds after the stream ends.
        float freezeTime = 0.5f;
        EventCenter.Invoke("SetVIPEarningMaskTarget", targetForVipEarning);
        GameStateUtils.DisableInputUntil(freezeTime);
        while(freezeTime > 0){
            CreateGold(rect);
            yield return w;
            freezeTime-=  0.1f;
        }

        Global.userData.Money.ResumeValue();
        yield return new WaitForSeconds(2.0f);
        EventCenter.Invoke("SetVIPEarningMaskTarget", null);
    }

    void CreateGold(RectTransform rect)
    {
        {
            GameObject go = objs[0];
            go = Instantiate(go) as GameObject;
            go.transform.SetParent(coinflyContainer);
            go.transform.localScale = Vector3.one;
            go.transform.position = rect.position;
            // The coin flies from rect to the container over one second. On arrival it moves
            // ShieldEffect to its position, calls ResumeValue on money, plays the collect sound
            // and destroys itself.
            go.transform.DOMove(coinflyContainer.position, 1.0f).SetEase(Ease.Linear).OnComplete(() =>
            {
                ShieldEffect.transform.position = go.transform.position;
                Global.userData.Money.ResumeValue();
                AudioPlayer.Play("MapGoldCollect.mp3");
                Destroy(go);
            });
        }
    }

    void CreateGlodMoveBack(RectTransform rect)
    {
        {
            GameObject go = objs[0];
            go = Instantiate(go) as GameObject;
            go.transform.SetParent(coinflyContainer);
            go.transform.localScale = Vector3.one;
            go.transform.position = coinflyContainer.position;
            // Flies in the opposite direction to CreateGold, over 0.8 seconds with InQuad easing.
            // MoneyEff is switched off and back on so its effect restarts on every coin.
            go.transform.DOMove(rect.position, 0.8f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                MoneyEff.transform.position = rect.position;
                MoneyEff.SetActive(false);
                MoneyEff.SetActive(true);
                Global.userData.Money.ResumeValue();
                AudioPlayer.Play("MapGoldCollect.mp3");
                Destroy(go);
            });
        }
    }



    private RectTransform _right;
    /// <summary>
    /// Found once and cached. Awake and UIMainToggle depend on a child named "Right".
    /// </summary>
    RectTransform right
    {
        get
        {
            if (_right == null)
            {
                _right = transform.FindChild("Right").GetComponent<RectTransform>();
            }
            return _right;
        }
    }

    private Transform _starPosition;
    public Transform starPosition{
        get{
            if(_starPosition == null) {
                _starPosition = transform.FindChild("Left/Star").GetComponent<Transform>();
            }
            return _starPosition;
        }
    }

    /// <summary>
    /// Not cached, so every access repeats the Find.
    /// </summary>
    public Transform starflyContainer{
        get{
            return transform.FindChild("Left/StarFly").GetComponent<Transform>();
        }
    }

    private RectTransform _left;

    RectTransform left
    {
        get
        {
            if (_left == null)
            {
                _left = transform.FindChild("Left").GetComponent<RectTransform>();
            }
            return _left;
        }
    }

    /// <summary>
    /// Not cached. Each coin spawn and each Start call runs the lookup again.
    /// </summary>
    public Transform coinflyContainer
    {
        get
        {
            return transform.FindChild("Left/CoinFly").GetComponent<RectTransform>();
        }
    }
}
