/*
 * Plays a pet level-up animation through one static instance that is created on demand. Show runs
 * Initialize, which loads and instantiates the effect prefab and a text canvas under PetMgr's
 * root, then waits a frame and runs PlayEffect. PlayEffect flashes a hit at the button, flies
 * three movers to the target, then shows the main effect and the text. ShowHit replays only the
 * hit flash on that instance, and the instance destroys itself when the sequence ends.
 */
using UnityEngine;
using System.Collections;

public class PetLvUpEffect : MonoBehaviour
{
	private static PetLvUpEffect effect;

	private static GameAssetRequest _effect;
	private static GameAssetRequest _ui;

	public static IEnumerator Show(Vector3 btnPos, Vector3 endPos, int petID)
	{
		yield return Initialize();//预加载

		yield return null;

		yield return effect.PlayEffect(btnPos, endPos, petID);
	}

	static IEnumerator Initialize()
	{
		// Unity reports a destroyed object as null, so a Show after the previous effect destroyed
		// itself loads and instantiates everything again.
		if (effect == null)
		{
			_effect = GameAssets.LoadAsync<GameObject>("Pet/lvUp");
			yield return _effect;
			effect = Instantiate(_effect.asset as GameObject).GetComponent<PetLvUpEffect>();
			effect.transform.SetParent(PetMgr.Instance.Root, true);

			_ui = GameAssets.LoadAsync<GameObject>(GameAssets.PlatformPath + "PetLvUpText");
			yield return _ui;
			effect.txtCanvas = Instantiate(_ui.asset as GameObject);
			effect.txtCanvas.transform.SetParent(PetMgr.Instance.Root, false);
		}
	}

	public static IEnumerator ShowHit(Vector3 pos, float delay = 0.0f)
	{
		// Polls each frame until Initialize has produced the instance, and keeps input disabled
		// until PlayHit's coroutine completes.
		while (effect == null)
			yield return null;
		if (delay > 0)
			yield return new WaitForSeconds(delay);
		GameStateUtils.DisableInputUntil(effect.PlayHit(pos));
	}

	public Transform[] movings = new Transform[3];


	public GameObject mainEffect;
	public GameObject hit;

	IEnumerator PlayEffect(Vector3 btnPos, Vector3 endPos, int petID)
	{
		AudioPlayer.Play("PetLvUp.mp3");
		mainEffect.SetActive(false);
		txtCanvas.SetActive(false);
		hit.transform.position = btnPos;
		hit.SetActive(true);
		gameObject.SetActive(true);

		// The movers are hidden at the button while the hit flash plays for 0.4 seconds, then
		// shown there.
		for (int i = 0, imax = movings.Length; i < imax; ++i)
		{
			movings[i].gameObject.SetActive(false);
			movings[i].position = btnPos;
		}

		yield return new WaitForSeconds(0.4f);
		for (int i = 0, imax = movings.Length; i < imax; ++i)
		{
			movings[i].gameObject.SetActive(true);
			movings[i].position = btnPos;
		}

		float startTime = Time.time;
		var center = Vector3.Lerp(btnPos, endPos, 0.5f);
		var leftStart = center + Vector3.left * 2.5f;
		var rightStart = center + Vector3.right * 2.5f;
		var leftControl = leftStart;
		// Both control points sit at 60% of the height from the midpoint to the target; btnPos.y 0
		// and endPos.y 10 give center.y 5 and control y 8, so the side movers arc while the middle
		// one moves straight.
		leftControl.y = center.y + (endPos.y - center.y) * 0.6f;
		var rightControl = rightStart;
		rightControl.y = leftControl.y;
		while (Time.time - startTime < 0.3f)
		{
			movings[0].position = Bezier.GetPoint(leftStart, leftControl, endPos, (Time.time - startTime) / 0.3f);
			movings[1].position = Vector3.Lerp(btnPos, endPos, (Time.time - startTime) / 0.3f);
			movings[2].position = Bezier.GetPoint(rightStart, rightControl, endPos, (Time.time - startTime) / 0.3f);

			yield return 0;
		}

		// Snaps all three movers to endPos, since the last frame's fraction stays below 1.
		movings[2].position = movings[1].position = movings[0].position = endPos;
		hit.SetActive(false);

		yield return 0;

		Transform[] ts = movings;
		foreach(Transform t in ts)
		{
			t.gameObject.SetActive(false);
		}
		mainEffect.transform.position = endPos;
		mainEffect.SetActive(true);
		txtCanvas.SetActive(true);

		if (PetMgr.Instance.CheckID(petID))
		{
			EventCenter.Invoke("PetRawImg", Utils.Hash(new object[]
			{
				"id", petID,
				"click", true
			}));
		}

		yield return new WaitForSeconds(2.4f);
		txtCanvas.SetActive(false);

		if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
		{
			PetGuide.levelUpFinished = true;
		}

		// Destroying the object triggers OnDestroy, which unloads both requests and the text
		// canvas.
		Destroy(gameObject);
	}

	IEnumerator PlayHit(Vector3 pos)
	{
		// Reuses the shared hit object when it is idle; if it is already showing, a temporary copy
		// plays and is then destroyed.
		if (!hit.activeInHierarchy)
		{
			yield return Hit(hit, pos);
		}
		else
		{
			var h = Instantiate(hit);
			yield return Hit(h, pos);
			Destroy(h);
		}
	}

	IEnumerator Hit(GameObject hit, Vector3 pos)
	{
		hit.SetActive(true);
		hit.transform.position = pos;
		yield return new WaitForSeconds(0.5f);
		// The object may be destroyed during the wait, so Unity's null check comes first.
		if (hit)
			hit.SetActive(false);
	}

	private GameObject txtCanvas;

	void OnDestroy()
	{
		if (_effect != null)
			_effect.Unload();
		if (_ui != null)
			_ui.Unload();
		if (txtCanvas != null)
			Object.Destroy(txtCanvas);
	}
}
