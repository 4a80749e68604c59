/*
 * Shows one star-reward box. SetData fills in the star count and the claimed mark. ShowBox plays
 * an appear animation, then a loop chosen by status. A click previews the rewards, claims them
 * from the server, or says they were already claimed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class StarUpBox : MonoBehaviour {
	public Text starNum;
	public Image okImage;

	public SkeletonGraphic animator;

	public StarBoxData Data;

	/// <summary>
	/// Set by SetData. It staggers the idle start and names the reward box on claim.
	/// </summary>
	int _index;

	public SevenDaysStarPanel ParentPanel;

	// Use this for initialization


	void Awake () {
		animator.enabled = false;
	}

	public void ResetData()
	{
		if (animator != null)
		{
			animator.enabled = false;
		}

	}

	/// <summary>
	/// Enables the graphic a frame after resetting the animation, then picks the loop by status
	/// once the appear animation completes. Boxes with status No wait 0.2 s per index, so index 3
	/// waits 0.6 s and a row of boxes starts in sequence.
	/// </summary>
	IEnumerator ShowSkeleton()
	{
		
		animator.ChangeAnimation ("chuxian",false);
		animator.SetTime ();
		yield return new WaitForEndOfFrame ();
		animator.enabled = true;
		yield return animator.WaitForCompletion ();
		switch (Data.status) {
		case (int)StarUpRewardStatus.No:
			yield return new WaitForSeconds (0.1f * _index * 2); 
			IdleSkeleton ();
			break;
		case (int)StarUpRewardStatus.Can:
			RewardSkeleton ();
			break;
		case (int)StarUpRewardStatus.Get:
			stopSkeleton ();
			break;
		}

	}

	void RewardSkeleton()
	{
		animator.enabled = true;
		animator.ChangeAnimation ("click", true);
	}



	void IdleSkeleton()
	{
		animator.enabled = true;
		animator.ChangeAnimation ("loop", true);

	}

	void stopSkeleton()
	{
		animator.enabled = true;
		animator.ChangeAnimation ("loop2", true);
		
	}

	public void SetData(StarBoxData data,int index)
	{
		if (data == null) {
			return;
		}
		_index = index;

		Data = data;
		starNum.text = data.star.ToString ();
		okImage.gameObject.SetActive (data.status == 2);
	}


	public void UpdateState()
	{
		switch ((StarUpRewardStatus)Data.status) {
		case StarUpRewardStatus.No:
			IdleSkeleton ();
			break;
		case StarUpRewardStatus.Can:
			RewardSkeleton ();
			break;
		case StarUpRewardStatus.Get:
			stopSkeleton ();
			break;
		}
	}

	/// <summary>
	/// Call SetData first, since Data.status is read here. When the status is 2, the mark also
	/// scales in after 0.2 s.
	/// </summary>
	public void ShowBox()
	{
		StartCoroutine (ShowSkeleton ());
		if (Data.status == 2) {
			StartCoroutine (ShowOk ());
		}
	}

	IEnumerator ShowOk()
	{
		yield return new WaitForSeconds (0.2f); 
		okImage.transform.DOScale (1, 0.3f).SetEase (Ease.OutBack);
	}

	public void OnClickButton()
	{
		switch ((StarUpRewardStatus)Data.status) {
		case StarUpRewardStatus.No:
			if (Data.rewards.RewardCount > 0) 
			{
				ParentPanel.ShowRewardPanel (this.transform, Data.rewards);
			}
			else
			{
				TopTip.Show("wait 4 fix request", 2.0f);
			}
			break;
		case StarUpRewardStatus.Can:
			GetReward ();
			break;
		case StarUpRewardStatus.Get:
			TopTip.Show (Language.GetText ("Common.hasClaim"));
			
			break;
		}
	}

	/// <summary>
	/// Claims the reward for this box's star count. A ret of 0 shows the rewards and updates the
	/// shared box data. A ret of 100028 only updates the box data, and other rets change nothing.
	/// Loading stays up until the request ends.
	/// </summary>
	void GetReward()
	{
		var form = new WWWForm ();
		form.AddField ("id", "starUp");
		form.AddField ("star", Data.star);
		var co = HTTP.Submit ("action/reward/", form, delegate(LitJson.JsonData json, object protoData) {
			int ret = JsonUtils.GetRequestRet (json);
			if (ret == 0) {
				MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo (JsonUtils.GetJson (json,"data")).MultipleWithBox(string.Empty,"box" + _index).Display();
				CSharpSingleton<SevenDaysStarData>.Instance.UpdateBoxData (_index);
			} else if (ret == 100028) {
				CSharpSingleton<SevenDaysStarData>.Instance.UpdateBoxData (_index);
			}
		}, true);
		GameStateUtils.ActiveLoadingUntil (co);
	}




}
