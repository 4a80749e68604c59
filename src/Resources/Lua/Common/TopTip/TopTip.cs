/*
 * Shows short banner messages that slide down from the top of a canvas, one queued message at a
 * time. Pooled TopTip objects come from an ObjectPool built by Initialize, which must finish
 * before any tip is shown. ShowNext displays the head of a static queue shared by all instances.
 * ShowInternal slides it in, scrolls text wider than the mask, waits and auto-hides, and
 * HideInternal then dequeues, starts the next tip and recycles itself. ShowForever skips the queue
 * with a tip that stays until Hide, and RisingTextItem separately animates a label that rises and
 * fades.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;



public class TopTipData
{
	public string message;

	public float stayTime;

	public bool autoHide;

	public TopTipData(string message, float stayTime, bool autoHide)
	{
		this.message = message;
		this.stayTime = stayTime;
		this.autoHide = autoHide;
	}
}

public class TopTip : MonoBehaviour
{
	private const float defaultStayTime = 2f;

	private const float forverTime = 100000f;

	private const float tweenDuration = 0.25f;

	private static RectTransform canvas;

	private static GameObject prefab;

	private static ObjectPool pool;

	/// <summary>
	/// Holds pending tips; the head is the tip on screen and stays queued until its hide finishes,
	/// so a new entry starts display only when the queue was empty.
	/// </summary>
	private static Queue queue = new Queue();

	public RectTransform panel;

	public GameObject mask;

	public Button clickBtn;

	private TopTipData mData;

	private Text textComponent;

	private bool tweening;

	/// <summary>
	/// One callback shared by every tip; each Show call replaces it, even when its message is then
	/// dropped as a duplicate.
	/// </summary>
	private static UnityAction ClickCallBack = null;

	private void Awake()
	{
		// Starts hidden at y=78, the same position HideInternal slides back to.
		this.panel.anchoredPosition = new Vector2(0f, 78f);
		this.textComponent = base.GetComponentInChildren<Text>();
		this.clickBtn.onClick.AddListener(new UnityAction(this.OnClickArea));
	}

	public TopTipData data
	{
		get
		{
			return this.mData;
		}
		set
		{
			// Reference comparison: assigning the same data object skips the text update.
			if (this.mData == value)
			{
				return;
			}
			this.mData = value;
			this.textComponent.text = this.mData.message;
		}
	}

	public void UpdateMessage(string value)
	{
		this.mData.message = value;
		this.textComponent.text = value;
	}

	[DebuggerHidden]
	public IEnumerator ShowInternal()
	{
		this.tweening = true;
		Tween tween = this.panel.DOAnchorPos(new Vector2(0f, -5f), tweenDuration, false);
		float textWidth = this.textComponent.preferredWidth;
		float maskWidth = this.mask.GetComponent<RectTransform>().sizeDelta.x;
		// Example: text 500 wide in a 300-wide mask gives overflow 200, so the text is widened to
		// 500 and left-aligned. After stayTime/2 it scrolls left by 200 over 200/200 = 1 s, then
		// waits another stayTime/2.
		if (textWidth > maskWidth)
		{
			float overflow = textWidth - maskWidth;
			this.textComponent.rectTransform.sizeDelta = new Vector2(textWidth, this.textComponent.rectTransform.sizeDelta.y);
			this.textComponent.alignment = TextAnchor.MiddleLeft;
			yield return tween.WaitForCompletion();
			Vector2 scrollTarget = new Vector2(-overflow, 0f);
			float scrollDuration = overflow / 200f;
			float startTime = Time.time;
			// stayTime is re-read every frame, so Hide zeroing it or ShowTopTip quartering it
			// shortens a wait already running.
			while (Time.time - startTime < this.mData.stayTime / 2f)
			{
				yield return 0;
			}
			tween = this.textComponent.rectTransform.DOAnchorPos(scrollTarget, scrollDuration, false).SetEase(Ease.Linear);
			yield return tween.WaitForCompletion();
			startTime = Time.time;
			while (Time.time - startTime < this.mData.stayTime / 2f)
			{
				yield return 0;
			}
		}
		else
		{
			this.textComponent.rectTransform.sizeDelta = new Vector2(maskWidth, this.textComponent.rectTransform.sizeDelta.y);
			this.textComponent.alignment = TextAnchor.MiddleCenter;
			yield return tween.WaitForCompletion();
			float startTime = Time.time;
			while (Time.time - startTime < this.mData.stayTime)
			{
				yield return 0;
			}
		}
		// Clearing the flag releases a HideInternal that is waiting on it.
		this.tweening = false;
		if (this.mData.autoHide)
		{
			yield return this.HideInternal();
		}
	}

	public void Hide()
	{
		if (base.gameObject.activeSelf)
		{
			// Zero stay time ends ShowInternal's wait loops early; HideInternal still waits for
			// any running tween.
			this.mData.stayTime = 0f;
			base.StartCoroutine(this.HideInternal());
		}
	}

	[DebuggerHidden]
	private IEnumerator HideInternal()
	{
		// Waits until ShowInternal has finished, so two panel tweens never run at once.
		while (this.tweening)
		{
			yield return 0;
		}
		this.tweening = true;
		Tween tween = this.panel.DOAnchorPos(new Vector2(0f, 78f), tweenDuration, false);
		yield return tween.WaitForCompletion();
		this.tweening = false;
		// Resets any scroll offset so the pooled object is reused with the text at its origin.
		this.textComponent.rectTransform.anchoredPosition = new Vector2(0f, 0f);
		// Only the queue head advances the queue; ShowForever tips are not queued, so hiding one
		// leaves the queue alone.
		if (TopTip.queue.Count != 0 && TopTip.queue.Peek() == this.mData)
		{
			TopTip.queue.Dequeue();
			TopTip.ShowNext();
		}
		TopTip.pool.Recycle(base.gameObject);
	}

	public static void Show(string message, float staytime = 2f, UnityAction clickCallBack = null)
	{
		TopTip.ClickCallBack = clickCallBack;
		TopTip.ShowTopTip(message, staytime);
	}

	private static void ShowTopTip(string message, float stayTime)
	{
		stayTime = Mathf.Max(0f, stayTime);
		// A message already queued, including the one on screen, is ignored.
		foreach (TopTipData queued in TopTip.queue)
		{
			if (queued.message == message)
			{
				return;
			}
		}
		foreach (TopTipData queued in TopTip.queue)
		{
			// Each earlier tip keeps a quarter of its stay time, e.g. 2 s becomes 0.5 s, so a
			// backlog drains faster.
			queued.stayTime /= 4f;
		}
		TopTipData tipData = new TopTipData(message, stayTime, true);
		TopTip.queue.Enqueue(tipData);
		// A count of 1 means the queue was empty; otherwise HideInternal will chain to this tip
		// later.
		if (TopTip.queue.Count == 1)
		{
			TopTip.ShowNext();
		}
	}

	public static TopTip ShowForever(string message)
	{
		TopTip topTip = TopTip.GetTopTip();
		topTip.data = new TopTipData(message, 2f, false);
		CoroutineProxy.StartWithoutStop(topTip.ShowInternal());
		return topTip;
	}

	private static void ShowNext()
	{
		if (TopTip.queue.Count == 0)
		{
			return;
		}
		TopTip topTip = TopTip.GetTopTip();
		topTip.data = (TopTip.queue.Peek() as TopTipData);
		CoroutineProxy.StartWithoutStop(topTip.ShowInternal());
	}

	public static TopTip GetTopTip()
	{
		GameObject gameObject = TopTip.pool.Retrive();
		TopTip component = gameObject.GetComponent<TopTip>();
		// Parents to the canvas without keeping world position, so the prefab's own layout values
		// apply.
		gameObject.transform.SetParent(TopTip.canvas, false);
		return component;
	}

	[DebuggerHidden]
	public static IEnumerator Initialize()
	{
		TopTip.canvas = CanvasSingleton.GetCanvas();
		GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Common/TopTip/TopTip");
		// The pool stays null until the asset has loaded.
		yield return request;
		TopTip.pool = new ObjectPool(request.asset as GameObject, 1, false, true);
	}

	private void OnClickArea()
	{
		if (TopTip.ClickCallBack != null)
		{
			TopTip.ClickCallBack();
			// The callback fires once and is cleared.
			TopTip.ClickCallBack = null;
		}
	}
}

public class RisingTextItem : MonoBehaviour
{
	public float riseTime = 0.2f;

	public float risePosY = 50f;

	public Color moneyColor = new Color(1f, 0.9098039f, 0.23137255f);

	public Color propertyColor = new Color(0.5137255f, 1f, 0.47843137f);

	private Transform _textTrans;

	private Text _valueText;

	private void Awake()
	{
		this._textTrans = base.transform.Find("Value");
		this._valueText = this._textTrans.GetComponent<Text>();
	}

	public void Show(string text, Color textColor, Action onTweenDone)
	{
		this._valueText.text = text;
		this._valueText.color = textColor;
		this.Tween(onTweenDone);
	}

	public void Show(RewardDetailData reward, Action onTweenDone)
	{
		this._valueText.text = string.Format("+{0}", reward.Num);
		// A "money" key uses moneyColor; any other key uses propertyColor.
		this._valueText.color = ((!reward.propertyKey.Equals("money")) ? this.propertyColor : this.moneyColor);
		this.Tween(onTweenDone);
	}

	private void Tween(Action onTweenDone)
	{
		// Resets the position so a reused item always rises from the same start.
		this._textTrans.localPosition = Vector3.zero;
		this._textTrans.DOLocalMoveY(this.risePosY, this.riseTime, false).OnComplete(new TweenCallback(() =>
		{
			if (onTweenDone != null)
			{
				onTweenDone();
			}
		}));
		Color color = this._valueText.color;
		// Restores full alpha after an earlier fade, then fades to 0.01 while rising over the same
		// riseTime.
		this._valueText.color = new Color(color.r, color.g, color.b, 1f);
		this._valueText.DOFade(0.01f, this.riseTime);
	}


}
