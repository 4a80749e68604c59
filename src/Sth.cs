/*
 * Three Unity behaviours for a top banner. The first picks top or middle child alignment for a
 * horizontal layout, once its text and background have non-zero heights. The second is a single
 * static instance that loads its prefab on demand and queues messages. It scrolls each message
 * across three times, then fades out and destroys itself. The third sends numbered guide strings
 * to the banner through Horn.Show, but only within a daily minute window and an island id range,
 * and saves its progress for the day in UserPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class HorizontalLayoutContent:MonoBehaviour
{

    private HorizontalLayoutGroup group;
    private Text text;
    /// <summary>
    /// True from construction until Start clears it, so Update does nothing until the group and
    /// text are cached; set true again once an alignment is chosen, so the choice is made once.
    /// </summary>
    private bool isSeted;
    public HorizontalLayoutContent()
    {
        isSeted = true;
    }
    void Start()
    {
        group = GetComponent<HorizontalLayoutGroup>();
        text = GetComponentInChildren<Text>();
        isSeted = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (isSeted) return;

        if (!isSeted && text!=null && !string.IsNullOrEmpty(text.text))
        {
            float titleHight, bgHight;
            titleHight = text.transform.GetComponent<RectTransform>().sizeDelta.y;
            bgHight = this.transform.GetComponent<RectTransform>().sizeDelta.y;
            // A zero height means the rects are not sized yet, so the check is retried next frame
            // instead of locking in a choice.
            if (group != null && titleHight != 0 && bgHight != 0)
            {
                isSeted = true;
                // Text at least as tall as the background aligns to the top, shorter text is
                // centred vertically; e.g. title 40 and background 30 gives UpperLeft.
                if (titleHight >= bgHight)
                {
                    if (group.childAlignment != TextAnchor.UpperLeft)
                        group.childAlignment = TextAnchor.UpperLeft;
                }
                else
                {
                    if (group.childAlignment != TextAnchor.MiddleLeft)
                        group.childAlignment = TextAnchor.MiddleLeft;
                }
            }
        }
    }

}
public class Horn : MonoBehaviour
{
    /// <summary>
    /// Set by Awake of the instantiated prefab; static members reach the live banner through it,
    /// and it is null until the prefab has loaded.
    /// </summary>
    private static Horn horn;
    private Text txt;
    private CanvasGroup cg;
    private GameObject root;
    private List<string> msgs;
    /// <summary>
    /// none means hidden or destroyed; FadeIn moves through fadingIn to show and FadeOut through
    /// fadingOut to none via tween callbacks.
    /// </summary>
    private status state = status.none;
    enum status
    {
        none,
        fadingIn,
        show,
        fadingOut
    };
    private static GameAssetRequest request;
    /// <summary>
    /// Blocks a second load while one is pending; a call arriving meanwhile skips loading, still
    /// finds horn null and adds nothing.
    /// </summary>
    private static bool IsIniting;
    void Awake()
    {
        horn = this;
        txt = GetComponentInChildren<Text>();
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        root = gameObject;
        root.SetActive(false);
        msgs = new List<string>();
        state = status.none;
    }
    public static bool visible
    {
        get
        {
            return horn != null && horn.state != status.none;
        }
    }

    public static bool ShowEnable
    {
        get
        {
            return (
                Global.Camera.Status == CameraStatus.Play
                && !PopupMgr.Instance.PopupActive
                && !GuideMgr.Instance.IsGuideing
                && !Global.isFindingNewIsland
                && !Wheel.IsPlayingSuperWheelEff 
                );
        }
    }
    public static void Show(string msg)
    {
        if (Global.userData.IsOnNoviceGuide) {
            return;
        }
        if (!ShowEnable) return;

        CoroutineProxy.StartWithoutStop(ShowPanel(msg));
    }
    static IEnumerator ShowPanel(string msg)
    {
        if (horn == null && !IsIniting)
        {
            IsIniting = true;
            request = GameAssets.LoadAsync<GameObject>("Common/TopTip/Horn");
            yield return request;
            // Instantiating runs Awake, which assigns horn, so the check below sees the new
            // banner.
            Instantiate(request.asset as GameObject);
            IsIniting = false;
        }
        if (!string.IsNullOrEmpty(msg) && horn != null)
        {
            horn.msgs.Add(msg);
            // Only none and fadingOut start a display run; in fadingIn or show the message just
            // joins msgs and the running DesposeMSG loop takes it.
            switch (horn.state)
            {
                case status.none:
                    {
                        horn.FadeIn();
                        yield return horn.StartCoroutine(horn.DesposeMSG());
                        horn.FadeOut();
                    }
                    break;
                case status.fadingOut:
                    {
                        // Killing the fade drops its OnComplete, which would otherwise destroy the
                        // banner, and FadeIn resumes from the current alpha.
                        DOTween.Kill(horn.cg);
                        horn.FadeIn();
                        yield return horn.StartCoroutine(horn.DesposeMSG());
                        horn.FadeOut();
                    }
                    break;
            }
            
        }
    }

	/// <summary>
	/// Takes messages from the front of the queue and scrolls each one three times at 120 units per
	/// second over preferredWidth plus twice the parent width; e.g. text 300 and parent 600 gives
	/// target x -1500 over 12.5 s. Ends early when ShowEnable turns false or the novice guide
	/// starts, and the caller then fades out.
	/// </summary>
	IEnumerator DesposeMSG(){
		var rectTrans = txt.GetComponent<RectTransform>();
		float width = 0;
		while (msgs.Count > 0)
		{
			txt.text = msgs[0];
			msgs.RemoveAt(0);
			width = txt.transform.parent.GetComponent<RectTransform>().rect.width;
			for (int i = 0; i < 3; i++)
			{
				Reset2RightUp();
				var tear = rectTrans.DOAnchorPos(new Vector2(-(txt.preferredWidth + width * 2), 18), (txt.preferredWidth + width * 2)/120).SetEase(Ease.Linear);
				while(tear.IsPlaying())
				{
					yield return null;
					if (!Horn.ShowEnable)
					{
						yield break;
					}
				}
			}
            if (Global.userData.IsOnNoviceGuide) {
                yield break;
            }
		}
	}

    void FadeIn()
    {
        state = status.fadingIn;
        gameObject.SetActive(true);
        // The duration shrinks with the current alpha: from 0 it takes 0.5 s, from 0.6 it takes
        // 0.2 s.
        cg.DOFade(1, Mathf.Lerp(0.5f, 0f, cg.alpha)).OnComplete(delegate { state = status.show; });
    }

    void FadeOut()
    {
        state = status.fadingOut;
        // From alpha 1 this takes 0.5 s and from 0.4 it takes 0.2 s; completion destroys the
        // banner, so the next Show loads the prefab again.
        cg.DOFade(0, Mathf.Lerp(0f, 0.5f, cg.alpha)).OnComplete(delegate { state = status.none; Destroy(gameObject); });
    }
    void OnDestroy()
    {
        IsIniting = false;
        // request is static, shared by every load.
        request.Unload();
    }
    void Reset2Center()
    {
        var rectTrans = txt.GetComponent<RectTransform>();
        rectTrans.anchorMin = new Vector2(0.5f, 0.5f);
        rectTrans.anchorMax = rectTrans.anchorMin;
        rectTrans.pivot = rectTrans.anchorMin;
        rectTrans.anchoredPosition = Vector2.zero;
    }
    void Reset2LeftUp()
    {
        var rectTrans = txt.GetComponent<RectTransform>();
        rectTrans.anchorMin = Vector2.up;
        rectTrans.anchorMax = Vector2.up;
        rectTrans.pivot = Vector2.up;
        rectTrans.anchoredPosition = Vector2.zero;
    }
    void Reset2RightUp()
    {
        var rectTrans = txt.GetComponent<RectTransform>();
        rectTrans.anchorMin = Vector2.right * 1 + Vector2.up * 0.5f;
        rectTrans.anchorMax = Vector2.right * 1 + Vector2.up * 0.5f;
        rectTrans.pivot = Vector2.right * 0 + Vector2.up * 1;
        rectTrans.anchoredPosition = Vector2.right * 0 + Vector2.up * 18;
    }

    public void OnClick()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.ChatCenter, null, null));
    }
}
public class HornGuide : MonoBehaviour
{
    /// <summary>
    /// startTime and endTime are minutes since local midnight, both excluded in isTimeToshow.
    /// </summary>
    public int startTime;
    public int endTime;
    /// <summary>
    /// Period in the units of NewDays.LocalTimeStamp, matched in Update.
    /// </summary>
    public int interval;
    public int minPlanetLimit;
    public int maxplanetLimit;
	private long recordTime;
	private int index;

	void Awake()
	{
		EventCenter.AddListener("NewDays", Reset);
        EventCenter.AddListener("Logout", OnLogout);
    }
	void OnDestroy()
	{
		EventCenter.RemoveListener("NewDays", Reset);
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    void Parse(LitJson.JsonData json)
    {
        interval = JsonUtils.GetInt(json, "time", 0);
        startTime = JsonUtils.GetInt(json["startend"], "startime", 0);
        endTime = JsonUtils.GetInt(json["startend"], "endtime", 0);
        LitJson.JsonData[] jsonArray = JsonUtils.GetArray(json, "planet");
        // With no planet entries the limits stay as they were, which after a fresh AddComponent is
        // 0 to 0.
        if (jsonArray.Length == 0)
        {
            return;
        }
        minPlanetLimit = JsonUtils.ToInt(jsonArray[0]);
        maxplanetLimit = JsonUtils.ToInt(jsonArray[1]);
    }
	void Reset(object parms = null)
	{
		index = 0; 
		RecordTime();
	}

	private void ParseStartIndexToday()
	{
		string lastTimePlayGuide = UserPrefs.GetString("hornGuide", string.Empty);
		string[] data = lastTimePlayGuide.Split('/');
		if (data.Length == 2) {
			int date = Convert.ToInt32(data [0]);
			// The yyyyMMdd string read as an integer grows day by day, so a larger value means the
			// saved entry is from an earlier day.
			if (Convert.ToInt32 (Utils.GetDate ("yyyyMMdd")) > date)//a new day, index starts again at 0
				index = 0;
			else
				index = int.Parse(data[1]);
		}
	}

    public static void PlayHornGuide(LitJson.JsonData json)
    {
        if (json == null) return;
        // Survives scene loads; OnLogout destroys it.
        GameObject go = new GameObject();
        DontDestroyOnLoad(go);
        go.name = "HornGuide";
        var hornGuide = go.AddComponent<HornGuide>();
        hornGuide.Parse(json);
        hornGuide.RecordTime();
    }

    void RecordTime()
    {
		recordTime = NewDays.LocalTimeStamp;
    }
	long timeSpan
	{
		get{
			return (NewDays.LocalTimeStamp - recordTime);
		}
	}
	void Update()
	{
		if (Time.frameCount % 10 == 0) {
			// Checked every tenth frame; it fires when elapsed time mod interval is 10, e.g.
			// interval 300 fires at 10, 310 and 610.
			if (timeSpan % interval == 10 && isTimeToshow && isIslandLimit) {
				Play ();
			}
		}
	}

	void Play()
	{
        // At most ten strings are shown, Horn.Guide0 to Horn.Guide9.
        if (index > 9)
        {
            return;
        }
		// On the first play, today's saved index replaces 0, so a restart continues where the day
		// left off.
		if (index == 0) 
		{
			ParseStartIndexToday ();
		}

		{
			Horn.Show (Language.GetText ("Horn.Guide" + index , true));
			// Stores the date and the index of the string just sent, read back by
			// ParseStartIndexToday.
			UserPrefs.SetString ("hornGuide",Utils.GetDate ("yyyyMMdd") + "/" + index);
			index += 1;
		}
		// Moving recordTime back by one shifts timeSpan, so the same remainder does not match
		// again on the next checked frame.
		recordTime -= 1;
	}
    void OnLogout(object parms)
    {
        Destroy(gameObject);
    }
    bool isIslandLimit
    {
        get
        {
            return (Global.islandData.islandId <= maxplanetLimit) && (Global.islandData.islandId >= minPlanetLimit);
        }
    }
    bool isTimeToshow
    {
        get
        {
            DateTime date = DateTime.Now;
            int time = date.Hour;
            int totaltime = time * 60 + DateTime.Now.Minute;
            return totaltime > startTime && totaltime < endTime;
        }
    }
}
