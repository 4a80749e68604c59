/*
 * Shows and hides the island of an attack target. RequestIslandInfo posts the target to the
 * server, builds IslandData from a successful reply and hands it to ShowIsland, which restarts the
 * PlayShowIsland coroutine. That coroutine loads assets behind a progress overlay and waits while
 * the WaitForShow hook returns true. It then waits for any running hide coroutine, calls
 * UnloadLastBundle, and creates and animates the island. HideIsland runs one hide coroutine at a
 * time; IsShowing and the three callback hooks are shared with callers and the hooks are cleared
 * by Reset.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;
using OutGameHeroNS;
using HotfixTableName;

public class AttackIslandMgr : MonoSingleton<AttackIslandMgr>
{
    public IslandData currentIslandData;
    public Action OnShowIslandComplete = null;
    public Action BeforeHideIsland = null;
    public Func<bool> WaitForShow = null;
    public bool IsShowing = false;

    public Island Island;
    private IslandLoader _islandLoader;
    private Coroutine _showIslandCoroutine;
    private Coroutine _hideIslandCoroutine;
    [SerializeField]
    private GameObject _loadingPrefab;
    private IslandLoading _mIslandLoading;
    /// <summary>
    /// The overlay is instantiated from _loadingPrefab on first access. PlayHideIsland also reads
    /// it, so hiding creates the overlay even if no load ever reported progress.
    /// </summary>
    private IslandLoading _islandLoading
    {
        get
        {
            if (_mIslandLoading == null)
            {
                _mIslandLoading = Instantiate(_loadingPrefab).GetComponent<IslandLoading>();
            }
            return _mIslandLoading;
        }
    }


    protected override void OnAwake()
    {
        base.OnAwake();
        // Both components come from this GameObject; PlayShowIsland, PlayHideIsland and Reset use
        // them without null checks.
        _islandLoader = GetComponent<IslandLoader>();
        Island = GetComponent<Island>();
    }

    public IEnumerator RequestIslandInfo(AttackTargetData targetData, int targetTab, Action<int> onComplete)
    {
        WWWForm form = new WWWForm();
        form.AddField("puid", targetData.uid);
        form.AddField("weaponType", 1);
        form.AddField("type", targetData.type);

        HTTPOperation httpOperation = HTTP.Submit("userplanet/get/", form, true);
        yield return httpOperation;

        JsonData json = httpOperation.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            IslandData islandData = new IslandData();
            islandData.Parse(json);
            islandData.uid = targetData.uid;
            islandData.nick = targetData.nick;
            islandData.head = targetData.head;
            islandData.headUrl = targetData.headUrl;
            islandData.attackTargetTab = targetTab;
            islandData.attackTargetType = targetData.type;
            // Type 5 targets carry the parent friend uid list, which AttackMgr later uses to check
            // the relation and pick tofrienduid.
            if (targetData.type == 5)
            {
                islandData.parentFriendUidList= targetData.parentFriendUidList;
            }
            ShowIsland(islandData);
        }
        else 
        {
            // On failure ShowIsland(null) falls back to currentIslandData, re-showing the previous
            // island, or does nothing if there is none; onComplete gets the ret code in both
            // cases.
            ShowIsland(null);
        }
        onComplete(JsonUtils.GetRequestRet(json));
    }

    public void ShowIsland(IslandData islandData = null)
    {
        if (islandData == null)
        {
            islandData = currentIslandData;
        }
        if (islandData == null)
        {
            return;
        }

        currentIslandData = islandData;

        // A new show stops the one in flight, so the latest data wins and the stopped run never
        // reaches OnShowIslandComplete.
        if (_showIslandCoroutine != null)
        {
            StopCoroutine(_showIslandCoroutine);
        }
        _showIslandCoroutine = StartCoroutine(PlayShowIsland(currentIslandData));  
    }

    private IEnumerator PlayShowIsland(IslandData islandData)
    {
        IsShowing = true;

        //显示过场界面
        var islandId = islandData.islandId;
        // The overlay appears only when the loader reports progress.
        Action<float> onLoadProgress = (progree) =>
        {
            if (!_islandLoading.gameObject.activeSelf)
            {
                _islandLoading.gameObject.SetActive(true);
            }
            _islandLoading.progress = progree;
        };
        yield return _islandLoader.LoadAsset(islandId, onLoadProgress);//资源加载
        // Polled once per frame; a null hook or a false result lets the show continue.
        while (WaitForShow != null && WaitForShow())//等待过场回调
        {
            yield return null;
        }
        _islandLoading.gameObject.SetActive(false);

        AttackTargetPanel.ShowPlayerInfo();

        //卸载岛屿
        if (_hideIslandCoroutine != null)
        {
            yield return _hideIslandCoroutine;
        }
        _islandLoader.UnloadLastBundle();

        Island.data = islandData;

        //重新创建岛屿
        yield return Island.CreatIsland();

        AudioPlayer.Play("IslandShow.mp3");
        yield return Island.Show(true);
        if (OnShowIslandComplete != null)
        {
            OnShowIslandComplete();
        }
        // The handle is cleared only when the show finishes normally.
        _showIslandCoroutine = null;
    }

    public void HideIsland()
    {
        // Repeated calls while hiding are ignored; PlayHideIsland clears the handle when it ends.
        if (_hideIslandCoroutine != null)
        {
            return;
        }

        _hideIslandCoroutine = StartCoroutine(PlayHideIsland());
    }

    private IEnumerator PlayHideIsland()
    {
        // Cleared at once, before the hide animation plays.
        IsShowing = false;

        if (BeforeHideIsland != null)
        {
            BeforeHideIsland();
        }

        AttackTargetPanel.HidePlayerInfo();
        _islandLoading.gameObject.SetActive(false);
        AttackSelect.Hide();

        AudioPlayer.Play("IslandHide.mp3");
        yield return Island.Hide(true);

        Island.DestroyIsland();
        _hideIslandCoroutine = null;
    }

    /// <summary>
    /// Only the hooks and loaded assets are reset; running coroutines and currentIslandData are
    /// left as they are.
    /// </summary>
    public void Reset()
    {
        OnShowIslandComplete = null;
        BeforeHideIsland = null;
        WaitForShow = null;
        _islandLoader.Unload();
    }
}
