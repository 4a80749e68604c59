/*
 * Fills a wheel segment's Text label from one of three item kinds and widens the label to fit.
 * Awake records the parent's local rotation, and SetContent(WheelItem) restores it before writing
 * new text. The SuperWheelItemData and BetItemData overloads build a "Wheel..." key, look up its
 * template through Language.GetText and format the item's value into it. All three overloads then
 * share SetWidth, except the money/tili branch.
 */
using System;
using UnityEngine.UI;

[UnityEngine.RequireComponent(typeof (TextColorGradient))]
[UnityEngine.RequireComponent(typeof (Language))]
[UnityEngine.RequireComponent(typeof (Text))]
public class WheelLocalizationText : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Cached by the txt getter, so GetComponent runs only once.
	/// </summary>
	private Text _txt;
	private UnityEngine.Vector3 _angles;

	public WheelLocalizationText()
	{
	}

	private Text txt
	{
		get
		{
			if (this._txt == null)
			{
				this._txt = base.GetComponent<Text>();
			}
			return this._txt;
		}
	}

	public string Content
	{
		get
		{
			return this.txt.text;
		}
	}

	private void Awake()
	{
		// Stored so that SetContent(WheelItem) can put the parent back to its rotation at the time
		// of Awake.
		this._angles = base.transform.parent.localEulerAngles;
	}

	public void SetContent(WheelItem item)
	{
		base.transform.parent.localEulerAngles = this._angles;
		this.txt.text = item.Content;
		this.SetWidth();
	}

	public void SetWidth()
	{
		float num = 2f;
		UnityEngine.RectTransform component = base.GetComponent<UnityEngine.RectTransform>();
		if (null == this.txt)
		{
			return;
		}
		float b = this.txt.preferredWidth;
		// Adds 2 units per character on top of the preferred width: preferredWidth 100 with 5
		// characters gives 110. The height is kept from this object's own RectTransform.
		float x = b + num * (float)this.txt.text.Length;
		this.txt.rectTransform.sizeDelta = new UnityEngine.Vector2(x, component.sizeDelta.y);
		this.txt.alignment = UnityEngine.TextAnchor.UpperLeft;
	}

	public void SetContent(SuperWheelItemData item)
	{
		// Money and "tili" show only the shortened amount, with no template. SetWidth is not
		// called on this branch, so the width from earlier content stays.
		if (item.type.Equals("money") || item.type.Equals("tili"))
		{
			this.txt.text = Utils.ShortenMoney(item.value, true);
		}
		else
		{
			string key = string.Format("Wheel.{0}", item.type);
			this.txt.text = string.Format(Language.GetText(key, true), item.value);
			this.SetWidth();
		}
	}

	public void SetContent(BetItemData item)
	{
		// A multiple above 1 switches to the "Wheel.bet." key. The template receives the value as
		// {0} and the marker character as {1}.
		string key = string.Format((item.multiple <= 1) ? "Wheel.{0}" : "Wheel.bet.{0}", item.GetSpecificType());
		if (item.type.Equals("money"))
		{
			this.txt.text = string.Format(Language.GetText(key, true), Utils.ShortenMoney(this.GetBetValue(item), true), this.FormatMultipleChar(item.multiple));
		}
		else
		{
			this.txt.text = string.Format(Language.GetText(key, true), this.GetBetValue(item), this.FormatMultipleChar(item.multiple));
		}
		this.SetWidth();
	}

	private string FormatMultipleChar(int multiple)
	{
		// Only multiples 2 to 4 get a character, taken by index multiple - 2: a multiple of 3
		// picks index 1. Any other multiple gives an empty string.
		if (multiple > 1 && multiple < 5)
		{
			return "@#$%".Substring(multiple - 2, 1);
		}
		return string.Empty;
	}

	private int GetBetValue(BetItemData item)
	{
		if (item.type == "starMutiple")
		{
			// The value is truncated to int before multiplying: value 5.7 with multiple 3 gives
			// 15.
			return (int)item.value * item.multiple;
		}
		return (int)item.value;
	}

	private UnityEngine.UI.Shadow mShadow;

	private UnityEngine.UI.Shadow GetShadow
	{
		get
		{
			if (this.mShadow == null)
			{
				// The true argument lets the search include inactive children. The result is
				// cached after the first non-null hit.
				this.mShadow = base.GetComponentInChildren<Shadow>(true);
			}
			return this.mShadow;
		}
	}

	private UnityEngine.UI.Outline mOutline;

	private UnityEngine.UI.Outline GetOutline
	{
		get
		{
			if (this.mOutline == null)
			{
				this.mOutline = base.GetComponentInChildren<Outline>(true);
			}
			return this.mOutline;
		}
	}
}
