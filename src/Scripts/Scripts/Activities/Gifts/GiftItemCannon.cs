/*
 * Loads the shared cannon prefab asynchronously, moves its Animation child under this object and
 * destroys the rest. The Animator stays off until that child exists, so the animation-complete
 * callback can play its Shoot clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftItemCannon : MonoBehaviour
{
	Animator animator;
	Animation mAnimation;
	private GameAssetRequest request;

	IEnumerator Start()
	{
		animator = GetComponent<Animator>();
		animator.enabled = false;

		request = GameAssets.LoadAsync<GameObject>("Common/Attack/AttackCannon");
		yield return request;

		var obj = Instantiate(request.asset as GameObject);

		mAnimation = obj.GetComponentInChildren<Animation>();
		mAnimation.transform.SetParent(transform, false);
		Destroy(obj);
		animator.enabled = true;
	}

	void OnDestroy(){
		if (request != null)
		{
			request.Unload();
		}
	}

	public void OnAnimComplete()
	{
		mAnimation.Play("Shoot");
	}
}
