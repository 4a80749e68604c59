/*
 * Loops a Spine ship graphic back and forth between two marker positions on the aerial map. Each
 * time the object is enabled, the ship is hidden, then shown after _initDelayTime, and
 * StartSailing begins. StartSailing tweens the ship to the end marker after _stayTime and back to
 * the start after a fixed 2 seconds. It then restarts itself, but only while the object is still
 * active in the hierarchy.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class UIMapAerialViewShip : MonoBehaviour
{
    [SerializeField] private SkeletonGraphic _spineAnimation;
    [SerializeField] private RectTransform _rtStart;
    [SerializeField] private RectTransform _rtEnd;
    [SerializeField] private float _initDelayTime;
    [SerializeField] private float _sailingTime;
    [SerializeField] private float _stayTime;

    private void Start()
    {
        _spineAnimation.rectTransform.anchoredPosition3D = _rtStart.localPosition;
        _spineAnimation.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        StartCoroutine(InitInCoroutine());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator InitInCoroutine()
    {
        _spineAnimation.gameObject.SetActive(false);

        yield return new WaitForSeconds(_initDelayTime);

        _spineAnimation.gameObject.SetActive(true);

        StartCoroutine(StartSailing());
    }

    private IEnumerator StartSailing()
    {
        yield return new WaitForSeconds(0.1f);

        _spineAnimation.rectTransform.DOAnchorPos3D(_rtEnd.localPosition, _sailingTime).SetDelay(_stayTime).OnStart(() => {
            // Faces the ship along its path: zero rotation when the target x is right of the
            // current x, otherwise a 180° turn about Y mirrors it.
            _spineAnimation.rectTransform.localEulerAngles = _rtEnd.localPosition.x - _spineAnimation.rectTransform.localPosition.x > 0 ? new Vector3(0, 0, 0) : Vector3.up * 180;
        }).OnComplete(() => {

            _spineAnimation.rectTransform.DOAnchorPos3D(_rtStart.localPosition, _sailingTime).SetDelay(2f).OnStart(() => {
                _spineAnimation.rectTransform.localEulerAngles = _rtStart.localPosition.x - _spineAnimation.rectTransform.localPosition.x > 0 ? new Vector3(0, 0, 0) : Vector3.up * 180;
            }).OnComplete(() =>
            {
                if (gameObject.activeInHierarchy)
                    StartCoroutine(StartSailing());
            });
        });
    }
}
