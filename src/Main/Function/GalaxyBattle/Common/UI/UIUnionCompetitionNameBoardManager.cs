/*
 * Keeps one name board for each member ship the ship manager reports, and makes each board follow
 * its ship through the given camera. Boards come from a pool built on a hidden template.
 * Initialize stores the model, ship manager and camera, builds the boards, subscribes to ship,
 * arena and round events, then reports success. A ship change tears down every board and rebuilds
 * the set. A round change only toggles whether the names are shortened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenvoVan.UI.UnionCompetition.Challenge;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class UIUnionCompetitionNameBoardManager : MonoBehaviour
{
    #region 序列化字段

    [SerializeField] GameObject _objNameBoardTemplete;//模板
    #endregion

    private ObjectPool _nameBoardPool;
    private UnionCompetitionModel _competitionModel;
    private UnionCompetitionSceneShipManager _shipMananger;
    private Camera _targetCamera;
    private List<UIUnionCompetitionNameBoard> _listNameBoards = new List<UIUnionCompetitionNameBoard>();//名称牌列表 
    #region 生命周期

    private void Awake()
    {
        // Hide the template before the pool is built on it; each board is activated explicitly
        // only after its target and name state are set.
        MapUtil.SetGameObjectActiveStateSafe(false, _objNameBoardTemplete);
        // The pool supplies every board through Retrive and takes it back through Recycle during
        // each rebuild.
        _nameBoardPool = new ObjectPool(_objNameBoardTemplete, 8, false);
    }

    private void OnDestroy()
    {
        // The model is null if Initialize never ran, so there is nothing to unsubscribe.
        if (_competitionModel != null)
        {
            _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent -= OnRoundProcessInfoChanged;
        }
    }

    #endregion
    #region 界面流程
    /// <summary>
    /// 初始化
    /// </summary>
    public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionSceneShipManager shipManager, Camera camera,Action<bool> onInitializeResult)
    {
        _competitionModel = competitionModel;
        _shipMananger = shipManager;
        _targetCamera = camera;
        //初始化远洋船组
        InitShipListener();
        _shipMananger.OnShipChangedEvent += OnShipChanged;
        _competitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;
        _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent += OnRoundProcessInfoChanged;
        //更新战场信息
        OnArenaInfoChanged();//名称
        OnRoundProcessInfoChanged();
        // The result is reported before the coroutine ends, and the coroutine never yields a
        // frame.
        onInitializeResult(true);
        yield break;
    }
    #endregion
    #region 回调

    private void OnShipChanged()
    {
        InitShipListener();
    }

    private void OnRoundProcessInfoChanged()
    {
        ResetNameShortenState();
    }

    private void ResetNameShortenState()
    {
        // Locks the same list that InitShipListener locks, so a shortening pass cannot interleave
        // with a rebuild.
        lock (_listNameBoards)
        {
            bool needShortName = NeedShortenName();
            for (int i = 0; i < _listNameBoards.Count; i++)
            {
                _listNameBoards[i].SetNameShortenState(needShortName);
            }
        }

    }

    private bool NeedShortenName()
    {
        var roundScheduleType = _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType();
        var roundType = _competitionModel.ProcessInfo.GetCompetitionRoundType();
        // For example, round type None gives true, and a stand-by schedule gives true whatever the
        // round type is.
        bool needShortName =
            roundType == pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeNone ||
            roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeStandBy;
        return needShortName;
    }

    private void OnArenaInfoChanged()
    {
        
    }
    #endregion
    #region 公共方法

    private void InitShipListener()
    {
        // Unity's object check skips the rebuild when the manager is unassigned or destroyed,
        // which leaves the existing boards in place.
        if (_shipMananger)
        {
            lock (_listNameBoards)
            {
                for (int i = 0; i < _listNameBoards.Count; i++)
                {
                    // Clears each board's target before recycling it, so a pooled board stops
                    // tracking its old ship.
                    _listNameBoards[i].FollowTarget(null,null);
                    _nameBoardPool.Recycle(_listNameBoards[i].gameObject);
                }
                _listNameBoards.Clear();
                // Computed once and applied to every new board.
                bool needShortName = NeedShortenName();
                _shipMananger.LoopMemberShipDo((uint teamId, UnionCompetitionSceneShip shipItem) =>
        {
            var nameBoardInstance = _nameBoardPool.Retrive();
            // Each board is placed under the template's parent with its transform reset to raw.
            MapUtil.ResetParentAndTransformToRaw(nameBoardInstance, _objNameBoardTemplete.transform.parent.gameObject);
            var nameBoard = nameBoardInstance.GetComponent<UIUnionCompetitionNameBoard>();
            _listNameBoards.Add(nameBoard);
            nameBoard.SetNameShortenState(needShortName);
            nameBoard.FollowTarget(shipItem, _targetCamera);
            nameBoardInstance.SetActive(true);
                }
                    );
            }
  
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {

    }
    #endregion
}
