/*
 * Switches a player info block between a loading state and a revealed state. Until OnHideInfo runs
 * after the last enable, showing makes the head opaque at once. After a hide, showing turns on the
 * head effect and fades the head in over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AttackLoadAnim : MonoBehaviour
{
	public UnityEngine.UI.Image head;
	public UnityEngine.UI.Image headBg;
	public GameObject headEffect;
	public GameObject nick;
	public GameObject loading;

	/// <summary>
	/// Reset on each enable and set by OnHideInfo, so the fade-in happens only when a reveal
	/// follows a hide.
	/// </summary>
	bool showEffect = false;

	void Awake()
	{
		headEffect.SetActive(false);
	}
	
	void OnEnable()
	{
		showEffect = false;
	}

	public void OnShowInfo()
	{
		if(showEffect == false)
		{
			head.SetAlpha(1);
		}
		else
		{
			headEffect.SetActive(true);
			head.DOFade(1, 1);
		}
		headBg.enabled = true;
		nick.SetActive(true);
		loading.SetActive(false);
	}

	public void OnHideInfo()
	{
		showEffect = true;
		headBg.enabled = false;
		head.SetAlpha(0);
		nick.SetActive(false);
		headEffect.SetActive(false);
		loading.SetActive(true);
	}
}
