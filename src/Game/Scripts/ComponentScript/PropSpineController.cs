/*
 * Plays a named Spine effect on this GameObject through a DynamicSpine coroutine. The name set in
 * the inspector plays again every time the component is enabled.
 */
using UnityEngine;

public class PropSpineController : MonoBehaviour
{
	public string spineNameOnUnityPrefab = string.Empty;

	private void OnEnable()
	{
		if (spineNameOnUnityPrefab != string.Empty)
		{
			Play(spineNameOnUnityPrefab);
		}
	}

	public void Play(string spineName)
	{
		if (!string.IsNullOrEmpty(spineName))
		{
			StartCoroutine(DynamicSpine.PlayCommonRewardSpine(gameObject, spineName));
		}
	}
}
