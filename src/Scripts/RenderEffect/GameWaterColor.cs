/*
 * Each frame, blends a material's matcap level and matcap texture offset between midnight and noon
 * values by local time of day. When the test flag is set, a fixed inspector percent is used
 * instead of the clock.
 */
using UnityEngine;

public class GameWaterColor : MonoBehaviour {

	[SerializeField]
	private float _12clockSpec;
	[SerializeField]
	private float _0clockSpec;

	[SerializeField]
	private Vector2 _0oclockOffset;
	[SerializeField]
	private Vector2 _12oclockOffset;

	[SerializeField]
	private bool _openTest;
	[SerializeField, Range(0, 1)]
	private float _setPercent;

	private Material _mat = null;
	// Use this for initialization
	void Start () {

		_mat = GetComponentInChildren<MeshRenderer> (true).GetSharedMaterial ();
	}
	
	// Update is called once per frame
	void Update () {
		SetMinute ();

	}

	void SetMinute()
	{
		// Does nothing until a camera exists and Start has found the material.
		if (Global.Camera == null || Global.Camera.CameraComponent == null || _mat == null)
			return;

		float percent;
		System.DateTime now = System.DateTime.Now;
		percent = ((now.Hour * 60 + now.Minute) % 1440) / 1440f;
		// The day fraction folds so midnight is 0 and noon is 1. For example, 18:00 gives 0.75,
		// which becomes 0.5.
		if (percent > 0.5f) {
			percent = -2 * (percent - 1);
		} else {
			percent *= 2;
		}

		if (_openTest)
			percent = _setPercent;

		float spec = Mathf.Lerp (_0clockSpec, _12clockSpec, percent);
		Vector2 offset = Vector2.Lerp (_0oclockOffset, _12oclockOffset, percent);

		_mat.SetFloat ("_MatCapLevel", spec);
		_mat.SetTextureOffset ("_MatCap", offset);
	}
}
