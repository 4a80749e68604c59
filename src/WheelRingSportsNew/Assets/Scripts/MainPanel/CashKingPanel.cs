using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CashKingPanel : MonoBehaviour
{
    [SerializeField] public CanvasGroup canvasGroup;

    [SerializeField] public Transform headContainer;
    [SerializeField] public Image head;
    [SerializeField] public Image border;
    [SerializeField] public Text nick;
    [SerializeField] public Text money;
    [SerializeField] public Popup betPop;
    [SerializeField] public Text betPopText;
    
    private Popup popup;
    private float mBorderAlpha = 1;

    private Vector3 headLocalPosition;
    private Vector3 headContainerScale;
    private Image sourceHead;
    
    private void Awake()
    {
        // The Popup must be a child of this object. The durations set here also time the head
        // tweens in CopyHead. The panel starts inactive and fully transparent.
        popup = GetComponentInChildren<Popup>();
        popup.showDuration = 1f;
        popup.hideDuration = 0.4f;
        gameObject.SetActive(false);
        canvasGroup.alpha = 0;
        // Stores the head container's resting scale and position; OnSteal and the tweens in
        // CopyHead return it to these values.
        headContainerScale = headContainer.localScale;
        headLocalPosition = headContainer.localPosition;
    }

    public void OnSteal()
    {
        gameObject.SetActive(true);

        var cashKing = Global.wheelData.cashKing;
        nick.text = Utils.ShortenNick(cashKing.name, 6);
        money.text = Utils.FormatNum(cashKing.money);

        var headImage = head.GetComponent<HeadImage>();
        // A cur_pic of 0 or less falls back to fbpic; otherwise a cur_pic of 3 gives the path
        // "head/3".
        headImage.SetHead(cashKing.cur_pic <= 0 ? cashKing.fbpic : "head/" + cashKing.cur_pic);
        // SetParent keeps the world position, so the resting local position and scale are restored
        // after moving the head under the popup.
        headContainer.SetParent(popup.transform);
        headContainer.localPosition = headLocalPosition;
        headContainer.localScale = headContainerScale;
    }

    public IEnumerator CopyHead(GameObject go, int multiple)
    {
        head.gameObject.SetActive(false);
        // Moves the head out of the popup to the panel root. It then waits for the end of the
        // frame before reading the source image.
        headContainer.SetParent(transform);
        yield return new WaitForEndOfFrame();
        sourceHead = go.GetComponent<Image>();
        if (sourceHead.sprite != null)
        {
            head.sprite = sourceHead.sprite;
        }

        var screenRect = UIUtils.WorldSpaceToUISpace(sourceHead.transform as RectTransform, headContainer.parent);
        // Squares the rect to its longer side, so an 80x100 source becomes 100x100.
        screenRect.height = screenRect.width = Mathf.Max(screenRect.width, screenRect.height);

        // Scales the head to cover the source. A 100-wide source and a 200-wide head give a scale
        // of 0.5.
        var scale = screenRect.width / head.rectTransform.sizeDelta.x * Vector3.one;
        headContainer.localPosition = screenRect.center;
        headContainer.localScale = scale;
        head.gameObject.SetActive(true);
        // Hides the source image so only the copy is visible; Hide re-enables it.
        sourceHead.gameObject.SetActive(false);

        var delayTime = 3f;
        // Timeline: after 1 s the head grows to 1.5 times over 3 s. At 3.2 s it moves back to its
        // resting position and scale over popup.showDuration, which is set to 1 s in Awake.
        headContainer.DOScale(scale * 1.5f, 3f).SetEase(Ease.OutExpo).SetDelay(1f);
        headContainer.DOLocalMove(headLocalPosition, popup.showDuration).SetEase(Ease.OutExpo)
            .SetDelay(delayTime + 0.2f);
        headContainer.DOScale(headContainerScale, popup.showDuration).SetEase(Ease.OutExpo)
            .SetDelay(delayTime + 0.2f);


        // The popup appears after 3 s, just before the head starts returning at 3.2 s.
        this.Show(delayTime, multiple);
        // This runs after Show has set the border to 1. It hides the border again and fades it
        // back in over 1 s, starting after 2 s.
        borderAlpha = 0;
        DOTween.To(() => borderAlpha, x => borderAlpha = x, 1, 1).SetDelay(2f);
    }

    public void Show(float delay = 0, int multiple = 1)
    {
        borderAlpha = 1;
        // The bet popup is shown only when multiple is greater than 1.
        CoroutineProxy.Start(ShowInteral(delay, multiple > 1));
        SetBetPopRemainCount(multiple);
    }

    private IEnumerator ShowInteral(float delay, bool showBetPop = false)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        gameObject.SetActive(true);
        CoroutineProxy.Start(PopShow(showBetPop));
    }

    public void OnSelect()
    {
        CoroutineProxy.Start(Hide());
    }

    public void OnStealSelectShow()
    {
        canvasGroup.DOFade(1, 0.5f);
    }

    private IEnumerator Hide()
    {
        canvasGroup.DOFade(0, 0.5f);
        // Puts the head back under the popup so it disappears with the popup's hide animation.
        headContainer.SetParent(popup.transform);
        yield return popup.Hide();
        // sourceHead is only set once CopyHead has run.
        if (this.sourceHead != null)
        {
            sourceHead.gameObject.SetActive(true);
        }

        gameObject.SetActive(false);
    }

    private IEnumerator PopShow(bool showBetPop = false)
    {
        // Starts the popup's show, waits one frame, then makes the popup the first sibling so it
        // draws behind the panel's other children, such as the head container placed at the root.
        var coroutine = StartCoroutine(popup.Show());
        yield return null;
        popup.transform.SetAsFirstSibling();
        yield return coroutine;
        if (showBetPop)
        {
            // The bet popup is shown, held for 1.8 s, then hidden, all after the main popup has
            // finished showing.
            yield return betPop.Show();
            yield return new WaitForSeconds(1.8f);
            yield return betPop.Hide();
        }
    }

    private void SetBetPopRemainCount(int totalCount)
    {
        betPopText.text = string.Format(Language.GetText("Wheel.bet.tip.steal"), totalCount);
    }

    public float borderAlpha
    {
        get { return mBorderAlpha; }
        set
        {
            // Skips SetAlpha when the value is unchanged, such as when Show sets the border to 1
            // while it is already 1.
            if (mBorderAlpha == value)
            {
                return;
            }

            mBorderAlpha = value;
            UIUtils.SetAlpha(border, mBorderAlpha);
        }
    }
}
