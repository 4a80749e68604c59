/*
 * Shows and hides the object's Image by tweening its alpha between zero and maxAlpha with DOTween,
 * turning the GameObject on or off at the ends. FadeIn and FadeOut animate, while the visible
 * setter jumps straight to the end state. Each of them first kills the image's running tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FadeImage : MonoBehaviour
{
    public float maxAlpha = 1f;
    public float duration = 0.3f;

    private Image _image;

    private Image image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    public bool visible
    {
        get { return gameObject.activeSelf; }
        set
        {
            image.DOKill();
            SetAlpha(value ? maxAlpha : 0f);
            gameObject.SetActive(value);
        }
    }

    public void FadeIn()
    {
        image.DOKill();
        // A hidden object starts from zero alpha; a visible one fades on from its current alpha.
        if (!gameObject.activeSelf)
        {
            SetAlpha(0f);
        }
        gameObject.SetActive(true);
        image.DOFade(maxAlpha, duration);
    }

    public void FadeOut()
    {
        image.DOKill();
        // Deactivation waits for the tween to end, and the DOKill in FadeIn cancels it, so a quick
        // fade out then in leaves the object active.
        image.DOFade(0f, duration).OnComplete(() => gameObject.SetActive(false));
    }

    private void SetAlpha(float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }
}
