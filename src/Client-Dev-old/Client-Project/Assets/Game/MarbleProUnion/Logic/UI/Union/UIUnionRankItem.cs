/*
 * Fills one row of a union ranking from a UnionInfoData. The row shows a rank badge or number, a
 * shortened name, stars or contribution with a matching icon, the level and the flag. SetData
 * stores the data. A click on the row then hands that data to the union info window, but only
 * while the union manager reports IsUnionPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionRankItem : MonoBehaviour
{
    public Sprite[] rankSprites;
    public Sprite starSprite;
    public Sprite contriSprite;

    public Text RankLabel;

    public Image top3;

    public Image FlagImage;
    public Text NameLabel;
    public Text NumLabel;
    public Image StarImage;

    [SerializeField]
    private Text _levelText;

    public Button SelfBtn;
    void Awake()
    {
        SelfBtn.onClick.AddListener(OnSelfClick);
    }

    private UnionInfoData _data;
    private void OnSelfClick()
    {
        if (!CSharpSingleton<UnionManager>.Instance.IsUnionPanel) return;

        // The row is stored on LookIsland and also passed to the window as its open argument.
        CSharpSingleton<UnionManager>.Instance.LookIsland.RankLookIslandData = this._data;
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, _data));
    }

    public void SetData(UnionInfoData data, bool isPower = true, int index = 1, Sprite[] iconSprites = null, bool isMine = false)
    {
        _data = data;
        // Ranks 1 to 3 use a badge from rankSprites[index - 1], so rankSprites needs at least
        // three entries; for example, index 2 shows rankSprites[1] and hides the label.
        if (index <= 3 && index >= 1)
        {
            top3.gameObject.SetActive(true);
            top3.sprite = rankSprites[index - 1];
            top3.SetNativeSize();
            RankLabel.gameObject.SetActive(false);
        }
        else
        {
            top3.gameObject.SetActive(false);
            RankLabel.gameObject.SetActive(true);
        }
        // A negative index reads "10000+", while 0 is written as "0".
        if (index < 0)
        {
            RankLabel.text = "10000+";
        }
        else
        {
            RankLabel.text = index.ToString();
        }
        NameLabel.text = Utils.ShortenNick(data.Name, 6);
        NumLabel.text = !isPower ? data.Contribution.ToString() : data.TotalStars.ToString();
        _levelText.text = string.Format(Language.GetText("union.level.desc"), data.Level);
        _levelText.gameObject.SetActive(!CSharpSingleton<UnionManager>.Instance.LockOasis);
        if (iconSprites != null)
        {
            // iconSprites[0] is taken for stars and iconSprites[1] for contribution, matching
            // isPower.
            StarImage.sprite = !isPower ? iconSprites[1] : iconSprites[0];
        }
        else
        {
            StarImage.sprite = !isPower ? contriSprite : starSprite;
        }
        // Rows whose UnionId equals the player's union take the flag from MyData rather than from
        // the row data.
        FlagImage.sprite = Global.GetUnionFlag(data.UnionId != CSharpSingleton<UnionData>.Instance.UnionId ? data.Flag : CSharpSingleton<UnionData>.Instance.MyData.Flag);
    }
}
