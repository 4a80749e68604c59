/*
 * Builds one notice-board entry. SetData fills the subtitle, starts downloading the title image
 * through CoroutineProxy, and splits the description into numbered rows cloned from a prefab. When
 * there are more than four rows, only the first four stay visible. The arrow's click handler
 * toggles the rest through OnShowExtraItems, which shares the items array and the _showExtraItems
 * flag. SetData must run before any toggle, because OnShowExtraItems reads items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class UINoticeBoardItem : MonoBehaviour
{
    [SerializeField]
    private Text m_SubTitle;
    [SerializeField]
    private Image m_ImageTitle;
    [SerializeField]
    private GameObject m_ContentItemPrefab;

    [SerializeField]
    private GameObject m_ContentItemRoot;

    [SerializeField]
    private UINoticeBoardArrow _arrow;
    private Button _arrowBtn;
    private Sprite _sprite;

    private bool _showExtraItems = true;
    private GameObject[] items;
    
    public void SetData(int index, string subTitle,  string desc,string imageUrl)
    {
        CoroutineProxy.Start(LoadImage(imageUrl));
        m_SubTitle.text = subTitle;

        // The separator is newline, the two characters "/n", newline. For example, "a\n/n\nb"
        // gives the rows "a" and "b". StringSplitOptions.None keeps empty pieces, so each empty
        // piece also gets a row.
        string[] descs = desc.Split(new string[] { "\n/n\n" }, System.StringSplitOptions.None);
        int count = descs.Length;
        items = new GameObject[count];
        for(int i = 0; i < count; i++)
        {
            GameObject content = GameObject.Instantiate(m_ContentItemPrefab);
            // Each clone becomes a sibling of the prefab under the same parent, keeping its world
            // position, and is then re-anchored at zero.
            content.transform.SetParent(m_ContentItemPrefab.transform.parent, true);
            content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            // Row numbers start at 1, so descs[0] is shown as row 1.
            content.transform.GetComponent<UI_NoticeBoardContentItem>().SetData(i + 1, descs[i]);
            content.SetActive(true);
            items[i] = content;
        }

        // Four rows are always shown, so with five or more the arrow gets a click handler instead
        // of being hidden.
        if(count <= 4)
        {
            _arrow.Hide();
        }
        else
        {
            _arrow.AddBtnEvent(OnClick);
        }
        // The entry starts collapsed: rows from index 4 onward are deactivated and the arrow is
        // set to match.
        OnShowExtraItems(false);
    }

    private IEnumerator LoadImage(string imageUrl)
    {
        // Names ending in .png or .jpg (in any case) are used as given. Any other value is first
        // resolved through I18NManager, and both results get the CDN base and the "img/changeLog/"
        // prefix.
        if (imageUrl.ToLower().EndsWith(".png") || imageUrl.ToLower().EndsWith(".jpg"))
        {
            imageUrl = Global.CdnUrl + "img/changeLog/" + imageUrl;
        }
        else
        {
            var url = I18NManager.Instance.QueryCdnImageUrl(imageUrl);
            imageUrl = Global.CdnUrl + "img/changeLog/" + url;
        }

        if (string.IsNullOrEmpty(imageUrl))
        {
            m_ImageTitle.gameObject.SetActive(false);
        }
        else
        {
            WWW www = new WWW(imageUrl);
            yield return www;
            // Unity makes a destroyed component compare false, so after the download yield the UI
            // is only touched if this item still exists.
            if (this)
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    Texture2D texture = www.texture;
                    // The sprite covers the whole texture, with its pivot at the top centre.
                    _sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 1));
                    m_ImageTitle.sprite = _sprite;
					m_ImageTitle.gameObject.SetActive(true);
                }
                else
                {
                    m_ImageTitle.gameObject.SetActive(false);
                    Debug.LogError(www.error);
                }
                www.Dispose();
            }
        }
    }

    private void OnShowExtraItems(bool show)
    {
        _showExtraItems = show;

        // Starting at 4 leaves the first four rows alone; with four or fewer rows the loop does
        // nothing.
        for(int i = 4; i < items.Length; i++)
        {
            items[i].SetActive(_showExtraItems);
        }
        _arrow.OnChangeArrow(_showExtraItems);
    }

    private void OnClick()
    {
        OnShowExtraItems(!_showExtraItems);
    }
}
