/*
 * Base class for UI windows. It forwards Unity's lifecycle messages to virtual hooks, after
 * caching its transform, GameObject and optional Popup. Open stores a close callback and starts
 * the popup show. For the Response and Block back-button types it also raises "WindowChange", then
 * calls OnOpen. Close(object) fires the callback once and raises "CloseWindow", then calls
 * OnClose. After that it either hides the popup or destroys the window.
 */
using System;
using UnityEngine;

public class UIWin : MonoBehaviour
{
	[SerializeField]
	protected BackButtonInteractiveType _backButtonType;

	[SerializeField]
	private bool _destroyAtClose;

	[HideInInspector]
	public WinID ID;

	protected Transform _transform;

	protected GameObject _gameObject;

	/// <summary>
	/// This may be null. SetMaskAlpha uses it without a check, so call that method only on windows
	/// that have a Popup.
	/// </summary>
	protected Popup _popup;

	protected Action<object> _onCloseCallback;

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnWinEnable()
	{
	}

	protected virtual void OnWinDisable()
	{
	}

	protected virtual void OnOpen(object openParams)
	{
	}

	protected virtual void OnClose()
	{
	}

	protected virtual void OnWinDestroy()
	{
	}

	private void Awake()
	{
		// These are cached before OnAwake runs, so subclasses can use _transform there.
		_transform = base.transform;
		_gameObject = base.gameObject;
		_popup = _gameObject.GetComponent<Popup>();
		OnAwake();
	}

	private void Start()
	{
		OnStart();
	}

	private void OnEnable()
	{
		OnWinEnable();
	}

	private void OnDisable()
	{
		OnWinDisable();
	}

	private void OnDestroy()
	{
		// The unload request is skipped when ID is 0 or the manager is gone.
		if (null != MonoSingleton<UIManager>.Instance && ID != 0)
		{
			MonoSingleton<UIManager>.Instance.UnloadAssetRequest(ID);
		}
		OnWinDestroy();
	}

	public void Open(Action<object> closeCallback = null, object openParams = null)
	{
		_onCloseCallback = closeCallback;
		if (null != _popup)
		{
			CoroutineProxy.Start(_popup.Show());
		}
		switch (_backButtonType)
		{
		case BackButtonInteractiveType.Response:
		case BackButtonInteractiveType.Block:
		{
			BackInfo info = new BackInfo(_gameObject.name);
			// The back handler gets the parameterless Close, so a back press follows the
			// back-button type rules.
			info.close = Close;
			EventCenter.Invoke("WindowChange", info);
			break;
		}
		}
		OnOpen(openParams);
	}

	public virtual void Close(object msg)
	{
		// This is false once the Unity object is destroyed, and returning keeps a late call from
		// touching it.
		if (!this)
		{
			return;
		}
		if (_onCloseCallback != null)
		{
			_onCloseCallback(msg);
			// Clearing the callback makes it fire at most once per Open.
			_onCloseCallback = null;
		}
		switch (_backButtonType)
		{
		case BackButtonInteractiveType.Response:
		case BackButtonInteractiveType.Block:
		{
			BackInfo info = new BackInfo(_gameObject.name);
			EventCenter.Invoke("CloseWindow", info);
			break;
		}
		}
		OnClose();
		if (null != _popup)
		{
			CoroutineProxy.Start(_popup.Hide());
			// A popup window is only hidden. Its cache entry is cleared only when _destroyAtClose
			// is set.
			if (_destroyAtClose)
			{
				MonoSingleton<UIManager>.Instance.CleanWinCache(ID);
			}
		}
		else
		{
			// Destroying the GameObject triggers OnDestroy, which sends the asset unload request.
			MonoSingleton<UIManager>.Instance.CleanWinCache(ID);
			UnityEngine.Object.Destroy(_gameObject);
		}
	}

	protected virtual void Close()
	{
		// Only Response closes here, with a null message. Ignore and Block leave the window open.
		switch (_backButtonType)
		{
		case BackButtonInteractiveType.Ignore:
			break;
		case BackButtonInteractiveType.Response:
			Close(null);
			break;
		}
	}

	protected void SetMaskAlpha(float alpha)
	{
		_popup.MaskAlpha = alpha;
	}
}
