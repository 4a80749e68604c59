/*
 * Shows a single shared "add friend" bubble at a chat target's position. The Show coroutine loads
 * and instantiates the prefab once, caches it in static fields, then stores the target, uid and
 * source flag and refreshes the button state from FriendMgr. Showing raises "WindowChange" with a
 * BackInfo whose close calls Hide, and Hide raises "CloseWindow" under the same name. The bubble
 * hides itself once the target moves. OnDestroy unloads the asset and clears the cached instance,
 * so the next Show loads the prefab again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class AddFriendItem : MonoBehaviour
{
    /// <summary>
    /// One instance serves every caller, so each Show overwrites the target and uid of any bubble
    /// already open.
    /// </summary>
    private static AddFriendItem s_instance;
    /// <summary>
    /// Kept after loading so that OnDestroy can unload the asset.
    /// </summary>
    private static GameAssetRequest s_request;

    private Transform _transform;
    private GameObject _gameObject;
    private GameObject _addButtonGO;
    private GameObject _addedTipsGO;
    private Text _addButtonText;
    private Language _addButtonLanguage;

    private Transform _targetTrans;
    private int _uid;
    private bool _isFromRoomChat;

    private void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;

        // Children are matched by name and any other child is ignored, so renaming "BackArea" or
        // "Bubble" in the prefab leaves those listeners and fields unset.
        for (int i = 0, cnt = _transform.childCount; i < cnt; ++i)
        {
            Transform tf = _transform.GetChild(i);
            switch (tf.name)
            {
                case "BackArea":
                    tf.GetComponent<Button>().onClick.AddListener(Hide);
                    break;

                case "Bubble":
                    _addedTipsGO = tf.Find("Added").gameObject;
                    Transform addTf = tf.Find("Add");
                    addTf.GetComponent<Button>().onClick.AddListener(OnClickAdd);
                    _addButtonGO = addTf.gameObject;
                    _addButtonText = addTf.GetComponentInChildren<Text>();
                    _addButtonLanguage = addTf.GetComponentInChildren<Language>();
                    break;
            }
        }
    }

    public static IEnumerator Show(Transform targetTrans, int uid, bool isFromRoomChat)
    {
        // Show is an iterator and runs only when driven as a coroutine; after this yield the
        // instance exists and InitUI has run.
        yield return LoadItem();

        s_instance.SetupData(targetTrans, uid, isFromRoomChat);
        s_instance.SetItem();
    }

    // 加载
    private static IEnumerator LoadItem()
    {
        // Only the first call loads; later calls finish at once and reuse the cached instance.
        if (null == s_instance)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/UI/AddFriendItem");
            yield return s_request;
            GameObject go = (GameObject)GameObject.Instantiate(s_request.asset as GameObject);
            s_instance = go.GetComponent<AddFriendItem>();
            s_instance.InitUI();
        }
    }

    private void SetupData(Transform targetTrans, int uid, bool isFromRoomChat)
    {
        _targetTrans = targetTrans;
        _uid = uid;
        _isFromRoomChat = isFromRoomChat;

        // Hide builds a BackInfo from the same object name, so both events refer to the same
        // window.
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = Hide;
        EventCenter.Invoke("WindowChange", backInfo);
    }

    private void SetItem()
    {
        _gameObject.SetActive(true);
        // Starting at the target's exact position is what Update compares against; any later
        // movement of the target hides the bubble.
        _transform.position = _targetTrans.position;

        // There are three states: a friend shows the "Added" tip; a non-friend with no request
        // shows the apply text; a non-friend with a pending request shows the "already applied"
        // text in grey.
        bool isFriend = FriendMgr.Instance.HasFriendExceptUnion(_uid);
        _addButtonGO.SetActive(!isFriend);
        _addedTipsGO.SetActive(isFriend);

        // 申请添加好友
        if (!isFriend)
        {
            bool hasApplyAddFriend = FriendMgr.Instance.HasApplyAddFriend(_uid);
            _addButtonText.text = Language.GetText(!hasApplyAddFriend ? "RoomChat.Button.ApplyAddFriend" : "RoomChat.Button.HasApplyAdd");
            _addButtonLanguage.color = !hasApplyAddFriend ? new Color32(0, 137, 201, 255) : Color.grey;
            _addButtonLanguage.SetEffectType(Language.TextEffectType.OutlineCustom);

            Utils.SetGreyStatusRecursively(_addButtonGO, !hasApplyAddFriend);
        }
    }

    /// <summary>
    /// A repeated tap after applying only shows a tip and sends no second request.
    /// </summary>
    private void OnClickAdd()
    {
        // 是否已经申请添加好友
        if (FriendMgr.Instance.HasApplyAddFriend(_uid))
        {
            TopTip.Show(Language.GetText("UI.MyFriends.addSended"));
            return;
        }
        
        FriendMgr.Instance.ApplyAddFriend(_uid, FriendType.Search, false, true, isFromRoomChat: _isFromRoomChat, resultHandler: isSuccess =>
        {
            // isSuccess is not read here; the bubble redraws from whatever FriendMgr now reports.
            SetItem();
        });
    }

    private void Hide()
    {
        BackInfo backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);
        // Deactivating also stops Update, so Hide is not called again every frame.
        _gameObject.SetActive(false);
    }

    private void Update()
    {
        // 点聊天框的其他地方，关闭
        if (_transform.position != _targetTrans.position)
        {
            Hide();
        }
    }

    private void OnDestroy()
    {
        if (null != s_request)
        {
            s_request.Unload();
            s_request = null;
        }

        // Clearing the static lets LoadItem create a new instance after this one is destroyed.
        s_instance = null;
    }
}
