/*
 * Shows the activity rules as a numbered list built from a localized string array, with each
 * string formatted using ConsumeMgr.ActivityDate. Rows are built only on the first opening, and
 * later openings keep them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIActivityConsumeRule : UIWin
{
    #region 字段

    [SerializeField] private Button _btnClose;
    [SerializeField] private GameObject _rulePrefab;
    [SerializeField] private Transform _ruleContainer;

    #endregion
    
    #region unity回调

    protected override void OnAwake()
    {
        base.OnAwake();
        
        _btnClose.onClick.AddListener(() => Close());
    }
    
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // Existing children mean the rules are already built, so later openings do not reformat
        // the date text.
        if (_ruleContainer.childCount > 0)
        {
            return;
        }

        GameStateUtils.DisableInputUntil(StartCoroutine(Init()));
    }
    
    #endregion
    
    #region 界面逻辑

    private IEnumerator Init()
    {
        var strArr = Language.GetArray("UI.Consume.rules");
        for (int i = 0, count = strArr.Length; i < count; i++)
        {
            var tf = Instantiate(_rulePrefab).transform;
            // Numbering starts at 1, so index 0 shows "1".
            tf.FindChild("orderNum/num").GetComponent<Text>().text = (i + 1).ToString();
            tf.FindChild("detail").GetComponent<Text>().text = string.Format(strArr[i], ConsumeMgr.Instance.ActivityDate);
            tf.SetParent(_ruleContainer, false);
            // One row is added per frame, and input stays disabled until the last row is in place.
            yield return null;
        }
    }
    
    #endregion
}
