/*
 * Rule window assembled from localized text: a title array plus, for each title index, a tip
 * array, laid out as pooled rows in _contentGo. Each open emits every title row followed by its
 * tip rows, inserts the reward list just before the first tip of section 2, numbers and fills
 * section 3 with live values, and starts a once-per-second refresh of that section's first two
 * lines. Disabling recycles the pools and destroys the reward list container, so the next open
 * rebuilds everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonRule : UIWin
{
    [SerializeField] private Button _closeBtn = null;
    [SerializeField] private GameObject _contentGo = null;
    [SerializeField] private GameObject _detailItemGo = null;
    [SerializeField] private GameObject _rewardItemGo = null;

    private GameObject _rewardListGo;
    private ObjectPool _detailPool;
    private ObjectPool _rewardPool;

    private Text _nextCallBossTime;
    private Text _nextSendPropTime;
    private List<RewardData> _rewardDataList;
    /// <summary>
    /// One tip array per title index, held as Array and cast back to string[]; null entries are
    /// skipped.
    /// </summary>
    private List<Array> _rules = new List<Array>();
    private string[] _rulesTitle;

    private void SetRules(string ruleTitleKey)
    {
        _rulesTitle = Language.GetArray(ruleTitleKey);

        // For key "UI.Dungeon.Rules.title" and i = 2 the tip key becomes
        // "UI.Dungeon.Rules.title2.tip", so _rules[i] lines up with _rulesTitle[i].
        var s = ruleTitleKey + "{0}.tip";
        for (int i = 0; i < _rulesTitle.Length; i++)
        {
            var array = Language.GetArray(string.Format(s, i));
            _rules.Add(array);
        }
    }

    protected override void OnAwake()
    {
        // SetRules runs only here, so _rules is filled once for the window's lifetime.
        SetRules("UI.Dungeon.Rules.title");
        _detailPool = new ObjectPool(_detailItemGo, 5);
        _rewardPool = new ObjectPool(_rewardItemGo, 5);
        _rewardDataList = MonoSingleton<DungeonMgr>.Instance.Data.RewardRules.rewardData;
        _closeBtn.onClick.AddListener(Close);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetRulesContent();
        StartCoroutine(UpdateRemianTime());
    }

    private void SetRulesContent()
    {
        for (int i = 0, len = _rulesTitle.Length; i < len; i++)
        {
            var detailGo = _detailPool.Retrive();
            var tran = detailGo.transform;
            tran.SetParent(_contentGo.transform);
            tran.localScale = Vector3.one;
            tran.localPosition = Vector3.zero;

            // A pooled row may come back from a numbered tip row, so the number is hidden
            // explicitly on title rows.
            tran.Find("orderNum").gameObject.SetActive(false);

            var t = _rulesTitle[i];
            if (i == 3)//特殊战斗的解释中拼接大头目文字
            {
                t = string.Format(_rulesTitle[i], Language.GetText("UI.Dungeon.BossName"));
            }

            tran.Find("detail").GetComponent<Text>().text = t;

            // Titles without a tip array still keep their title row.
            if (i >= _rules.Count || _rules[i] == null)
            {
                continue;
            }

            var curDetailArray = (string[])_rules[i];
            for (int j = 0, len2 = curDetailArray.Length; j < len2; j++)
            {
                // The reward list is built before section 2's first tip row so it sits between
                // that title and its tips, since SetParent appends a child last.
                if (i == 2 && j == 0)
                {
                    SetRewardContent();
                }

                var detailGo2 = _detailPool.Retrive();
                var tran2 = detailGo2.transform;
                tran2.SetParent(_contentGo.transform);
                tran2.localScale = Vector3.one;
                tran2.localPosition = Vector3.zero;
                // Every tip row gets a 1-based number, e.g. "1" for j = 0, but only section 3
                // shows it; the else branch re-enables it on reused pooled rows.
                tran2.Find("orderNum/num").GetComponent<Text>().text = (j + 1).ToString();
                if (i != 3)
                {
                    tran2.Find("orderNum").gameObject.SetActive(false);
                }
                else
                {
                    tran2.Find("orderNum").gameObject.SetActive(true);
                }

                var detail = curDetailArray[j];
                if (i == 0 && j == 0)
                {
                    detail = string.Format(detail, MonoSingleton<DungeonMgr>.Instance.Data.RewardRules.baseRate.ToString());
                }

                if (i == 3)
                {
                    //动态改变该时间
                    if (j == 0)
                    {
                        // The Text reference is kept so UpdateRemianTime can rewrite this line
                        // each second.
                        _nextCallBossTime = tran2.Find("detail").GetComponent<Text>();
                        detail = string.Format(detail, Language.GetText("UI.Dungeon.BossName"), MonoSingleton<DungeonSceneManager>.Instance.GetFreeSummonTime);
                    }

                    if (j == 1)
                    {
                        _nextSendPropTime = tran2.Find("detail").GetComponent<Text>();
                        detail = string.Format(detail, MonoSingleton<DungeonMgr>.Instance.Data.shellNumEveryDay, MonoSingleton<DungeonSceneManager>.Instance.GetFreeSummonTime);
                    }
                    //获得奖励条件的战损值或击杀
                    if (j == 4)
                    {
                        detail = string.Format(detail, MonoSingleton<DungeonMgr>.Instance.Data.RewardRules.minDamageCanGetReward);
                    }
                }

                tran2.Find("detail").GetComponent<Text>().text = detail;
            }
        }
    }

    /// <summary>
    /// The loop never ends by itself; Unity stops it when the window object is disabled or
    /// destroyed. It reads _rules[3] and the Text references captured in SetRulesContent, which
    /// OnOpen runs first, and repeats the same formats so refreshed lines match the initial ones.
    /// </summary>
    IEnumerator UpdateRemianTime()
    {
        while (true)
        {
            // Refreshes only while the popup and the content are visible.
            if (_popup != null && _popup.gameObject.activeSelf && _contentGo.activeSelf)
            {
                var curArray = (string[])_rules[3];
                //更新大头目出现时间
                var detail1 = curArray[0];
                _nextCallBossTime.text = string.Format(detail1, Language.GetText("UI.Dungeon.BossName"), MonoSingleton<DungeonSceneManager>.Instance.GetFreeSummonTime);
                //更新大贝壳送出时间
                var detail2 = curArray[1];
                _nextSendPropTime.text = string.Format(detail2, MonoSingleton<DungeonMgr>.Instance.Data.shellNumEveryDay, MonoSingleton<DungeonSceneManager>.Instance.GetFreeSummonTime);
            }

            yield return new WaitForSeconds(1f);
        }
    }

    void CreateRewardList()
    {
        _rewardListGo = new GameObject("rewardList");
        _rewardListGo.transform.SetParent(_contentGo.transform);
        _rewardListGo.transform.localScale = Vector3.one;
        _rewardListGo.transform.localPosition = Vector3.zero;

        // Fixed 6-unit spacing and no forced expansion, so each reward row keeps its own size and
        // is centred.
        var layoutGroup = _rewardListGo.AddComponent<VerticalLayoutGroup>();
        layoutGroup.spacing = 6;
        layoutGroup.childAlignment = TextAnchor.MiddleCenter;
        layoutGroup.childForceExpandWidth = false;
        layoutGroup.childForceExpandHeight = false;
    }

    private void SetRewardContent()
    {
        CreateRewardList();

        GameObject itemGo;
        UIRuleRewardDetail itemDetail;
        var len = _rewardDataList.Count;
        for (int i = 0; i < len; i++)
        {
            itemGo = _rewardPool.Retrive();
            itemDetail = itemGo.GetComponent<UIRuleRewardDetail>();
            // Rows are labelled with their 1-based position and get rank -1.
            var inner = (i + 1).ToString();
            var ruleData = _rewardDataList[i];
            itemDetail.SetItem(-1, inner, ruleData);

            itemGo.transform.SetParent(_rewardListGo.transform);
            itemGo.transform.localScale = Vector3.one;
            itemGo.transform.localPosition = Vector3.zero;
        }
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        // Returning rows to the pools lets the next open reuse them; the container is destroyed
        // because SetRewardContent creates a new one each time.
        _detailPool.Recycle();

        _rewardPool.Recycle();
        Destroy(_rewardListGo);
    }

    protected override void OnWinDestroy()
    {
        _detailPool.Destroy();

        _rewardPool.Destroy();

        _detailPool = null;
        _rewardPool = null;
    }
}
