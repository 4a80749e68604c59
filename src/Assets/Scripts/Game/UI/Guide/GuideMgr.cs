/*
 * Runs the game's tutorial guides, one at a time, as a MonoBehaviour singleton. Event handlers and
 * other callers pass a GuideID to ActiveGuide, which turns it into a guide object. StartGuide
 * either runs the guide at once or adds it to _guideList. Execute starts the next waiting guide
 * whenever none is current; LateUpdate polls it every frame, and ExitGuide calls it once the
 * current guide is cleared. While a guide runs, it reads shared state here: event flags set
 * through InvokeEvent, UI targets registered through RegisterTarget or SetTarget, and finish flags
 * loaded from a server bit mask by InitGuideFinishData and updated by ReportGuide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lean;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class GuideMgr : MonoBehaviour
{
    public const int TYPE_CHECK = 1;

    private static GuideMgr _instance;

    /// <summary>
    /// Waiting guides keyed by type, so each type can wait at most once; Execute takes entries from
    /// here.
    /// </summary>
    private Dictionary<GuideID, GuideBase> _guideList;
    /// <summary>
    /// Flags that guides set through InvokeEvent and read back through GetEventValue; Execute
    /// clears them each time it starts a guide.
    /// </summary>
    private Dictionary<GuideEvent, bool> _guideEvents;
    /// <summary>
    /// Finish state per guide, filled from the server bit mask; ActiveGuide skips any guide marked
    /// true here.
    /// </summary>
    private Dictionary<GuideID, bool> _guideFinishList;
    /// <summary>
    /// Scene objects that guides point at, keyed by target id; a second registration of the same id
    /// replaces the first.
    /// </summary>
    private Dictionary<GuideTargetID, GuideTarget> _targetList;

    public float wheelAnimationPauseTime = 1.0f;
    public bool SkipGuideEnabled;

    public event Action OnUpdateEvent;
    
    private string _currentWinName;
    private Coroutine _guideCoroutine;
    private GuideBase _curGuide;
    private GuideCondition _guideCondition;
    
    public UnityAction action;

    /// <summary>
    /// Builds the collections in the constructor, so they exist before Awake and before any event
    /// handler can run.
    /// </summary>
    public GuideMgr()
    {
        _guideList = new Dictionary<GuideID, GuideBase>();
        _guideEvents = new Dictionary<GuideEvent, bool>();
        _guideFinishList = new Dictionary<GuideID, bool>();
        _targetList = new Dictionary<GuideTargetID, GuideTarget>();

        _currentWinName = string.Empty;
    }
    
    /// <summary>
    /// Returns an existing GuideMgr in the scene if there is one; otherwise it creates a GameObject
    /// marked DontDestroyOnLoad, so the manager survives scene changes.
    /// </summary>
    public static GuideMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof (GuideMgr)) as GuideMgr;
                if (_instance == null)
                {
                    var go = new GameObject("GuideMgr");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GuideMgr>();
                }
            }

            return _instance;
        }
    }
    
    public string CurrentWinName
    {
        get
        {
            return _currentWinName;
        }
        set
        {
            _currentWinName = value;
        }
    }

    /// <summary>
    /// When InitData has not run yet, this returns a new GuideCondition on each call and does not
    /// store it in _guideCondition.
    /// </summary>
    public GuideCondition GuideCondition
    {
        get
        {
            if(_guideCondition == null)
            {
                return new GuideCondition();
            }
            return _guideCondition;
        }
    }

    /// <summary>
    /// True only while a forced guide of any type other than Novice is current and not completed.
    /// </summary>
    public bool IsNotNoviceGuideing
    {
        get
        {
            if (_curGuide == null)
            {
                return false;
            }
            return _curGuide.Type != GuideID.Novice && _curGuide.ProType == GuidePropertyType.Force && !_curGuide.IsCompleted;
        }
    }
    /// <summary>
    /// True for any current guide that is not Optional and not completed.
    /// </summary>
    public bool IsGuideing
    {
        get
        {
            if (_curGuide == null)
            {
                return false;
            }
            return _curGuide.ProType != GuidePropertyType.Optional && !_curGuide.IsCompleted;
        }
    }
    
    /// <summary>
    /// Novice guide progress from user data; 0 means no novice step is pending, and the checks
    /// below treat any value above 0 as the novice flow being active.
    /// </summary>
    private int _guide { get { return Global.userData.Guide; } }
    
    private CameraStatus cameraStatus { get { return Global.Camera.Status; } }
    #region init
    /// <summary>
    /// InitData must run first, because it creates the _guideCondition that is read on the next
    /// line.
    /// </summary>
    public IEnumerator InitMapView()
    {
        InitData();
        if(_guideCondition.NeedMapView)
            yield return Global.Camera.InitCameraForNewbieGuide();
    }

    public bool GetIsFirstShowGuide()
    {
        if (_curGuide == null)
        {
            return true;
        }
        return _curGuide.IsFirstShow; 
    }

    public void SetFnishFirstShow()
    {
        if (_curGuide == null)
        {
            return;
        }
        _curGuide.IsFirstShow = false;
    }

    /// <summary>
    /// During the novice flow (_guide &gt; 0), only a right swipe on the island or a left swipe in
    /// play is allowed. Example: _guide = 11, status Island, swipe Right, IsGuidedToBuild false
    /// gives false. Outside the novice flow, every swipe is allowed except a left swipe on the
    /// island.
    /// </summary>
    public bool SwipeValidTest(LeanFinger finger)
    {
        bool isShow = false;
        if(_guide > 0)
        {
            if (cameraStatus == CameraStatus.Island && finger.Direction == SwipeDirection.Right)
            {
                isShow = (_guide >= 1 && !(_guide == 11 && !_guideCondition.IsGuidedToBuild));
            }
            else if (cameraStatus == CameraStatus.Play && finger.Direction == SwipeDirection.Left)
            {
                isShow = (_guide >= 1);
            }
        }
        else
        {
            isShow = !(cameraStatus == CameraStatus.Island && finger.Direction == SwipeDirection.Left);
        }
        return isShow;
    }

    /// <summary>
    /// Logout and GameStart are registered here and not in AddListeners. RemoveListeners does not
    /// remove them; OnGameStart removes itself and OnDestroy removes Logout.
    /// </summary>
    public void InitData()
    {
        AddListeners();
        _guideCondition = new GuideCondition();
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("GameStart", OnGameStart);
    }

    void AddListeners()
    {
        EventCenter.AddListener("CameraStatus", OnCameraStatus);
        EventCenter.AddListener("NewIsland", OnNewIsland);
        EventCenter.AddListener("DailyTaskDataLoadFinish", OnDailyTaskDataFinish);
    }
    void RemoveListeners()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraStatus);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
        EventCenter.RemoveListener("DailyTaskDataLoadFinish", OnDailyTaskDataFinish);
    }
    #endregion
    /// <summary>
    /// Starts the main-task guide only when the condition asks for it and no novice step is
    /// pending.
    /// </summary>
    private void OnDailyTaskDataFinish(object obj)
    {
        if (_guideCondition.NeedGuideMainTask && _guide == 0)
        {
            ActiveGuide(GuideID.NoviceMainTask);
        }
    }
    private void OnNewIsland(object args)
    {
        if (_curGuide == null)
        {
            if (UIGuide.Instance != null)
            {
                UIGuide.Instance.Hide();
            }
        }
    }
    
    /// <summary>
    /// Always hides the swipe hint first. It then starts the attack-friend guide only for a
    /// non-guest with no pending novice step, when the camera has just switched to ToAttack and the
    /// user is not flagged as on the novice guide.
    /// </summary>
    void OnCameraStatus(object args)
    {
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.HideSwipe();
        }
        if(Global.isGuest)
        {
            return;
        }
        if (_guide > 0)
        {
            return;
        }
        if (Global.Camera.Status != CameraStatus.ToAttack)
        {
            return;
        }
        if (!Global.userData.IsOnNoviceGuide)
        {
            ActiveGuide(GuideID.AttackFriend);
        }
    }

    /// <summary>
    /// Removes itself on the first call, so the novice guide is activated at most once per
    /// registration. At step 1, the build button is hidden through the Guide channel and the island
    /// is hidden before the guide starts.
    /// </summary>
    void OnGameStart(object args)
    {
        EventCenter.RemoveListener("GameStart", OnGameStart);
        if (_guide > 0)
        {
            if(_guide == 1)
            {
                GameStateMgr.Instance.BuildButtonVisible.SetValue(false,GameStateChannel.Guide);
                StartCoroutine (Global.selfIsland.Hide(false));
            }
            ActiveGuide(GuideID.Novice);
        }
    }
    
    public bool IsContainTargetKey(GuideTargetID targetID)
    {
        return this._targetList.ContainsKey(targetID);
    }

    /// <summary>
    /// Looks up the target's config item and writes the given targetType onto it, which changes
    /// that config item for every later lookup. If there is no config item, nothing is registered.
    /// </summary>
    public void RegisterTarget(GuideTargetRegister register)
    {
        TargetConfigItem tagetConfigItem = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem(register.targetid);
        if (tagetConfigItem == null)
        {
            Debug.Log("GuideConfig TargetConfig data Not is Null  targetId:" + register.targetid);
            return;
        }
        tagetConfigItem.targetType = register.targetType;
        _targetList[register.targetid] = new GuideTarget(register.trans, tagetConfigItem);
    }

    public void RemoveRegisterTarget(GuideTargetRegister register)
    {
        if (_targetList.ContainsKey(register.targetid))
        {
            _targetList.Remove(register.targetid);
        }
    }
    
    public GuideTarget GetTarget(GuideTargetID targetId)
    {
        if (_targetList.ContainsKey(targetId))
        {
            return _targetList[targetId];
        }
        return null;
    }

    public void SetTarget(GuideTargetID targetId, Transform rectTransform, GuideTargetType targetType = GuideTargetType.UI)
    {
        TargetConfigItem tagetConfigItem = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem(targetId);
        if (tagetConfigItem == null)
        {
            Debug.Log("GuideConfig TargetConfig data Not is Null  targetId:" + targetId);
            return;
        }
        tagetConfigItem.targetType = targetType;
        _targetList[targetId] = new GuideTarget(rectTransform, tagetConfigItem);
    }

    public void RemoveTarget(GuideTargetID targetId)
    {
        if (_targetList.ContainsKey(targetId))
        {
            _targetList.Remove(targetId);
        }
    }

    /// <summary>
    /// If the guide is already marked finished, nothing happens. A GuideID with no case below is
    /// ignored. BrokeProtect needs args[0] to be a BrokeProtectGuide.Param.
    /// </summary>
    public void ActiveGuide(GuideID guideId,params object[] args)
    {
        if (IsGuideFinish(guideId))
            return;

        switch (guideId)
        {
            case GuideID.DungeonInvite:
                StartGuide(new DungeonInviteNewGuide());
                break;
            case GuideID.ChangeSuperWheel:
                StartGuide(new SuperWheelChangeGuide());
                break;
            case GuideID.SuperWheel:
                StartGuide(new SuperWheelNewGuide());
                break;
            case GuideID.Puzzle:
                StartGuide(new PuzzleNewGuide());
                break;
            case GuideID.Pet:
                StartGuide(new PetGuide());
                break;
            case GuideID.Dungeon:
                StartGuide(new DungeonNewGuide());
                break;
            case GuideID.MiniShield:
                StartGuide(new MiniShieldNewGuide());
                break;
            case GuideID.Bet:
                StartGuide(new BetNewGuide());
                break;
            case GuideID.AttackFriend:
                StartGuide(new AttackFriendsGuide());
                break;
            case GuideID.Novice:
                StartGuide(new NoviceGuide());
                break;
            case GuideID.OreIsland:
                StartGuide(new OreIslandGuide());
                break;
            case GuideID.UnionTask:
                StartGuide(new UnionTaskGuide());
                break;
            case GuideID.NoviceMainTask:
                StartGuide(new NoviceMainTaskGuide());
                break;
            case GuideID.FucUnlock:
                StartGuide(new FucUnlockGuide());
                break;
            case GuideID.Union:
                StartGuide(new UnionGuide());
                break;
            case GuideID.Usectopus:
                StartGuide(new UseOctopusGuide());
                break;
            case GuideID.HandBookBefore:
                StartGuide(new HandBookBeforeGuide());
                break;
            case GuideID.AngryBird:
                StartGuide(new AngryBirdGuide());
                break;
            case GuideID.Wanted:
                StartGuide(new WantedNewGuide());
                break;
            case GuideID.BrokeProtect:
                StartGuide(new BrokeProtectGuide ((BrokeProtectGuide.Param)args[0]));
                break;
            case GuideID.CarnivalBombAttackGuide:
                StartGuide(new CarnivalBombAttackGuide());
                break;
            case GuideID.CarnivalBombDefuseBegin:
                StartGuide(new CarnivalBombDefuseBeginGuide());
                break;
            case GuideID.CarnivalBombDefuseProcess:
                StartGuide(new CarnivalBombDefuseProcessGuide());
                break;
            case GuideID.CarnivalBombBoomMsg:
                StartGuide(new CarnivalBombBoomMsgGuide());
                break;
            case GuideID.CarnivalBombAttackEntranceGuide:
                StartGuide(new CarnivalBombAttackEntranceGuide());
                break;
            case GuideID.BetUnlockMultiple:
                StartGuide(new BetUnlockMultipleGuide());
                break;
            case GuideID.WheelAutoPlayGuide:
                StartGuide(new WheelAutoPlayGuide());
                break;
            case GuideID.HelpUnlock:
                StartGuide(new FriendHelpGuide());
                break;
            case GuideID.CarnivalCollectCoins:
                StartGuide(new CollectCoinsGuide());
                break;
            case GuideID.FriendHelpUseGuide:
                StartGuide(new FriendHelpUseGuide());
                break;
        }
    }

    /// <summary>
    /// A request for the guide type that is already current is dropped. A current Optional guide is
    /// told to Exit so the new guide can follow it.
    /// </summary>
    private void StartGuide(GuideBase guideItem)
    {
        if (_curGuide !=null && _curGuide.Type == guideItem.Type)
        {
            return;
        }
        if (_curGuide != null)
        {
            if(_curGuide.ProType == GuidePropertyType.Optional)
            {
                _curGuide.Exit();
            }
        }
        else
        {
            // With nothing current, an Optional guide starts right away without going into the
            // queue. This path does not clear the event flags and does not set
            // UIGuide.CurrentGuide, unlike Execute.
            if (guideItem.ProType == GuidePropertyType.Optional)
            {
                _curGuide = guideItem;
                _guideCoroutine = StartCoroutine(_curGuide.StartGuide());
                return;
            }
        }
        // If a guide of this type is already waiting, the earlier instance stays and this one is
        // discarded.
        if (!_guideList.ContainsKey(guideItem.Type))
        {
            _guideList.Add(guideItem.Type, guideItem);
        }
        if (_curGuide == null)
        {
            Execute();
        }
    }
    
    /// <summary>
    /// Polled every frame, so a waiting guide starts on the first frame in which no guide is
    /// current.
    /// </summary>
    private void LateUpdate()
    {
        Execute();
    }

    private void Update()
    {
        if (_curGuide != null)
        {
            _curGuide.Update();
        }
    }

    /// <summary>
    /// Starts only the first guide the dictionary enumerates, then stops the loop. It then
    /// publishes the guide's name, resets the event flags for the new guide and removes it from the
    /// queue.
    /// </summary>
    private void Execute()
    {
        if (_curGuide != null || _guideList.Count == 0)
        {
            return;
        }
        foreach (GuideBase guideItem in _guideList.Values)
        {
            _curGuide = guideItem;
            _guideCoroutine = StartCoroutine(_curGuide.StartGuide());
            break;
        }
        if (_curGuide != null)
        {
            UIGuide.CurrentGuide = _curGuide.Type.ToString();
            _guideEvents.Clear();
            _guideList.Remove(_curGuide.Type);
        }
    }

    /// <summary>
    /// With no arguments, the flag is stored as true. Otherwise args[0] must be a bool, and it
    /// replaces any earlier value for this event.
    /// </summary>
    public void InvokeEvent(GuideEvent type, params object[] args)
    {
        bool isDone = true;
        if (args == null || args.Length == 0)
        {
            isDone = true;
        }
        else
        {
            isDone = (bool) args[0];
        }
        if (_guideEvents.ContainsKey(type))
        {
            _guideEvents[type] = isDone;
        }
        else
        {
            _guideEvents.Add(type, isDone);
        }
    }

    /// <summary>
    /// An event that was never invoked reads as false.
    /// </summary>
    public bool GetEventValue(GuideEvent type)
    {
        if (!_guideEvents.ContainsKey(type))
        {
            return false;
        }
        return _guideEvents[type];
    }

    public void RemoveEvent(GuideEvent type)
    {
        if (!_guideEvents.ContainsKey(type))
        {
            return;
        }
        _guideEvents.Remove(type);
    }

    public void SkipGuide()
    {
        if (_curGuide != null)
        {
            _curGuide.Exit();
        }
    }

    public bool IsGuideingById(GuideID guideId)
    {
        if (_curGuide == null)
        {
            return false;
        }
        return (_curGuide.Type == guideId && !_curGuide.IsCompleted && _curGuide.ProType == GuidePropertyType.Force);
    }
    public bool IsOptionalGuideingById(GuideID guideId)
    {
        if (_curGuide == null)
        {
            return false;
        }
        return (_curGuide.Type == guideId && !_curGuide.IsCompleted && _curGuide.ProType == GuidePropertyType.Optional);
    }

    /// <summary>
    /// Exits the current guide only if its type matches id; otherwise nothing happens.
    /// </summary>
    public void StopGuide(GuideID id)
    {
        if (_curGuide == null)
        {
            return;
        }
        else if (_curGuide.Type == id)
        {
            _curGuide.Exit();
        }
    }

    /// <summary>
    /// Clears all guide state, resets the local guide data and destroys this object. The next
    /// access to Instance then creates a fresh manager.
    /// </summary>
    void OnLogout(object obj)
    {
        ResetData();
        CSharpSingleton<GuideLocalData>.Instance.ResetData();
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Stops the running guide coroutine and turns the wheel and build buttons back on for the
    /// Guide channel, so a reset does not leave them locked.
    /// </summary>
    void ResetData()
    {
        if (_curGuide != null)
        {
            _curGuide.Exit();
            _curGuide = null;
        }
        _guideCondition.Exit();
        this._guideList.Clear();
        this._guideEvents.Clear();

        if (_guideCoroutine != null)
        {
            StopCoroutine(_guideCoroutine);
            _guideCoroutine = null;
        }
        GameStateMgr.Instance.WheelButonEnabled.SetValue(true,GameStateChannel.Guide);
		GameStateMgr.Instance.BuildButtonEnabled.SetValue(true,GameStateChannel.Guide);
        
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.Hide();
        }
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        RemoveListeners();
    }
    public void ExitCurrentGuide()
    {
        if (_curGuide != null)
        {
            _curGuide.Exit();
        }
    }
    /// <summary>
    /// Waits for the end of the frame before clearing the current guide. The UI is hidden and the
    /// current guide cleared after that wait, and Execute is then called right away so the next
    /// queued guide can start.
    /// </summary>
    public IEnumerator ExitGuide()
    {
        if (_guideCoroutine != null)
        {
            StopCoroutine(_guideCoroutine);
            _guideCoroutine = null;
        }
        yield return new WaitForEndOfFrame();
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.Hide();
        }
        _curGuide = null;
        UIGuide.CurrentGuide = string.Empty;
        Execute();
    }

    public bool IsGuideFinish(GuideID guideId)
    {
        return _guideFinishList.ContainsKey(guideId) && _guideFinishList[guideId];
    }

    /// <summary>
    /// Reads finish flags from a bit mask, where bit (value - 1) belongs to the GuideID with that
    /// value. Example: bit = 5 gives "101", so the ids with values 1 and 3 are finished and the one
    /// with value 2 is not. The loop starts at 1, so the first value returned by Enum.GetValues
    /// gets no entry.
    /// </summary>
    public void InitGuideFinishData(long bit)
    {
        _guideFinishList.Clear();
        GuideID[] enums = Enum.GetValues(typeof(GuideID)) as GuideID[];
        char[] bitChars = Convert.ToString(bit, 2).ToCharArray();
        for (int i = 1; i < enums.Length; i++)
        {
            GuideID id = enums[i];
            _guideFinishList[id] = string.Equals(GetBitValue(bitChars, (int)id - 1),"1");
        }
    }

    /// <summary>
    /// Counts index from the least significant end of the binary string. Convert.ToString drops
    /// leading zeros, so an index past the end reads as "0".
    /// </summary>
    private string GetBitValue(char[] biChars,int index)
    {
        if (biChars.Length > index)
        {
            return biChars[biChars.Length - index - 1].ToString();
        }
        return "0";
    }

    public void ReportGuide(GuideID guideId)
    {
        StartCoroutine(ReportGuideFinish(guideId));
    }
    
    /// <summary>
    /// Posts the guide id to the server. A return code of 0 marks the guide finished, but only if
    /// InitGuideFinishData already created an entry for it.
    /// </summary>
    IEnumerator ReportGuideFinish(GuideID guideId)
    {
        WWWForm form = new WWWForm();
        form.AddField("pos", (int)guideId);
        HTTPOperation opt = HTTP.Submit("guideMark/set", form, true);
        yield return opt;
        JsonData retData = opt.GetJsonData();
        int ret = JsonUtils.GetRequestRet(retData);
        if(ret == 0)
        {
            if(_guideFinishList.ContainsKey(guideId))
            {
                _guideFinishList[guideId] = true;
            }
        }
    }

    /// <summary>
    /// Passes the target id to the current guide so it can check whether its current step is done;
    /// nothing happens when no guide is running.
    /// </summary>
    public void InvokeGuideStepFinishCondition(GuideTargetID targetId)
    {
        if (_curGuide != null)
        {
            _curGuide.InvokeGuideStepFinishCondition(targetId);
        }
    }
}
