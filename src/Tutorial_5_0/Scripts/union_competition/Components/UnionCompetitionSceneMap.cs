/*
 * Builds block objects over a grid map and keeps them visible where needed. Initialize clears old
 * blocks and places a copy of the hidden template at the centre of each cell whose state is not
 * CanArriave, then reports success. With a camera set and checking on, CheckObjectVisible turns
 * each block on or off by whether the camera reports it in range. Turning checking off shows every
 * block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnionCompetitionSceneMap : MonoBehaviour
{
    private const float SceneScale = 1.3f;

    [SerializeField]
    private GameObject _blockTemplete;
    [SerializeField]
    private Transform _blockRoot;

    private UnionCompetitionModelMap _mapModel;
    private UnionCompetitionSceneCamera _sceneCamera;
    private List<GameObject> _blocks = new List<GameObject>();
    private bool _visibleCheckEnable = true;

    public void InitializeTempletes()
    {
        // The template stays hidden so only its copies appear, each turned on as placed.
        _blockTemplete.SetActive(false);
    }

    public IEnumerator Initialize(UnionCompetitionModelMap mapModel, Action<bool> onInitializeResult)
    {
        InitializeTempletes();
        _mapModel = mapModel;
        Reset();
        // A cell's scene size is the model's cell length divided by 1.3. With length 13 a cell is
        // 10, so row 2, column 1 centres at x 15, z 25.
        float cell = mapModel.CellLength / SceneScale;
        for (uint row = 0; row < mapModel.CellRowCount; row++)
        {
            for (uint col = 0; col < mapModel.CellColumnCount; col++)
            {
                if (mapModel.GetGridState(row, col) == (int)Def.AttackCityFarmGrid.FarmGridStateType.CanArriave)
                {
                    continue;
                }
                GameObject block = Instantiate(_blockTemplete, _blockRoot, false);
                block.transform.localPosition = new Vector3((col + 0.5f) * cell, 0f, (row + 0.5f) * cell);
                block.SetActive(true);
                _blocks.Add(block);
            }
        }
        // Completes in one frame, and the callback always reports true.
        onInitializeResult(true);
        yield break;
    }

    public void SetRenderCamera(UnionCompetitionSceneCamera sceneCamera)
    {
        _sceneCamera = sceneCamera;
    }

    public void SetVisibleCheckEnable(bool enable)
    {
        _visibleCheckEnable = enable;
        if (!enable)
        {
            ViewAll();
        }
    }

    public void CheckObjectVisible()
    {
        if (!_visibleCheckEnable || _sceneCamera == null)
        {
            return;
        }
        for (int i = 0; i < _blocks.Count; i++)
        {
            _blocks[i].SetActive(_sceneCamera.IsWorldToScreenPointInRange(_blocks[i].transform));
        }
    }

    public void ViewAll()
    {
        for (int i = 0; i < _blocks.Count; i++)
        {
            _blocks[i].SetActive(true);
        }
    }

    public void Reset()
    {
        for (int i = 0; i < _blocks.Count; i++)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once, so
            // old blocks drop out of visibility checks right away.
            Destroy(_blocks[i]);
        }
        _blocks.Clear();
    }
}
