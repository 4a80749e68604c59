/*
 * One carry socket in the pet panel. It shows a lock, an empty plus sign or the carried pet's
 * icon, and it owns a spawned glow effect that differs depending on whether the pet's MP is full.
 * Init reads the socket's pet from PetMgr and starts SetImg through CoroutineProxy. While the
 * socket is enabled, the global PetCarryEffect event shows or hides the effect. Clicks go to
 * UIPetCarryArea, which also drives SetScale.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

using DG.Tweening;

public class UIPetCarry : MonoBehaviour 
{
	private UIPetCarryArea _carryArea;
	public PetStatus _socketType;

	[SerializeField]
	private Image icon;
	[SerializeField]
	private GameObject _lock, _plus;

	[SerializeField]
	private GameObject effect, effectFull;
	[SerializeField]
	private GameObject iconChange;
	private GameObject curEffect;
	[SerializeField]
	private Sprite[] iconCache;

	private Transform trans;
	private PetData _data;
	/// <summary>
	/// Zero when no data is held, which UIPetCarryArea treats as an empty socket.
	/// </summary>
	public int id
	{
		get
		{
			return _data != null ? _data.id : 0;
		}
	}

	public bool isLock
	{
		get
		{
			return !PetMgr.Instance.IsSocketUseable(_socketType);
		}
	}

	private void Awake()
	{
		name = "_";
		trans = transform;
	}

	private void OnEnable()
	{
		EventCenter.AddListener ("PetCarryEffect", OnPetCarryEffectVisible);
	}

	private void OnDisable()
	{
		EventCenter.RemoveListener ("PetCarryEffect", OnPetCarryEffectVisible);
	}

	private void OnPetCarryEffectVisible(object obj)
	{
		// Payloads other than a bool are ignored.
		if (!(obj is bool))
		{
			return;
		}
		if ((bool)obj)
		{
			ShowEffect ();
		}
		else
		{
			HideEffect ();
		}
	}

	public void OnClick()
	{
		_carryArea.OnCarryClick (this);
	}

	public void SetScale(bool isFocus)
	{
		if (isFocus)
		{
			DOTween.Kill (trans, false);
			trans.DOScale (1.2f, 0.25f).SetEase(Ease.OutBack);
		}
		else
		{
			trans.localScale = Vector3.one;
		}
	}

	public void Init(UIPetCarryArea carryArea, bool withEffecct = false)
	{
		_data = PetMgr.Instance.GetData(_socketType);
		_carryArea = carryArea;
		trans.localScale = Vector3.one;
		CoroutineProxy.Start(SetImg (withEffecct));
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		CleanEffect ();
	}


	public void ShowEffect()
	{
		// Locked or empty sockets get no effect; an existing effect is reused rather than spawned
		// again.
		if (!PetMgr.Instance.IsSocketUseable (_socketType) || id <= 0)
		{
			return;
		}

		if (curEffect != null)
		{
			curEffect.SetActive (true);
			return;
		}

		curEffect = Instantiate (_data.isMpFull ? effectFull : effect);	// 满灵能与非满灵能
		curEffect.transform.SetParent (trans, false);
		// The full-MP effect sits at the socket's origin, the other one 49 units below it.
		curEffect.transform.localPosition = Vector3.down * (_data.isMpFull ? 0 : 49);	// 满灵能与非满灵能
	}

	public void HideEffect()
	{
		if (curEffect == null)
		{
			return;
		}

		curEffect.SetActive (false);
	}

	public void CleanEffect()
	{
		if (curEffect != null)
		{
			Destroy (curEffect);
		}
	}

	private IEnumerator SetImg(bool withEffect)
	{
		CleanEffect ();
		_lock.SetActive (!PetMgr.Instance.IsSocketUseable(_socketType));
		if (_lock.activeSelf)
		{
			icon.enabled = false;
			iconChange.SetActive(false);
			_plus.SetActive (false);
		}
		else if (_data.id <= 0)
		{
			icon.enabled = false;
			iconChange.SetActive(false);
			_plus.SetActive (true);
		}
		else
		{
			icon.enabled = true;
			// Sprites are indexed by pet id minus one, so pet 1 uses iconCache[0].
			icon.sprite = iconCache [id - 1];
			icon.SetNativeSize ();
			iconChange.SetActive(true);
			_plus.SetActive (false);

			// Delays the effect by 0.4 seconds while UIPetMgr's SwitchingLock is set.
			yield return new WaitForSeconds (CSharpSingleton<UIPetMgr>.Instance.SwitchingLock ? 0.4f : 0);
			ShowEffect ();

			if (withEffect)
			{
				iconChange.SetActive(false);
				float rotateTime = 0.3f, t = 0f;
				while (t < rotateTime)
				{
					// Yaw follows cos(t/0.3·π)·720: 720° at the start, 0° at 0.15 s and -720° at
					// 0.3 s, after which it is snapped to zero.
					trans.localEulerAngles = (float)System.Math.Cos (t / rotateTime * (float)System.Math.PI) * Vector3.up * 720;
					yield return null;
					t += Time.deltaTime;
				}
				trans.localEulerAngles = Vector3.zero;
				iconChange.SetActive(true);
			}
		}
	}
}
