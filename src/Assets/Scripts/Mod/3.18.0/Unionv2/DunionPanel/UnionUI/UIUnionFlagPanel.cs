/*
 * Builds a list of union flag items each time the window opens, and closes the window as soon as
 * one is picked. OnOpen calls Init, which makes Config.UnionFlagCount copies of the prefab under
 * the container and hands each one a one-based id and the selection callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionFlagPanel : UIWin
{
    [SerializeField]
    private GameObject _prefabFlagItem;

    [SerializeField]
    private Transform _flagContainer;

    [SerializeField]
    private Button _closeBtn;

    private UIUnionFlagItem _currentSelectFlagItem;


    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseClickCallBack);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        Init();
    }

    private void Init()
    {
        int count = Config.UnionFlagCount;
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(_prefabFlagItem);
            go.name = i.ToString();
            UIUnionFlagItem item = go.GetComponent<UIUnionFlagItem>();
            // Ids start at 1 while the object name keeps the zero-based index, e.g. the third copy
            // is named "2" and gets id 3.
            item.Init(i + 1, ClickFlagItemCallBack);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            go.transform.SetParent(_flagContainer, false);
        }
    }

    public void ClickFlagItemCallBack(UIUnionFlagItem item)
    {
        // Only the previously chosen item's background is turned off; the newly chosen item's
        // background is not changed here.
        if(_currentSelectFlagItem != null)
        {
            _currentSelectFlagItem.SetFlagBg(false);
        }
        _currentSelectFlagItem = item;
        OnCloseClickCallBack();
    }

    public void OnCloseClickCallBack()
    {
        Close();
    }
}
