/*
 * Shows one player's head and nickname (cut to six characters) with a DOTween pop from zero scale,
 * and on Hide shrinks the object and then deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StealUser : MonoBehaviour
{
    [SerializeField]
    private HeadImage _head;
    [SerializeField]
    private Text _name;

    public StealData data;

    public void Show()
    {
        _head.SetHead(data.head, data.platformHeadUrl);
        _name.text = Utils.ShortenNick(data.name, 6);
        gameObject.SetActive(true);
        // Kills any running tween first, so a pending hide cannot deactivate the object after it
        // has been shown again.
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        transform.DOKill();
        transform.DOScale(0f, 0.2f).OnComplete(() => gameObject.SetActive(false));
    }
}
