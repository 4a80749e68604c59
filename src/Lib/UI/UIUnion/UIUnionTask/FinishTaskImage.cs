/*
 * Flying reward icon. Callers set its sprite, start position, and target position with a type.
 * SetTaskImage then shows the amount and tweens the icon to the target, and on arrival it hides
 * the icon and raises TaskImageFlyFinish with the type.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FinishTaskImage : MonoBehaviour
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Text _numText;
    [SerializeField]
    private float _flyDuration = 0.6f;

    private Vector3 _endPosition;
    private int _type;

    public void SetImage(Sprite sprite)
    {
        _image.sprite = sprite;
    }

    public void SetInitPostion(Vector3 position)
    {
        transform.position = position;
    }

    /// <summary>
    /// Must be called before SetTaskImage, because the tween reads the target when it starts.
    /// </summary>
    public void SetEndPosition(Vector3 position, int type)
    {
        _endPosition = position;
        _type = type;
    }

    public void SetTaskImage(int num)
    {
        // For example, 5 is shown as "+5".
        _numText.text = string.Format("+{0}", num);
        // Any running tween is killed first, so a repeated call restarts the flight instead of
        // stacking moves.
        transform.DOKill();
        transform.DOMove(_endPosition, _flyDuration).SetEase(Ease.InQuad).OnComplete(() =>
        {
            gameObject.SetActive(false);
            EventCenter.Invoke(EventName.TaskImageFlyFinish, _type);
        });
    }
}
