/*
 * Supplies the DOTween animations and text setup for the items of the UIScrollingTips base. New
 * items scale and fade in, moving items slide to a new local Y and may fade out, and timed-out
 * items fade away. Every tween is handed to its item through AddTween, and the disappear callbacks
 * run only when their tween completes.
 */
using UnityEngine;
using DG.Tweening;

public class CommonScrollingTips : UIScrollingTips {
    [SerializeField]
    private GameObject _itemTemplate;
    private float _moveUpTime = 0.2f;
    private float _hideTime = 0.5f;
    private float _showDelayTime = 0.02f;
    private float _showTime = 0.15f;

    void Awake() {
        Initialize(3, _itemTemplate, 2.5f, 42);
    }

    protected override void DisplayNewItem(UIScrollingTipsItem item) {
        Sequence sequence = DOTween.Sequence();
        // From() makes the tween start at scale (0.1, 0.1, 1) and end at the item's current scale,
        // beginning 0.02 s into the sequence.
        sequence.Insert(_showDelayTime, item.ItemInstance.transform.DOScale(new Vector3(0.1f, 0.1f, 1f), _showTime).From());
        CanvasGroup cg = item.ItemInstance.GetComponent<CanvasGroup>();
        if (cg != null) {
            // Kills any running fade on this CanvasGroup without completing it, so that fade
            // cannot fight the new fade up from alpha 0.
            DOTween.Kill(cg, false);
            cg.alpha = 0f;
            sequence.Insert(_showDelayTime, cg.DOFade(1f, _showTime));
        }
        sequence.PlayForward();
        item.AddTween(sequence);
    }

    protected override void DisplayItemMoveUp(UIScrollingTipsItem itemObj, bool shouldDisappear, float destanation, System.Action<UIScrollingTipsItem> onDisappearComplete = null) {
        Sequence sequence = DOTween.Sequence();
        sequence.Insert(0, itemObj.ItemInstance.transform.DOLocalMove(new Vector3(0f, destanation, 0f), _moveUpTime));
        if (shouldDisappear) {
            CanvasGroup cg = itemObj.ItemInstance.GetComponent<CanvasGroup>();
            if (cg != null) {
                DOTween.Kill(cg, false);
                // The fade takes half the move time, 0.1 s of 0.2 s, so the item is invisible
                // before it reaches its destination.
                sequence.Insert(0, cg.DOFade(0f, _moveUpTime * 0.5f));
            }
            // The callback is tied to the whole sequence, so it still fires after the move even
            // when there is no CanvasGroup to fade.
            if (onDisappearComplete != null) {
                sequence.OnComplete(() => {
                    onDisappearComplete(itemObj);
                });
            }
        }
        sequence.PlayForward();
        itemObj.AddTween(sequence);
    }

    protected override void HideItemOnTimeOut(UIScrollingTipsItem itemObj, System.Action<UIScrollingTipsItem> onDisappearComplete = null) {
        CanvasGroup cg = itemObj.ItemInstance.GetComponent<CanvasGroup>();
        if (cg != null) {
            DOTween.Kill(cg, false);
            Tweener tweener = cg.DOFade(0f, _hideTime).OnComplete(() => {
                if (onDisappearComplete != null) {
                    onDisappearComplete(itemObj);
                }
            });
            itemObj.AddTween(tweener);
        }
    }

    protected override void InitializeItem(GameObject itemObj, object tipsParam) {
        CommonScrollingTipsItem itemImp = itemObj.GetComponent<CommonScrollingTipsItem>();
        if (itemImp != null) {
            itemImp.SetMessageText(tipsParam as string);
        }
    }
}
