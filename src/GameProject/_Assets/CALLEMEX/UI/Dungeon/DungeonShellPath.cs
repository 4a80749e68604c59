/*
 * Moves the object linearly to parentPos over 0.75 seconds, then shows boomEffect if set, raises
 * DungeonShellBomb and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class DungeonShellPath : MonoBehaviour
{
	public GameObject boomEffect;
	public Vector3 parentPos;

    public void StartFly()
	{
		transform.DOMove(parentPos, 0.75f).SetEase(Ease.Linear).OnComplete(delegate()
		{
			if (boomEffect != null)
			{
				boomEffect.gameObject.SetActive(true);
			}

			EventCenter.Invoke("DungeonShellBomb", null);
			Destroy(gameObject);
		});
	}
}
