/*
 * Decides every frame whether the wheel button counts as pressed and whether the player can afford
 * a spin, then acts on that. A press is either active auto-play or a held left mouse button whose
 * ray hits the button's collider and whose press began on it. The two flags drive the animator
 * bools, the auto-play component, the energy-shortage prompt and the spin itself through Play. A
 * spin starts only while the wheel is idle, so a held button starts a new spin each time the wheel
 * stops. Play and the idle hint share _time, so both particle timeouts count from the same moment.
 */
using UnityEngine;

public class WheelButton : MonoBehaviour {
	public static WheelButton Instance { get; private set; }

	public GameObject holdParticle;
	public GameObject playParticle;
	public Animator btnAnimator;

	RaycastHit _objHit;

	float _time = 0;
	/// <summary>
	/// Set only on the frame the mouse goes down, so a press that starts elsewhere and drags onto
	/// the button never counts.
	/// </summary>
	bool _downPositionInBtn = false;

	Transform _transform;
	Wheel _wheel;
	WheelAutoPlay _autoPlay;

	public WheelAutoPlay AutoPlay { get { return _autoPlay; } }

	void Awake () {
		Instance = this;
        playParticle.gameObject.SetActive(false);
        holdParticle.gameObject.SetActive(false);
        _transform = transform;
		_wheel = _transform.root.GetComponent<Wheel>();
		_autoPlay = GetComponent<WheelAutoPlay>();
		GuideMgr.Instance.SetTarget(GuideTargetID.Wheel, _transform, GuideTargetType.WheelButton);
        _time = Time.time;
        // This is a global physics setting, so every raycast in the game, including the button
        // test below, ignores trigger colliders.
        Physics.queriesHitTriggers = false;
	}

	void Update () {
        // Leaving the animator disabled freezes the button in its current pose while the wheel
        // cannot be played.
        if (Global.Camera.Status != CameraStatus.Play || Global.gameStatus != GameStatus.Playing) {//非转盘时候或者中奖表演时候不让玩转盘
            btnAnimator.enabled = false;            
            return;
        }
        btnAnimator.enabled = true;
        bool btnOnClick = false;
        bool btnVisible = false;//当钱不够时候 不让这个按钮生效
        if (GameStateMgr.Instance.WheelButonEnabled && !BetRotateModel.IsForceRotating) {//什么时候按钮是不生效的
            if (_autoPlay.IsAutoPlay) {
                btnOnClick = true;
            } else if (Input.GetMouseButton (0)) {
				Ray mouseRay = Global.Camera.CameraComponent.ScreenPointToRay(Input.mousePosition);
				// The ray reaches only 10 units from the camera.
				bool raycasted = Physics.Raycast(mouseRay, out _objHit, 10f);
				if (Input.GetMouseButtonDown(0)) {
					if (raycasted && _objHit.collider.transform == btnAnimator.transform) {
						_downPositionInBtn = true;
					} else {
						_downPositionInBtn = false;
					}
				}
				// Requires both a current hit and a press that began on the button, so sliding off
				// the button cancels the press.
				if (raycasted && _objHit.collider.transform == btnAnimator.transform && _downPositionInBtn) {
					btnOnClick = true;
				}
			}
            // Example: with 30 energy and a multiple of 50, the last condition fails and the
            // button stays inactive even with super-wheel spins left.
            btnVisible = (Global.userData.Energy.ValueInt > 0 && (!Wheel.OnSuperWheel || (Wheel.OnSuperWheel && Global.wheelData.superWheelData.remainSpinCount > 0)) && (BetData.Multiple <= Global.userData.Energy.ValueInt));//数量大于0并且（不是激活SuperWheel或者（激活SuperWheel且还能再转spin））并且spin不超过能量总值
            // With too little energy and an idle wheel, a press tells the wheel, and it opens the
            // energy shop only outside the guides.
            if (Global.userData.Energy.ValueInt < BetData.Multiple && !Wheel.Instance.IsPlaying) {//能量值如果没有能转一次
                if (btnOnClick) {//如果按button 自动弹 能量不足提示；能量不足提示时候弹出
                    if (!Global.userData.IsOnNoviceGuide && !GuideMgr.Instance.IsGuideing) {
                        ShortCutManager.Instance.Show(ShopType.Energy, new ReportModules(ReportPrimaryModuleID.play));
                    }
                    _wheel.EnergyNotEnough();
                }
            }           
		}
        if (!Wheel.OnSuperWheel && !Global.userData.IsOnNoviceGuide) {//非superwheel且非新手引导时候
            // Auto-play hears about finger presses only on the normal wheel outside the novice
            // guide.
            _autoPlay.NotifyFingerDown ((btnOnClick && btnVisible));
        }
        if (!btnVisible && !Wheel.Instance.IsPlaying) {//能量不够了并且没有在玩的时候
			_autoPlay.StopAutoPlay ();
		}
		btnAnimator.SetBool ("OnClick", btnOnClick || _autoPlay.IsAutoPlay);
		// Auto-play keeps the button shown as enabled even when the other conditions fail.
		btnAnimator.SetBool ("BtnEnable", (btnVisible && !Wheel.Instance.IsPlaying) || _autoPlay.IsAutoPlay);
		if (btnVisible) {
			if (btnOnClick && !Wheel.Instance.IsPlaying) {
				Play ();
			}
		}
        // Idle hint: while a spin is affordable but not pressed, the hold particle appears once
        // every 5 seconds, except on low-quality devices.
        if (btnVisible && !btnOnClick && !Wheel.Instance.IsPlaying && Time.time - _time > 5f && Global.Camera.Status == CameraStatus.Play && Global.Camera.Status == CameraStatus.Play && DeviceQuality.level != DeviceQuality.Level.Low) {
            holdParticle.gameObject.SetActive(true);
            _time = Time.time;
        }
        // Because _time is reset when the hint appears or a spin starts, the hold particle stays
        // visible for about 1.2 seconds.
        if (Time.time - _time > 1.2f) {
            holdParticle.gameObject.SetActive(false);
        }
	}

	void TopToDownAudio() {
		AudioPlayer.Play ("ButtonDown.mp3");
	}

	void TopToMidAudio() {
		AudioPlayer.Play ("WheelButtonPressFail.mp3");
	}

	void DownToTopAudio() {
		AudioPlayer.Play ("ButtonUp.mp3");
	}

	void Play () {
        if (Wheel.Instance == null) {
            return;
        }
        Wheel.Instance.PlayWheel();
        // The particle is deactivated first, so setting it active below enables it afresh on each
        // spin.
        playParticle.gameObject.SetActive(false);
        if (DeviceQuality.level != DeviceQuality.Level.Low && _autoPlay.ShowPlayEffect) {
            playParticle.gameObject.SetActive(true);
        }
        // Restarting the timer delays the next idle hint by 5 seconds after a spin.
        _time = Time.time;
		if (GuideMgr.Instance.IsGuideing) {
			GuideMgr.Instance.InvokeEvent(GuideEvent.WheelPlaying, true);
		}
	}	

	public void KeepAutoPlay (bool value) {
		_autoPlay.KeepAutoPlay = value;
	}

	public bool IsAutoPlay {
		get { return _autoPlay.IsAutoPlay; }
	}
}
