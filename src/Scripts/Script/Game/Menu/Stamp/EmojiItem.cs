/*
 * Shows an emoji as a sequence of Spine animations and then removes its GameObject. Awake hides
 * the object and turns off the skeleton graphic. PlayAnimation, run as a coroutine, waits half a
 * second, plays an "appear" clip with a sound, loops for three seconds, then starts DestroyItem.
 * DestroyItem plays a "closed" clip, swaps the appear sound for a disappear sound and destroys the
 * object once the clip ends. The shared _playingClosed flag lets an early close stop PlayAnimation
 * before the loop and makes repeat DestroyItem calls do nothing.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;

public class EmojiItem : MonoBehaviour
{
    private GameObject _gameObject;
    private SkeletonGraphic _skeleton;
    private string _animationName;
    private bool _playingClosed;
    /// <summary>
    /// -1 means no appear sound is tracked; StopAudio resets it to this after stopping the sound.
    /// </summary>
    private int _audioID = -1;

    public EmojiItem()
    {

    }

    private void Awake()
    {
        _playingClosed = false;
        _gameObject = gameObject;
        _skeleton = _gameObject.GetComponentInChildren<SkeletonGraphic>();
        // Kept off until PlayAnimation has initialized the skeleton, so nothing is drawn before
        // then.
        _skeleton.enabled = false;
        _gameObject.SetActive(false);
    }

    public IEnumerator PlayAnimation(EmojiStatus status)
    {
        //Delay for 0.5s
        yield return new WaitForSeconds(0.5f);

        if (null != this._gameObject)
        {
            _gameObject.SetActive(true);

            // Prefix for every clip name; for example "x" gives "x_appear", "x_loop" and
            // "x_closed".
            _animationName = EmojiHelper.GetAnimationName(status);

            _skeleton.Initialize(true);

            //Delay for 1 frame
            yield return new WaitForEndOfFrame();

            if (null != _skeleton)
            {
                _skeleton.enabled = true;

                //Play animation "appear"
                _skeleton.ChangeAnimation(string.Format("{0}_appear", _animationName), false);

                _audioID = AudioPlayer.Play("EmojiAppear.mp3");

                yield return _skeleton.WaitForCompletion();

                // If DestroyItem began while the appear clip ran, the close sequence owns the
                // object, so the loop is skipped.
                if (!_playingClosed)
                {
                    if (null != _gameObject)
                    {
                        //Play animation "loop"
                        _skeleton.ChangeAnimation(string.Format("{0}_loop", _animationName), true);

                        //Delay for 3s
                        yield return new WaitForSeconds(3.0f);

                        //After delay was over
                        //Check again if game object is in scene
                        if (null != _gameObject)
                        {
                            // Unity cannot start a coroutine on an inactive object, so an inactive
                            // one is destroyed directly instead.
                            if (_gameObject.activeSelf && _gameObject.activeInHierarchy)
                            {
                                //Do destroy item
                                StartCoroutine(DestroyItem());
                            }
                            else
                            {
                                Destroy(_gameObject);
                            }
                        }
                    }
                }
            }
        }
    }

    public IEnumerator DestroyItem()
    {
        if (null != _gameObject)
        {
            // With no name, PlayAnimation never chose a clip, so there is nothing to close and the
            // object goes at once.
            if(string.IsNullOrEmpty(_animationName))
            {
                Destroy(_gameObject);
            }
            else
            {
                if(!_playingClosed)
                {
                    // Set before any yield so repeat calls and PlayAnimation see that the close
                    // has begun.
                    _playingClosed = true;

                    _skeleton.ChangeAnimation(string.Format("{0}_closed", _animationName), false);

                    //Stop audio first
                    StopAudio();

                    AudioPlayer.Play("EmojiDisappear.mp3");

                    _skeleton.SetTime();

                    yield return _skeleton.WaitForCompletion();

                    if (null != _gameObject)
                    {
                        Destroy(_gameObject);
                    }
                }
            }
            
        }
    }

    /// <summary>
    /// Stops only the appear sound recorded in _audioID; the disappear sound's id is never stored.
    /// </summary>
    private void StopAudio()
    {
        if (-1 != _audioID)
        {
            AudioPlayer.Instance.Stop(_audioID);
            _audioID = -1;
        }
    }
}
