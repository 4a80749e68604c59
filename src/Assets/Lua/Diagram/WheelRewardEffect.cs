/*
 * Loads the wheel reward prefab asynchronously, instantiates it hidden under this object, and
 * later reveals it with a sound and a camera shake. Initialize must finish as a coroutine before
 * Play, or effect is still null. Play schedules this component's destruction after ten seconds,
 * and OnDestroy then removes the instance and unloads the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelRewardEffect : UnityEngine.MonoBehaviour
{
	private GameAssetRequest request;

	private UnityEngine.GameObject effect;

	public WheelRewardEffect()
	{
	}

	public IEnumerator Initialize()
	{
		// A non-null request makes repeated Initialize calls do nothing.
		if (this.request == null)
		{
			this.request = GameAssets.LoadAsync<UnityEngine.GameObject>("Common/Wheel/WheelReward");
			yield return this.request;
			this.effect = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.request.asset as UnityEngine.GameObject);
			this.effect.transform.SetParent(base.transform, false);
			this.effect.SetActive(false);
		}
	}

	public void Play(int petId)
	{
		this.effect.SetActive(true);
		// petId 6 selects the shark clip; every other id uses the default clip.
		AudioPlayer.Play((petId != 6) ? "WheelReward.mp3" : "WheelRewardShark.mp3");
		base.StartCoroutine(Global.Camera.Shake(3f));
		// This destroys only the component, not its GameObject, and that triggers OnDestroy's
		// cleanup.
		UnityEngine.Object.Destroy(this, 10f);
	}

	private void OnDestroy()
	{
		if (this.effect != null)
		{
			UnityEngine.Object.Destroy(this.effect);
		}
		if (this.request != null)
		{
			this.request.Unload();
			this.request = null;
		}
	}
}
