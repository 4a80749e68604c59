/*
 * Keeps two id-keyed tables of cloud objects, one for themes and one for categories, and switches
 * their active state. The component's own local position follows the viewport offset. Clouds must
 * be registered through the Add methods before the state setters run, because the setters only
 * walk entries already stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMapAerialViewCoverCloud : MonoBehaviour
{
    [SerializeField]
    GameObject _objInstanceRoot;

    readonly Dictionary<int, GameObject> _dicSceneCloud;

    readonly Dictionary<int, GameObject> _dicCategoryCloud;

    public UIMapAerialViewCoverCloud()
    {
        _dicSceneCloud = new Dictionary<int, GameObject>();
        _dicCategoryCloud = new Dictionary<int, GameObject>();
    }

    public void AddThemeSceneCloud(int themeId, GameObject obj)
    {
        // The indexer overwrites any cloud already stored for the same id.
        _dicSceneCloud[themeId] = obj;
    }

    public GameObject GetThemeSceneCloud(int themeId)
    {
        return !_dicSceneCloud.ContainsKey(themeId) ? null : _dicSceneCloud[themeId];
    }

    public void AddCategoryCloud(int categoryId, GameObject obj)
    {
        _dicCategoryCloud[categoryId] = obj;
    }

    /// <summary>
    /// Only the cloud whose key equals categoryId stays active. An id that is not in the table
    /// hides every cloud.
    /// </summary>
    public void SetCategoryCloudOpenState(int categoryId)
    {
        foreach (var kvp in _dicCategoryCloud)
        {
            MapUtil.SetGameObjectActiveStateSafe(kvp.Key == categoryId, kvp.Value);
        }
    }

    /// <summary>
    /// Clouds keyed above sceneId stay shown, so with keys 1 to 3 and sceneId 2 only cloud 3
    /// remains active.
    /// </summary>
    public void SetCloudGroupOpenState(int sceneId)
    {
        foreach (var kvp in _dicSceneCloud)
        {
            MapUtil.SetGameObjectActiveStateSafe(kvp.Key > sceneId, kvp.Value);
        }
    }

    /// <summary>
    /// Replaces the local position rather than adding to it, with z fixed at 0.
    /// </summary>
    public void MoveCloudWhenViewportShift(float xOffset, float yOffset)
    {
        transform.localPosition = new Vector3(xOffset, yOffset, 0);
    }
}
