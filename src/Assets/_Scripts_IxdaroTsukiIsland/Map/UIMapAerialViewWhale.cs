/*
 * Moves a Spine whale to random spots inside a rectangle, driven by events from its own animation.
 * After _delaySeconds it subscribes to the skeleton's events and shows the whale. A "Hide" event
 * picks the next target and turns the whale, and a "Show" event tweens it to that target.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;
using DG.Tweening;

public class UIMapAerialViewWhale : MonoBehaviour
{
    [SerializeField] private SkeletonGraphic _spineAnimation;
    [SerializeField] private RectTransform _rectForShow;
    [SerializeField] private float _delaySeconds;
    private Vector3 _targetPosition;
    private Rect rectForShow;

    private void Start()
    {
        _spineAnimation.gameObject.SetActive(false);

        StartCoroutine(InitInCoroutine());
    }

    private IEnumerator InitInCoroutine()
    {
        rectForShow = new Rect(_rectForShow.anchoredPosition, _rectForShow.sizeDelta);

        _spineAnimation.gameObject.SetActive(false);
        yield return new WaitForSeconds(_delaySeconds);

        _spineAnimation.AnimationState.Event += OnSpineAnimationEvent;
        _spineAnimation.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        _spineAnimation.AnimationState.Event -= OnSpineAnimationEvent;
    }

    private void OnSpineAnimationEvent(Spine.AnimationState state, int trackIndex, Event e)
    {
        if (e.Data.Name.Equals("Show"))
        {
            // Duration is distance / 100 * 2, i.e. 50 units per second, so a 150-unit move takes 3
            // seconds.
            _spineAnimation.rectTransform.DOAnchorPos(_targetPosition, Vector2.Distance(_targetPosition, _spineAnimation.rectTransform.anchoredPosition) / 100 * 2);
        }

        if (e.Data.Name.Equals("Hide"))
        {
            // The rect's min is the marker's anchoredPosition, so subtracting half the size
            // centres the range on it: with position (100, 0) and size (200, 100), x falls in
            // 0–200 and y in -50–50.
            _targetPosition = new Vector2(Random.value * rectForShow.width, Random.value * rectForShow.height) + rectForShow.min - rectForShow.size / 2;
            bool isRight = _targetPosition.x < _spineAnimation.rectTransform.anchoredPosition.x;
            if (isRight)
            {
                _spineAnimation.rectTransform.localEulerAngles = Vector3.zero;
            }
            else
            {
                _spineAnimation.rectTransform.localEulerAngles = new Vector3(0, 180, 0);
            }

        }
    }
}
