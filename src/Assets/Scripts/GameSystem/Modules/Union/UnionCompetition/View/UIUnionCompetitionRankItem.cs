/*
 * Fills one row of the competition ranking list from a server rank record. Ranks 1 to 3 show a
 * medal sprite in place of the number. The row's background highlight is turned on only when the
 * record's team ID equals the player's union ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionCompetitionRankItem : MonoBehaviour
{
    #region UIif

    [SerializeField] private Sprite[] _rankSprites;
    [SerializeField] private Text _rankLabel;
    [SerializeField] private Image _top3Image;
    [SerializeField] private Text _nameLabel;
    [SerializeField] private Text _useTimeLabel;
    [SerializeField] private Image _selfTeamBg;

    #endregion


    private void Awake()
    {
        _selfTeamBg.gameObject.SetActive(false);
    }

    #region Api

    /// <summary>
    /// index从1开始
    /// </summary>
    /// <param name="data"></param>
    public void SetData(pb.UnionCompetitionRankItem data, int index = 1)
    {
        if (null == data)
        {
            return;
        }

        if (index <= 3 && index >= 1)
        {
            _top3Image.gameObject.SetActive(true);
            // Index 2 picks _rankSprites[1], so the array needs at least three entries.
            _top3Image.sprite = _rankSprites[index - 1];
            _top3Image.SetNativeSize();
            _rankLabel.gameObject.SetActive(false);
        }
        else
        {
            _top3Image.gameObject.SetActive(false);
            _rankLabel.gameObject.SetActive(true);
        }

        //排名文本，小于0时显示10000+
        if (index<0)
        {
            _rankLabel.text = "10000+";
        }
        else
        {
            _rankLabel.text = index.ToString();
        }
        _nameLabel.text = Utils.ShortenNick(data.name, 6);
        _useTimeLabel.text = Utils.GetMillisecondString((int) data.timeUsed);

        _selfTeamBg.gameObject.SetActive(data.teamID == CSharpSingleton<UnionData>.Instance.MyData.UnionId);
    }

    #endregion
}
