/*
 * Groups the islands of one scene. Awake sets the scene title from the scene asset, then orders
 * the island array from highest to lowest local y and matches the sibling order to it.
 * SetGroupOpenState stores whether the scene is open and greys every island that is closed or
 * beyond the user's current island id. Label visibility combines the group flag with each island's
 * scale toggle. Lookups and iteration walk the sorted array.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIMapAerialViewIslandsGroup : MonoBehaviour
{
    [SerializeField]
    int _sceneId;

    [SerializeField]
    UIMapAerialViewIsland[] _islandArr;

    [SerializeField]
    Text _sceneName;

    bool _groupIsOpen;

    public int SceneId
    {
        get => _sceneId;
    }

    public UIMapAerialViewIsland[] IslandArr
    {
        get => _islandArr;
    }

    void Awake()
    {
        var sceneAsset = AssetBundleManager.GetSceneAsset(SceneId);
        if (sceneAsset == null)
        {
            Debug.LogError("UIMapAerialViewIslandsGroup:SceneAsset not found:" + SceneId);
        }
        else
        {
            MapUtil.SetTextSafe(_sceneName, sceneAsset.SceneName);
        }
        // The comparator gives descending y. For example, an island at y 50 sorts before one at y
        // -20, and a null entry compares as equal to anything.
        Array.Sort(_islandArr, (island1, island2) =>
        {
            if (island1 == null || island2 == null)
            {
                return 0;
            }
            var pos = island2.transform.localPosition;
            return (int)Mathf.Sign(pos.y - island1.transform.localPosition.y);
        });
        for (var i = 0; i < _islandArr.Length; i++)
        {
            // Later siblings draw on top, so islands lower on screen render over those above them.
            _islandArr[i].transform.SetSiblingIndex(i);
        }
    }

    public void ToggleTextVisiblity(bool show)
    {
        if (_islandArr != null)
        {
            for (var i = 0; i < _islandArr.Length; i++)
            {
                _islandArr[i].ToggleTextVisiblityOnImageScaleChanged(show);
            }
        }
    }

    public void SetGroupOpenState(bool open, int currentUserIslandId)
    {
        _groupIsOpen = open;
        InitializeOpenState(currentUserIslandId);
    }

    public bool GetGroupOpenState()
    {
        return _groupIsOpen;
    }

    void InitializeOpenState(int currentUserIslandId)
    {
        for (var i = 0; i < _islandArr.Length; i++)
        {
            // An island looks open only if the group is open and its id does not exceed
            // currentUserIslandId. For example, ids 4, 5 and 6 with current id 5 leave island 6
            // grey, while all three labels follow the group flag alone.
            _islandArr[i].ToggleOpenState(_groupIsOpen && _islandArr[i].IslandId <= currentUserIslandId);
            _islandArr[i].SetTextOpenState(_groupIsOpen);
        }
    }

    public UIMapAerialViewIsland GetIslandById(int islandId)
    {
        for (var i = 0; i < _islandArr.Length; i++)
        {
            if (_islandArr[i].IslandId == islandId)
            {
                return _islandArr[i];
            }
        }
        // Returns null when no island in this group carries the id.
        return null;
    }

    public void IterateIslandDoAction(Action<UIMapAerialViewIsland> action)
    {
        for (var i = 0; i < _islandArr.Length; i++)
        {
            action(IslandArr[i]);
        }
    }

    public void PlayCloudDisperseAnimaition()
    {
    }
}
