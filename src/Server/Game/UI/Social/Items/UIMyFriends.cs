/*
 * Runs the friends window as a lazily loaded single instance. Show loads and instantiates the
 * prefab on first use, picks a tab, shows the popup and raises WindowChange through EventCenter;
 * Hide plays the popup's hide and raises CloseWindow. Tab changes set which page object is active.
 * ShowAddFriendToptip turns an add-friend result code into a localized top tip.
 */
using System.Collections;
using UnityEngine;

public class UIMyFriends : MonoBehaviour
{
    public enum showType
    {
        none = -1,
        platfrom = 0,
        inGame = 1,
        chatList = 2,
    }

    private static UIMyFriends s_instance;

    [SerializeField]
    private TabGroup _tabGroup;
    [SerializeField]
    private GameObject[] _pages;

    private Popup _popup;

    private void Awake()
    {
        _popup = GetComponent<Popup>();
        _tabGroup.onChanged = OnTabChanged;
    }

    private void OnTabChanged(int index)
    {
        for (int i = 0; i < _pages.Length; i++)
        {
            // Only the page at the chosen index is active; -1 or an index past the end hides them
            // all.
            _pages[i].SetActive(i == index);
        }
    }

    public static IEnumerator Show(showType type, bool animated = false)
    {
        if (s_instance == null)
        {
            var request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_MyFriends");
            yield return GameStateUtils.DisableInputUntil(request);
            s_instance = Instantiate(request.asset as GameObject).GetComponent<UIMyFriends>();
        }
        // none keeps the tab chosen last, falling back to 0 when nothing was chosen.
        int index = type != showType.none ? (int)type : Mathf.Max(0, s_instance._tabGroup.SelectedIndex);
        // Going through -1 makes the final assignment a change even when the same tab is chosen
        // again.
        s_instance._tabGroup.SelectedIndex = -1;
        s_instance._tabGroup.SelectedIndex = index;
        // When animated, the caller waits for the popup to finish; otherwise the popup runs on its
        // own and the event below is raised at once.
        if (animated)
        {
            yield return s_instance._popup.Show();
        }
        else
        {
            CoroutineProxy.Start(s_instance._popup.Show());
        }

        BackInfo info = new BackInfo(s_instance.name);
        // The back info carries Hide as its close action.
        info.close = () => Hide();
        EventCenter.Invoke("WindowChange", info);
    }

    public static void Hide(bool immediately = false)
    {
        if (s_instance == null)
        {
            return;
        }
        CoroutineProxy.Start(s_instance._popup.Hide());
        if (immediately)
        {
            s_instance.gameObject.SetActive(false);
        }
        EventCenter.Invoke("CloseWindow", new BackInfo(s_instance.name));
    }

    public void OnClose()
    {
        Hide();
    }

    public static void ShowAddFriendToptip(int ret)
    {
        string key;
        switch (ret)
        {
            // Both 0 and a repeated request report the request as sent; any code not listed
            // reports failure.
            case 0:
            case (int)pb.CALVOTEC_ERR.E_RELATIONSHIP_ADD_SECOND:
                key = "UI.MyFriends.addSended";
                break;
            case (int)pb.CALVOTEC_ERR.E_RELATIONSHIP_HAS_BEEN_FRIEND:
                key = "UI.MyFriends.hasBeenFriend";
                break;
            case (int)pb.CALVOTEC_ERR.E_RELATIONSHIP_MINE_COUNT_LIMIT:
                key = "UI.MyFriends.fullOfAdded";
                break;
            default:
                key = "UI.MyFriends.addFail";
                break;
        }
        TopTip.Show(Language.GetText(key, true), 2f, null);
    }
}
