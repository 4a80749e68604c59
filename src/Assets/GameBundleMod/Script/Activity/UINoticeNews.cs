/*
 * A popup window that shows an island news message. OnOpen resets the window through InitUI, then
 * RefreshContent points a CDN image at the message's picture and builds one numbered row for each
 * non-empty section of its description. A detail container is shown and hidden with a 0.15-second
 * DOTween scale animation, while the show and hide buttons swap visibility. The close and OK
 * buttons both close the window. Listeners added in OnAwake are removed in OnWinDestroy.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class UINoticeNews : UIWin
{

	[SerializeField] private Button _buttonShowDetail;
	[SerializeField] private Button _buttonHideDetail;


	[SerializeField] private Button		_buttonClose;
	[SerializeField] private Button		_buttonOk;
	[SerializeField] private GameObject _objDetailContainer;
	[SerializeField] private UICdnImage	_cdnImage;
	[SerializeField] private GameObject _contentItemTemplete;
	[SerializeField] private Image _imageDetailBg;

	/// <summary>
	/// Rows are cloned from the template; InitUI destroys them and clears this field.
	/// </summary>
	private UI_NoticeBoardContentItem[] _contentItemList;

	protected override void OnAwake()
	{
		base.OnAwake();
		_buttonShowDetail.onClick.AddListener(OnButtonShowDetailClick);
		_buttonHideDetail.onClick.AddListener(OnButtonHideDetailClick);
		_buttonClose.onClick.AddListener(OnButtonCloseClick);
		_buttonOk.onClick.AddListener(OnButtonCloseClick);
		// InitUI also runs on every open, so reopening starts collapsed, with no rows left from
		// the previous message.
		InitUI();
	}
	void InitUI()
	{
		// Scale zero lets the show animation grow the container from nothing to full size.
		_objDetailContainer.transform.localScale = Vector3.zero;
		_objDetailContainer.SetActive(false);
		ToggleDetailButtonState(false);
		_contentItemTemplete.gameObject.SetActive(false);
		if (_contentItemList != null)
		{
			for (int i = 0; i < _contentItemList.Length; i++)
			{
				Destroy(_contentItemList[i].gameObject);
			}
		}
		_contentItemList = null;
	}

	protected override void OnWinDestroy()
	{
		base.OnWinDestroy();
		_buttonShowDetail.onClick.RemoveListener(OnButtonShowDetailClick);
		_buttonHideDetail.onClick.RemoveListener(OnButtonHideDetailClick);
		_buttonClose.onClick.RemoveListener(OnButtonCloseClick);
		_buttonOk.onClick.RemoveListener(OnButtonCloseClick);
	}

	void OnButtonCloseClick()
	{
		Close();
	}

	void ToggleDetailButtonState(bool showingDetail)
	{
		_buttonShowDetail.gameObject.SetActive(!showingDetail);
		_buttonHideDetail.gameObject.SetActive(showingDetail);
	}

	void OnButtonShowDetailClick()
	{
		ToggleDetailButtonState(true);
		_objDetailContainer.gameObject.SetActive(true);
		// The container is activated before the tween starts, otherwise the growth would not be
		// visible.
		_objDetailContainer.transform.DOScale(1, 0.15f);
	}

	void OnButtonHideDetailClick()
	{
		ToggleDetailButtonState(false);
		// Deactivation waits for the shrink tween to finish, so the container animates out instead
		// of vanishing at once.
		_objDetailContainer.transform.DOScale(0, 0.15f).OnComplete(() =>
		{
			_objDetailContainer.gameObject.SetActive(false);
		});
	}

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        InitUI();
        if (openParams != null)
        {
            // "as" gives null for any other type, and RefreshContent ignores null.
            this.RefreshContent(openParams as pb.IslandNewsMsg);
        }
    }

    public void RefreshContent(pb.IslandNewsMsg itemConfig)
    {
        if (itemConfig != null)
        {
            if (!string.IsNullOrEmpty(itemConfig.image) && this._cdnImage != null)
            {
                // The URL here stays relative to the CDN, and a localized lookup result is used
                // without the "img/changeLog/" prefix. LoadByRawUrl is false in both branches.
                if (itemConfig.image.ToLower().EndsWith(".png") || itemConfig.image.ToLower().EndsWith(".jpg"))
                {
                    this._cdnImage.LoadByRawUrl = false ;
                    this._cdnImage.url = "img/changeLog/" + itemConfig.image;
                }
                else
                {
                    string url = I18NManager.Instance.QueryCdnImageUrl(itemConfig.image);
                    this._cdnImage.LoadByRawUrl = false;
                    this._cdnImage.url = url;
                }
            }

            string desc = itemConfig.desc;
            // Empty sections are dropped below, so numbering counts only non-empty text. For
            // example, "a\n/n\n\n/n\nb" splits into "a", "", "b" and becomes row 1 "a" and row 2
            // "b".
            string[] descs = desc.Split(new string[] { "\n/n\n" }, System.StringSplitOptions.None);


            List<string> validTextList = new List<string>();
            for (int i = 0; i < descs.Length; i++)
            {
                if (!string.IsNullOrEmpty(descs[i]))
                {
					validTextList.Add(descs[i]);
                }
            }
            if (validTextList.Count > 0)
            {
				// The callback gets each zero-based index with its item, activates it (the
				// template itself is inactive) and numbers it from 1. With no valid text no rows
				// are made, and the list stays null from InitUI.
				MapUtil.DuplicateMonoBehaviourToArray(ref _contentItemList, validTextList.Count, this._contentItemTemplete, "ContentItem#", (int index, UI_NoticeBoardContentItem item) =>
				{
					item.gameObject.SetActive(true);
					item.SetData(index + 1, validTextList[(int)index]);
				});
		
            }
        }

    }
}
