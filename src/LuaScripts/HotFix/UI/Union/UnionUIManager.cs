/*
 * A lazily created singleton component that reacts to union events. Opening a union closes the
 * create panel, closing a union closes the info panel, and logout clears the cached instance. The
 * rank flow waits, closes the leaderboard, waits again and then enters the union.
 */
using System.Collections;
using UnityEngine;

public class UnionUIManager : MonoBehaviour
{
    private static UnionUIManager _instance;

    private void Awake()
    {
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("OpenUnion", CreatOrJoinUnionFinish);
        EventCenter.AddListener("CloseUnion", QuitUnion);
    }

    public static UnionUIManager GetInstance()
    {
        if (_instance == null)
        {
            // AddComponent runs Awake at once, which registers the listeners. After logout clears
            // _instance, the next call builds a new object.
            _instance = new GameObject("_UnionUIManager").AddComponent<UnionUIManager>();
        }

        return _instance;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("OpenUnion", CreatOrJoinUnionFinish);
        EventCenter.RemoveListener("CloseUnion", QuitUnion);
    }

    private void OnLogout(object obj)
    {
        // Only the reference is dropped; this object and its listeners remain.
        _instance = null;
    }

    private bool CanShowCludPanel(string uiPaht)
    {
        return false;
    }

    public void CreatOrJoinUnionFinish(object obj = null)
    {
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIUnionCreatePanel);
    }
    #region 公会排行界面

    public void OpenUnionFormRankPanel()
    {
        StartCoroutine(_OpenUnionFormRankPanelid());
    }

    private IEnumerator _OpenUnionFormRankPanelid()
    {
        // The coroutine waits half a second before and after closing the leaderboard, and yields
        // EnterUnion so it ends only after that finishes.
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.LeaderboardPanel);
        yield return new WaitForSeconds(0.5f);
        yield return CSharpSingleton<UnionManager>.Instance.EnterUnion();
    }
    #endregion

    public void QuitUnion(object obj = null)
    {
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionInfoPanel);
    }
    
    private void OnDestory()
    {
        CSharpSingleton<UnionManager>.Instance.UnionLog.Message(UnionLogType.UnionUIManager, "UnionUIManager Destory");
    }
    
}
