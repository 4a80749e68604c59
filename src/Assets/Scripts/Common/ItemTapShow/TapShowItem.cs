/*
 * Pops a UI item in with a scale tween and hides it again on the next mouse press, deactivating
 * the object once the shrink finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class TapShowItem : MonoBehaviour
{
    [SerializeField]
    private float _scaleTweenGap;

    private Transform _transform;
    private GameObject _gameObject;

    public TapShowItem()
    {
        // This is only a default; a value serialized on the component replaces it after
        // construction.
        _scaleTweenGap = 0.4f;
    }

    private void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;
    }

    public void Show()
    {
        if (null == _transform)
        {
            InitUI();
        }

        _gameObject.SetActive(true);

        // Killing tweens on the transform stops a running Hide, so its OnComplete cannot
        // deactivate the item that was just shown.
        DOTween.Kill(_transform);
        _transform.localScale = Vector3.zero;
        _transform.DOScale(1, _scaleTweenGap).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        DOTween.Kill(_transform);
        _transform.DOScale(0, _scaleTweenGap).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                _gameObject.SetActive(false);
            }
        );
    }

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // 动画中点击无效
            if (_transform.localScale != Vector3.one)
            {
                return;
            }

            // Hide pulls the scale below one, so later frames with the button still held return
            // early and do not restart it.
            Hide();
        }
    }
}
