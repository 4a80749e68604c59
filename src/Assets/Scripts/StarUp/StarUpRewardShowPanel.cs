/*
 * Shows a reward preview at a box's position, sized by the reward count, and hides it on the next
 * left click.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarUpRewardShowPanel : MonoBehaviour {


	public RewardPreviewItem[] rewardList;

	[SerializeField]
	RectTransform rewardTran;

	bool _isRewardShow;

	/// <summary>
	/// Heights are chosen by RewardCount - 1, so 2 rewards gives 182. The count must be 1 to 3.
	/// </summary>
	int[] _rewardPoss = new int[]{ 110, 182, 235 };


	/// <summary>
	/// Toggles rewardTran only when the value changes.
	/// </summary>
	bool IsRewardShow
	{
		set
		{
			if (_isRewardShow == value) {
				return;
			}
			_isRewardShow = value;
			rewardTran.gameObject.SetActive (_isRewardShow);
		}
		get{ return _isRewardShow; }
	}
	// Use this for initialization
	void Awake () {
		IsRewardShow = false;
	}

	public void ShowRewardPanel(Transform boxTran,RewardData rewardData)
	{
		IsRewardShow = true;
		transform.localPosition = new Vector3 (boxTran.localPosition.x, boxTran.localPosition.y, 0);
		rewardTran.sizeDelta = new Vector3(180, _rewardPoss[rewardData.RewardCount - 1] );

		rewardData.ShowForRewardPreviewItem (new List<RewardPreviewItem> (rewardList));
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0) && IsRewardShow) {
			IsRewardShow = false;
		}
	}
}
