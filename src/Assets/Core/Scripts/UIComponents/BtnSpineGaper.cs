/*
 * Plays the SkeletonGraphic animation to completion, pauses for _gap seconds, and repeats for as
 * long as the component is enabled.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Spine.Unity;

[RequireComponent(typeof(SkeletonGraphic))]
public class BtnSpineGaper : MonoBehaviour
{
	[SerializeField][Range(0.0f, float.MaxValue)] private float _gap = 2;
	
	private SkeletonGraphic _effect;
	
	[XLua.Hotfix]
	private void OnEnable()
	{
		if(_effect == null)
		{
			_effect = GetComponent<SkeletonGraphic>();
		}
		// The coroutine is started by name so that StopCoroutine with the same name can stop it in
		// OnDisable.
		StartCoroutine(nameof(IOnEnable));
	}
	[XLua.Hotfix]
	private void OnDisable()
	{
		StopCoroutine(nameof(IOnEnable));
	}
	[XLua.Hotfix]
	private IEnumerator IOnEnable()
	{
		// The wait object is built once per enable, so a change to _gap takes effect only after
		// re-enabling.
		WaitForSeconds waiter = new WaitForSeconds(_gap);
		while (true)
		{
			_effect.play = true;
			yield return _effect.WaitForCompletion();
			_effect.play = false;
			yield return waiter;
		}
	}
}
