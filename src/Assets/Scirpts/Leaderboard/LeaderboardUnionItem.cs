/*
 * Fills one union leaderboard row with a rank badge or number, a shortened name, either the star
 * total or the contribution, the level and the flag. Clicking the info button opens the union info
 * window with the data from the last SetData call, so SetData must run before a click. The value
 * and rank texts shrink their font as they get longer.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUnionItem : MonoBehaviour {
    public Sprite[] rankSprites;
    public Sprite starSprite;
    public Sprite contriSprite;
    public Text rank;
    public Text valueText;
    public Text unionName;
    public Image flag;
    public Image icon;
    public Image top3;
    [SerializeField] Text _levelText;
    public Button unionInfoBtn;
    private UnionInfoData _data;
	void Awake () {
        unionInfoBtn.onClick.AddListener(OnViewUnionInfo);
	}

    void OnViewUnionInfo()
    {
        // The same data object is stored on LookIsland and passed to the window.
        UnionManager.Instance.LookIsland.RankLookIslandData = _data;
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, _data));
    }

    public void SetData(UnionInfoData data, bool isStar, int rankValue)
    {
        _data = data;
        SetRank(rankValue);
        unionName.text = Utils.ShortenNick(data.Name, 6);
        icon.sprite = isStar ? starSprite : contriSprite;
        icon.SetNativeSize();
        valueText.text = isStar ? data.TotalStars.ToString() : data.Contribution.ToString();
        _levelText.text = string.Format(Language.GetText("union.level.desc"),data.Level);
        // The level text is hidden while LockOasis is set.
        _levelText.gameObject.SetActive(!UnionManager.Instance.LockOasis);
        // Font size by character count: up to 4 gives 32, 5 gives 29, 6 gives 25, 7 or more gives
        // 22; e.g. "123456" gets 25.
        int count = valueText.text.Length;
        if (count < 5)         
            valueText.fontSize = 32;
        else if (count == 5)         
            valueText.fontSize = 29;
        else if (count == 6)         
            valueText.fontSize = 25;
        else if (count > 6)          
            valueText.fontSize = 22;
      
        // The player's own union takes its flag from UnionData's MyData instead of the ranking
        // entry.
        flag.sprite = Global.GetUnionFlag(data.UnionId == UnionData.Instance.UnionId ? UnionData.Instance.MyData.Flag : data.Flag);
    }

    void SetRank(int rankValue)
    {
        // Ranks 1 to 3 use rankSprites[rank - 1], so at least three sprites are needed; other
        // ranks show text sized by value, e.g. 7 gets 45, 42 gets 40, 150 gets 32.
        if (rankValue <= 3 && rankValue >= 1)
        {
            top3.gameObject.SetActive(true);
            top3.sprite = rankSprites[rankValue - 1];
            top3.SetNativeSize();
            rank.gameObject.SetActive(false);
        }
        else
        {
            top3.gameObject.SetActive(false);
            rank.gameObject.SetActive(true);
            rank.text = rankValue.ToString();
            if (rankValue < 10)
                rank.fontSize = 45;
            else if (rankValue < 100)
                rank.fontSize = 40;
            else
                rank.fontSize = 32;
        }
    }
}
