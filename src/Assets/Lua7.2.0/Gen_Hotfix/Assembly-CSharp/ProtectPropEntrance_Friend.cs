/*
 * Shows the protect-prop button on a friend's island, with the player's prop count, an effect
 * while the island has a protect status, and a temporary SOS marker. SetItem toggles visibility,
 * binds the island and refreshes the display. While enabled it listens for friend ask, prop-use
 * success and prop-count events, and unsubscribes and stops any running SOS display when disabled.
 * An ask event for the bound island's uid shows SOS for three seconds, then scales it down and
 * hides it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProtectPropEntrance_Friend : MonoBehaviour
{
    private Transform _transform;

    private GameObject _gameObject;

    private Text _numText;

    private GameObject _sosGO;

    /// <summary>
    /// Scale captured in InitUI so ShowSOS can restore it after the DOScale-to-zero tween has
    /// shrunk the marker.
    /// </summary>
    private Vector3 _sosScale;

    private GameObject _usingEffectGO;

    private IslandData _islandData;

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;

        _transform.GetComponent<Button>().onClick.AddListener(OnClickProtect);
        _numText = _transform.Find("Num").GetComponent<Text>();
        _sosGO = _transform.Find("SOS").gameObject;
        _sosScale = _sosGO.transform.localScale;
        _usingEffectGO = _transform.Find("UsingEffect").gameObject;
    }

    private void OnEnable()
    {
        EventCenter.AddListener("FriendAskProtect", OnFriendAskProtect);
        EventCenter.AddListener("ProtectPropUseSuccess", OnUseProtectPropSuccess);
        EventCenter.AddListener("FunProp_ProtectChanged", OnProtectPropNumChange);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("FriendAskProtect", OnFriendAskProtect);
        EventCenter.RemoveListener("ProtectPropUseSuccess", OnUseProtectPropSuccess);
        EventCenter.RemoveListener("FunProp_ProtectChanged", OnProtectPropNumChange);

        StopSosCoroutine();
    }

    private void StopSosCoroutine()
    {
        if (_sosCoroutine != null)
        {
            StopCoroutine(_sosCoroutine);
            _sosCoroutine = null;
            // Hides the marker at once, since a stopped coroutine never reaches its own hide
            // tween.
            HideSOS();
        }
    }

    public void SetItem(bool show, IslandData islandData)
    {
        _gameObject.SetActive(show);

        // Stops a running SOS when the island changes or either side is null, so a marker for one
        // friend does not carry over to another island.
        if (_islandData == null || islandData == null || _islandData.uid != islandData.uid)
            StopSosCoroutine();

        _islandData = islandData;
        SetStatus();
    }

    private void SetStatus()
    {
        // The count text comes from the player's user data, not the island, so it refreshes even
        // when no island is bound.
        _numText.text = Global.userData.FunProp_Protect.ValueText;

        if (_islandData != null)
            _usingEffectGO.SetActive(FriendProtectPropStatus.Normal != _islandData.protectStatus);
    }

    private void OnClickProtect()
    {
        if (_islandData != null)
        {
            // Passes the island's uid, current protect status and IsEmpty flag, and FunPropMgr
            // decides what to do.
            StartCoroutine(MonoSingleton<FunPropMgr>.Instance.OpenConfirmUseProtectProp(_islandData.uid,
                _islandData.protectStatus, _islandData.IsEmpty, false));
        }
    }

    private void OnProtectPropNumChange(object args)
    {
        SetStatus();
    }

    private void OnUseProtectPropSuccess(object args)
    {
        if (_islandData != null)
            _islandData.protectStatus = FriendProtectPropStatus.ProtectedByMe;

        SetStatus();
    }

    private Coroutine _sosCoroutine;

    private void OnFriendAskProtect(object args)
    {
        // args must be a boxed int uid. Asks for other islands are ignored.
        if (_islandData != null && ((int)args) == _islandData.uid)
        {
            _sosCoroutine = StartCoroutine(ShowSOS());
        }
    }

    private IEnumerator ShowSOS()
    {
        _sosGO.transform.localScale = _sosScale;
        _sosGO.SetActive(true);

        // The marker stays visible at its captured scale for 3 seconds before shrinking.
        yield return new WaitForSeconds(3f);

        // The shrink takes 0.1 s with OutBack easing, and HideSOS deactivates the marker when it
        // completes.
        _sosGO.transform.DOScale(0, 0.1f).SetEase(Ease.OutBack).OnComplete(HideSOS);
    }

    private void HideSOS()
    {
        _sosGO.SetActive(false);
    }
}
