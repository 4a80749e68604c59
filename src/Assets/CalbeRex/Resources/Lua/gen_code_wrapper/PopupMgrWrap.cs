/*
 * Tracks popups as they show and hide, driving shared game states through per-state counters and
 * counting open popups. OnPopupShow switches input, the view under the popup and the main UI off
 * as the popup's flags ask, and OnPopupHideComplete turns them back on. Auto-destroy popups that
 * finish hiding go into a timed cache, and Update destroys them from there later. Showing a cached
 * popup again takes it back out of the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMgr : MonoBehaviour {
	/// <summary>
	/// Eviction happens once more than this many live popups wait in the cache.
	/// </summary>
	private const int maxCacheCount = 2;
	/// <summary>
	/// Seconds a cached popup may wait before it is evicted.
	/// </summary>
	private const float maxCacheTime = 20f;

	private int _activeCount;
	/// <summary>
	/// Hidden auto-destroy popups, mapped to the Time.time at which they finished hiding.
	/// </summary>
	private Dictionary<Popup, float> _willDestoryPopups = new Dictionary<Popup, float>();
	/// <summary>
	/// Scratch list, because keys can't be removed from the dictionary while it is being
	/// enumerated.
	/// </summary>
	private List<Popup> _destroyedPopups = new List<Popup>();
	private StateReferenceCounter _underPopupEnabled;
	private StateReferenceCounter _inputEnabled;
	private StateReferenceCounter _uiMainVisible;
	private StateReferenceCounter _uiExtraVisible;

	public static PopupMgr Instance { get; private set; }

	public Action<bool> OnPopupActive { get; set; }

	public bool PopupActive { get; private set; }

	private void Awake() {
		Instance = this;
		// Each counter drives one GameStateMgr state on the Popup channel.
		_underPopupEnabled = new StateReferenceCounter(GameStateMgr.Instance.UnderPopupEnabled, GameStateChannel.Popup);
		_inputEnabled = new StateReferenceCounter(GameStateMgr.Instance.InputEnabled, GameStateChannel.Popup);
		_uiMainVisible = new StateReferenceCounter(GameStateMgr.Instance.UIMainVisible, GameStateChannel.Popup);
		_uiExtraVisible = new StateReferenceCounter(GameStateMgr.Instance.UIExtraVisible, GameStateChannel.Popup);
	}

	private void Update() {
		// The cache is checked only on every 31st frame.
		if (Time.frameCount % 31 != 0) {
			return;
		}
		Popup oldest = null;
		float oldestTime = Time.time;
		int count = 0;
		foreach (KeyValuePair<Popup, float> pair in _willDestoryPopups) {
			// Keys that now compare equal to null are collected and dropped after the loop.
			if (pair.Key == null) {
				_destroyedPopups.Add(pair.Key);
			} else {
				count++;
				if (pair.Value < oldestTime) {
					oldest = pair.Key;
					oldestTime = pair.Value;
				}
			}
		}
		for (int i = 0, n = _destroyedPopups.Count; i < n; i++) {
			_willDestoryPopups.Remove(_destroyedPopups[i]);
		}
		_destroyedPopups.Clear();
		// At most the oldest popup goes per check. With four live entries, count 4 > 2, so the
		// oldest is destroyed and the next one goes 31 frames later. With an empty cache,
		// oldestTime stays Time.time, so nothing happens.
		if (count > maxCacheCount || Time.time - oldestTime > maxCacheTime) {
			_willDestoryPopups.Remove(oldest);
			if (oldest != null) {
				Destroy(oldest.gameObject);
			}
		}
	}

	private void OnDestroy() {
		_willDestoryPopups.Clear();
	}

	public void OnPopupShow(Popup popup) {
		// A popup shown again leaves the cache, so Update won't destroy it.
		if (_willDestoryPopups.ContainsKey(popup)) {
			_willDestoryPopups.Remove(popup);
		}
		// Input stays off until OnPopupShowComplete.
		_inputEnabled.SetValue(false);
		if (popup.disableUnderPopup) {
			_underPopupEnabled.SetValue(false);
		}
		if (popup.isPopup) {
			SetActiveCount(_activeCount + 1);
		}
		if (popup.hideMainUI) {
			_uiMainVisible.SetValue(false);
			_uiExtraVisible.SetValue(false);
		}
	}

	public void OnPopupShowComplete(Popup popup) {
		_inputEnabled.SetValue(true);
	}

	public void OnPopupHide(Popup popup) {
		_inputEnabled.SetValue(false);
	}

	public void OnPopupHideComplete(Popup popup) {
		if (popup.autoDestory && !popup.visible) {
			// A popup already in the cache gets a fresh timestamp.
			_willDestoryPopups[popup] = Time.time;
		}
		_inputEnabled.SetValue(true);
		if (popup.disableUnderPopup) {
			_underPopupEnabled.SetValue(true);
		}
		if (popup.isPopup) {
			SetActiveCount(_activeCount - 1);
		}
		if (popup.hideMainUI) {
			_uiMainVisible.SetValue(true);
			_uiExtraVisible.SetValue(true);
		}
	}

	/// <summary>
	/// PopupActive is true while at least one isPopup popup has shown and not finished hiding. A
	/// count going from 1 to 2 fires nothing; from 1 to 0 it fires OnPopupActive(false).
	/// </summary>
	private void SetActiveCount(int activeCount) {
		_activeCount = activeCount;
		SetPopupActive(_activeCount > 0);
	}

	private void SetPopupActive(bool value) {
		if (value != PopupActive) {
			PopupActive = value;
			if (OnPopupActive != null) {
				OnPopupActive(value);
			}
		}
	}
}
