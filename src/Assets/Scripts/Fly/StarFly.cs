/*
 * Animates a star from a spawn point into the star counter. Fly drifts it out for one second, then
 * tweens normalizedDistance from 0 to 1 over 0.5s; the setter lerps the position toward
 * StarGain.worldPosition. Once it arrives the stars are credited, and Stop hides the image and
 * destroys the object after its particles die. Every frame it faces the camera's pitch and yaw and
 * swaps material while a popup is open.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarFly : MonoBehaviour
{
	/// <summary>
	/// Shared across all stars: incremented on enable, decremented on disable.
	/// </summary>
	public static int activeCount = 0;

	public Image image;

	public ParticleSystem particle;

	private Vector3 startPosition;

	private Vector3 eulerAngles;

	private float mNormalizedDistance;

	private bool mZTest;

	private Material material;

	private void Awake()
	{
		material = image.material;
		eulerAngles = base.transform.eulerAngles;
	}

	private void LateUpdate()
	{
		eulerAngles.x = Global.Camera.transform.eulerAngles.x;
		eulerAngles.y = Global.Camera.transform.eulerAngles.y;
		eulerAngles.z = base.transform.eulerAngles.z;
		base.transform.eulerAngles = eulerAngles;
		zTest = PopupMgr.Instance.PopupActive;
		// After arrival the target may move, so the star is re-snapped each frame.
		if (normalizedDistance == 1f)
		{
			base.transform.position = StarGain.worldPosition;
		}
	}

	private void OnEnable()
	{
		activeCount++;
	}

	private void OnDisable()
	{
		activeCount--;
	}

	public IEnumerator Fly(Vector3 targetPosition)
	{
		base.transform.SetParent(Global.canvas.World.transform, false);
		base.transform.position = targetPosition;
		AudioPlayer.Play("StarAppear.mp3");
		base.transform.DOMoveX(base.transform.position.x + 1f, 1f).SetEase(Ease.OutQuart);
		base.transform.DOMoveY(base.transform.position.y - 1f, 1f).SetEase(Ease.OutBounce);
		yield return new WaitForSeconds(1f);
		startPosition = base.transform.position;
		// Set on the field, not the property, so the tween starts from 0 without moving the star.
		mNormalizedDistance = 0f;
		yield return DOTween.To(() => normalizedDistance, delegate(float x)
		{
			normalizedDistance = x;
		}, 1f, 0.5f).SetEase(Ease.InQuad).WaitForCompletion();
		Global.userData.ResumeStars();
		StartCoroutine(Stop());
	}

	private IEnumerator Stop()
	{
		image.enabled = false;
		particle.loop = false;
		AudioPlayer.Play("StarGain.mp3");
		// Polled once a second, so destruction can lag particle death by up to a second.
		while (particle.IsAlive())
		{
			yield return new WaitForSeconds(1f);
		}
		Object.Destroy(base.gameObject);
	}

	public float normalizedDistance
	{
		get
		{
			return mNormalizedDistance;
		}
		set
		{
			if (!(mNormalizedDistance == value))
			{
				mNormalizedDistance = value;
				base.transform.position = Vector3.Lerp(startPosition, StarGain.worldPosition, mNormalizedDistance);
			}
		}
	}

	private void EnableZTest()
	{
		Image component = GetComponent<Image>();
		component.material = null;
	}

	public bool zTest
	{
		get
		{
			return mZTest;
		}
		set
		{
			if (mZTest != value)
			{
				mZTest = value;
				// True drops to the default UI material; false restores the one captured in Awake.
				image.material = ((!mZTest) ? material : null);
			}
		}
	}
}
