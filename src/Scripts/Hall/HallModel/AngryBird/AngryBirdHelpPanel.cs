/*
 * Builds a rules help panel from localized text. On awake it loads the section titles and each
 * section's tip lines, creates a row pool and wires the close button. On open it adds to the
 * content area, for each section, a title row followed by a new vertical-layout container of
 * numbered rule rows. On disable it recycles the pooled rows and destroys the containers, so the
 * next open rebuilds from empty. Two specific lines are filled in with timing data from
 * AngryBirdContext.
 */
using Assets.Scripts.Common.CommonData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  幸运鸟规则面板
/// </summary>
public class AngryBirdHelpPanel : UIWin
{
    #region -Inspector-
    [SerializeField]
    private GameObject _detailItemGo;
    [SerializeField]
    private GameObject _contentGo;
    [SerializeField]
    private Button _closeBtn;
    #endregion

    #region -Fields-

    private ObjectPool _detailPool;
    private List<GameObject> _detailGoList;
    private GameObject _tempDetailGo;

    /// <summary>
    /// One string array per section, appended in title order, so index i pairs with _rulesTitle[i].
    /// </summary>
    private List<Array> _rules;
    private string[] _rulesTitle;

    #endregion

    public AngryBirdHelpPanel() {
		_detailGoList = new List<GameObject> ();
        _rules = new List<Array>();
    }

    private void GetRules(string ruleTitleKey)
    {
        _rulesTitle = Language.GetArray(ruleTitleKey);
        // For n = 0 the key becomes "AngryBird.help.ruleTitle0.tip".
        string tipKey = ruleTitleKey + "{0}.tip";
        for (int n = 0; n < _rulesTitle.Length; n++)
        {
            string[] rule = Language.GetArray(string.Format(tipKey,n));
            _rules.Add(rule);
        }
    }
    
    protected override void OnAwake()
	{
		base.OnAwake ();
        GetRules("AngryBird.help.ruleTitle");
        // Title rows and rule rows are both taken from this one pool.
        _detailPool = new ObjectPool (_detailItemGo, 5, true);
        _closeBtn.onClick.AddListener (Close);
    }

	protected override void OnOpen(object openParams)
	{
        base.OnOpen(openParams);
        SetRulesContent();
    }

    private void SetRulesContent() {
      
        // An empty title array builds nothing; each section adds two siblings to the content area,
        // a title row and then its list container.
        for (int i = 0, n = _rulesTitle.Length; i < n; ++i)
        {
            GameObject detailParent = _detailPool.Retrive();

            Transform pTransform = detailParent.transform;
            pTransform.SetParent(_contentGo.transform, true);
            pTransform.localScale = Vector3.one;
            pTransform.localPosition = Vector3.zero;
            // orderNum隐藏
            pTransform.Find("orderNum").gameObject.SetActive(false);
            // 创建子列表容器
            pTransform.Find("detail").GetComponent<Text>().text = _rulesTitle[i];
           


            // Sets _tempDetailGo, which the rule rows below are parented under.
            CreateDeatilList();

            // Skips a section that has a title but no rule array.
            if (i < _rules.Count && _rules[i] != null)
            {
                // The cast holds because GetRules only stores string[] values.
                string[] ruleArray = (string[])_rules[i];
                for (int j = 0, m = ruleArray.Length; j < m; ++j)
                {
                    GameObject go = _detailPool.Retrive();

                    Transform transform = go.transform;
                    transform.SetParent(_tempDetailGo.transform);
                    transform.localScale = Vector3.one;
                    transform.localPosition = Vector3.zero;
                 

                    // 设置orderNum
                    transform.Find("orderNum/num").GetComponent<Text>().text = (j + 1).ToString();

                    string ruleValue = ruleArray[j];
                    // The seventh line of the first section gets a rough time string from
                    // windbellRefreshTimeGap in its {0} slot.
                    if (i == 0 && j == 6)
                    {
                        // 动态判断时间格式
                        ruleValue = string.Format(ruleValue,
                        Utils.GetLeftTimeStringRoughly(AngryBirdContext.Instance.data.windbellRefreshTimeGap));
                    }              
                    // 幸运鸟玩法方式样式要特殊
                    if (i == 1)
                    {
                        // 不需要标序号
                        transform.Find("orderNum").gameObject.SetActive(false);
                    }
                    else
                    {
                        // Set explicitly because a pooled row may come back with orderNum hidden
                        // from its earlier use as a title row or a section 1 row.
                        transform.Find("orderNum").gameObject.SetActive(true);
                    }
                    // The first line of the second section takes start and finish time into {0}
                    // and {1}.
                    if (i == 1 && j == 0)
                    {
                        // 动态判断时间格式
                        ruleValue = string.Format(ruleValue, AngryBirdContext.Instance.data.startTime,
                         AngryBirdContext.Instance.data.finishTime);
                    }
                    transform.Find("detail").GetComponent<Text>().text = ruleValue;
                }
            }
        }

    }
    /// <summary>
    /// 创建子容器
    /// </summary>
    private void CreateDeatilList()
    {
        // Containers are plain objects rather than pooled rows, so they are tracked in
        // _detailGoList for destruction.
        _tempDetailGo = new GameObject("detailList");
        _tempDetailGo.transform.SetParent(_contentGo.transform, true);
        _tempDetailGo.transform.localScale = Vector3.one;
        _tempDetailGo.transform.localPosition = Vector3.zero;
        VerticalLayoutGroup verticalLayoutGroup = _tempDetailGo.AddComponent<VerticalLayoutGroup>();
        verticalLayoutGroup.spacing = 6;
        verticalLayoutGroup.childAlignment = TextAnchor.MiddleLeft;
        verticalLayoutGroup.childForceExpandWidth = false;
        verticalLayoutGroup.childForceExpandHeight = false;
        _detailGoList.Add(_tempDetailGo);
    }
    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        // Recycling comes before the destroy loop because rule rows are children of the
        // containers, and destroying a parent also destroys its children.
        _detailPool.Recycle();
        foreach(var go in _detailGoList)
        {
            GameObject.Destroy(go);
        }
        _detailGoList.Clear();
    }

    protected override void OnWinDestroy()
    {
        // The pool lives until the window is destroyed, not just disabled.
        _detailPool.Destroy();
        _detailPool = null;
    }

}
