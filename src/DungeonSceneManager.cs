/*
 * Runs the dungeon boss scene: it scores the player's cannon shots, sends them to the server, and
 * plays the hits, misses, damage numbers, weak and rage states, summon and defeat sequences.
 * RequestShoot scores a shot with CountDamage, which pushes the shot's damage and flags onto
 * parallel queues. BossBeAttack pops those queues when the "DungeonShellBomb" event fires, and
 * FriendAttack feeds its own queues of friend damage and landing positions. Update turns the
 * server's weak and rage durations into local deadlines based on Time.time. The static requests
 * list holds the scene prefab load from Init and the two battle loads from LoadResource, and
 * ResourceUnload releases them when the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class DungeonSceneManager : MonoSingleton<DungeonSceneManager> {

	public GameObject container;
    public GameObject damageNumber;
    public GameObject damageDisplay;
    public GameObject cannon;
    public GameObject shell;
    public GameObject selfShell;
    public GameObject shellParent;
    public GameObject shellBombEffect;
    public GameObject shellBombPerfectEffect;
    public GameObject friendShellBoomEffect;
    public GameObject bossWeakEffect;
    public Animator weakAnimator;
    public GameObject bossLoudEffect;
    public Shaker bgShaker;

    /// <summary>
    /// The explosion object that BossBeAttack restarts for a self hit; ShowBombText picks it before
    /// each use.
    /// </summary>
    private GameObject boomEffect;
    
    /// <summary>
    /// Parallel FIFO queues filled by FriendAttack and drained one entry per non-self shell hit in
    /// BossBeAttack; a damage of 0 marks a friend miss.
    /// </summary>
    public List<int> friendShellAttackDamage = new List<int>();
    public List<Vector3> friendShellBoomPos = new List<Vector3>();

    /// <summary>
    /// Set by RequestShoot and cleared by ShowBombText when the self shell lands.
    /// Callback_ShootRequest and DeafeatBoss check it so HP refresh and the death sequence wait for
    /// the shell in flight.
    /// </summary>
    public bool isShooting = false;

    [SerializeField]
    private GameObject pointerPeferctEffect;

    public DungeonHpManager BossHp;
    public GameObject rageImg;
    public GameObject rageContainer;

    /// <summary>
    /// Set by LoadResource. BombText uses its children as 0 = double text, 1 = quadruple text, 2 =
    /// perfect, 3 = perfect at x4, 4 = miss.
    /// </summary>
    Transform perfectController;
    
    [SerializeField]
    private DungeonBossController bossCtrl;

    /// <summary>
    /// Scoring constants for CountDamage. Zone is the shot's bar position; the perfect band is the
    /// open range 0.884 ± 0.037, which is 0.847 to 0.921, and a zone of 0.966 or more is a miss.
    /// </summary>
    private int minNormalDamage = 50;
    private int maxNormalDamage = 80;
    private int minPerfectDamage = 95;
    private int maxPerfectDamage = 100;
    private float missL = 0.966f;
    private float missH = 1f;
    private float maxPerfectDamageValue = 0.884f;
    private float PerfectAngleZone = 0.037f;
    private int weakMultiple = 2;
    private int rageMultiple = 2;
    private int rageAudioId = 0;
    
    /// <summary>
    /// Parallel per-shot queues, one entry per CountDamage call, read from index 0 by BossBeAttack,
    /// SetBossLayer and ShootAudio, so self shells must land in the order they were fired.
    /// </summary>
    private List<int> hurt = new List<int>();
    private List<bool> beRage = new List<bool>();
    private List<bool> isWeak = new List<bool>();
    private List<bool> bePerfect = new List<bool>();
    private List<bool> beMiss = new List<bool>();
    private int _laughAudio = 0;

    /// <summary>
    /// Shared by the static loaders: Init clears it and puts the scene prefab at index 0, and
    /// LoadResource reads its own loads at indices 1 and 2.
    /// </summary>
    private static List<GameAssetRequest> requests = new List<GameAssetRequest>();

    /// <summary>
    /// Counts hit animations still playing, so BossBeAttackAni returns the boss to Fly only after
    /// the last overlapping hit ends.
    /// </summary>
    private int _hitReferenceCount;

    /// <summary>
    /// WeakOverTime and RageOverTime are absolute deadlines in whole seconds of Time.time, with 0
    /// meaning inactive; the Remain values are recomputed from them every frame in Update.
    /// </summary>
    private int WeakOverTime;
    private int WeakRemainTime;

    private int RageOverTime;
    private int RageRemainTime;
    private int RageTotalTime;

    protected override void OnAwake()
    {
        base.OnAwake();
        // Self shells raise "DungeonShellBomb" with a Hashtable carrying "zone" and "pos"; the two
        // listeners are removed again in OnDestroy.
        EventCenter.AddListener("DungeonShellBomb", BossBeAttack);
        EventCenter.AddListener("DungeonFriendAttack", FriendAttack);
    }

    public void RefreshSelfBossStatus()
    {
        bossCtrl.RefreshBossHp();
        // Shows the player's own boss flying if it has been summoned, otherwise sleeping.
        StartCoroutine(bossCtrl.PlayAnimation(MonoSingleton<DungeonMgr>.Instance.IsSelfBossSummoned() ? BossStatus.Fly : BossStatus.Sleep, true));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("DungeonShellBomb", BossBeAttack);
        EventCenter.RemoveListener("DungeonFriendAttack", FriendAttack);

        bgShaker = null;
        bossCtrl = null;

        // Stops the looping sleep sound that Update may have started, then releases every asset
        // request held in the static list.
        SleepAudioSwitch(false);
        ResourceUnload();
    }

    void ResourceUnload()
    {
        for (var i = 0; i < requests.Count; i++)
        {
            requests[i].Unload();
        }
    }

	public static IEnumerator Init()
    {
        requests.Clear();
        requests.Add(GameAssets.LoadAsync<GameObject>("Dungeon/Dungeon"));
        // Waits for the asynchronous load to finish before instantiating the loaded prefab.
        yield return requests[0];
        Instantiate(requests[0].asset as GameObject);
    }

    public static void UnloadResource()
    {
        if (MonoSingleton<DungeonSceneManager>.Instance != null)
            Destroy(MonoSingleton<DungeonSceneManager>.Instance.gameObject);
    }
   
    void ClearShellData()
    {
        friendShellAttackDamage.Clear();
        friendShellBoomPos.Clear();
    }

    void BossBeAttack( object selfAttackInfo )
    {
        if (GuideMgr.Instance.IsGuideingById(GuideID.DungeonInvite))
            DungeonInviteGuideData.Instance.OnShellBomb();

        // Moves the boss under the shaker's parent while hits play; SetBossLayer later moves it
        // under the cannon after a miss.
        bossCtrl.transform.SetParent(bgShaker.transform.parent);

        cannon.GetComponentInChildren<TrailRenderer>(true).enabled = true;

        // A self shot is any payload that is a Hashtable with both "zone" and "pos"; a null
        // payload or any other payload is handled as a friend shell.
        var isSelfAttack = selfAttackInfo != null && ((Hashtable)selfAttackInfo).ContainsKey("zone") && ((Hashtable)selfAttackInfo).ContainsKey("pos");
        EventCenter.Invoke("DungeonBattleViewUpdate");
        bossCtrl.RefreshBossHp();

        // Checked before the hit is shown, so a killing shot starts the defeat sequence, which
        // itself waits until isShooting is cleared.
        CheckBossDead();

        Vector3 showPos = Vector3.zero;
        int hurtNum = 0;
        bool isMiss = false;
        bool isBoom = false;

        if (isSelfAttack)
        {
            // Dequeues the oldest queued shot; all five lists must be popped together so they stay
            // aligned. A perfect or rage shot counts as a boom and shakes the background for 0.2
            // s.
            isMiss = beMiss[0];
            isBoom = bePerfect[0] || beRage[0];
            hurtNum = hurt[0];
            ShowBombText(bePerfect[0], isWeak[0], beRage[0], beMiss[0]);
            hurt.RemoveAt(0);
            beRage.RemoveAt(0);
            isWeak.RemoveAt(0);
            bePerfect.RemoveAt(0);
            beMiss.RemoveAt(0);

            showPos = (Vector3)((Hashtable)selfAttackInfo)["pos"];
		
            if(isBoom) StartCoroutine(Shake(0.2f));

            if (!isMiss)
            {
                var go = (GameObject)this.boomEffect;
                // Deactivating and reactivating restarts the effect even if it is still playing
                // from the previous shell.
                go.gameObject.SetActive(false);
                go.gameObject.SetActive(true);
                go.transform.position = showPos;
            }
        }
        else
        {
            if (friendShellAttackDamage.Count != 0)
            {
                // A friend shell with no queued entry keeps damage 0 and counts as a hit, so it
                // shows "-0".
                hurtNum = friendShellAttackDamage[0];
                isMiss = (hurtNum == 0);
                friendShellAttackDamage.RemoveAt(0);
            }
        }

        // A number is spawned for every friend shell, hit or miss, but for a self shell only on a
        // hit.
        if (!isMiss || !isSelfAttack)
        {
            GameObject go = Instantiate(damageNumber);
            go.transform.SetParent(damageDisplay.transform);
            go.transform.localScale = Vector3.one;
            if (friendShellBoomPos.Count != 0 && !isSelfAttack)
            {
                showPos = friendShellBoomPos[0];
                friendShellBoomPos.RemoveAt(0);
            }
            go.transform.position = showPos;
            if (!isMiss)
            {
                go.GetComponentInChildren<Text>(true).text = "-" + hurtNum.ToString();
            }
            NumBerAni(go, isSelfAttack, isMiss);
        }

        // Uses the joined battle's HP while in battle and the player's own boss HP otherwise, so
        // no hit animation plays once that boss is at 0.
        if (MonoSingleton<DungeonMgr>.Instance.IsInBattle())
        {
            if(MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp>0)
                StartCoroutine(BossBeAttackAni(isMiss));
        }
        else
        {
            if (MonoSingleton<DungeonMgr>.Instance.Data.remainHp>0)
                StartCoroutine(BossBeAttackAni(isMiss));
        }
    }

    void CheckBossDead()
    {
        if (bossCtrl.IsStatus(BossStatus.Dead) || MonoSingleton<DungeonMgr>.Instance.GetCurrentBossHp() > 0)
            return;

        BossHp.gameObject.SetActive(false);
        GameStateUtils.DisableInputUntil(DeafeatBoss());
    }

    public IEnumerator SetBossLayer()
    {
        // Only acts when the oldest queued self shot is a miss: after 0.2 s the shell shrinks to
        // 0.5 over 1.1 s and snaps back to scale 1, and after 0.3 s more the boss is reparented
        // under the cannon and the cannon trail is turned off.
        if (beMiss.Count > 0 && beMiss[0])
            yield return new WaitForSeconds(0.2f);
        else
            yield break;

        var shellBomb = selfShell.transform.GetChild(0);
        shellBomb.DOScale(0.5f, 1.1f).OnComplete(()=> { shellBomb.localScale = Vector3.one; });

        yield return new WaitForSeconds(0.3f);
        bossCtrl.transform.SetParent(cannon.transform);
        cannon.GetComponentInChildren<TrailRenderer>(true).enabled = false;
    }
	
	IEnumerator Shake( float time ){
		// Shakes the background for the given number of seconds.
		bgShaker.Shake();
		yield return new WaitForSeconds( time );
		bgShaker.Stop();
	}
    
    void NumBerAni( GameObject go, bool isSelf, bool isMiss )
    {
        // Self numbers use full scale and friend numbers 0.7. The number rises 100 local units
        // over 1.2 s and is destroyed when the move ends; the fade starts at 0.9 s and lasts 0.3
        // s, so it ends as the move ends.
        go.transform.localScale = Vector3.one * (isSelf ? 1 : 0.7f);
        go.transform.DOLocalMove(go.transform.localPosition + Vector3.up * 100, 1.2f).OnComplete(() =>
        {
            Destroy(go);
        });
        var txt = go.transform.GetComponentInChildren<Text>(true);
        if (!isSelf && isMiss == true)//非自己攻击的未命中
        {
            // A friend miss hides the text and fades an image instead.
            txt.enabled = false;
            var img = go.transform.GetComponentInChildren<Image>(true);
            img.gameObject.SetActive(true);
            img.DOFade(0, 0.3f).SetDelay(0.9f);
        }
        else
        {
            txt.DOFade(0, 0.3f).SetDelay(0.9f);
        }
    }

    public int CountMultiple()
    {
        // Each of weak and rage doubles damage, so the multiple is 1, 2 or 4; for example a weak
        // boss during rage gives 2 * 2 = 4.
        return (IsBossWeak ? weakMultiple : 1) * (RageRemainTime <= 0 ? 1 : rageMultiple);
    }
    
    void ShowBombText(bool isPerfect,bool isWeak ,bool isRage, bool isMiss)
    { 
        // The perfect explosion is used for a perfect shot or whenever rage is currently active,
        // based on the current rage timer rather than the recorded flag.
        boomEffect = !isPerfect && RageRemainTime <= 0 ? shellBombEffect : shellBombPerfectEffect;
        // Built from the flags recorded when the shot was fired, which can differ from
        // CountMultiple at landing time.
        var multipe = (isWeak ? weakMultiple : 1) * (isRage ? rageMultiple : 1);
        StartCoroutine(BombText(multipe, isPerfect, isMiss));
        isShooting = false;
    }

    void BecomeRage()
    {
        // Ignored while a rage deadline is already set. The looping rage sound starts only if no
        // id is held. With Time.time at 100.7 and 10 s of rage left, the deadline becomes 100 + 10
        // = 110.
        if (RageOverTime > 0)
            return;

        if(rageAudioId == 0)
            rageAudioId = AudioPlayer.Instance.Play(new AudioParms("CannonRage.mp3").Loop());

        RageOverTime = Mathf.FloorToInt(Time.time) + MonoSingleton<DungeonMgr>.Instance.Data.remainRageTime;
    }

    //显示完美效果
    void ShowPointerEffect(float zone)
    {
        // Same perfect band as CountDamage; the effect is toggled off and on so it restarts on
        // each perfect shot.
        bool isPerfect = zone > maxPerfectDamageValue - PerfectAngleZone && zone < maxPerfectDamageValue + PerfectAngleZone;
        if (isPerfect)
        {
            pointerPeferctEffect.SetActive(false);
            pointerPeferctEffect.SetActive(true);
        }

    }

    int CountDamage( float zone ){
        int damage;

        // The perfect branch is tested first; since the band ends at 0.921 and a miss starts at
        // 0.966, no zone is both perfect and a miss.
        bool isPerfect = zone > maxPerfectDamageValue - PerfectAngleZone && zone < maxPerfectDamageValue + PerfectAngleZone;
        bool isMiss = zone >= missL;

        if (isPerfect)
        {
            // Perfect damage falls from 100 at the band's centre toward 95 at its edges. For zone
            // 0.9: |0.884 - 0.9| / 0.037 ≈ 0.432, so 95 + 5 * (1 - 0.432) ≈ 97.84, floored to 97.
            damage = Mathf.FloorToInt(minPerfectDamage + (maxPerfectDamage - minPerfectDamage) * (missH - Mathf.Abs(maxPerfectDamageValue - zone) / PerfectAngleZone));
        }
        else
        {
            // Normal damage rises with the zone: zone 0.5 gives 50 + 0.5 * 30 = 65. A miss gives
            // 0, and it stays 0 after the multiple.
            damage = isMiss ? 0 : Mathf.FloorToInt(minNormalDamage + zone * (maxNormalDamage - minNormalDamage));
        }

        // Applies the current multiple, so 97 at x4 becomes 388. The flags are queued in the same
        // order for BossBeAttack to dequeue.
        damage *= CountMultiple();
        hurt.Add(damage);
        isWeak.Add(WeakRemainTime > 0);
        beRage.Add(RageRemainTime > 0);
        bePerfect.Add(isPerfect);
        beMiss.Add(isMiss);
 
        return damage;
    }

    public void ShootAudio()
    {
        if (beMiss.Count == 0) return;
        
        // Peeks at the oldest queued shot. A hit plays one of three hit sounds, because the
        // integer overload of Random.Range excludes its upper bound of 4.
        AudioPlayer.Play( !beMiss[0] ? ("AttackBoss_" + Random.Range( 1,4 ) + ".mp3") : "DungeonAttackMiss.mp3");
    }

    public void RequestShoot(float zone,float holdTime)
    {

		// Order matters: isShooting is set and the shot is queued locally before the request
		// leaves, so the shell can be played before the server answers.
		isShooting = true;

        int damage = this.CountDamage( zone );

        this.ShowPointerEffect(zone);

        WWWForm param = new WWWForm();
        // The payload is the encoded damage and multiple, signed with an MD5 of the payload, the
        // dungeon id and a fixed salt. Hold time and zone are sent in thousandths; for example
        // zone 0.884 is sent as 884.
        var data = DungeonData.AttackDataEncryption( damage , this.CountMultiple());
        var dungeonId = MonoSingleton<DungeonMgr>.Instance.Data.joinId;
        param.AddField("dungeon_id", dungeonId);
        param.AddField("data", data);
        param.AddField("sign", Utils.StringToMD5(data + dungeonId + "SIGN_SALT_PLACEHOLDER"));
        param.AddField("ClientTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        param.AddField("ProgressBarTime", (holdTime * 1000).ToString());
        param.AddField("ProgressBarNumber", (zone * 1000).ToString());
        
        StartCoroutine(MonoSingleton<DungeonMgr>.Instance.Request("dungeon/attack", param, Callback_ShootRequest));
    }

    void Callback_ShootRequest(LitJson.JsonData json)
    {
        int ret = JsonUtils.GetRequestRet(json);
        // On a failed request no local state is rolled back. Code 127509 zeroes the shell count
        // and code 127508 shows the boss-killed tip; any other code is simply ignored.
        if (ret != 0)
        {
            if (ret == 127509)
                MonoSingleton<DungeonMgr>.Instance.Data.shellNum = 0;
            if (ret == 127508)
                TopTip.Show(string.Format(Language.GetText("E.E_DUNGEON_ATTACK_BOSS_DIE"), Language.GetText("UI.Dungeon.BossName")));

            return;
        }
        MonoSingleton<DungeonMgr>.Instance.Data.ParseAttackData(json);
        MonoSingleton<DungeonMgr>.Instance.DailyTaskRecordAttack();
        // If the shell has already landed, BossBeAttack has already refreshed the view, so the
        // fresh server data is applied here; otherwise the landing will apply it.
        if (!isShooting)
        {
            EventCenter.Invoke("DungeonBattleViewUpdate");
            bossCtrl.RefreshBossHp();

            CheckBossDead();
        }

        // Rage starts locally only when the server reports more than 2 s of rage left and no local
        // rage timer is running.
        if(MonoSingleton<DungeonMgr>.Instance.Data.remainRageTime > 2 && !isRage)
        {
            EventCenter.Invoke("DungeonRage");
            BecomeRage();
        }
    }

    void ShowBossHp()
    {
        BossHp.gameObject.SetActive(true);
        BossHp.UpdateLength();
    }
    void FriendAttack(object damage)
    {
        // Friend shells are not shown while the boss is awakening or asleep.
        if (bossCtrl.CurrentStatus == BossStatus.Awake || bossCtrl.CurrentStatus == BossStatus.Sleep)
            return;

        AudioPlayer.Play("AttackBoss_" + Random.Range(1, 4) + ".mp3");

        var go = Instantiate(shell);
        // Chooses launcher 0 or 1 under shellParent. The shell's target is the first child of that
        // launcher, and the same point is queued as the position for the damage number.
        var random = Random.Range(0, 2);
        go.transform.SetParent(shellParent.transform.GetChild(random));
        go.transform.localScale = Vector3.one * 40;
        go.transform.GetComponent<DungeonShellPath>().parentPos = go.transform.parent.GetChild(0).position;
        go.transform.DOKill();
        go.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        go.transform.GetComponent<DungeonShellPath>().StartFly();


        // A hitting shell carries an inactive explosion placed at the target, for the shell path
        // to use. A missing shell is moved under the shaker instead.
        if ((int)damage > 0)
        {
            var bomb = Instantiate(friendShellBoomEffect);
            bomb.gameObject.SetActive(false);
            go.transform.GetComponent<DungeonShellPath>().boomEffect = bomb;
            bomb.transform.position = go.transform.GetComponent<DungeonShellPath>().parentPos;
        }
        else
        {
            go.transform.SetParent(bgShaker.transform);
        }

        friendShellAttackDamage.Add((int)damage);
        friendShellBoomPos.Add(go.transform.GetComponent<DungeonShellPath>().parentPos);
    }

    IEnumerator BombText( int multiple ,bool isPerfect ,bool isMiss)
    {
        if (isMiss)
        {
            perfectController.GetChild(4).gameObject.SetActive(true);
            yield return new WaitForSeconds(1);
            perfectController.GetChild(4).gameObject.SetActive(false);
            yield break;
        }
        else if(isPerfect)
        {
            // The plain perfect sound plays only without a multiple; with one, the double or
            // quadruple sound plays instead.
            if (multiple <= 1) AudioPlayer.Play("AttackPerfect.mp3");
            var index = multiple == 4 ? 3 : 2;
            perfectController.GetChild(index).gameObject.SetActive(true);
        }
        
        // With both multiples at 2, a multiple of 2 shows the double text and 4 shows the
        // quadruple text. All four texts are hidden after 1 s, while a miss shows and hides only
        // child 4.
        if (multiple == rageMultiple || multiple == weakMultiple)
        {
			AudioPlayer.Play( isPerfect ? "DoubleDamagePerfect.mp3" : "DoubleDamageNoPerfect.mp3" );
            perfectController.GetChild(0).gameObject.SetActive(true);
        }

        if(multiple == rageMultiple * weakMultiple)
        {
			AudioPlayer.Play( isPerfect ? "FouthDamagePerfect.mp3" : "FouthDamageNoPerfect.mp3" );
            perfectController.GetChild(1).gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(1);
        perfectController.GetChild(0).gameObject.SetActive(false);
        perfectController.GetChild(1).gameObject.SetActive(false);
        perfectController.GetChild(2).gameObject.SetActive(false);
        perfectController.GetChild(3).gameObject.SetActive(false);
    }

    public string GetBattleExpireStr()
    {
        // Seconds left are clamped at 0 and shown as HH:MM:SS; for example 3725 gives 01:02:05.
        // TimeSpan.Hours ignores whole days.
        var timeSpan = new System.TimeSpan(0, 0, Mathf.Max(0, (int)MonoSingleton<DungeonMgr>.Instance.Data.joinBattleRemainTime));
        var str = timeSpan.Hours.ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
        return str;
    }

    public string GetFreeSummonTime
    {
        get
        {
            // The time left is the stored timestamp minus the current local timestamp, clamped at
            // 0 and formatted the same way.
            var timeSpan = new System.TimeSpan(0, 0, Mathf.Max(0, (int)(MonoSingleton<DungeonMgr>.Instance.Data.freeSummonGetTimeRemain - NewDays.LocalTimeStamp)));
            var str = timeSpan.Hours.ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
            return str;
        }
    }

    public IEnumerator ExitBattle()
    {
        GuideMgr.Instance.InvokeEvent( GuideEvent.EnterDungeonBattle, false );

        // The scene is switched back while the cloud cover is fully shown.
        yield return Global.Camera.Cloud.Show();
        Global.Camera.Cloud.Hide();
        OnExitBattle();
    }

    void OnExitBattle()
    {
        // Restores the player's own boss: the HP bar and a flying boss if summoned, otherwise a
        // hidden bar and a sleeping boss. Then the battle's damage list and rage bar are cleared.
        if (MonoSingleton<DungeonMgr>.Instance.IsSelfBossSummoned())
        {
            BossHp.gameObject.SetActive(true);
            BossHp.remainHp = MonoSingleton<DungeonMgr>.Instance.Data.remainHp;
            BossHp.totalHp = MonoSingleton<DungeonMgr>.Instance.Data.totalHp;
            BossHp.UpdateLength();

            StartCoroutine(bossCtrl.PlayAnimation(BossStatus.Fly, true));
        }
        else
        {
            BossHp.gameObject.SetActive(false);
            StartCoroutine(bossCtrl.PlayAnimation(BossStatus.Sleep, true));
        }

        MonoSingleton<DungeonMgr>.Instance.Data.damageList.Clear();
        rageContainer.SetActive(false);
        EventCenter.Invoke("ExitDungeonBattle");
    }

    void BossHpUpdate(object obj = null)
    {
        bossCtrl.RefreshBossHp();
    }

    void Callback_FailDetail(LitJson.JsonData json)
    {

        var ret = JsonUtils.GetRequestRet(json);

        // Ignores the reply if it failed or the battle has already ended, so a late reply cannot
        // open the failure screen.
        if (ret != 0 || !MonoSingleton<DungeonMgr>.Instance.IsInBattle())
            return;

        MonoSingleton<DungeonMgr>.Instance.OnSelfBossTimeOut();
        StartCoroutine(UIDungeonFailed.Init(new DungeonFailInfo(MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp, MonoSingleton<DungeonMgr>.Instance.Data.joinTotalHp)));
    }

    public void RequestFailDetail()
    {
        WWWForm param = new WWWForm();
        param.AddField("dungeon_id", MonoSingleton<DungeonMgr>.Instance.Data.id);

        StartCoroutine(MonoSingleton<DungeonMgr>.Instance.Request("dungeon/detail", param, Callback_FailDetail));
    }

    public IEnumerator BossBeAttackAni(bool miss)
    {
        //战斗不能播放受击记录动画和由战斗跳出来得状态切换
        if (bossCtrl.IsStatus(BossStatus.Sleep) || bossCtrl.IsStatus(BossStatus.Dead))
            yield break;

        // Uses the multiple at landing time: 1 plays Hit_1, 2 plays Hit_2 and 4 plays Hit_3. A hit
        // stops any laugh sound.
        var multiple = CountMultiple();

        if (!miss)
        {
            AudioPlayer.Instance.Stop(_laughAudio);
            _laughAudio = 0;
            _hitReferenceCount++;
            yield return bossCtrl.PlayAnimation( multiple == 1 ? BossStatus.Hit_1: (multiple == 2 ? BossStatus.Hit_2 : BossStatus.Hit_3) ,false);
            yield return Yielders.GetWaitForSeconds(bossCtrl.GetAnimationTime(bossCtrl.CurrentStatus));
            _hitReferenceCount--;
        }

        // A miss while the boss is already laughing does not start a second laugh.
        if ((miss && bossCtrl.IsStatus(BossStatus.Laugh)) || bossCtrl.IsStatus(BossStatus.Sleep))
            yield break;

        // A weak boss switches to the weak loop instead of returning to Fly; DungeonBossWeak
        // ignores the call if the boss is already weak or the player is not in battle.
        if (IsBossWeak)
        {
            EventCenter.Invoke("DungeonBossWeak");
            DungeonBossWeak();
            yield break;
        }

        // The boss laughs only on a miss when no hit animation is playing. The laugh sound is
        // reused if one is still held, and the coroutine stops if a hit, sleep or death began
        // during the laugh.
        if (miss && !bossCtrl.IsHiting)
        {
            EventCenter.Invoke("DungeonMiss");

            if(_laughAudio == 0)
                _laughAudio = AudioPlayer.Instance.Play(new AudioParms() { name ="DungeonBossChaofeng.mp3" });
            yield return bossCtrl.PlayAnimation(BossStatus.Laugh, false);
            yield return Yielders.GetWaitForSeconds(bossCtrl.GetAnimationTime(BossStatus.Laugh));

            if (bossCtrl.IsHiting || bossCtrl.IsStatus(BossStatus.Sleep) || bossCtrl.IsStatus(BossStatus.Dead))
                yield break;
        }

        if (!bossCtrl.IsStatus(BossStatus.Fly) && !bossCtrl.IsStatus(BossStatus.Dead) && _hitReferenceCount <= 0)
        {
            yield return bossCtrl.PlayAnimation(BossStatus.Fly, true);
            _hitReferenceCount = 0;
        }
    }

	public IEnumerator PlaySummonEffect()
	{
        AudioPlayer.Play("SummonBoss.mp3");

        UIDungeonMain.PlaySummonEff();

		// Music is muted for the whole sequence and the saved volume is restored at the end.
		var musicVolume = AudioPlayer.Instance.GetMusicVolume();

		AudioPlayer.Instance.ChangeMusicVolume(0);

		yield return Yielders.GetWaitForSeconds(1);

		// The shake range is doubled for one 0.5 s shake, then set back to the saved value.
		var shakerRange = bgShaker.positionRange;
		bgShaker.positionRange *= 2;

		bgShaker.Shake();
		yield return Yielders.GetWaitForSeconds(0.5f);
		bgShaker.Stop();
		bgShaker.positionRange = shakerRange;

		yield return Yielders.GetWaitForSeconds(0.5f);

		yield return new WaitForEndOfFrame();

		yield return bossCtrl.PlayAnimation(BossStatus.Awake, false);

		// The awake animation is split 50% / 10% / 40%: a roar shake and the loud effect fill its
		// middle tenth, then the boss goes into its Fly loop.
		var waitTime = bossCtrl.GetAnimationTime(BossStatus.Awake);

		yield return Yielders.GetWaitForSeconds(waitTime * 0.5f);

		bgShaker.Shake();
        if (bossLoudEffect != null)
        {
            bossLoudEffect.SetActive(false);
            bossLoudEffect.SetActive(true);
        }
        yield return Yielders.GetWaitForSeconds(waitTime * 0.1f);
		bgShaker.Stop();

		yield return Yielders.GetWaitForSeconds(waitTime * 0.4f);

		yield return new WaitForEndOfFrame();

		yield return bossCtrl.PlayAnimation(BossStatus.Fly, true);

		yield return Yielders.GetWaitForSeconds(0.5f);

		AudioPlayer.Instance.ChangeMusicVolume(musicVolume);
    }

    IEnumerator DeafeatBoss()
    {
        //等代发射协程结束
        while (isShooting)
            yield return null;
        // The shot that triggered the death may still be in flight, so this waits for isShooting
        // to clear and then for the frame to finish.
        yield return new WaitForEndOfFrame();

        // Read before the death plays, so the reward screen is skipped for the invite guide even
        // if that guide ends meanwhile.
        var isSummonGuide = GuideMgr.Instance.IsGuideingById(GuideID.DungeonInvite);
        AudioPlayer.Play("BossDeafeat.mp3");
        yield return bossCtrl.PlayAnimation( BossStatus.Dead ,false);
        yield return Yielders.GetWaitForSeconds(bossCtrl.GetAnimationTime(BossStatus.Dead));

        MonoSingleton<DungeonMgr>.Instance.OnBossDeafeat();
        // Drops any friend shells still queued for the dead boss.
        ClearShellData();

        if (!isSummonGuide)
        {
            yield return UIDungeonRewardGet.Init();
            if (!MonoSingleton<DungeonMgr>.Instance.IsInBattle())
                RefreshSelfBossStatus();
        }
    }

    public static bool isRage
    {
        get
        {
            // False when the scene manager does not exist.
            return MonoSingleton<DungeonSceneManager>.Instance != null && MonoSingleton<DungeonSceneManager>.Instance.RageRemainTime > 0;
        }
    }

    void Update()
    {
        // The weak deadline is set once, from the server's remaining weak time, while the joined
        // boss is alive and weak; it is cleared again in the else branch below.
        if (MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp > 0)
        {
            if (MonoSingleton<DungeonMgr>.Instance.Data.IsBossWeak && WeakOverTime == 0)
            {
                WeakOverTime = Mathf.FloorToInt(Time.time) + (int)MonoSingleton<DungeonMgr>.Instance.Data.remainWeakTime;
            }
        }
        
        if (Time.time < WeakOverTime && MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp > 0 && MonoSingleton<DungeonMgr>.Instance.IsInBattle())
        {
            // Remaining seconds use the ceiling of Time.time: with a deadline of 110 and Time.time
            // at 109.3 the result is 0. At 0 the boss status is reset and the boss flies unless it
            // is already flying.
            WeakRemainTime = WeakOverTime - Mathf.CeilToInt(Time.time);
            if(WeakRemainTime == 0 && !bossCtrl.IsStatus( BossStatus.Fly ))
            {
                MonoSingleton<DungeonMgr>.Instance.Data.bossStatus = 0;
                StartCoroutine(bossCtrl.PlayAnimation(BossStatus.Fly, true));
            }
        }
        else
        {
            WeakOverTime = 0;
            WeakRemainTime = 0;
            AudioPlayer.Instance.Stop(weakAudioId);
            weakAudioId = 0;
        }

        // The weak effect shows only while the timer runs, the boss is alive and its animation
        // state is Weak.
        bossWeakEffect.SetActive(Time.time < WeakOverTime && MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp > 0 && bossCtrl.IsStatus(BossStatus.Weak));
        
        if (Time.time < RageOverTime && MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp > 0 && MonoSingleton<DungeonMgr>.Instance.IsInBattle())
        {
            AudioPlayer.Instance.UnPause(rageAudioId);
            // The fill is the fraction of rage time left: with a total of 10, a deadline of 110
            // and Time.time at 105, the fill is (110 - 105) / 10 = 0.5.
            RageRemainTime = RageOverTime - Mathf.CeilToInt(Time.time);

            RecordTotalRageTime();

            rageContainer.SetActive(MonoSingleton<DungeonMgr>.Instance.IsInBattle());
            rageImg.transform.GetChild(0).GetComponent<Image>().fillAmount = (RageOverTime - Time.time) / RageTotalTime;

        }
        else
        {
            rageContainer.SetActive(false);
            RageTotalTime = 0;
            RageOverTime = 0;
            RageRemainTime = 0;
            // Ending rage pauses the sound and drops its id, so BecomeRage starts a new loop next
            // time.
            AudioPlayer.Instance.Pause(rageAudioId);
            rageAudioId = 0;
        }

        cannon.SetActive(MonoSingleton<DungeonMgr>.Instance.IsInBattle());

        // Keeps the looping sleep sound in step with the boss's Sleep state every frame.
        SleepAudioSwitch(bossCtrl.IsStatus(BossStatus.Sleep));

        CountBattleTime();
    }

    void CountBattleTime()
    {
        // Checks only once every 30 frames. While the player's own boss has run out of time in
        // their own battle and is not defeated, a failure-detail request is sent.
        if (Time.frameCount % 30 != 0) return;
        if (MonoSingleton<DungeonMgr>.Instance.Data.selfBossRemainTime <= 0 && MonoSingleton<DungeonMgr>.Instance.IsInBattle() && MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.InMyBattle) && !IsBossDeafeat)
        {
            RequestFailDetail();
        }
    }

    int sleepAudioID = 0;
    AudioParms sleepAudio;
    void SleepAudioSwitch( bool play )
    {
        if (play)
        {
            // The sleep sound settings are built once and reused, and the sound is played only
            // when no id is held.
            if (sleepAudio == null)
            {
                sleepAudio = new AudioParms();
                sleepAudio.loop = true;
                sleepAudio.name = "DungeonBossSleep.mp3";
            }

            if (sleepAudioID == 0)
            {
                sleepAudioID = AudioPlayer.Instance.Play(sleepAudio);
            }
        }
        else
        {
            if (sleepAudioID != 0)
            {
                AudioPlayer.Instance.Stop(sleepAudioID);
                sleepAudioID = 0;
            }
        }
    }


    void RecordTotalRageTime()
    {
        // Captured once per rage period, when the timer first runs, so the fill ratio keeps a
        // fixed denominator; Update resets it to 0 when rage ends.
        if (RageTotalTime != 0) return;

        RageTotalTime = MonoSingleton<DungeonMgr>.Instance.Data.remainRageTime;
    }

    int weakAudioId = 0;

    void DungeonBossWeak()
    {
        if (bossCtrl.IsStatus(BossStatus.Weak) || !MonoSingleton<DungeonMgr>.Instance.IsInBattle())
            return;
        StartCoroutine(BossBeWeak());
    }

    IEnumerator BossBeWeak()
    {
        // Waits for the end of the frame before starting the looping weak sound and the weak
        // animation.
        yield return new WaitForEndOfFrame();

        if (weakAudioId == 0)
        {
            weakAudioId = AudioPlayer.Instance.Play(new AudioParms() { loop = true, name = "BossWeak.mp3" });
        }
        yield return bossCtrl.PlayAnimation(BossStatus.Weak, true);
    }

    public bool IsBossWeak
    {
        get
        {
            // True only while the server says weak and the local weak timer still has seconds
            // left.
            return MonoSingleton<DungeonMgr>.Instance.Data.IsBossWeak && WeakRemainTime > 0;
        }
    }

    public bool IsBossDeafeat
    {
        get
        {
            return MonoSingleton<DungeonMgr>.Instance.Data.IsBossDeafeat && MonoSingleton<DungeonMgr>.Instance.IsInBattle();
        }
    }

    public IEnumerator JoinBattle()
    {
        // Joining plays the Fly animation after loading, while CreateBattle does not; both raise
        // the battle events and then show the HP bar.
        bossCtrl.RefreshBossHp();
        EventCenter.Invoke("DungeonBattleViewUpdate");
        yield return LoadResource();
        yield return bossCtrl.PlayAnimation(BossStatus.Fly, true);
        GuideMgr.Instance.InvokeEvent(GuideEvent.EnterDungeonBattle, true);

        EventCenter.Invoke("EnterDungeonBattle");

        ShowBossHp();
    }

    public IEnumerator CreateBattle()
    {
        bossCtrl.RefreshBossHp();
        EventCenter.Invoke("DungeonBattleViewUpdate");
        yield return LoadResource();
        GuideMgr.Instance.InvokeEvent(GuideEvent.EnterDungeonBattle, true);

        EventCenter.Invoke("EnterDungeonBattle");

        ShowBossHp();
    }

    static IEnumerator LoadResource()
    {
        // Static, so it reaches the scene through the singleton instance. It loads the perfect
        // text panel into the container, then the weak effect under bossWeakEffect, and then
        // starts the battle UI.
        requests.Add(GameAssets.LoadAsync<GameObject>("Dungeon/Perfect"));
        yield return requests[1];
        var go = Instantiate(requests[1].asset as GameObject);
        go.transform.SetParent(MonoSingleton<DungeonSceneManager>.Instance.container.transform, false);
        MonoSingleton<DungeonSceneManager>.Instance.perfectController = go.transform;


        requests.Add(GameAssets.LoadAsync<GameObject>("Dungeon/BossWeakEffect"));
        yield return requests[2];
        go = Instantiate(requests[2].asset as GameObject);
        go.transform.SetParent(MonoSingleton<DungeonSceneManager>.Instance.bossWeakEffect.transform, false);

        yield return UIDungeonBattle.Init();
    }
}
