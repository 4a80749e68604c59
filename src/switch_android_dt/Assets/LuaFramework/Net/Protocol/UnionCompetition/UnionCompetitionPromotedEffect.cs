/*
 * Shows the settlement result for the player's own union, which is found by matching each team's
 * teamId to UnionData.UnionId. In non-final rounds it shows either the promoted object or the
 * not-qualified object. In the final round it shows the final-result object, writes the union's
 * world rank into both rank texts, and hides the rank text's parent after 2.5 seconds. Awake hides
 * all three objects, so nothing appears until Init is called with the model and the settlement
 * notify. A task report form is submitted on every path except a non-promoted result.
 */
using DG.Tweening;
using UnityEngine;
using XLua;
using UnityEngine.UI;

public class UnionCompetitionPromotedEffect : MonoBehaviour
{
    [SerializeField] private GameObject _promotedObj;
    [SerializeField] private GameObject _notQualifyObj;
    [SerializeField] private GameObject _finalResultObj;
    [SerializeField] private Text _resultRankText;
    [SerializeField] private Text _resultRankParentText;

    private UnionCompetitionModel _competitionModel;
    private pb.UnionCompetitionSettlementNotify _settlement;

    private void Awake()
    {
        _promotedObj.SetActive(false);
        _notQualifyObj.SetActive(false);
        _finalResultObj.SetActive(false);
    }

    public void Init(UnionCompetitionModel competitionModel, pb.UnionCompetitionSettlementNotify settlement)
    {
        _competitionModel = competitionModel;
        _settlement = settlement;

        if (_competitionModel.ProcessInfo.GetCompetitionRoundType() != pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeFinal)
        {
            var promote = GetPromoted();
            _promotedObj.SetActive(promote);
            _notQualifyObj.SetActive(!promote);
            if (promote)
            {
                UnionCompetitionReport();
            }
        }
        else
        {
            _resultRankParentText.transform.parent.gameObject.SetActive(true);
            _finalResultObj.gameObject.SetActive(true);
            // Drops any hide still pending from an earlier Init, so a repeated Init gets its full
            // 2.5 seconds.
            CancelInvoke("HideResultRankText");
            Invoke("HideResultRankText", 2.5f);
            ShowFinalResultEffect();
            UnionCompetitionReport();
        }
    }

    void UnionCompetitionReport()
    {
        WWWForm form = new WWWForm();
        form.AddField("taskType", "finishUnionComp");
        form.AddField("num", 1);
        HTTP.Submit("report/task/", form);
    }

    void HideResultRankText()
    {
        _resultRankParentText.transform.parent.gameObject.SetActive(false);
    }

    public void ShowFinalResultEffect()
    {
        // The rank is 0 when the union is not in the list; for example, a worldRank of 7 shows "7"
        // in both texts.
        _resultRankParentText.text = GetRank().ToString();
        _resultRankText.text = _resultRankParentText.text;
    }

    /// <summary>
    /// Scans teamList in order and returns the first matching team's worldRank narrowed to int, or
    /// 0 for a null or empty list or no match.
    /// </summary>
    int GetRank()
    {
        var teamList = _settlement.teamList;
        if (teamList == null || teamList.Count == 0)
        {
            return 0;
        }

        for (int i = 0; i < teamList.Count; i++)
        {
            if ((long)teamList[i].baseInfo.teamId == CSharpSingleton<UnionData>.Instance.UnionId)
            {
                return (int) teamList[i].worldRank;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same search as GetRank; true only when the matching team has promoted equal to 1, false for
    /// a null or empty list or no match.
    /// </summary>
    bool GetPromoted()
    {
        var teamList = _settlement.teamList;
        if (teamList == null || teamList.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < teamList.Count; i++)
        {
            if ((long)teamList[i].baseInfo.teamId == CSharpSingleton<UnionData>.Instance.UnionId)
            {
                return teamList[i].promoted == 1;
            }
        }

        return false;
    }
}
