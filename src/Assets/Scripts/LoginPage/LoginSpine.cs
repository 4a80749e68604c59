/*
 * Plays a Spine intro for the login page. Enabling the object freezes the skeleton, and the audio
 * source stays disabled until `PlayAnimation` starts. If a start animation is named,
 * `PlayAnimation` starts its sound, plays it once while tweening the skeleton's speed toward the
 * end value, and waits for it to finish. It then switches to the looping animation; the offsets
 * and wait time are exposed read-only for callers.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LoginSpine : MonoBehaviour
{
    public float StartWaitTime { get { return _startWaitTime; } }
    public bool FadeOutEnabled { get { return _fadeOutEnabled; } }
    public float ButtonOffsetY { get { return _buttonOffsetY; } }
    public float LoadingOffsetY { get { return _loadingOffsetY; } }

    [SerializeField]
    private float _startWaitTime = 2f;
    [SerializeField]
    private bool _fadeOutEnabled = true;

    [SerializeField]
    private Spine.Unity.SkeletonGraphic _skeleton;
    [SerializeField]
    private float _startTimeScale;
    [SerializeField]
    private float _endTimeScale = 1f;
    [SerializeField]
    private float _timeScaleDuration = 0.4f;
    [SerializeField]
    private string _startAnimName;
    [SerializeField]
    private string _loopAnimName;
    [SerializeField]
    private AudioSource _audio;
    [SerializeField]
    private float _buttonOffsetY;
    [SerializeField]
    private float _loadingOffsetY;

    private void Awake()
    {
        if (_audio != null)
        {
            // `PlayAnimation` turns the source back on, so it stays silent until the intro starts.
            _audio.enabled = false;
        }
    }

    private void OnEnable()
    {
        // Runs on every enable, so the skeleton holds still until `PlayAnimation` changes its
        // animation and speed.
        _skeleton.timeScale = 0;
    }

    public IEnumerator PlayAnimation()
    {
        if (!string.IsNullOrEmpty(_startAnimName))
        {
            if (_audio != null)
            {
                _audio.enabled = true;
                _audio.Play();
            }

            _skeleton.ChangeAnimation(_startAnimName, false, _startTimeScale);
            // The tween is not awaited and runs alongside the start animation; with the defaults
            // and a start scale of 0, the speed rises from 0 to 1 over 0.4 seconds.
            DOTween.To(() => _skeleton.timeScale, x => _skeleton.timeScale = x, _endTimeScale, _timeScaleDuration);
            yield return _skeleton.WaitForCompletion();
        }
        // Reached directly when no start name is set, so the loop begins at once; here no time
        // scale argument is passed.
        _skeleton.ChangeAnimation(_loopAnimName, true);
    }
}
