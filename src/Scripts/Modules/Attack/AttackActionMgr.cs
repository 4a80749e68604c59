/*
 * Runs the attack sequence on the island this component sits on. Initialize loads the cannon and
 * shell prefabs once, MoveCameraToIsland shows them and swings the camera, and
 * TakeCannonAimAtTarget aims the cannon. LaunchShell then flies the shell on a ballistic arc and
 * plays either a shield or turtle defence or a building hit, while ShootElectricEel is the
 * electric-eel pet's own strike sequence. Cannon and shell hang under one anchor transform, and
 * _currentShell is either the normal shell or a pet shell swapped in by ReplaceShellWithPet.
 * BackToWheel ends by calling ClearDataAndStatus, which resets IsInitialized, so Initialize runs
 * again before the next attack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AttackActionMgr : MonoSingleton<AttackActionMgr>
{
    /// <summary>
    /// Parent of cannon and shell, created once under the camera and only deactivated on clear.
    /// LaunchShell detaches it to world space so the shell does not move with the camera that
    /// follows it; BackToWheel reattaches it.
    /// </summary>
    private Transform _modelAnchorTrans;
    private Shell _normalShell;
    /// <summary>
    /// Either _normalShell or a pet shell set by ReplaceShellWithPet; every launch, reset and hit
    /// step acts on this one.
    /// </summary>
    private Shell _currentShell;
    /// <summary>
    /// Local pose captured from the shell prefab in Initialize and reapplied by ResetShell, so each
    /// launch starts from the same spot.
    /// </summary>
    private Vector3 _shellInitialPosition;
    private Vector3 _shellInitialEulerAngles;
    /// <summary>
    /// Replaced by the pet scale in ReplaceShellWithPet and by unit scale when ResetShell(true) is
    /// called.
    /// </summary>
    private Vector3 _shellScale;
    
    /// <summary>
    /// Handle of the whistle sound, stopped when the shell hits a building or is defended.
    /// </summary>
    private int _shellFlyAudioId;
    
    public bool IsInitialized { get; private set; }
    public Island Island { get; private set; }
    public AttackCannon Cannon { get; private set; }
    
    private GameAssetRequest _assetRequest;
    
    protected override void OnAwake()
    {
        base.OnAwake();
        Island island = GetComponent<Island>();
        this.Island = island;
        Global.attackIsland = island;
        // Hides the island as soon as the component wakes; the listener added next is removed in
        // OnDestroy.
        StartCoroutine(Island.Hide(false));
        EventCenter.AddListener("AttackStatus", OnAttackStatusChange);
    }
    
    /// <summary>
    /// Destroys the cannon and shells but keeps the anchor. Unity's overloaded null comparison
    /// treats destroyed objects as null, and IsInitialized false makes Initialize build new copies.
    /// </summary>
    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        
        IsInitialized = false;
        if(null != Island)
        {
            Island.data = null;
            // Unity cannot start a coroutine on an inactive GameObject, so hiding is skipped then.
            if (gameObject.activeSelf)
            {
                StartCoroutine(Island.Hide(false));
            }
        }
        if(null != _modelAnchorTrans)
        {
            _modelAnchorTrans.gameObject.SetActive(false);
        }
        if (null != Cannon)
        {
            UnityEngine.Object.Destroy(Cannon.gameObject);
        }
        
        if (null != _normalShell)
        {
            UnityEngine.Object.Destroy(_normalShell.gameObject);
        }
        
        if (null != _currentShell)
        {
            UnityEngine.Object.Destroy(_currentShell.gameObject);
        }
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_assetRequest != null)
        {
            _assetRequest.Unload();
        }
        EventCenter.RemoveListener("AttackStatus", OnAttackStatusChange);
    }
    
    private void OnAttackStatusChange(object args)
    {
        // Expects a boxed int; any nonzero value turns the island's hide effect on, and a non-int
        // argument makes the cast throw.
        Island.hideEffectActive = (int)args != 0;
    }

    public IEnumerator Initialize()
    {
        // A second call while initialized does nothing; the anchor is built only once and survives
        // clears.
        if (IsInitialized == false)
        {
            if (null == _modelAnchorTrans)
            {
                _modelAnchorTrans = new GameObject("Attack").transform;
                _modelAnchorTrans.SetParent(Global.Camera.transform, true);
                _modelAnchorTrans.gameObject.SetActive(false);
            }
            
            _assetRequest = GameAssets.LoadAsync<GameObject>("Common/Attack/AttackAssets");
            yield return this._assetRequest;

            // The loaded prefab is only a container of references. It is instantiated to read
            // AttackAssets and destroyed after the cannon and shell copies exist.
            var attackGameObj = UnityEngine.Object.Instantiate(_assetRequest.asset as GameObject);
            var assets = attackGameObj.GetComponent<AttackAssets>();

            attackGameObj = UnityEngine.Object.Instantiate(assets.attackCannon);
            Cannon = attackGameObj.GetComponent<AttackCannon>();
            Cannon.transform.SetParent(_modelAnchorTrans, false);
            Cannon.gameObject.SetActive(false);

            attackGameObj = UnityEngine.Object.Instantiate(assets.attackShell);
            attackGameObj.SetActive(false);
            _normalShell = attackGameObj.GetComponent<Shell>();
            // Read before reparenting; SetParent with worldPositionStays false then keeps these
            // same local values under the anchor.
            _shellInitialEulerAngles = attackGameObj.transform.localEulerAngles;
            _shellInitialPosition = attackGameObj.transform.localPosition;
            _shellScale = attackGameObj.transform.localScale;
            _normalShell.transform.SetParent(_modelAnchorTrans, false);
            _currentShell = _normalShell;
            
            UnityEngine.Object.Destroy(assets.gameObject);
            this.IsInitialized = true;
        }
    }

    /// <summary>
    /// Needs Initialize to have finished, because Cannon and the anchor are used directly.
    /// </summary>
    public IEnumerator MoveCameraToIsland()
    {
        _modelAnchorTrans.gameObject.SetActive(true);
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Attack);
        EventCenter.Invoke("UIMainBuyActive", false);
        EventCenter.Invoke("WheelButtonAnimation", false);
        
        Cannon.gameObject.SetActive(true);
        Cannon.Prepare();
        
        yield return Yielders.GetWaitForSeconds(0.3f);

        // The wheel-button animation is disabled until the camera move to the attack view
        // completes.
        yield return Global.Camera.Play(CameraStatus.Attack);
        EventCenter.Invoke("WheelButtonAnimation", true);
        
    }

    public IEnumerator BackToWheel(GameObject emojiItemGO)
    {
        // Reattaches the anchor that LaunchShell set loose, keeping its world pose.
        _modelAnchorTrans.SetParent(Global.Camera.transform, true);
        yield return Yielders.GetWaitForSeconds(0.1f);

        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Attack);

        Cannon.Back();
        
        yield return EmojiHelper.DestroyItem(emojiItemGO);

        AttackTargetUser.Hide();

        AudioPlayer.Play("AttackReturn.mp3");
        yield return Global.Camera.Play(CameraStatus.Play);
        EventCenter.Invoke("UIMainBuyActive", true);
        // Runs last, so the cannon and shells are destroyed only after the camera is back.
        ClearDataAndStatus();
    }

    public IEnumerator TakeCannonAimAtTarget(bool aimAtPet = false,Action onComplete = null)
    {
        Action turn  = () =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        };
        // With pet 2 in use the cannon is not aimed and onComplete fires at once; otherwise it
        // fires after TakeAim finishes.
        if (UISkillSelector.IsUsingPet(2))
        {
            turn();
        }
        else
        {
            Vector3 targetPosition;

            if (aimAtPet)
            {
                // A fixed offset in this island's local space, converted to world space like the
                // building target below.
                targetPosition = new Vector3(0, 5.5f, -.88f);
                targetPosition = transform.TransformPoint(targetPosition);
            }
            else
            {
                // GetBombConfig gives an island-local point for the goal building, so
                // TransformPoint turns it into the world point the cannon aims at.
                targetPosition = Island.GetBombConfig(AttackController.Instance.currentIslandData.islandId, AttackController.Instance.GoalBuildingIndex);
                targetPosition = transform.TransformPoint(targetPosition);
            }

            yield return Cannon.TakeAim(transform, targetPosition);
            turn();
        }

    }

    public IEnumerator LaunchShell()
    {
        Cannon.Shoot();
        // ResetShell(false) keeps the current shell, which may be a pet shell, and hides it until
        // the shoot delay passes.
        ResetShell(false);
        
        yield return Yielders.GetWaitForSeconds(Cannon.shootDelay);
        _currentShell.gameObject.SetActive(true);
        _currentShell.transform.position = Cannon.GetShellLaunchPosition();
        Cannon.attackEffect.SetActive(true);

        Vector3 targetPosition;
        Vector3 shellForce;
        Vector3 shellVelocity;
        float flyTime;
        float minTime;

        // Must follow the placement at the muzzle, because the trajectory starts from the shell's
        // current position.
        CalculateTrajactory(out targetPosition, out shellForce, out shellVelocity, out flyTime, out minTime);


        LaunchShell(shellForce, shellVelocity);

        _shellFlyAudioId = AudioPlayer.Play("AttackCannonWhistle.mp3");
        
        _modelAnchorTrans.SetParent(null, true);
        
        StartCoroutine(CameraFollowShell(0.2f));

        AttackResultData attackResultData = AttackController.Instance.attackResultData;

        // The shell's collider is on only when the defence succeeds.
        _currentShell.colliderEnabled = attackResultData.IsDefendSuccess;

        // A turtle defence adds no shield, no sound and no building hit here.
        if (attackResultData.IsTurtleDefend)
        {
            yield break;
        }

        if (attackResultData.IsDefend || attackResultData.IsMiniShieldDefend)
        {
            // Shows the shield 60% of the way through the descent. With apex time 1 s and total
            // time 2 s, the delay is 1 + (2 − 1) × 0.6 = 1.6 s.
            yield return ShowShield(targetPosition, flyTime + (minTime - flyTime) * 0.6f);
        }

        if (attackResultData.IsDefendSuccess)
        {
            // 引导教程有炸弹特效，音效播太早
            if (Global.islandData.islandId < 3)
            {
                yield return new WaitForSeconds(0.5f);
                AudioPlayer.Play("NewGuide_27.mp3");
            }
        }
        else
        {
            // 打壳，播放物理模块中的另一套爆炸特效
            StartCoroutine(PlayShellHitBuilding(minTime));
        }
    }

    /// <summary>
    /// Puts the current shell back under the anchor at the captured local pose and hides it; with
    /// resetToNormal it also drops any pet shell and uses unit scale.
    /// </summary>
    public void ResetShell(bool resetToNormal = false)
    {
        if (resetToNormal)
        {
            // 重置後默認使用普通炮彈
            _currentShell = _normalShell;
            _shellScale = Vector3.one;
        }
        _currentShell.Reset();
        _currentShell.transform.localPosition = _shellInitialPosition;
        _currentShell.transform.localScale = _shellScale;
        _currentShell.transform.localEulerAngles = _shellInitialEulerAngles;
        // worldPositionStays false keeps the local values just set.
        _currentShell.transform.SetParent(_modelAnchorTrans, false);
        _currentShell.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds an arc whose apex is 5 units above the higher of start and end. Example: start and
    /// end both at y 0 give top 5, up √(2·9.81·5) ≈ 9.90, apex time ≈ 1.01 s and total ≈ 2.02 s.
    /// The horizontal speed is the distance divided by that total. targetPosition is returned in
    /// island-local space.
    /// </summary>
    private void CalculateTrajactory(out Vector3 targetPosition, out Vector3 shellForce, out Vector3 shellVelocity, out float flyTime, out float minTime)
    {
        const float gravity = 9.81f;
        targetPosition = Island.GetBombConfig(AttackController.Instance.currentIslandData.islandId, AttackController.Instance.GoalBuildingIndex);
        Vector3 start = _currentShell.transform.position;
        Vector3 end = transform.TransformPoint(targetPosition);
        float top = Mathf.Max(start.y, end.y) + 5f;
        shellForce = Vector3.down * gravity;
        float up = Mathf.Sqrt(2 * gravity * (top - start.y));
        // 升到最高点的时间, 及落到目标的总时间
        flyTime = up / gravity;
        minTime = flyTime + Mathf.Sqrt(2 * (top - end.y) / gravity);
        shellVelocity = new Vector3((end.x - start.x) / minTime, up, (end.z - start.z) / minTime);
    }

    private void LaunchShell(Vector3 shellForce, Vector3 velocity)
    {
        // The default worldPositionStays true keeps the muzzle position set in LaunchShell.
        _currentShell.transform.SetParent(_modelAnchorTrans);
        _currentShell.gameObject.SetActive(true);
        _currentShell.transform.localScale = _shellScale;
        _currentShell.force = shellForce;
        // Adds a steady spin about the local x axis during flight.
        _currentShell.eulerAnglesVelocity = Vector3.left * 8f;
        _currentShell.lookAtFactor = new Vector3(0.08f, 0.08f, 1f);
        _currentShell.velocity = velocity;
    }

    private IEnumerator CameraFollowShell(float delay)
    {
        yield return Yielders.GetWaitForSeconds(delay);
        // The short delay lets the shell leave the muzzle before the camera starts following it.
        Global.Camera.Follow(_currentShell.follower);
    }

    /// <summary>
    /// Fits the shield to the goal building, hides it, then shows it after the delay so it appears
    /// just before impact. The mini shield is placed at the building's own local position instead
    /// of the goal point.
    /// </summary>
    private IEnumerator ShowShield(Vector3 goalLocalPosition, float delay = 0)
    {
        int index = AttackController.Instance.GoalBuildingIndex;
        if (AttackController.Instance.attackResultData.IsMiniShieldDefend)
        {
            Island.shield.TransformMiniShieldScale(Island.GetBuilding(index),Island.GetBuilding(index).transform.localPosition);
        }
        else
        {
            Island.shield.TransformScale(Island.GetBuilding(index), goalLocalPosition);
        }
        Island.shield.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        Island.shield.gameObject.SetActive(true);
    }

    /// <summary>
    /// flyTime is the total flight time. The bomb effect starts loading at once so it can load
    /// during the flight.
    /// </summary>
    private IEnumerator PlayShellHitBuilding(float flyTime)
    {
        GameAssetRequest request = RequestBomb();

        float delay = 0.15f;

        yield return new WaitForSeconds(flyTime - delay);

        // The camera stops following 0.15 s before landing, and the shell is frozen at the landing
        // time.
        Global.Camera.StopFollow();

        yield return new WaitForSeconds(delay);

        _currentShell.force = Vector3.zero;
        _currentShell.velocity = Vector3.zero;

        yield return request;

        GameObject shellBomb = InstantiateAndSetBomb(request);

        StartCoroutine(PlayShellHitAudio());

        _currentShell.gameObject.SetActive(false);
        
        // The goal building is rebuilt in its hit state while the bomb effect plays.
        StartCoroutine(Island.CreatBuilding(AttackController.Instance.GoalBuildingIndex, true));
        
        StartCoroutine(Global.Camera.Shake(0.4f));
        
        AudioPlayer.Instance.Stop(_shellFlyAudioId);
        
        AttackController.Instance.OnShellFlyComplete();

        // Waits for the bomb effect to deactivate itself before destroying it and unloading its
        // asset.
        while (shellBomb.activeSelf)
        {
            yield return null;
        }

        UnityEngine.Object.Destroy(shellBomb);
        request.Unload();
    }

    private GameAssetRequest RequestBomb()
    {
        // Pet 6 is checked before pet 2, so if both report in use the shark bomb wins.
        if (UISkillSelector.IsUsingPet(6))
        {
            return GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingSharkBomb");
        } 
        if (UISkillSelector.IsUsingPet(2))
        {
            return GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingElectricBomb");
        }
        
        return GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingBomb");
    }

    private GameObject InstantiateAndSetBomb(GameAssetRequest request)
    {
        GameObject bomb = UnityEngine.Object.Instantiate(request.asset as GameObject);
        bomb.SetActive(true);
        bomb.transform.SetParent(Island.transform);
        // A turtle defence puts the explosion at the turtle's position instead of the goal
        // building.
        bomb.transform.localPosition =  !AttackController.Instance.attackResultData.IsTurtleDefend ? 
            Island.GetBombConfig(AttackController.Instance.currentIslandData.islandId,
                AttackController.Instance.GoalBuildingIndex) : Turtle.attckPosition;
        return bomb;
    }

    private IEnumerator PlayShellHitAudio()
    {
        yield return new WaitForSeconds(0.4f);
        // Only islands with id below 3 get these sounds: building status 1 or 2 plays the
        // destroyed sound, and status 0 plays the guide sound after another 0.5 s.
        if (Global.islandData.islandId < 3)
        {
            int status = AttackController.Instance.currentIslandData.GetBuildingStatus(AttackController.Instance.GoalBuildingIndex);
            if (status == 2 || status == 1)
            {
                AudioPlayer.Play("BuildDestoryed.mp3");
            }
            else if (status == 0)
            {
                yield return new WaitForSeconds(0.5f);
                AudioPlayer.Play("NewGuide_27.mp3");
            }
        }
    }

    public void OnShellDefended()
    {
        // Acts only while the controller reports Flying.
        if (AttackController.Instance.Status != AttackStatus.Flying)
        {
            return;
        }

        if (AttackController.Instance.attackResultData.IsTurtleDefend)
        {
            GameObject effect = UnityEngine.Object.Instantiate(PetMgr.Instance.GetEffect(3));
            UnityEngine.Object.Destroy(effect, 2f);
        }
        else
        {
            Island.shield.breakPosition = Island.transform.InverseTransformPoint(_currentShell.transform.position);
            Animator animator = Island.shield.GetComponentInChildren<Animator>();
            animator.SetBool("collision", true);
            Island.shield.PlayBomb();
            AudioPlayer.Play("AttackShieldCrack.mp3");
        }
        
        AudioPlayer.Instance.Stop(_shellFlyAudioId);

        // Bounces the shell away from the island centre. The elevation is capped at 70°, so with a
        // horizontal distance of 1 the rise is capped at tan 70° ≈ 2.75.
        Vector3 toIslandDir = _currentShell.transform.position - Island.transform.position;
        
        // 部分护盾尺寸不一样，需要做微调避免炮弹碰撞后飞向火山等奇怪方向
        float degree = 70;
        float tan = Mathf.Tan(Mathf.Deg2Rad * degree);
        float planeDist = Mathf.Sqrt(Mathf.Pow(toIslandDir.x, 2) + Mathf.Pow(toIslandDir.z, 2));
        if (toIslandDir.y > planeDist * tan)
        {
            toIslandDir.y = planeDist * tan;
        }
        // The new speed is 60% of the old speed along the outward direction, minus 10% of the old
        // velocity. At speed 10 that is 6 outward less a tenth of the incoming vector.
        toIslandDir = toIslandDir.normalized * _currentShell.velocity.magnitude * 0.6f - _currentShell.velocity * 0.1f; 
        
        _currentShell.velocity = toIslandDir;
        _currentShell.eulerAnglesVelocity = Vector3.zero;

        AttackController.Instance.OnShellFlyComplete();
    }

    /// <summary>
    /// Strikes the goal building, or the turtle position under a turtle defence, through the pet's
    /// UseSkill. The camera follows the eel's camFollower, so petModel must be an ElectricEel or
    /// the cast throws.
    /// </summary>
    public IEnumerator ShootElectricEel()
    {
        AttackController attackController = AttackController.Instance;
        GameAssetRequest request = RequestBomb();
        Hashtable param = new Hashtable();
        AttackResultData attackResultData = attackController.attackResultData;
        var posOffset = !attackResultData.IsTurtleDefend ? Island.GetBombConfig(attackController.currentIslandData.islandId,
                                  attackController.GoalBuildingIndex) + Vector3.up * 0.2f : Turtle.attckPosition;
        // posOffset stays island-local for ShowShield and is converted to world space only for the
        // skill parameter.
        param["pos"] = transform.TransformPoint(posOffset);
        CoroutineProxy.Start(UISkillSelector.petModel.UseSkill(param));

        yield return new WaitForSeconds(0.5f);
        Global.Camera.Follow(((ElectricEel)UISkillSelector.petModel).camFollower);

        if (attackResultData.IsNormalShieldDefend || attackResultData.IsMiniShieldDefend)
        {
            yield return ShowShield(posOffset,0.2f);
        }
        // A turtle defence waits longer so its effect lines up with the eel's arrival.
        yield return new WaitForSeconds(attackResultData.IsTurtleDefend ?  0.7f :0.4f);

        if (attackResultData.IsTurtleDefend)
        {
            var effect = UnityEngine.Object.Instantiate(PetMgr.Instance.GetEffect(3));
            UnityEngine.Object.Destroy(effect, 2f);
        }
        
        yield return new WaitForSeconds(0.1f);
        Global.Camera.StopFollow();
        
        yield return request;
        GameObject shellBomb = InstantiateAndSetBomb(request); 
        
        // Under a turtle defence the building is left untouched.
        if (!attackResultData.IsTurtleDefend)
        {
            StartCoroutine(Island.CreatBuilding(attackController.GoalBuildingIndex, true));
        }
        
        Global.userData.Money.ResumeValue();

        StartCoroutine(Global.Camera.Shake(0.4f));
                
        yield return new WaitForSeconds(0.15f);
        yield return attackController.CameraBack();
        SetCannonVisible(true);



        // As in PlayShellHitBuilding, the bomb is destroyed and its asset unloaded only after the
        // effect deactivates itself.
        while (shellBomb.activeSelf)
        {
            yield return null;
        }

        UnityEngine.Object.Destroy(shellBomb);
        request.Unload();
    }

    public void PlayMiniShieldBreakEffect()
    {
        Island.shield.PlayMiniShieldBreakEffect();
    }

    public void SetCannonVisible(bool value)
    {
        Cannon.SetVisibleOnUsePet(value);
    }

    /// <summary>
    /// Returns the old shell to the anchor first, then installs the pet shell at the given scale
    /// and resets it to the captured pose. It shows the new shell and blocks input until the
    /// cannon's shell-loading sequence finishes.
    /// </summary>
    public void ReplaceShellWithPet(Shell newShell,float scale)
    {
        if (null != _currentShell)
        {
            ResetShell();
        }
        _currentShell = newShell;
        _shellScale = Vector3.one * scale;
        ResetShell();
        _currentShell.gameObject.SetActive(true);
        GameStateUtils.DisableInputUntil(Cannon.LoadShell(_currentShell.transform, true));
    }
}
