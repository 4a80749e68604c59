/*
 * Singleton that gives plain C# code per-frame, per-second and application-pause callbacks. It
 * hosts a hidden persistent GameObject whose behaviour runs the coroutines and relays pause
 * messages. Callbacks are kept in registration order, and a callback already present is not added
 * twice. The per-frame and per-second coroutines start with the first registration in their list
 * and stop once that list is empty, so no loop runs while nothing is registered. Pause callbacks
 * need no coroutine and are called directly from the behaviour's event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommunicationCheckStub : CSharpSingleton<CommunicationCheckStub>
{
    #region Private fields
    private GameObject _checkStubGameObject;
    private CommunicationCheckBehaviour _checkBehaviour;
    private List<Action> _perFrameCallbackList;
    private List<Action> _perSecondCallbackList;
    private List<Action<bool>> _applicationPauseCallbackList;
    private Coroutine _perFrameCoroutine;
    private Coroutine _perSecondCoroutine;
    /// <summary>
    /// One WaitForSeconds instance is reused by every per-second wait.
    /// </summary>
    private WaitForSeconds _waitOneSecond;
    #endregion

    public CommunicationCheckStub()
    {
        _perFrameCallbackList = new List<Action>();
        _perSecondCallbackList = new List<Action>();
        _applicationPauseCallbackList = new List<Action<bool>>();
        _waitOneSecond = new WaitForSeconds(1f);

        if (_checkStubGameObject == null)
        {
            _checkStubGameObject = new GameObject("_CommunicationCheckStub");
            // The object is kept across scene loads, so the coroutines and the pause relay keep
            // running after a scene change.
            UnityEngine.Object.DontDestroyOnLoad(_checkStubGameObject);
            _checkBehaviour = _checkStubGameObject.AddComponent<CommunicationCheckBehaviour>();
            _checkBehaviour.OnApplicationPauseEvent += this.OnApplicationPause;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        for (int i = 0; i < _applicationPauseCallbackList.Count; ++i)
        {
            _applicationPauseCallbackList[i](pause);
        }
    }

    private void StartPerFrameChecker()
    {
        // The null check keeps a second registration from starting a second loop.
        if (_perFrameCoroutine == null)
        {
            _perFrameCoroutine = _checkBehaviour.StartCoroutine(DoCheckPerFrame());
        }
    }

    private void StopPerFrameChecker()
    {
        if (_perFrameCoroutine != null)
        {
            _checkBehaviour.StopCoroutine(_perFrameCoroutine);
            // The field is cleared so the next registration can start a fresh coroutine.
            _perFrameCoroutine = null;
        }
    }

    private IEnumerator DoCheckPerFrame()
    {
        while (true)
        {
            // The loop waits before calling, so a newly registered callback first runs on the next
            // frame.
            yield return null;

            for (int i = 0; i < _perFrameCallbackList.Count; ++i)
            {
                _perFrameCallbackList[i]();
            }
        }
    }

    private void StartPerSecondChecker()
    {
        if (_perSecondCoroutine == null)
        {
            _perSecondCoroutine = _checkBehaviour.StartCoroutine(DoCheckPerSecond());
        }
    }

    private void StopPerSecondChecker()
    {
        if (_perSecondCoroutine != null)
        {
            _checkBehaviour.StopCoroutine(_perSecondCoroutine);
            _perSecondCoroutine = null;
        }
    }

    private IEnumerator DoCheckPerSecond()
    {
        while (true)
        {
            // The first call comes one second after the loop starts, and the interval follows
            // Unity's scaled time.
            yield return _waitOneSecond;
            
            for (int i = 0; i < _perSecondCallbackList.Count; ++i)
            {
                _perSecondCallbackList[i]();
            }
        }
    }

    public void RegApplicationPauseCallback(Action<bool> callback)
    {
        // IndexOf compares delegates by equality, so the same method on the same target is
        // registered only once.
        if (_applicationPauseCallbackList.IndexOf(callback) < 0)
        {
            _applicationPauseCallbackList.Add(callback);
        }
    }

    public void UnregApplicationPauseCallback(Action<bool> callback)
    {
        int index = _applicationPauseCallbackList.IndexOf(callback);
        if (index >= 0)
        {
            _applicationPauseCallbackList.RemoveAt(index);
        }
    }

    public void RegPerFrameCallback(Action callback)
    {
        if (_perFrameCallbackList.IndexOf(callback) < 0)
        {
            _perFrameCallbackList.Add(callback);
            StartPerFrameChecker();
        }
    }

    public void UnregPerFrameCallback(Action callback)
    {
        int index = _perFrameCallbackList.IndexOf(callback);
        if (index >= 0)
        {
            _perFrameCallbackList.RemoveAt(index);
            // This stop pairs with the start in RegPerFrameCallback. Removing a callback that is
            // not registered does nothing.
            if (_perFrameCallbackList.Count == 0)
            {
                StopPerFrameChecker();
            }
        }
    }

    public void RegPerSecondCallback(Action callback)
    {
        if (_perSecondCallbackList.IndexOf(callback) < 0)
        {
            _perSecondCallbackList.Add(callback);
            StartPerSecondChecker();
        }
    }

    public void UnregPerSecondCallback(Action callback)
    {
        int index = _perSecondCallbackList.IndexOf(callback);
        if (index >= 0)
        {
            _perSecondCallbackList.RemoveAt(index);
            // Emptying the list stops the per-second loop. A later RegPerSecondCallback starts a
            // new loop whose first call again comes one second later.
            if (_perSecondCallbackList.Count == 0)
            {
                StopPerSecondChecker();
            }
        }
    }
}
