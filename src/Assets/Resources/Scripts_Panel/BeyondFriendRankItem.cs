/*
 * Shows one entry of the ranking panel. InitData fills avatar, name, rank and stars, and uses
 * yellow styling for the player's own entry and blue for others. During the reveal the panel calls
 * SetArrow, DoScale, ShowUp and ChangeRank in that order, and it calls Resetdata when hiding.
 * ChangeRank reads the data stored by InitData, so InitData must run after the last Resetdata.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class BeyondFriendRankItem : MonoBehaviour
{
    [SerializeField]
    private HeadImage _myHeadImage;
    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private Text _rankText;
    [SerializeField]
    private Text _starText;
    [SerializeField]
    private Image _upImage;
    [SerializeField]
    private Image _downImage;
    [SerializeField]
    private GameObject _itemBg;
    [SerializeField]
    private Image _starBg;
    [SerializeField]
    private Sprite _itemYellowBgSprite;
    [SerializeField]
    private Sprite _itemBlueBgSprite;
    [SerializeField]
    private Sprite _starYellowBgSprite;
    [SerializeField]
    private Sprite _starBlueBgSprite;

    private BeyondFriendRankData _rankData;
    /// <summary>
    /// A rank left at int.MaxValue means show the entry's oldRank instead. Null data only logs and
    /// returns, leaving any earlier data in place.
    /// </summary>
    public void InitData(BeyondFriendRankData data,int rank = int.MaxValue)
    {
        if (data == null)
        {
            Debug.LogError("BeyondFriendRankItem Data is null");
            return;
        }
        _rankData = data;

        _myHeadImage.SetHead(0, _rankData.headUrl);
        _nameText.text = Utils.ShortenNick(_rankData.nick, 6);
        _rankText.text = rank != int.MaxValue ? rank.ToString() : _rankData.oldRank.ToString();
        _starText.text = _rankData.starlevel.ToString();
        _itemBg.gameObject.GetComponent<Image>().sprite = _rankData.isSelf ? _itemYellowBgSprite : _itemBlueBgSprite;
        _starBg.sprite = _rankData.isSelf ? _starYellowBgSprite : _starBlueBgSprite;
        // Own entry gets a gold name colour and others a blue one, matching the background sprites
        // chosen above.
        _nameText.color = _rankData.isSelf ? new Color32(197, 136, 8, 255) : new Color32(59, 99, 160, 255);
        _rankText.gameObject.GetComponent<Language>().SetEffectType(_rankData.isSelf ? Language.TextEffectType.OutlineOrange : Language.TextEffectType.OutlineBlue);
        _starText.gameObject.GetComponent<Language>().SetEffectType(_rankData.isSelf ? Language.TextEffectType.ShadowYellow : Language.TextEffectType.ShadowBlue);
    }

    public void SetArrow(bool isUp)
    {
        // Exactly one arrow is active. After Resetdata it sits at zero scale, so it stays unseen
        // until ShowUp grows it.
        _upImage.gameObject.SetActive(isUp);
        _downImage.gameObject.SetActive(!isUp);
    }

    public void ShowUp(bool isUp)
    {
        if(isUp)
        {
            _upImage.gameObject.SetActive(true);
            // Scale is reset first so the 0.4 s pop always starts from nothing.
            _upImage.transform.localScale = Vector3.zero;
            _upImage.transform.DOScale(1, 0.4f);
        }
        else
        {
            _downImage.gameObject.SetActive(true);
            _downImage.transform.localScale = Vector3.zero;
            _downImage.transform.DOScale(1, 0.4f);
        }
    }

    public void DoScale()
    {
        // Moves rather than scales: x goes to 0 with y and z kept, over 0.4 s with an overshoot
        // ease.
        Vector3 pos = transform.localPosition;
        transform.DOLocalMove(new Vector3(0, pos.y, pos.z), 0.4f).SetEase(Ease.OutBack);
        
    }

    public void Resetdata()
    {
        _upImage.transform.localScale = Vector3.zero;
        _upImage.gameObject.SetActive(false);
        _downImage.transform.localScale = Vector3.zero;
        _downImage.gameObject.SetActive(false);
        // Cleared data means ChangeRank needs a new InitData first.
        _rankData = null;
    }

    public void ChangeRank()
    {
        // Swaps the starting label for the entry's current rank.
        _rankText.text = _rankData.rank.ToString();
    }

}
