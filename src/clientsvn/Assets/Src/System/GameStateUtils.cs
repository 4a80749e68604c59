/*
 * Holds a game state in a chosen value until some condition ends, then sets it back: input
 * disabled, content disabled or loading active. Each public overload picks one of three
 * StateReferenceCounter fields and a target value. It then starts a KeepStateUntil coroutine on
 * the single MonoBehaviour instance. That coroutine sets the value, waits on a delay, enumerator,
 * yield instruction, tween or predicate, and then sets the opposite value. All of it is static, so
 * a GameStateUtils component must have run Awake before any public method is called.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class GameStateUtils : MonoBehaviour
{
    /// <summary>
    /// Every coroutine runs on this one component, so disabling or destroying its GameObject stops
    /// pending waits before they restore the opposite value.
    /// </summary>
    private static GameStateUtils           s_instance;
    /// <summary>
    /// Defaults to false, so Log prints nothing unless this is changed in code.
    /// </summary>
    private static bool                     s_logEnabled = false;
    private static StateReferenceCounter    s_contentEnabled;
    private static StateReferenceCounter    s_inputEnabled;
    private static StateReferenceCounter    s_loadingActive;


    void Awake()
    {
        s_instance          = this;
        // Each counter wraps one state from GameStateMgr under the GameStateUtils channel, so
        // GameStateMgr.Instance must already exist when this Awake runs.
        s_contentEnabled    = new StateReferenceCounter (GameStateMgr.Instance.ContentEnabled, GameStateChannel.GameStateUtils);
        s_inputEnabled      = new StateReferenceCounter (GameStateMgr.Instance.InputEnabled, GameStateChannel.GameStateUtils);
        s_loadingActive     = new StateReferenceCounter (GameStateMgr.Instance.LoadingActive, GameStateChannel.GameStateUtils);
    }

    public static Coroutine DisableInputUntil (float seconds)
    {
        Log ("DisableInputUntil: float");
        // The returned Coroutine can be yielded by the caller to wait until input is enabled
        // again.
        return s_instance.StartCoroutine (KeepStateUntil (s_inputEnabled, false, seconds));
    }

	public static Coroutine DisableInputUntil (IEnumerator itor)
    {
        Log ("DisableInputUntil: IEnumerator");
        return s_instance.StartCoroutine (KeepStateUntil (s_inputEnabled, false, itor));
    }

    public static Coroutine DisableInputUntil (YieldInstruction until)
    {
        Log ("DisableInputUntil: YieldInstruction");
        return s_instance.StartCoroutine (KeepStateUntil (s_inputEnabled, false, until));
    }

    public static Coroutine DisableInputUntil (Tween tween)
    {
        Log ("DisableInputUntil: tween");
        return s_instance.StartCoroutine (KeepStateUntil (s_inputEnabled, false, tween));
    }

    public static Coroutine DisableInputUntil (System.Func<bool> predicate)
    {
        Log ("DisableInputUntil: Func<bool>");
        return s_instance.StartCoroutine (KeepStateUntil (s_inputEnabled, false, predicate));
    }

    public static Coroutine DisableContentUntil (IEnumerator itor)
    {
        Log ("DisableContentUntil: IEnumerator");
        return s_instance.StartCoroutine (KeepStateUntil (s_contentEnabled, false, itor));
    }

    public static Coroutine DisableContentUntil (YieldInstruction until)
    {
        Log ("DisableContentUntil: YieldInstruction");
        return s_instance.StartCoroutine (KeepStateUntil (s_contentEnabled, false, until));
    }

    public static Coroutine DisableContentUntil (Tween tween)
    {
        Log ("DisableContentUntil: tween");
        return s_instance.StartCoroutine (KeepStateUntil (s_contentEnabled, false, tween));
    }

    public static Coroutine DisableContentUntil (System.Func<bool> predicate)
    {
        Log ("DisableContentUntil: Func<bool>");
        return s_instance.StartCoroutine (KeepStateUntil (s_contentEnabled, false, predicate));
    }

    public static Coroutine ActiveLoadingUntil (IEnumerator itor)
    {
        Log ("ActiveLoadingUntil: IEnumerator");
        return s_instance.StartCoroutine (KeepStateUntil (s_loadingActive, true, itor));
    }

    public static Coroutine ActiveLoadingUntil (YieldInstruction until)
    {
        Log ("ActiveLoadingUntil: YieldInstruction");
        return s_instance.StartCoroutine (KeepStateUntil (s_loadingActive, true, until));
    }

    public static Coroutine ActiveLoadingUntil (System.Func<bool> predicate)
    {
        Log ("ActiveLoadingUntil: Func<bool>");
        return s_instance.StartCoroutine (KeepStateUntil (s_loadingActive, true, predicate));
    }


    /// <summary>
    /// The wait is padded by 0.04 seconds, so DisableInputUntil(1f) keeps input off for about 1.04
    /// seconds of WaitForSeconds time.
    /// </summary>
    private static IEnumerator KeepStateUntil (StateReferenceCounter state, bool value, float duration)
    {
        state.SetValue (value);
        yield return Yielders.GetWaitForSeconds (duration + 0.04f);
        state.SetValue (!value);
    }

    private static IEnumerator KeepStateUntil (StateReferenceCounter state, bool value, IEnumerator itor)
    {
        state.SetValue (value);
        // Yielding the enumerator makes Unity run it as a nested coroutine, and the state flips
        // back only after it has finished.
        yield return itor;
        state.SetValue (!value);
    }

    private static IEnumerator KeepStateUntil (StateReferenceCounter state, bool value, YieldInstruction until)
    {
        state.SetValue (value);
        yield return until;
        state.SetValue (!value);
    }

    private static IEnumerator KeepStateUntil (StateReferenceCounter state, bool value, Tween tween)
    {
        state.SetValue (value);

        // The state is released as soon as the tween is null, finished, killed or paused, because
        // IsPlaying is false in each of these cases.
        while (tween != null && tween.IsPlaying()) {
            yield return null;
        }
        state.SetValue (!value);
    }

    private static IEnumerator KeepStateUntil (StateReferenceCounter state, bool value, System.Func<bool> predicate)
    {
        state.SetValue (value);

        // The predicate is polled once per frame. A null predicate restores the value in the same
        // frame it was set.
        while (predicate != null && !predicate()) {
            yield return null;
        }
        state.SetValue (!value);
    }
    
    /// <summary>
    /// Sends messages as warnings, only while s_logEnabled is true.
    /// </summary>
    private static void Log (string message)
    {
        if (s_logEnabled) {
            Debug.LogWarning (message);
        }
    }
}
