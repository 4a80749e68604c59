/*
 * Shows and hides a cached effect prefab whose Wave animator plays Show and Hide clips, with its
 * Up and Down children toggled around them. On the first Show the prefab is loaded, instantiated
 * under this object and cached, and each clip length is divided by the playback speed to get its
 * wait time. Visible guards both coroutines, so calling Show twice or Hide twice does nothing the
 * second time. Instance points at the most recently awakened component, and the load request is
 * unloaded on destroy.
 */
using System.Collections;
using UnityEngine;

public class EnterSeabedEffect : MonoBehaviour
{
    /// <summary>
    /// The animator runs at this multiplier, so clip waits shrink: a 1 s clip lasts about 0.6 s.
    /// </summary>
    private const float Speed = 1.66667f;

    private GameAssetRequest _request;

    private GameObject _effect;
    private GameObject _up;
    private GameObject _down;
    private Animator _wave;

    public static EnterSeabedEffect Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (_request != null)
        {
            _request.Unload();
        }
    }

    private float _showDuration;
    private float _hideDuration;

    public bool Visible { get; private set; }

    public IEnumerator Show(bool hideOnShowComplete = false)
    {
        if (!Visible)
        {
            if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
            {
                PetGuide.uiEnterEffectShow = true;
            }
            Visible = true;

            // The effect appears no sooner than 0.12 s after Show, minus the load time: a 0.05 s
            // load leaves a 0.07 s wait, and a load longer than 0.12 s skips the wait.
            var timer = 0.12f;
            if (_effect == null)
            {
                _request = GameAssets.LoadAsync<GameObject>("Common/EnterSeabedEffect");
                var startTime = Time.time;
                yield return _request;
                timer -= Time.time - startTime;
                _effect = Instantiate(_request.asset as GameObject);
                _effect.SetActive(false);
                _effect.transform.SetParent(transform);
                _up = _effect.transform.Find("Up").gameObject;
                _down = _effect.transform.Find("Down").gameObject;
                _wave = _effect.transform.Find("Wave").GetComponent<Animator>();
                _wave.speed = Speed;
                var clips = _wave.runtimeAnimatorController.animationClips;
                for (var i = 0; i < clips.Length; i++)
                {
                    var clip = clips[i];
                    // Clip names must match exactly; a missing clip leaves its duration at 0, so
                    // that wait ends at once.
                    if (clip.name == "Show")
                    {
                        _showDuration = clip.length / Speed;
                    }
                    else if (clip.name == "Hide")
                    {
                        _hideDuration = clip.length / Speed;
                    }
                }
            }
            if (timer > 0)
            {
                yield return new WaitForSeconds(timer);
            }
            AudioPlayer.Play("OpenPetUI.mp3");
            _effect.gameObject.SetActive(true);
            _up.SetActive(true);
            _down.SetActive(false);
            _wave.SetBool("Visible", true);
            yield return new WaitForSeconds(_showDuration);
            if (hideOnShowComplete)
            {
                // When requested, Hide runs right after the show clip, through
                // GameStateUtils.DisableInputUntil.
                yield return GameStateUtils.DisableInputUntil(Hide());
            }
        }
    }

    public IEnumerator Hide()
    {
        if (Visible)
        {
            Visible = false;
            _wave.SetBool("Visible", false);
            _down.SetActive(true);
            // The effect stays active 0.5 s past the hide clip before it is deactivated.
            yield return new WaitForSeconds(_hideDuration + 0.5f);
            _effect.gameObject.SetActive(false);
        }
    }
}
