/*
 * Builds the rules window once on awake, making one numbered row for each localized rule string.
 */
using XLua;
using UnityEngine;
using UnityEngine.UI;

public class UIPayCumulationRule : UIWin
{
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Transform _container;
    [SerializeField]
    private GameObject _itemPre;

    protected override void OnAwake()
    {
        base.OnAwake();
        _btnClose.onClick.AddListener(()=> { Close(); });
        string[] content = Language.GetArray("UI.PayCumulation.rule");
        {
            UIPayCumulationRuleItem item;
            for (int i = 0, iMax = content.Length; i < iMax; i++)
            {
                item = GameObject.Instantiate(_itemPre).GetComponent<UIPayCumulationRuleItem>();
                item.transform.SetParent(_container, false);
                // Rows are numbered from 1, and each rule string gets the activity date as its
                // format argument {0}.
                item.Init(i + 1, string.Format(content[i], PayCumulationMgr.Instance.ActivityDate));
            }
        }
    }
}
