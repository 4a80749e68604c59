/*
 * Shows a shield visual over a building and plays its flicker, bomb and mini-shield effects.
 * TransformScale or TransformMiniShieldScale first places and sizes the shield. PlayFlicker then
 * shows it, turns the flicker on after a delay and hides the whole object three seconds later.
 * PlayBomb spawns a pooled bomb turned by the rotation that breakPosition caches, so breakPosition
 * is set first. The mini-shield effect is made from its prefab on first use, parented here and
 * destroyed on disable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Shield : MonoBehaviour
{
	[SerializeField]
	private GameObject flicker;

	[SerializeField]
	private GameObject electricEffct;

	[SerializeField]
	private GameObject miniShieldEffectPrefab;

	private GameObject _miniShieldEffect;

	/// <summary>
	/// Reference direction that breakRotation rotates from.
	/// </summary>
	private Vector3 originalBreakEulerAngles = -Vector3.forward;

	private Vector3 mBreakPosition = Vector3.zero;

	private Quaternion breakRotation = Quaternion.identity;

	private Vector3 mScale = Vector3.one;

	private Vector3 miniShieldScale = new Vector3(0.27613f, 0.35048f, 0.27613f);

	private Vector3 startScale;

	private GameObject miniShieldEffect
	{
		get
		{
			if (_miniShieldEffect == null)
			{
				// Created lazily so the prefab is only instantiated when a mini-shield effect is
				// first played.
				_miniShieldEffect = Object.Instantiate(miniShieldEffectPrefab);
				_miniShieldEffect.transform.SetParent(base.transform, false);
				// Captured once, before any compensation scaling, so later divisions always start
				// from the prefab's own scale.
				startScale = _miniShieldEffect.transform.localScale;
			}
			return _miniShieldEffect;
		}
	}

	private void OnEnable()
	{
		electricEffct.SetActive(false);
	}

	private void OnDisable()
	{
		// Clearing to zero makes the next assignment of any point count as a change and recompute
		// breakRotation.
		breakPosition = Vector3.zero;
		if (_miniShieldEffect != null)
		{
			Object.Destroy(_miniShieldEffect);
		}
	}

	public void TransformScale(GameObject building, Vector3 position)
	{
		SetElecEffect();
		if (building != null)
		{
			MiniShield componentInChildren = building.GetComponentInChildren<MiniShield>();
			if (componentInChildren != null)
			{
				base.transform.localPosition = position;
				// Uniform scale taken from the building's MiniShield, e.g. 2 gives (2,2,2).
				scale = componentInChildren.scale * Vector3.one;
				return;
			}
		}
		// No building or no MiniShield on it: shield sits at the parent's origin at unit scale.
		base.transform.localPosition = Vector3.zero;
		scale = Vector3.one;
	}

	public void TransformMiniShieldScale(GameObject building, Vector3 position)
	{
		SetElecEffect();
		if (building != null)
		{
			base.transform.localPosition = position;
			scale = miniShieldScale;
		}
		else
		{
			base.transform.localPosition = Vector3.zero;
			scale = Vector3.one;
		}
	}

	public void PlayFlicker(float delay = 0f, float callbackDelay = 0f, UnityAction callback = null)
	{
		base.gameObject.SetActive(true);
		StartCoroutine(PlayFlickerInternal(delay, callbackDelay, callback));
	}

	private IEnumerator PlayFlickerInternal(float delay, float callBackDelay = 0f, UnityAction callback = null)
	{
		flicker.SetActive(false);
		float waitDelay = delay;
		yield return new WaitForSeconds(waitDelay);
		flicker.SetActive(true);
		if (callback != null)
		{
			yield return new WaitForSeconds(callBackDelay);
			callback();
		}
		// Total visible time is delay + callbackDelay + 3s; the inset effect, for example,
		// flickers at 1.5s and hides at 4.5s.
		yield return new WaitForSeconds(3f);
		flicker.SetActive(false);
		base.gameObject.SetActive(false);
	}

	public Vector3 breakPosition
	{
		get
		{
			return mBreakPosition;
		}
		set
		{
			// Same value skips the rotation recompute.
			if (!(mBreakPosition == value))
			{
				mBreakPosition = value;
				if (mBreakPosition != Vector3.zero)
				{
					// Rotation from the reference direction to the vector from this shield to the
					// break point, both in the parent's space; a zero point leaves the old
					// rotation in place.
					breakRotation.SetFromToRotation(originalBreakEulerAngles, mBreakPosition - base.transform.localPosition);
				}
			}
		}
	}

	public Vector3 scale
	{
		get
		{
			return mScale;
		}
		set
		{
			if (!(mScale == value))
			{
				mScale = value;
				base.transform.localScale = mScale;
			}
		}
	}

	public void PlayBomb()
	{
		GameObject obj = Global.assets.DefendBombPool.Retrive();
		Global.assets.DefendBombPool.RecycleOnDeactive(obj);
		// Zeroed before a non-world-preserving reparent, so the bomb lands exactly on the shield's
		// origin.
		obj.transform.localPosition = Vector3.zero;
		obj.transform.SetParent(base.transform, false);
		obj.transform.localRotation = breakRotation;
		// Unparenting keeps the world pose, so the bomb no longer follows or disappears with the
		// shield.
		obj.transform.SetParent(null);
	}

	private void SetElecEffect()
	{
		if (electricEffct != null)
		{
			electricEffct.SetActive(UISkillSelector.IsUsingPet(2));
		}
	}

	public void PlayMiniShieldInsetEffect()
	{
		AudioPlayer.Play("MiniShield_Island_Show.wav");
		// Toggling off then on restarts whatever the effect runs on enable, even if it was already
		// active.
		miniShieldEffect.SetActive(false);
		miniShieldEffect.SetActive(true);
		miniShieldEffect.transform.GetChild(0).gameObject.SetActive(value: true);
		// Divides by the shield's scale to cancel it; with startScale (1,1,1) and the shield at
		// miniShieldScale, x becomes about 3.62.
		miniShieldEffect.transform.localScale = new Vector3(startScale.x / base.transform.localScale.x, startScale.y / base.transform.localScale.y, startScale.z / base.transform.localScale.z);
		UnityAction callback = delegate
		{
			AudioPlayer.Play("MiniShield_Inset.wav");
		};
		PlayFlicker(1.5f, 0f, callback);
	}

	public void PlayMiniShieldBreakEffect()
	{
		// Already visible: show the break at once; otherwise flicker first and show it 1.5s later.
		if (base.gameObject.activeSelf)
		{
			BreakEffectActive();
		}
		else
		{
			PlayFlicker(0f, 1.5f, BreakEffectActive);
		}
	}

	private void BreakEffectActive()
	{
		miniShieldEffect.SetActive(false);
		miniShieldEffect.SetActive(true);
		miniShieldEffect.transform.GetChild(1).gameObject.SetActive(value: true);
		miniShieldEffect.transform.localScale = new Vector3(startScale.x / base.transform.localScale.x, startScale.y / base.transform.localScale.y, startScale.z / base.transform.localScale.z);
	}
}
