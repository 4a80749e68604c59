/*
 * Fills one row of the settlement rank list from a team's data: room rank, name, time used and
 * world rank. It also toggles a promoted badge and a marker for the player's own union.
 */
using pb;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionCompetitionSettlementItem : MonoBehaviour
{
    #region 变量

    [SerializeField]
    private Text _rankLabel;

    [SerializeField]
    private Image _promotedImage;

    [SerializeField]
    private Text _nameLabel;

    [SerializeField]
    private Text _useTimeLabel;

    [SerializeField]
    private Text _worldRankLabel;

    [SerializeField] 
    private Image _selfTeamImage;

    #endregion 变量

    #region MonoBehaviour
    
    private void Awake()
    {
        // Both markers start hidden; SetData turns them on only for matching rows.
        _promotedImage.gameObject.SetActive(false);
        _selfTeamImage.gameObject.SetActive(false);
    }
    
    #endregion MonoBehaviour
    
    #region 方法

    public void SetData(UnionCompetitionSettlementTeam itemData)
    {
        _rankLabel.text = itemData.roomRank.ToString();
        _nameLabel.text = itemData.baseInfo.teamName;
        // A time of zero marks a team that did not finish, which shows a not-finished text and a
        // blank world rank.
        if (itemData.timeUsed == 0)
        {
            _useTimeLabel.text = Language.GetText("Uion.Compeitition.settlement.notFinish");
            _worldRankLabel.text = string.Empty;
        }
        else
        {
            // The time is in milliseconds and is formatted by Utils.
            _useTimeLabel.text = Utils.GetMillisecondString((int)itemData.timeUsed);
            _worldRankLabel.text = itemData.worldRank.ToString();
        }
        _promotedImage.gameObject.SetActive(itemData.promoted == 1);
        // Highlights the row whose team id equals the player's own union id.
        _selfTeamImage.gameObject.SetActive((long)itemData.baseInfo.teamId == CSharpSingleton<UnionData>.Instance.MyData.UnionId);
    }

    #endregion 方法
}
