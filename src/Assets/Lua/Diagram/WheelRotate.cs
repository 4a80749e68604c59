/*
 * Spins the wheel's transform in stages. A 0.4 s tween accelerates it, then LateUpdate advances it
 * a fixed step each frame at max speed. Once HttpRequestBack supplies the reward index, the next
 * max-speed frame starts a slowdown tween that lands on that segment. Throughout, _percent, the
 * CanvasGroup alpha and the mask shader's "_Percent" follow the spin's normalized speed.
 * Subclasses can override the item count, the segment angle, the material effect and the
 * start/finish hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelRotate : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Default slowdown: about 3 s along the "slowDown" curve.
	/// </summary>
	private class Normal : WheelRotate.RotateType
	{
		private const float NormalSlowTime = 3f;

		public float GetSlowTime()
		{
			return 3f;
		}

		public string GetSlowAudioName()
		{
			return "WheelRotateSlowdown.mp3";
		}

		public string GetSlowdownCurveName()
		{
			return "slowDown";
		}
	}

	/// <summary>
	/// Used for some special items: 2.7 s along the "slowDownRb" curve.
	/// </summary>
	private class Rollback : WheelRotate.RotateType
	{
		private const float RollbackSlowTime = 2.7f;

		public float GetSlowTime()
		{
			return 2.7f;
		}

		public string GetSlowAudioName()
		{
			return "WheelRotateSlowdown.mp3";
		}

		public string GetSlowdownCurveName()
		{
			return "slowDownRb";
		}
	}

	/// <summary>
	/// _stage starts at its default, Idle, until SpeedUp runs. LateUpdate acts only in MaxSpeed.
	/// </summary>
	private enum RotateStage
	{
		Idle,
		SpeedUP,
		MaxSpeed,
		Slowdown
	}

	/// <summary>
	/// Chosen per spin by SetRotateType. It supplies the slowdown duration, the tick sound and the
	/// curve name.
	/// </summary>
	protected interface RotateType
	{
		float GetSlowTime();

		string GetSlowAudioName();

		string GetSlowdownCurveName();
	}

	private const float AngleUnit = 6f;

	private int _targetIndex;

	private float _percent;

	private float _speedUpTime;

	private float _speed;

	private float _slowdownTime;

	private System.Action _requestCallback;

	private System.Action _rotateFinishCallback;

	private UnityEngine.Vector3 _recordAngle;

	private UnityEngine.Vector3 _angle;

	private WheelRotate.RotateStage _stage;

	private float _accumulatePercent;

	public CanvasGroup Canvas;

	protected int _indexNum;

	protected float initialAngle;

	private int audioId;

	private UnityEngine.Material _maskMaterial;

	protected WheelRotate.RotateType IRotateType
	{
		get;
		private set;
	}

	public WheelRotate()
	{
		this._speedUpTime = 0.4f;
		this._recordAngle = default(UnityEngine.Vector3);
		this._angle = default(UnityEngine.Vector3);
	}

	public void Play(System.Action onRotateFinish)
	{
		// Clears any slowdown left pending from an earlier spin, so only a new HttpRequestBack can
		// stop this one.
		this._requestCallback = null;
		this._rotateFinishCallback = onRotateFinish;
		this.SpeedUp();
		this.CustomEvent();
		AudioPlayer.Instance.Play(new AudioParms("WheelEnergyUse.mp3"), null);
		// The loop's id is kept so Slowdown can stop it. PlaySlowDownAudio later overwrites this
		// id.
		this.audioId = AudioPlayer.Instance.Play(new AudioParms("WheelRotateLoop.ogg").Loop(), null);
	}

	public void SpeedUp()
	{
		this._stage = WheelRotate.RotateStage.SpeedUP;
		this._angle = base.transform.localEulerAngles;
		// Tweens 0 to 1 linearly over _speedUpTime, then OnSpeepUpFinish switches to MaxSpeed.
		DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tweener>(DG.Tweening.TweenSettingsExtensions.SetEase<DG.Tweening.Tweener>(DG.Tweening.DOTween.To(new DG.Tweening.Core.DOSetter<float>(this.SpeedUpSetter), 0f, 1f, this._speedUpTime), DG.Tweening.Ease.Linear), delegate
		{
			this.OnSpeepUpFinish();
		});
	}

	private void SpeedUpSetter(float percent)
	{
		this._percent = percent;
		this._speed = CurveRecord.GetWheelCurve("speedUp").Evaluate(percent);
		this.SetMaterialEffect(percent);
		this.SetAlpha(UnityEngine.Mathf.Clamp(1f - percent, 0.1f, 1f));
		// SetAngle also writes _angle, so each update moves the wheel by _speed from the last
		// angle, not from the start angle.
		this.SetAngle(this._angle.z - this._speed);
	}

	private void LateUpdate()
	{
		if (this._stage == WheelRotate.RotateStage.MaxSpeed)
		{
			// Reuses the last _speed from speed-up as a per-frame step. It is not scaled by frame
			// time.
			this.MaxSpeed();
			this.OnMaxSpeed();
		}
	}

	private void MaxSpeed()
	{
		this.SetAngle(this._angle.z + this._speed);
	}

	private void OnMaxSpeed()
	{
		if (this._requestCallback != null)
		{
			// The pending Slowdown runs here, so a response that arrives during speed-up waits
			// until max speed is reached.
			this._requestCallback();
		}
	}

	private void OnRequestCallback()
	{
		this._requestCallback = new System.Action(this.Slowdown);
	}

	private void Slowdown()
	{
		this._stage = WheelRotate.RotateStage.Slowdown;
		// Jumps to the target angle plus the curve's total rotation. SlowdownSetter then subtracts
		// the curve back out, so the wheel ends on GetAngle(_targetIndex - 1) when the curve
		// reaches its last key. For example, a last key of 3 adds 1080°.
		this.SetTargetAngle(this.IRotateType.GetSlowdownCurveName());
		this._recordAngle = this._angle;
		this._slowdownTime = this.IRotateType.GetSlowTime();
		AudioPlayer.Instance.Stop(this.audioId);
		// The duration is random between 0.8× and 1.5× the slow time: for Normal, 2.4 to 4.5 s.
		DG.Tweening.TweenSettingsExtensions.OnComplete<DG.Tweening.Tweener>(DG.Tweening.TweenSettingsExtensions.SetEase<DG.Tweening.Tweener>(DG.Tweening.DOTween.To(new DG.Tweening.Core.DOSetter<float>(this.SlowdownSetter), 0f, 1f, UnityEngine.Random.Range(this._slowdownTime * 0.8f, this._slowdownTime * 1.5f)), DG.Tweening.Ease.Linear), delegate
		{
			this.OnRotateFinish();
		});
	}

	private void SetTargetAngle(string CurveName)
	{
		// Indices are treated as one-based. A _targetIndex of 0 passes -1, so GetAngle picks a
		// random segment.
		this.SetAngle(this.GetAngle(this._targetIndex - 1) + this.GetCurveTotalAngle(CurveName));
	}

	private void SlowdownSetter(float percent)
	{
		this._percent = 1f - percent;
		this.SetAlpha(UnityEngine.Mathf.Clamp(percent, 0.1f, 1f));
		this.SetMaterialEffect(1f - percent);
		this.SetAngle(this._recordAngle.z - CurveRecord.GetWheelCurve(this.IRotateType.GetSlowdownCurveName()).Evaluate(percent) * 360f);
		this.PlaySlowDownAudio(percent);
	}

	private void PlaySlowDownAudio(float percent)
	{
		// Each update adds 1 - percent, and a tick plays whenever the sum passes 6. Early updates
		// add nearly 1 each, so ticks come often and then thin out as the wheel slows.
		this._accumulatePercent += 1f - percent;
		if (this._accumulatePercent > 6f)
		{
			this._accumulatePercent = 0f;
			AudioParms parms = new AudioParms
			{
				name = this.IRotateType.GetSlowAudioName()
			};
			this.audioId = AudioPlayer.Instance.Play(parms, null);
		}
	}

	private float GetCurveTotalAngle(string curveName)
	{
		// Uses the last key's value as the curve's full travel, in turns: 2.5 becomes 900°.
		return CurveRecord.GetWheelCurve(curveName).keys[CurveRecord.GetWheelCurve(curveName).length - 1].value * 360f;
	}

	private void SetAngle(float dest)
	{
		this._angle.Set(this._angle.x, this._angle.y, dest);
		base.transform.localEulerAngles = this._angle;
	}

	private void OnSpeepUpFinish()
	{
		this._stage = WheelRotate.RotateStage.MaxSpeed;
	}

	protected float perAngle
	{
		get
		{
			return 360f / (float)this._indexNum;
		}
	}

	private UnityEngine.Material maskMaterial
	{
		get
		{
			if (this._maskMaterial == null)
			{
				// Taken from the child "Rotate" MeshRenderer and cached after the first lookup.
				this._maskMaterial = Utils.GetSharedMaterial(base.transform.FindChild("Rotate").GetComponent<UnityEngine.MeshRenderer>());
			}
			return this._maskMaterial;
		}
	}

	private void Awake()
	{
		this.InitItemCount();
		// Offsets by half a segment: with 12 items, 15° past the current z.
		this.initialAngle = base.transform.localEulerAngles.z + 360f / (float)this._indexNum / 2f;
		this._angle.Set(base.transform.localEulerAngles.x, base.transform.localEulerAngles.y, base.transform.localEulerAngles.z);
	}

	protected virtual void InitItemCount()
	{
		this._indexNum = Global.wheelData.items.Length;
	}

	protected virtual void CustomEvent()
	{
		EventCenter.Invoke("AddEnergy", Utils.Hash(new object[]
		{
			"energy",
			Global.userData.Energy.ValueInt - BetData.Multiple
		}));
	}

	public void HttpRequestBack(int rewardIndex, bool isSpecialItem = false)
	{
		this._targetIndex = rewardIndex;
		this.SetRotateType(isSpecialItem);
		this.OnRequestCallback();
	}

	private void SetRotateType(bool isSpecialItem)
	{
		// Range(0, 100) yields 0 to 99, so <= 25 covers 26 values, a 26% chance of Rollback for
		// special items.
		if (isSpecialItem && UnityEngine.Random.Range(0, 100) <= 25)
		{
			this.IRotateType = new WheelRotate.Rollback();
		}
		else
		{
			this.IRotateType = new WheelRotate.Normal();
		}
	}

	private void SetAlpha(float alpha)
	{
		if (this.Canvas != null)
		{
			// The 0.3 power keeps the wheel fairly visible: the clamped minimum of 0.1 becomes
			// about 0.5.
			this.Canvas.alpha = UnityEngine.Mathf.Pow(alpha, 0.3f);
		}
	}

	protected virtual void SetMaterialEffect(float percent)
	{
		// The fifth power keeps the effect weak until near full speed: 0.5 gives 0.03125.
		this.maskMaterial.SetFloat("_Percent", UnityEngine.Mathf.Pow(percent, 5f));
	}

	protected virtual void OnRotateFinish()
	{
		this._rotateFinishCallback();
		AudioPlayer.Instance.Stop(this.audioId);
	}

	public float GetNormalizeSpeed()
	{
		return this._percent;
	}

	public virtual float GetAngle(int index)
	{
		// With 12 items, index 2 gives (360 - 60) % 360 = 300. A negative index gives initialAngle
		// plus a random whole number of segments.
		return (index >= 0) ? ((360f - index * this.perAngle) % 360f) : (this.initialAngle + 360f / (float)this._indexNum * (float)UnityEngine.Random.Range(0, this._indexNum));
	}

	/// <summary>
	/// Reuses the target-plus-curve landing of Slowdown without changing _stage. The tween runs on
	/// its own, and the coroutine ends when the actions are done, not when the tween ends.
	/// </summary>
	public IEnumerator PlayCustomEffect(List<KeyValuePair<float, System.Action>> actions, string curveName, int targetIndex, float period = 1.5f)
	{
		this._targetIndex = targetIndex;
		this.SetTargetAngle(curveName);
		this._recordAngle = this._angle;
		DG.Tweening.Core.DOSetter<float> setter = delegate(float percent)
		{
			this.SetAngle(this._recordAngle.z - CurveRecord.GetWheelCurve(curveName).Evaluate(percent) * 360f);
		};
		DG.Tweening.TweenSettingsExtensions.SetEase<DG.Tweening.Tweener>(DG.Tweening.DOTween.To(setter, 0f, 1f, period), DG.Tweening.Ease.Linear);
		yield return this.EventsHandle(actions);
	}

	private IEnumerator EventsHandle(List<KeyValuePair<float, System.Action>> actions)
	{
		if (actions == null)
		{
			yield break;
		}
		for (int i = 0; i < actions.Count; i++)
		{
			// Each delay is counted from the previous action: keys 0.5 and 1.0 fire at 0.5 s and
			// 1.5 s.
			yield return Yielders.GetWaitForSeconds(actions[i].Key);
			actions[i].Value();
		}
	}
}
