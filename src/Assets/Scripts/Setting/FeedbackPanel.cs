/*
 * Shows the player's conversation with support as a scrolling chat and lets them send new
 * messages. FeedbackListItem sizes one message bubble to its text. FeedbackPanel fetches up to 30
 * entries when it opens and fills the list from two object pools indexed by message type. Once the
 * server accepts a sent message, it appends that message and a canned reply. The static InitNotice
 * and FeedbackNoticeVisible track, across panels, whether the newest entry is a support reply the
 * player has not yet seen, by comparing it with the id kept under the Feedback.ID preference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using UnityEngine.Networking;
using DG.Tweening;
using LitJson;

public class FeedbackListItem : MonoBehaviour
{
    readonly Vector2 textMin = Vector2.zero;
    /// <summary>
    /// Text width is capped at 264 while height is effectively unbounded.
    /// </summary>
    readonly Vector2 textMax = new Vector2(264, int.MaxValue);
    readonly Vector2 bgSizeOffset = new Vector2(40, 15);
    readonly float minHeight = 100;
    public Text text;
	public HeadImage _head;
    public RectTransform background;
    [HideInInspector]
    public int feedbackType;

    private LayoutElement layout;

    void Awake()
    {
        layout = GetComponent<LayoutElement>();
		if (_head != null) {
			_head.SetHead (Global.userData.head, Global.userData.headUrl);
		}
    }

    public string message
    {
        set
        {
            // Skipping an unchanged value also skips the resize below.
            if (text.text == value)
            {
                return;
            }

            text.text = value;
            // Width is fixed first, so the preferredHeight read below is measured with the text
            // wrapped at that width. Example: preferredWidth 300 gives width 264; if the wrapped
            // text then prefers 50, the height becomes 60, the background 304 by 75, and the
            // layout height max(100, 115) = 115.
            float width = Mathf.Clamp(text.preferredWidth + 10, textMin.x, textMax.x);
            Vector2 size = new Vector2(width, textMin.y);

            text.rectTransform.sizeDelta = size;
            size.y = Mathf.Clamp(text.preferredHeight + 10, textMin.y, textMax.y);

            text.rectTransform.sizeDelta = size;
            background.sizeDelta = size + bgSizeOffset;

            layout.preferredHeight = Mathf.Max(minHeight, background.sizeDelta.y + 40);
        }
    }
}

public class FeedbackType
{
    public const int User = 0, Admin = 1;
}

public class FeedbackPanel : UIWin
{
    const int maxCount = 30;
    public ScrollRect scrollRect;
    public InputField inputField;
    public CanvasGroup inputCanvasGroup;
    public Button submitButton;
    public Button closeButton;
    public GameObject loading;
    public GameObject[] itemPrefabs;

    private List<FeedbackListItem> items = new List<FeedbackListItem>();
    private ObjectPool[] itemPools;
    private string lastSubmitText;
    private bool requesting;

    protected override void OnAwake()
    {
        base.OnAwake();
        submitButton.onClick.AddListener(OnSubmit);
        closeButton.onClick.AddListener(OnCloseClickCallBack);

        // There is one pool per FeedbackType, so itemPrefabs needs entries for User (0) and Admin
        // (1), and any type passed to AddItem must be 0 or 1.
        itemPools = new ObjectPool[2];

        for (int i = 0; i < 2; i++)
        {
            itemPools[i] = new ObjectPool(itemPrefabs[i], 20);
        }

        GetComponent<KeyboardMover>().OnSetOffset = SetOffset;
    }

    void SetOffset()
    {
        // The arithmetic is integer: a popup height of 1058 gives (1058 - 858) / 2 + 126 = 226.
        GetComponent<KeyboardMover>().offset = ((int)((Global.canvas.Popup.transform as RectTransform).rect.height) - 858) / 2 + 126;
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        // Clearing requesting here matters because a Submit stopped mid-request would otherwise
        // leave OnSubmit ignoring every later tap.
        StopAllCoroutines();
        requesting = false;
    }

    protected override void OnStart()
    {
        base.OnStart();
        var go = Instantiate(Global.assets.loadingPrefab);
        go.transform.SetParent(loading.transform, false);
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();

        for (int i = 0; i < 2; i++)
        {
            itemPools[i].Destroy();
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        StartCoroutine(UpdateList());
    }

    void OnCloseClickCallBack()
    {
        ClearList();
        Close();
    }

    void OnSubmit()
    {
        string message = inputField.text;

        if (string.IsNullOrEmpty(message) || requesting)
        {
            return;
        }

        if (GameDebuger.ExcuteCommand(message))
        {
            inputField.text = string.Empty;
            return;
        }

        // StartCoroutine runs Submit up to its first yield, the network wait, so lastSubmitText is
        // set before Submit can read it on failure.
        StartCoroutine(Submit(message));
        lastSubmitText = message;
        inputField.text = string.Empty;
    }

    IEnumerator Submit(string text)
    {
        requesting = true;
        var form = new WWWForm();
        form.AddField("content", text);
        var operation = HTTP.Submit("feedback/submit/", form);
        yield return operation;

        var data = operation.GetJsonData();

        if (JsonUtils.GetRequestRet(data) != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(data));
            // On failure the sent text is put back so the player can retry without retyping.
            inputField.text = lastSubmitText;
            requesting = false;
            yield break;
        }

        AddItem(text, 0, true);
        yield return ResetToBottom();

        yield return new WaitForSeconds(0.5f);
        // The canned reply is added locally half a second after the user's message; it is not
        // fetched from the server.
        AddItem(Language.GetText("Feedback.feedSuccess"), 1, true);
        yield return ResetToBottom();
        requesting = false;
    }

    IEnumerator UpdateList()
    {
        var form = new WWWForm();
        form.AddField("limit", maxCount);
        var operation = HTTP.Submit("feedback/get/", form);
        loading.gameObject.SetActive(true);
        inputCanvasGroup.blocksRaycasts = false;
        yield return operation;

        loading.gameObject.SetActive(false);
        inputCanvasGroup.blocksRaycasts = true;

        var data = operation.GetJsonData();

        if (JsonUtils.GetRequestRet(data) != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(data));
            yield break;
        }

        data = data["data"];

        int count = data.Count;
        ClearList();

        // Each entry is inserted at the top, so the server's first entry ends up at the bottom of
        // the chat; that same entry is the one checked below for an unseen reply.
        for (int i = 0; i < count; i++)
        {
            var json = data[i];
            AddItem(JsonUtils.GetString(json, "content"), JsonUtils.GetInt(json, "type"), false);
            // Waiting a frame lets the layout rebuild, so setting the position to 0 lands on the
            // true bottom.
            yield return 0;
            scrollRect.verticalNormalizedPosition = 0;
        }

        // Fewer than maxCount entries means the whole history came back, so the welcome message
        // goes above the oldest entry.
        if (count < maxCount)
        {
            AddItem(Language.GetText("Feedback.welcome"), FeedbackType.Admin, false);
            yield return 0;
            scrollRect.verticalNormalizedPosition = 0;
        }

        if (data.Count > 0)
        {
            data = data[0];

            if (JsonUtils.GetInt(data, "type") == FeedbackType.Admin)
            {
                int id = JsonUtils.GetInt(data, "id");

                if (UserPrefs.GetInt("Feedback.ID") != id)
                {
                    UserPrefs.SetInt("Feedback.ID", id);
                }
            }
        }

        // Writing the field directly marks the reply as seen without raising UpdateNoticeNum.
        _feedbackNoticeVisible = false;
    }

    IEnumerator ResetToBottom()
    {
        yield return 0;

        if (scrollRect.verticalNormalizedPosition != 0)
        {
            int n = 10;
            // Scrolls down in ten equal steps, one per frame; from a position of 0.5 it moves by
            // 0.05 each frame.
            float value = scrollRect.verticalNormalizedPosition / n;

            for (int i = 0; i < n; i++)
            {
                scrollRect.verticalNormalizedPosition = Mathf.Max(scrollRect.verticalNormalizedPosition - value, 0);
                if (scrollRect.verticalNormalizedPosition <= 0)
                {
                    break;
                }
                yield return 0;
            }
        }
    }

    void AddItem(string message, int type, bool addToBottom)
    {
        GameObject go = itemPools[type].Retrive();
        go.transform.SetParent(scrollRect.content, false);
        var item = go.GetComponent<FeedbackListItem>();
        item.feedbackType = type;
        item.message = message;

        if (addToBottom)
        {
            items.Add(item);
        }
        else
        {
            // Items from the fetched history go to the top both in the list and in the sibling
            // order that drives layout.
            items.Insert(0, item);
            go.transform.SetAsFirstSibling();
        }
    }

    void ClearList()
    {
        // itemPools is created in OnAwake; the guard skips recycling if it has not been.
        if (itemPools != null)
        {
            for (int i = 0; i < 2; i++)
            {
                itemPools[i].Recycle();
            }
        }

        items.Clear();
    }

    private static bool _feedbackNoticeVisible;

    public static IEnumerator InitNotice()
    {
        _feedbackNoticeVisible = false;
        var form = new WWWForm();
        form.AddField("limit", 1);
        var operation = HTTP.Submit("feedback/get/", form);
        yield return operation;

        var data = operation.GetJsonData();

        if (JsonUtils.GetRequestRet(data) == 0)
        {
            var list = JsonUtils.GetJson(data, "data");

            if (list != null && list.Count > 0)
            {
                data = list[0];

                // The notice shows only when the newest entry is a support reply whose id differs
                // from the last one stored by UpdateList; a missing preference reads as 0.
                if (JsonUtils.GetInt(data, "type", 0) == FeedbackType.Admin)
                {
                    int serverFeedbackId = JsonUtils.GetInt(data, "id", 0);
                    _feedbackNoticeVisible = UserPrefs.GetInt("Feedback.ID", 0) != serverFeedbackId;
                }
            }
        }
    }

    public static bool FeedbackNoticeVisible
    {
        get
        {
            return _feedbackNoticeVisible;
        }
        set
        {
            // UpdateNoticeNum fires only on an actual change.
            if (_feedbackNoticeVisible == value)
            {
                return;
            }

            _feedbackNoticeVisible = value;
            EventCenter.Invoke("UpdateNoticeNum");
        }
    }
}
