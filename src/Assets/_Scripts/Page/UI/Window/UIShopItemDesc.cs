/*
 * Shows a single tooltip instance that registers itself in Start and starts hidden at zero scale.
 * Static Show sets the text, places the tooltip at a world position and scales it up. Any mouse
 * press after it is fully grown, or a call to static Hide, shrinks and deactivates it. Static
 * calls do nothing until Start has run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIShopItemDesc : MonoBehaviour
{
    static UIShopItemDesc s_uiDesc;

    [SerializeField]
    private Text _textMain;

    private Vector2 _textMin, _textMax;

    private void Start()
    {
        s_uiDesc = this;
        gameObject.SetActive(false);
        transform.localScale = Vector3.zero;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Presses while the tooltip is still growing are ignored, so they do not close it.
            if (transform.localScale != Vector3.one)
                return;

            DOTween.Kill(transform, false);
            transform.DOScale(0f, 0.4f).SetEase(Ease.InBack).OnComplete(delegate {
                gameObject.SetActive(false);
            });
        }
    }

    public static void Show(Vector3 pos, string txt)
    {
        if (s_uiDesc == null)
            return;

        s_uiDesc._textMain.text = txt;

        s_uiDesc.transform.position = pos;
        s_uiDesc.transform.localScale = Vector3.zero;
        s_uiDesc.gameObject.SetActive(true);
        // Killing first drops a pending shrink's OnComplete, which would otherwise deactivate the
        // tooltip just shown.
        DOTween.Kill(s_uiDesc.transform, false);
        s_uiDesc.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
    }

    public static void Hide()
    {
        if (s_uiDesc == null)
            return;

        DOTween.Kill(s_uiDesc.transform, false);
        s_uiDesc.transform.DOScale(0f, 0.4f).SetEase(Ease.InBack).OnComplete(delegate {
            s_uiDesc.gameObject.SetActive(false);
        });
    }
}
