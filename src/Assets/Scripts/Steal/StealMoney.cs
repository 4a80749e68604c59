/*
 * Shows a stolen-money amount as 3D text that falls in with a bouncing fade while its shadow
 * shrinks and fades in. SetMoney sets the text and widens the shadow for each character.
 * SetExtraMoney adds up bonuses that Play counts onto the total after extraDelay. Play then clears
 * the bonus. Awake records the landing pose and color, then hides the object until Play
 * reactivates it.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StealMoney : MonoBehaviour
{
	public TextMesh textMesh;

	public MeshRenderer shadow;

	private Material shadowMaterial;

	private float shadowPerLength;

	private Vector3 fallPosition;

	private Vector3 landingPosition;

	private Color fallColor;

	private Color landingColor;

	private long money;

	private long extraMoney;

	private float moneyText
	{
		get
		{
			// Reads the displayed text back by stripping commas and dots, so "1,234" becomes 1234.
			return (float)Convert.ToDouble(textMesh.text.Replace(",", string.Empty).Replace(".", string.Empty));
		}
		set
		{
			textMesh.text = Utils.FormatNum((long)value);
		}
	}

	private void Awake()
	{
		landingPosition = textMesh.transform.localPosition;
		fallPosition = landingPosition + Vector3.up * 2f;
		landingColor = (fallColor = textMesh.color);
		fallColor.a = 0f;
		shadowPerLength = shadow.transform.localScale.x;
		shadowMaterial = Utils.GetSharedMaterial(shadow);
		base.gameObject.SetActive(false);
	}

	public void SetMoney(long money)
	{
		this.money = money;
		textMesh.text = Utils.FormatNum(money);
		// Shadow width grows with the text length; "1,234" gives 5 times the original width.
		shadow.transform.localScale = new Vector3(shadowPerLength * (float)textMesh.text.Length, shadow.transform.localScale.y, shadow.transform.localScale.z);
	}

	public void SetExtraMoney(long money)
	{
		extraMoney += money;
	}

	public IEnumerator Play(bool isCashKing = false, float extraDelay = 2f)
	{
		base.gameObject.SetActive(false);
		// Deactivating first restarts the object even if it is already shown.
		base.gameObject.SetActive(true);
		textMesh.transform.localPosition = fallPosition;
		textMesh.color = fallColor;
		// Size set by SetMoney, kept so the shadow can start at 1.6 times it and bounce back over
		// 0.8s.
		Vector3 scale = shadow.transform.localScale;
		shadow.transform.localScale = scale * 1.6f;
		shadowMaterial.SetFloat("_Alpha", 0f);
		float duration = 0.8f;
		shadow.transform.DOScale(scale, duration).SetEase(Ease.OutBounce);
		shadowMaterial.DOFloat(0.4f, "_Alpha", duration).SetEase(Ease.Linear);
		textMesh.transform.DOLocalMove(landingPosition, duration).SetEase(Ease.OutBounce);
		DOTween.To(() => textMesh.color, delegate(Color x)
		{
			textMesh.color = x;
		}, landingColor, duration).SetEase(Ease.OutQuart);
		yield return new WaitForSeconds(0.2f);
		AudioPlayer.Play("StealCashBounce.mp3");
		if (extraMoney > 0)
		{
			yield return new WaitForSeconds(extraDelay);
			DOTween.To(() => moneyText, delegate(float x)
			{
				moneyText = x;
			}, money + extraMoney, 2f);
			// Cleared right after the count-up starts so the next Play does not add the same bonus
			// again.
			extraMoney = 0L;
		}
	}
}
