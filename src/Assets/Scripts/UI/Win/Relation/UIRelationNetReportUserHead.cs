/*
 * Displays one relation slot in the report: a background, a head picture, a relation name and a
 * shortened user name. Setters let the report move the name label and user name for each slot.
 * Each method skips its work when its target reference is unassigned, so a prefab may leave any of
 * these parts out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRelationNetReportUserHead : MonoBehaviour
{
    [SerializeField]
    private Image _imageBg;
    [SerializeField]
    private HeadImage _imageHeadIcon;
    [SerializeField]
    private Text _textRelationName;
    [SerializeField]
    private Text _textUserName;
    [SerializeField]
    private GameObject _objNameLabelContainer;

    public UIRelationNetReportUserHead()
    {
    }

    public void RefreshData(int headId, string headIconPath, string relationName, string userName)
    {
        // Text refresh
        if (_textRelationName != null)
        {
            _textRelationName.text = relationName;
        }

        if (_textUserName != null)
        {
            // The nickname goes through Utils.ShortenNick; the relation name is shown unchanged.
            _textUserName.text = Utils.ShortenNick(userName);
        }

        // Icon refresh
        if (_imageHeadIcon != null)
        {
            // The report slots pass headId 0 with a picture hash, while the player's head passes
            // its head id and URL.
            _imageHeadIcon.SetHead(headId, headIconPath);
        }
    }

    public void SetBgSprite(Sprite sprite)
    {
        if (_imageBg != null)
        {
            Sprite relationNameBg = sprite;
            _imageBg.sprite = relationNameBg;
        }
    }

    public void SetRelationNameLabelContainerPos(Vector3 vecTarget)
    {
        if (_objNameLabelContainer != null)
        {
            _objNameLabelContainer.transform.localPosition = vecTarget;
        }
    }

    public void SetUserNamePos(Vector3 vecTarget)
    {
        if (_textUserName != null)
        {
            _textUserName.transform.localPosition = vecTarget;
        }
    }
}
