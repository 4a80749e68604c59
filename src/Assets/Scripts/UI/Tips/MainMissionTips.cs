/*
 * Shows a small tips panel for the current main mission, attached to the task button of the
 * activity center, with the mission name, a progress bar and value, and a completion effect. Show
 * does nothing until activity data has arrived. It loads and attaches the one shared instance on
 * first use. When the button's attaching point is not active, it plays a delayed scale-in with a
 * sound, then fills the content from the mission manager. A flag makes overlapping Show calls wait
 * for the first load. An optional timer hides the panel after five seconds unless the mission is
 * done, and clicking the panel opens the task center.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMissionTips : MonoBehaviour {
    private const string ActiveAudioName = "UIClick.mp3";

    private static GameAssetRequest s_Request;

    private static MainMissionTips s_Instance;
    private static bool s_IsInitializing;

    private Transform _transform;
    private GameObject _gameObject;
    private GameObject _effectGO;

    private Text _nameText;
    private Text _progressText;

    private RectTransform _progressBackgroundRect;
    private RectTransform _progressRectTrans;

    private Coroutine _autoCloseCoroutine;

    private TaskActBtn _taskButton;

    private void Awake()
    {
        InitUI();
    }

    static MainMissionTips()
    {
        
    }

    private void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;

        _transform.GetComponent<Button>().onClick.AddListener(OnClick);

        for (int i = 0, imax = _transform.childCount; i < imax; ++i)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Name":
                    _nameText = child.GetComponent<Text>();
                    // In alphabetic languages the separate name text is hidden, and the Group's
                    // vertical layout is turned on instead.
                    _nameText.enabled = !Utils.IsCurrentAlphabeticLanguage();
                    break;
                case "Group":
                    child.GetComponent<VerticalLayoutGroup>().enabled = Utils.IsCurrentAlphabeticLanguage();

                    Transform progressTrans = child.Find("Progress");
                    _progressBackgroundRect = progressTrans.GetComponent<RectTransform>();
                    _progressRectTrans = progressTrans.Find("Foreground").GetComponent<RectTransform>();
                    _progressText = progressTrans.Find("Value").GetComponent<Text>();
                    break;
                case "Effect_tishi":
                    _effectGO = child.gameObject;
                    break;
            }
        }
    }

    private void OnClick()
    {
        StartCoroutine(UITaskCenter.Show());
    }

    private void OnDestroy()
    {
        if (s_Request != null)
        {
            s_Request.Unload();
        }
        
        CoroutineProxy.Stop(_autoCloseCoroutine);
    }

    public static IEnumerator Show(bool autoClose = false)
    {
        if (!MonoSingleton<ActivityCenterMgr>.Instance.isDataBack)
        {
            yield break;
        }
        
        // A panel that is already visible only refreshes its content and skips the hide and
        // scale-in.
        if (s_Instance != null && s_Instance._gameObject.activeSelf)
        {
            yield return s_Instance.SetContent();
        }
        else
        {
            // The start time is taken before loading, so the later wait can subtract the loading
            // time from the two-second delay.
            float time = Time.time;

            if (null == s_Instance)
            {
                yield return Initialize();
            }

            if (!s_Instance._taskButton.IsActivingAttachingPoint)
            {
                s_Instance._gameObject.SetActive(false);
                
                DOTween.Kill(s_Instance._transform);
                // Scale starts at zero width so that the DOScale below grows the panel
                // horizontally to full size.
                s_Instance._transform.localScale = new Vector3(0, 1, 0);
            
                // Waits out whatever remains of two seconds since this branch began. If loading
                // took 0.5 s it waits 1.5 s, and it never waits a negative time.
                yield return new WaitForSeconds(Mathf.Max(0, 2 - (Time.time - time)));

                AudioPlayer.Play(ActiveAudioName);
                s_Instance._transform.DOScale(Vector3.one, 0.3f);
            }
            
            yield return s_Instance.SetContent();
        }

        if (autoClose)
        {
            // Any running timer is stopped first, so each call restarts the five-second countdown.
            if (null != s_Instance._autoCloseCoroutine)
            {
                CoroutineProxy.Stop(s_Instance._autoCloseCoroutine);
            }
            
            s_Instance._autoCloseCoroutine = CoroutineProxy.Start(s_Instance.AutoClose());
        }
    }

    public static void Hide()
    {
        if (null != s_Instance)
        {
            s_Instance._gameObject.SetActive(false);
        }
    }

    public void OnAttachingPointActive()
    {
        if (!_gameObject.activeSelf)
        {
            return;
        }

        AudioPlayer.Play(ActiveAudioName);
    }

    private static IEnumerator Initialize()
    {
        // A second caller during loading only waits for the flag to clear, leaving s_Instance to
        // be set by the first caller.
        if (s_IsInitializing)
        {
            while (s_IsInitializing)
            {
                yield return null;
            }

            yield break;
        }

        s_IsInitializing = true;
        s_Request = GameAssets.LoadAsync<GameObject>("Common/ActivityCenter/MainMissionTips");

        yield return s_Request;

        var inst = Instantiate(s_Request.asset as GameObject);
        Transform instTrans = inst.transform;
        s_Instance = inst.GetComponent<MainMissionTips>();

        // Parenting waits until the activity center UI exists and reports it is initialized,
        // because the task button is looked up through it.
        while (null == ActivityCenterUI.Instance || !ActivityCenterUI.Instance.isInit)
        {
            yield return null;
        }
        
        s_Instance._taskButton = ActivityCenterUI.Instance.GetActBtnRectTrans("task").GetComponent<TaskActBtn>();
        // Uses the task button itself when it has no attaching point.
        Transform parent = null != s_Instance._taskButton.AttachingPointTrans ? s_Instance._taskButton.AttachingPointTrans : s_Instance._taskButton.transform;
        instTrans.SetParent(parent, false);

        s_IsInitializing = false;
    }

    private IEnumerator SetContent()
    {
        var data = MonoSingleton<MissionMgr>.Instance.mainMissionData;
        if (data == null)
        {
            Debug.LogWarning("Null main mission data to show tips");
            yield break;
        }

        _gameObject.SetActive(true);

        _nameText.text = string.Format("【{0}】", data.Name);
        _progressText.text = data.ProgressText;

        // The bar width is computed only after the panel is active in the hierarchy, since it
        // reads the background rect's width.
        yield return new WaitUntil(() => _gameObject.activeInHierarchy && _gameObject.activeSelf);

        // With no progress the bar has zero width. Otherwise it runs from 13 at progress 0 to the
        // full background width at 1, so half progress on a 213-wide background gives 113.
        // Mathf.Lerp clamps progress above 1 to the full width.
        var newProgressWidth = data.current <= 0 ? 0 : Mathf.Lerp(13f, _progressBackgroundRect.rect.width, data.Progress);
        _progressRectTrans.sizeDelta = new Vector2(newProgressWidth, 12f);
        
        _effectGO.SetActive(data.IsDone());
    }

    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(5);

        // When the main mission is done, the panel stays shown after the timer ends.
        if (!MonoSingleton<MissionMgr>.Instance.IsMainMissionDone())
        {
            Hide();
        }
    }
}
