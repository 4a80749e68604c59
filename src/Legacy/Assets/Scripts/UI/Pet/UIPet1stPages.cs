/*
 * Builds a horizontally paged grid of pet cards, four per page, for every ID the pet manager
 * returns, and pages through it on left and right swipes. Init sets up pages and indicator dots,
 * then creates the cards one at a time; later Init calls only refresh the existing cards. Setting
 * PageNum tweens the scroll position, lights the matching dot, marks that page's cards as
 * operate-checked and recomputes the notice marker for every page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean;

public class UIPet1stPages : MonoBehaviour
{
    private const int cardNumPerPage = 4;

    [SerializeField] private GameObject cardPre;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform originalpage;
    [SerializeField] private RectTransform originalPoint;

    private RectTransform[] pages;
    private GameObject[] pagePoints;
    private GameObject[] pageNotice;
    private UIPet1st _1st;
    private List<UIPetCard> cardList = new List<UIPetCard>();
    /// <summary>
    /// Normalized scroll distance between neighbouring pages, so page i sits at i * gap; with 3
    /// pages gap is 0.5.
    /// </summary>
    private float gap;
    private int _pageCount;
    private int _cutPageNum;
    private int PageNum
    {
        get
        {
            return _cutPageNum;
        }
        set
        {
            // Swiping past the first or last page clamps to the same index, and the early return
            // then skips the tween and refresh.
            value = Mathf.Clamp(value, 0, _pageCount - 1);
            if (value == PageNum) return;
            _cutPageNum = value;
            scrollRect.DOHorizontalNormalizedPos(value * gap, 0.4f, false);
            SetPagePoints(value);
            MarkOperateNewChecked(value);
            UpdatePageNotice();
        }
    }

    private void OnEnable()
    {
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }
    private void OnDisable()
    {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    private void OnFingerSwipe(LeanFinger finger)
    {
        // With one page there is nowhere to move.
        if (pages.Length <= 1) return;
        if (finger.Direction == SwipeDirection.Left) PageNum += 1;
        if (finger.Direction == SwipeDirection.Right) PageNum -= 1;
    }

    private void SetPagePoints(int focusIndex)
    {
        for (int i = 0; i < pagePoints.Length; i++)
        {
            pagePoints[i].SetActive(false);
        }
        // Exactly one dot, the focused page's, stays visible.
        pagePoints[focusIndex].SetActive(true);
    }

    private void MarkOperateNewChecked(int pageIndex)
    {
        UIPetCard[] cards = pages[pageIndex].GetComponentsInChildren<UIPetCard>();
        for (int i = 0, imax = cards.Length; i < imax; i++)
        {
            cards[i].Data.MarkOperateNewChecked();
        }
    }

    /// <summary>
    /// True while the scroll position lies within 0..1 but off a page boundary; with gap 0.5 and
    /// position 0.3, 0.3 / 0.5 is 0.6, whose fraction is nonzero, so true.
    /// </summary>
    private bool needAutoMove
    {
        get
        {
            if (scrollRect.horizontalNormalizedPosition > 1 || scrollRect.horizontalNormalizedPosition < 0) return false;
            float temp = scrollRect.horizontalNormalizedPosition / gap;
            temp = temp - (int)temp;
            return temp != 0;
        }
    }

    public IEnumerator Init(UIPet1st uiPet1st)
    {
        // Cards already exist from an earlier Init, so only their state is redrawn.
        if (cardList.Count > 0)
        {
            RefreshCards();
            UpdatePageNotice();
            yield break;
        }

        // One frame passes before InitSize reads the viewport rect.
        yield return null;

        _1st = uiPet1st;
        List<int> ids = PetMgr.Instance.GetAllIDs();
        InitSize(ids.Count);
        yield return InitCards(ids);
        RefreshCards();

        UpdatePageNotice();
    }

    private void InitSize(int count)
    {
        // 根据界面的个数进行初始化
        _pageCount = Mathf.CeilToInt(count / 4f);
        // Content is one viewport width per page, so each page fills the view exactly.
        scrollRect.content.sizeDelta = new Vector2(scrollRect.viewport.rect.width * _pageCount, 0);
        pages = new RectTransform[_pageCount];
        pagePoints = new GameObject[_pageCount];
        pageNotice = new GameObject[_pageCount];
        // Half the viewport in each direction gives a 2x2 grid, matching four cards per page.
        Vector2 size = new Vector2(scrollRect.viewport.rect.width / 2, scrollRect.viewport.rect.height / 2);
        RectTransform page;
        RectTransform point;
        for (int i = 0; i < _pageCount; i++)
        {
            // Page 0 and its dot reuse the serialized templates; later pages are clones under the
            // same parents.
            if (i == 0)
            {
                page = originalpage;
                point = originalPoint;
            }
            else
            {
                page = Instantiate(originalpage);
                page.SetParent(originalpage.parent, false);
                point = Instantiate(originalPoint);
                point.SetParent(originalPoint.parent, false);
            }
            pages[i] = page;
            pages[i].sizeDelta = new Vector2(scrollRect.viewport.rect.width, 0);
            pages[i].anchoredPosition = new Vector2(i * scrollRect.viewport.rect.width, 0);
            pages[i].GetComponent<GridLayoutGroup>().cellSize = size;
            pagePoints[i] = point.FindChild("Image").gameObject;
            pageNotice[i] = point.FindChild("notice").gameObject;
        }

        // The divisor is at least 1, so a single page gives gap 1 instead of dividing by zero; 5
        // pages give 0.25.
        gap = 1.0f / Mathf.Clamp(_pageCount - 1, 1, int.MaxValue);
        // The dot row is hidden when there is exactly one page.
        originalPoint.parent.gameObject.SetActive(_pageCount != 1);
        SetPagePoints(0);
        MarkOperateNewChecked(0);
    }

    IEnumerator InitCards(List<int> ids)
    {
        var total = ids.Count;
        int k = 0;
        UIPetCard temp;
        for (int index = 0; index < total; ++index)
        {
            temp = Instantiate(cardPre).GetComponent<UIPetCard>();
            // k++ / 4 sends cards 0-3 to page 0, 4-7 to page 1, and so on.
            temp.transform.SetParent(pages[k++ / 4], false);
            cardList.Add(temp);
            // Each card's Init finishes before the next card is created.
            yield return temp.Init(ids[index], _1st);
        }
    }

    private void RefreshCards()
    {
        for (int i = 0, imax = cardList.Count; i < imax; i++)
        {
            cardList[i].RefreshPanel();
        }
    }

    private void UpdatePageNotice()
    {
        for (int i = 0, imax = pageNotice.Length; i < imax; i++)
        {
            pageNotice[i].SetActive(false);
            var cards = pages[i].GetComponentsInChildren<UIPetCard>();
            PetData data;
            for (int j = 0, jmax = cards.Length; j < jmax; j++)
            {
                data = cards[j].Data;
                // One card that can level up, is tagged new or is operate-new is enough to show
                // the page's marker.
                if (data.CanLevelUp || data.HasNewTag || data.IsOperateNew)
                {
                    pageNotice[i].SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Linear search over the created cards; null when no card has the ID.
    /// </summary>
    public UIPetCard FindCard(int id)
    {
        foreach (var cardData in cardList)
        {
            if (cardData.id == id)
            {
                return cardData;
            }
        }
        return null;
    }
}
