/*
 * Lays dotted paths along each island's Bezier curve. Nodes are cloned from the prefabs in
 * rotation, placed at evenly spaced points, turned to follow the curve and parented under one
 * holder per island id. SetMaxIslandId then shows only the paths whose id is at or below a limit.
 * Awake hides the prefab templates so that only the clones appear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMapAerialViewPathManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] _objNodePrefabs;

    [SerializeField]
    GameObject _objInstanceRoot;

    Dictionary<int, GameObject> _dicIslandPaths;

    public UIMapAerialViewPathManager()
    {
        _dicIslandPaths = new Dictionary<int, GameObject>();
    }

    void Awake()
    {
        if (_objNodePrefabs != null)
        {
            for (var i = 0; i < _objNodePrefabs.Length; i++)
            {
                MapUtil.SetGameObjectActiveStateSafe(false, _objNodePrefabs[i]);
            }
        }
    }

    /// <summary>
    /// Target spacing between nodes in curve length units; for example, a curve of length 1.4 gets
    /// 5 nodes.
    /// </summary>
    float islandPathNodeLen = 0.28f;
    public void GenerateIslandPath(UIMapAerialViewIsland island)
    {
        if (_objNodePrefabs == null || _objNodePrefabs.Length == 0)
        {
            return;
        }
        // Each island's path is built once, and later calls for the same id are ignored.
        if (island != null && island.BezierCurveForPathGen != null && !_dicIslandPaths.ContainsKey(island.IslandId))
        {
            var curve = island.BezierCurveForPathGen;
            // Guarantees at least one node, so a curve of length 0.1 still gets a single node.
            var count = Math.Max(1, (int)(curve.length / islandPathNodeLen));
            var i = 0;
            var pathObject = new GameObject("PathNode#" + island.IslandId);
            pathObject.AddComponent<RectTransform>();
            MapUtil.ResetParentAndTransformToRaw(pathObject, _objInstanceRoot);
            _dicIslandPaths[island.IslandId] = pathObject;
            for (var j = 0; j < count; j++)
            {
                var prefab = _objNodePrefabs[i];
                var newObject = GameObject.Instantiate(prefab);
                // Node j sits in the middle of its segment at t = (j + 0.5) / count, so count 4
                // gives 0.125, 0.375, 0.625 and 0.875.
                var position = j + 0.5f;
                var pos = curve.GetPointAt(position / count);
                // Sampling a tenth of a segment on each side gives the local direction used for
                // the node's angle.
                var prePos = curve.GetPointAt((position - 0.1f) / count);
                var afterPos = curve.GetPointAt((position + 0.1f) / count);
                var deltaY = afterPos.y - prePos.y;
                var deltaX = afterPos.x - prePos.x;
                // Atan of the slope gives the tangent angle folded into -90 to 90 degrees, and the
                // node is then turned a further 90 degrees.
                var rotation = Mathf.Rad2Deg * Mathf.Atan(deltaY / deltaX) + 90f;
                MapUtil.ResetParentAndTransformToRaw(newObject, pathObject.gameObject);
                // The point is assigned in world space after reparenting, so the holder's
                // transform does not shift it.
                newObject.transform.position = pos;
                newObject.transform.localRotation = Quaternion.Euler(0, 0, rotation);
                newObject.gameObject.SetActive(true);
                // Cycles through the prefabs, so with two prefabs the nodes alternate A, B, A, B.
                i = (i + 1) % _objNodePrefabs.Length;
            }
        }
    }

    public void SetMaxIslandId(int maxIslandId)
    {
        foreach (var kvp in _dicIslandPaths)
        {
            // A path stays active when its island id is at most maxIslandId. Islands without a
            // built path are unaffected.
            MapUtil.SetGameObjectActiveStateSafe(kvp.Key <= maxIslandId, kvp.Value);
        }
    }
}
