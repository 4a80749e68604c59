/*
 * Shows the puzzle rules window. OnAwake loads an array of rule titles and, for each title, an
 * array of tips from Language. Each OnOpen then lays the rules out under _contentGo: a header row
 * per title, followed by a new vertical-layout container holding that title's tip rows, with every
 * row drawn from one shared pool. The reward block is then moved last and filled. OnWinDisable
 * returns the pooled rows and destroys the containers, so each open builds the list again from
 * scratch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPuzzleRule : UIWin
{
    [SerializeField] private GameObject _detailItemGo;
    [SerializeField] private Button _closeBtn;
    [SerializeField] private GameObject _contentGo;
    [SerializeField] private RewardPreviewItem[] _rewards;
    [SerializeField] private Transform _detailRewardTrans;

    List<GameObject> _detailGoList = new List<GameObject>();
    GameObject _tempDetailGo;
    private ObjectPool _detailPool;
    /// <summary>
    /// One tip array per title, in the same order as _rulesTitle, so index i in both refers to the
    /// same rule section.
    /// </summary>
    List<Array> _rules = new List<Array>();
    string[] _rulesTitle;

    /// <summary>
    /// Builds each tip key from the title key plus the title index. For example,
    /// "UI.Puzzle.Rules.title" with i = 1 gives "UI.Puzzle.Rules.title1.tip". Results are appended
    /// to _rules without clearing it, and the method is called only from OnAwake.
    /// </summary>
    void GetRules(string ruleTitleKey)
    {
        _rulesTitle = Language.GetArray(ruleTitleKey);
        var ruleKey = ruleTitleKey + "{0}.tip";
        for (int i = 0; i < _rulesTitle.Length; i++)
        {
            var rule = Language.GetArray(string.Format(ruleKey, i));
            _rules.Add(rule);
        }
    }

    protected override void OnAwake()
    {
        GetRules("UI.Puzzle.Rules.title");
        // Header rows and tip rows both come from this pool, built from the _detailItemGo template
        // with 5 as the initial count.
        _detailPool = new ObjectPool(_detailItemGo, 5, true);
        _closeBtn.onClick.AddListener(Close);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetRulesContent();
    }

    void SetRulesContent()
    {
        for (int i = 0, len = _rulesTitle.Length; i < len; i++)
        {
            var detailItemGo = _detailPool.Retrive();
            var detailTrans = detailItemGo.transform;
            detailTrans.SetParent(_contentGo.transform);
            detailTrans.localScale = Vector3.one;
            detailTrans.localPosition = Vector3.zero;

            // Header rows hide the order number and show only the title text.
            detailTrans.Find("orderNum").gameObject.SetActive(false);
            detailTrans.Find("detail").GetComponent<Text>().text = _rulesTitle[i];

            //创建子列表
            CreateDeatilList();

            if (i > _rules.Count || _rules[i] == null) continue;

            // The cast expects the stored entry to be the string[] that Language.GetArray returned
            // in GetRules.
            string[] details = (string[])_rules[i];
            for (int j = 0, len2 = details.Length; j < len2; j++)
            {
                var rule = _detailPool.Retrive();
                var ruletrans = rule.transform;
                ruletrans.SetParent(_tempDetailGo.transform);
                ruletrans.localScale = Vector3.one;
                ruletrans.localPosition = Vector3.zero;
                // Tip numbers are 1-based, so j = 0 is shown as "1".
                ruletrans.Find("orderNum/num").GetComponent<Text>().text = (j + 1).ToString();
                // Sections at title index 0 and 2 hide the tip numbers. Every other section shows
                // them.
                if (i == 0 || i == 2)
                {
                    ruletrans.Find("orderNum").gameObject.SetActive(false);
                }
                else
                {
                    ruletrans.Find("orderNum").gameObject.SetActive(true);
                }
                ruletrans.Find("detail").GetComponent<Text>().text = details[j];
            }
        }
        // Runs after all rows have been added, so the reward block can be moved to the end.
        SetRewardContent();
    }
    /// <summary>
    /// 创建子列表
    /// </summary>
    void CreateDeatilList()
    {
        _tempDetailGo = new GameObject("detailList");
        _tempDetailGo.transform.SetParent(_contentGo.transform);
        _tempDetailGo.transform.localScale = Vector3.one;
        _tempDetailGo.transform.localPosition = Vector3.zero;
        var listVLG = _tempDetailGo.AddComponent<VerticalLayoutGroup>();
        listVLG.spacing = 6;
        listVLG.childAlignment = TextAnchor.MiddleLeft;
        listVLG.childForceExpandWidth = false;
        listVLG.childForceExpandHeight = false;
        _detailGoList.Add(_tempDetailGo);
    }

    /// <summary>
    /// 奖励配置
    /// </summary>
    void SetRewardContent()
    {
        // Moves the reward block to the last position among its parent's children, after the rows
        // added during this open.
        _detailRewardTrans.SetAsLastSibling();
        UIPuzzle.Data.rewardData.ShowForRewardPreviewItem(new List<RewardPreviewItem>(_rewards));
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        // Returns all pooled rows first. The containers made by CreateDeatilList are destroyed
        // next, so that the next open creates new ones.
        _detailPool.Recycle();

        foreach (var detailGo in _detailGoList)
        {
            Destroy(detailGo);
        }
    }

    protected override void OnWinDestroy()
    {
        // Releases the pool and its objects when the window itself is destroyed.
        _detailPool.Destroy();
        _detailPool = null;
    }
}
