/*
 * Fetches notices from the server into a static array ahead of time, then ShowNotice shows them
 * once in a popup. ShowNotice loads and spawns the board prefab only when no board exists, adds
 * one item per notice, and empties the array so a later call shows nothing until notices are
 * fetched again. It then shows the popup and waits until it is hidden or the board is destroyed.
 * OnDestroy clears the instance and unloads the prefab request.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UINoticeBoard : MonoBehaviour
{
    private static UINoticeBoard s_instance;
    private static GameAssetRequest s_request;
    private static JsonData[] s_notices = new JsonData[0];

    [SerializeField]
    private Transform _content;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private Button _closeBtn;

    private Popup _popup;

    public static void CheckPreinitialize()
    {
        // The array is replaced only on a 0 result; on failure the earlier notices stay.
        HTTP.Submit("notice/get/", null, (json, protoData) =>
        {
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                s_notices = JsonUtils.GetArray(json, "list");
            }
        }, false);
    }

    public static IEnumerator ShowNotice()
    {
        // With no notices, the prefab is never loaded.
        if (s_notices.Length == 0)
        {
            yield break;
        }
        if (s_instance == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("NoticeBoard/UINoticeBoard");
            yield return s_request;
            s_instance = Instantiate(s_request.asset as GameObject).GetComponent<UINoticeBoard>();
        }
        for (int i = 0; i < s_notices.Length; i++)
        {
            // Items are added to any that are already in the content, with their index, title,
            // description and image, each field defaulting to an empty string.
            GameObject go = Instantiate(s_instance._itemPrefab, s_instance._content, false);
            go.SetActive(true);
            go.GetComponent<UINoticeBoardItem>().SetData(i, JsonUtils.GetString(s_notices[i], "title", string.Empty),
                JsonUtils.GetString(s_notices[i], "desc", string.Empty), JsonUtils.GetString(s_notices[i], "img", string.Empty));
        }
        // Emptied so the same notices are not added again by the next call.
        s_notices = new JsonData[0];
        yield return s_instance._popup.Show();
        // The null check also ends the wait when the board is destroyed while it is showing.
        while (s_instance != null && s_instance._popup.visible)
        {
            yield return null;
        }
    }

    private void Awake()
    {
        _popup = GetComponent<Popup>();
        _closeBtn.onClick.AddListener(() => StartCoroutine(_popup.Hide()));
    }

    private void OnDestroy()
    {
        s_instance = null;
        s_request.Unload();
    }
}
