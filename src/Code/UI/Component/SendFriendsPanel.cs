/*
 * Loads the panel prefab on the first Show and keeps one instance in a static field. Each show
 * announces the panel with "WindowChange", passing HideInternal as its close action, and plays the
 * popup. It then rebuilds the context's friend data when stale and fills the list. Hide sends
 * "CloseWindow" and plays the popup's hide animation.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; 


public class SendFriendsPanel: MonoBehaviour
{
    private static SendFriendsPanel mInstance;
    private static GameAssetRequest request;
    public Popup popup;
    public GameObject noFriends;
    public FriendsListWrapper friendList;
 
    void Awake()
    {
        noFriends.SetActive(false);
    }

    void OnDestroy()
    {
        // Releases the prefab load request kept in the static field.
        request.Unload();
    }

      public static IEnumerator Show()
    {
        if(null == mInstance)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/FriendsList/SendFriendsPanel");
            // Input stays disabled until the prefab request completes.
            yield return GameStateUtils.DisableInputUntil(request);
            var go = Instantiate(request.asset as GameObject);
            mInstance = go.GetComponent<SendFriendsPanel>();
        }
        mInstance.ShowInternal();
    }

    private void ShowInternal()
    {
        var back = new BackInfo(base.name);
        back.close = HideInternal;
        EventCenter.Invoke("WindowChange", back);
        
        CoroutineProxy.Start(popup.Show());

        if(SendFriendsContext.Instance.NeedRequestData()) {
            SendFriendsContext.Instance.SetupData();
        }
        friendList.SetData<FriendData>(SendFriendsContext.Instance.datas, false);
        // The placeholder shows only when the context list is null or empty.
        noFriends.SetActive(!SendFriendsContext.Instance.HasFriends());
    }

    public static void Hide()
    {
        if(null != mInstance)
            mInstance.HideInternal();
    }

    private void HideInternal()
    {
        BackInfo backInfo = new BackInfo(mInstance.name);
        EventCenter.Invoke("CloseWindow", backInfo);

        CoroutineProxy.Start(popup.Hide());
    }
}
