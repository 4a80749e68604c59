/*
 * Places boundary buoys on the union competition map around the player's team. Each time the
 * team's runtime position changes, the grid cells near it are compared with their neighbours, and
 * wherever a filled cell meets an empty one a vertical or horizontal buoy template is recorded for
 * that cell and then shown from a per-template object pool. Initialize must run before any
 * position callback, because it stores the map and competition models and subscribes to arena
 * changes. An arena change re-fetches the team and moves the runtime subscription to it. Two pairs
 * of dictionaries keyed by packed column and row carry state between callbacks: the value caches
 * remember which template a cell needs, and the object caches hold the instances currently placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using XLua;

/// <summary>
/// 联赛浮标管理器
/// </summary>
public class UnionCompetitionSceneBouyManager : MonoBehaviour {

    [SerializeField]
    private GameObject _objBouyTemplateV1 = null;       // 浮标项模板引用
    [SerializeField]
    private GameObject _objBouyTemplateH0 = null;
    [SerializeField]
    private GameObject _objBouyTemplateH1 = null;
    [SerializeField]
    private GameObject _objBouyTemplateH2 = null;
    [SerializeField]
    private Transform _transBouyInstanceRoot = null;    // 浮标项根节点

    /// <summary>
    /// Pools keyed by the template's instance ID, created lazily by InstantiateTemplate or
    /// RecycleObject and only removed in OnDestroy.
    /// </summary>
    private Dictionary<int, ObjectPool> _dicBouyPools = new Dictionary<int, ObjectPool>();

    private UnionCompetitionModel _competitionModel = null;
    private UnionCompetitionModelTeam _teamModel = null;
    private UnionCompetitionModelMap _mapModel = null;

    /// <summary>
    /// Template chosen for each cell key by the edge scan; entries are added or overwritten but not
    /// removed before OnDestroy, so a cell once marked keeps its template after the car moves away.
    /// </summary>
    private Dictionary<long, GameObject> _dicCalculatedValueCacheV = new Dictionary<long, GameObject>();
    private Dictionary<long, GameObject> _dicCalculatedValueCacheH = new Dictionary<long, GameObject>();

    /// <summary>
    /// Instances currently placed per cell key; an entry leaves here when its cell lies in the
    /// calculation margin outside the visible window and the object goes back to its pool.
    /// </summary>
    private Dictionary<long, GameObject> _dicCalculatedObjCacheV = new Dictionary<long, GameObject>();
    private Dictionary<long, GameObject> _dicCalculatedObjCacheH = new Dictionary<long, GameObject>();

    // 组件唤醒
    private void Awake() {

        // Templates are hidden so that only pooled copies show; ResetTransform activates each
        // copy.
        MapUtil.SetGameObjectActiveStateSafe(false, _objBouyTemplateV1);
        MapUtil.SetGameObjectActiveStateSafe(false, _objBouyTemplateH0);
        MapUtil.SetGameObjectActiveStateSafe(false, _objBouyTemplateH1);
        MapUtil.SetGameObjectActiveStateSafe(false, _objBouyTemplateH2);
    }

    // 初始化
    public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionModelMap mapModel, Action<bool> onInitializeResult) {

        _mapModel = mapModel;
        _competitionModel = competitionModel;

        // Shifts the root left by half of (TotalWidth minus one cell), scaled by the same 1.3
        // divisor as ResetTransform; e.g. TotalWidth 10 and CellLength 1 give x = -9 * 0.5 / 1.3 ≈
        // -3.46.
        _transBouyInstanceRoot.localPosition = new Vector3((-_mapModel.TotalWidth + _mapModel.CellLength) * 0.5f / 1.3f, 0.0f, 0.0f);

        ResetTeamModel();

        _competitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;

        // Success is reported unconditionally, and the coroutine ends without yielding a frame.
        onInitializeResult(true);
        yield break;
    }

    private void OnArenaInfoChanged() {

        ResetTeamModel();
    }

    private bool ResetTeamModel() {

        ClearTeamModel();

        // ClearTeamModel has already removed the handler, so fetching the same team again does not
        // attach it twice.
        _teamModel = _competitionModel.GetMyTeam();
        if (_teamModel != null) {
            _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent += OnRunTimeInfoChanged;


            _teamModel.RuntimeInfoModel.Update();

            _teamModel.RuntimeInfoModel.TriggerInfoChangedListener(OnRunTimeInfoChanged);
        }

        return _teamModel != null;
    }

    private void ClearTeamModel() {

        if (_teamModel != null) {

            _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;

            _teamModel = null;
        }
    }

    // 跑道信息改变回调
    private void OnRunTimeInfoChanged(long x, long y, long rotation, long speed) {

        _mapModel.TryGetGridIndexByLongValue(x, y, out uint row, out uint col);
        int colCount = (int)_mapModel.CellColumnCount;
        int rowCount = (int)_mapModel.CellRowCount;

        // 只计算小车附近地图数据
        int minRow = Math.Max(0, (int)row - 8);
        // Visible window spans 8 rows and 4 columns on each side, upper bounds exclusive; e.g. row
        // 20, col 10 on a 100 by 30 grid gives rows 12..27 and cols 6..13.
        int maxRow = Math.Min(rowCount, (int)row + 8); // 不能取到

        int minCol = Math.Max(0, (int)col - 4);
        int maxCol = Math.Min(colCount, (int)col + 4); // 不能取到

        // 扩张计算范围
        int minCalcRow = Math.Max(0, minRow - 2);
        int maxCalcRow = Math.Min(rowCount, maxRow + 2);

        int minCalcCol = Math.Max(0, minCol - 2);
        int maxCalcCol = Math.Min(colCount, maxCol + 2);

        // 先清理缓存数据
        for (int i = minCalcCol; i < maxCalcCol; ++i) {
            for (int j = minCalcRow; j < maxCalcRow; ++j) {
                // GetGridState takes the column first, and out-of-range cells read as false, so
                // the map's outer border also produces edges; cur is cell (col-1,row-1), up is
                // (col-1,row), left is (col,row-1) and curCalc is (col,row).
                bool curGridValue = GetGridState(i - 1, j - 1, colCount, rowCount);
                bool upGridValue = GetGridState(i - 1, j, colCount, rowCount);
                bool leftGridValue = GetGridState(i, j - 1, colCount, rowCount);
                bool curCalcGridValue = GetGridState(i, j, colCount, rowCount);

                // jd marks an edge between columns col-1 and col on this row, and jl an edge
                // between rows row-1 and row in this column; ju and jr compare the same pairs one
                // step back. E.g. (col-1,row)=1 and (col,row)=0 make jd true and store V1 at this
                // key.
                bool ju = curGridValue != upGridValue;
                bool jd = upGridValue != curCalcGridValue;
                bool jl = leftGridValue != curCalcGridValue;
                bool jr = curGridValue != leftGridValue;

                long key = GetGridKey(i, j);

                if (j >= minRow && j < maxRow && i >= minCol && i < maxCol) {

                    // 范围内数据

                    if (jd) {

                        // 竖向线
                        // 需要刷新数据
                        _dicCalculatedValueCacheV[key] = _objBouyTemplateV1;
                    }

                    if (jl) {
                        // 横向线
                        _dicCalculatedValueCacheH[key] = jd ? _objBouyTemplateH0 : _objBouyTemplateH1;
                    }

                    if (i > 0) {

                        if (ju) {

                            // 计算列 - 1 位置数据
                            long upKey = GetGridKey(i - 1, j);

                            // Only fills a gap; an H template the neighbour already has is kept.
                            if (!_dicCalculatedValueCacheH.ContainsKey(upKey)) {

                                // 再生成一条缺失上条浮标
                                _dicCalculatedValueCacheH[upKey] = (jd || jl) ? _objBouyTemplateH1 : _objBouyTemplateH2;
                            }
                        }
                    }

                    if (j > 0) {

                        if (jr) {

                            // 计算行 - 1 位置数据
                            long leftKey = GetGridKey(i, j - 1);
                            
                            _dicCalculatedValueCacheV[leftKey] = _objBouyTemplateV1;
                            
                        }
                    }
                } else {

                    // 范围外缓存数据
                    if (_dicCalculatedObjCacheV.ContainsKey(key)) {

                        // The template from the value cache selects the pool to recycle into,
                        // which is why value cache entries are kept.
                        RecycleObject(_dicCalculatedValueCacheV[key], _dicCalculatedObjCacheV[key]);
                        _dicCalculatedObjCacheV.Remove(key);

                    }

                    if (_dicCalculatedObjCacheH.ContainsKey(key)) {

                        RecycleObject(_dicCalculatedValueCacheH[key], _dicCalculatedObjCacheH[key]);
                        _dicCalculatedObjCacheH.Remove(key);
                    }
                }
                
            }
        }

        // Both bounds are inclusive here, so row maxRow and column maxCol are drawn as well.
        for (int i = minCol; i <= maxCol; ++i) {

            for (int j = minRow; j <= maxRow; ++j) {


                long key = GetGridKey(i, j);

                // 后面显示对应浮标
                GameObject goObj1 = null;
                _dicCalculatedValueCacheV.TryGetValue(key, out goObj1);
                if (goObj1 != null) {

                    // An object already placed is reactivated; otherwise a new one is taken from
                    // the template's pool and positioned.
                    if (!_dicCalculatedObjCacheV.ContainsKey(key)) {

                        // 生成对象
                        _dicCalculatedObjCacheV[key] = InstantiateTemplate(goObj1);
                        ResetTransform(_dicCalculatedObjCacheV[key], i, j);

                    } else {

                        _dicCalculatedObjCacheV[key].SetActive(true);
                    }
                }

                GameObject goObj2 = null;
                _dicCalculatedValueCacheH.TryGetValue(key, out goObj2);
                if (goObj2 != null) {

                    if (!_dicCalculatedObjCacheH.ContainsKey(key)) {

                        // 生成对象
                        _dicCalculatedObjCacheH[key] = InstantiateTemplate(goObj2);
                        ResetTransform(_dicCalculatedObjCacheH[key], i, j);

                    } else {

                        _dicCalculatedObjCacheH[key].SetActive(true);
                    }


                }
            }
        }

    }

    /// <summary>
    /// The pool for a template is created on first request with a size argument of 8.
    /// </summary>
    private GameObject InstantiateTemplate(GameObject template) {

        int i = template.GetInstanceID();
        
        if (!_dicBouyPools.ContainsKey(i)) {
            _dicBouyPools[i] = new ObjectPool(template, 8, false);
        }

        return _dicBouyPools[i].Retrive();
    }

    private void RecycleObject(GameObject template, GameObject obj) {
        int i = template.GetInstanceID();
        if (!_dicBouyPools.ContainsKey(i)) {
            // Creates the pool with a size argument of 20 if none exists yet for this template.
            _dicBouyPools[i] = new ObjectPool(template, 20, false);
        }

        _dicBouyPools[i].Recycle(obj);
    }

    private void ResetTransform(GameObject obj, int col, int row) {
        obj.transform.SetParent(_transBouyInstanceRoot, false);
        obj.transform.localRotation = Quaternion.identity;
        // Column maps to local x and row to local z, both divided by 1.3; e.g. CellLength 2.6, col
        // 3, row 5 give (6, 0, 10).
        obj.transform.localPosition = new Vector3(((int)col) * _mapModel.CellLength / 1.3f, 0.0f,
                                    ((int)row) * _mapModel.CellLength / 1.3f);
        obj.SetActive(true);

    }

    /// <summary>
    /// Packs the column into the high 32 bits and the row into the low bits; col 3, row 5 give 3 *
    /// 2^32 + 5 = 12884901893, which stays unique while rows are non-negative and below 2^32.
    /// </summary>
    private long GetGridKey(long col, long row) {

        return (col << 32) + row;
    }

    private bool GetGridState(int col, int row, int colCount, int rowCount) {

        if (!(col >= 0 && row >= 0 && col < colCount && row < rowCount)) {
            return false;
        }

        // The model is indexed row first, and only the value 1 counts as a filled cell.
        return _mapModel.GetGridState((uint)row, (uint)col) == 1;
    }

    /// <summary>
    /// Pools are destroyed first, then any instances still placed; the handlers are then detached
    /// so later team or arena changes no longer reach this component.
    /// </summary>
    private void OnDestroy() {

        if(_dicBouyPools != null) {
            foreach(KeyValuePair<int, ObjectPool> kvp in _dicBouyPools) {
                kvp.Value.Destroy();
            }

            _dicBouyPools.Clear();
            _dicBouyPools = null;
        }
        

        if (_dicCalculatedValueCacheV != null) {
            _dicCalculatedValueCacheV.Clear();
        }

        if (_dicCalculatedValueCacheH != null) {
            _dicCalculatedValueCacheH.Clear();
        }

        foreach (KeyValuePair<long, GameObject> kvp in _dicCalculatedObjCacheV) {
            Destroy(kvp.Value);
        }
        _dicCalculatedObjCacheV.Clear();

        foreach (KeyValuePair<long, GameObject> kvp in _dicCalculatedObjCacheH) {
            Destroy(kvp.Value);
        }
        _dicCalculatedObjCacheH.Clear();

        ClearTeamModel();

        if (_competitionModel != null) {

            _competitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;

            _competitionModel = null;
        }
    }

    // 组件复位
    public void Reset() {

    }
}
