/*
 * Shows a help list with one row per sprite in the set picked by the Scene passed to OnOpen, and
 * gives each row its image, localized title and tip. OnAwake stores the three sprite arrays in
 * enum order, so a Scene cast to int indexes them, and opening with None hides the window at once.
 * Sets of exactly five sprites get short rows; any other count gets tall rows. While the pet scene
 * is showing, "PetCarryEffect" is invoked with false, and Hide invokes it with true again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAssistant : UIWin
{
    public GameObject listItem;
    public RectTransform bg;
    public RectTransform listRect;

    public Sprite[] Pet;

    public Sprite[] MapGold;

    public Sprite[] Star;

    /// <summary>
    /// Filled in OnAwake as UIPet, mapGold, Star, matching the enum order; None has no slot.
    /// </summary>
    private Sprite[][] _sp = new Sprite[3][];

    /// <summary>
    /// 多个背景底图的高度
    /// </summary>
    private int[] _heightArray = new int[] { 0, 480, 660, 0, 790 };
    private Scene _currentScene = Scene.None;
    private ObjectPool _objPoolList;

    public enum Scene
    {
        UIPet,
        mapGold,
        Star,
        None
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        _sp[0] = Pet;
        _sp[1] = MapGold;
        _sp[2] = Star;

        _objPoolList = new ObjectPool(listItem, 6, true);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // openParams has to be a boxed Scene, because this cast throws for anything else.
        _currentScene = (Scene)openParams;
        if (_currentScene == Scene.None)
        {
            Hide();
            return;
        }

        ShowDetail();
    }

    private void ShowDetail()
    {
        UpdateData(_currentScene);
        // Height is looked up by sprite count minus one: 2 sprites give 480, 3 give 660 and 5 give
        // 790.
        bg.sizeDelta = new Vector2(bg.sizeDelta.x, _heightArray[_sp[(int)_currentScene].Length - 1]);
        if (_currentScene == Scene.UIPet)
            EventCenter.Invoke("PetCarryEffect", false);
    }

    private void UpdateData(Scene scene)
    {
        var index = (int)scene;
        _objPoolList.Recycle();
        for (int i = 0; i < _sp[index].Length; i++)
        {
            GameObject go = _objPoolList.Retrive();
            go.transform.SetParent(listRect);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            UIAssistantListItem item = go.GetComponent<UIAssistantListItem>();
            LayoutElement elem = go.GetComponent<LayoutElement>();

            // Five-sprite sets get SetData(false), rows 144 high and the divider at y 60. Other
            // counts get SetData(true), rows 204 high and the divider at y 100.
            item.SetData(_sp[index].Length != 5);
            elem.preferredHeight = _sp[index].Length != 5 ? 204 : 144;

            item.img.sprite = _sp[index][i];
            // The first row has no divider above it, so lines only appear between rows.
            item.line.gameObject.SetActive(i != 0);
            item.line.transform.localPosition = _sp[index].Length != 5 ? new Vector3(0, 100) : new Vector3(0, 60);
            item.img.SetNativeSize();

            // Keys combine the enum name with the row index, e.g. "UI.Assistant.Star.title0".
            item.title.text = Language.GetText(string.Format("UI.Assistant.{0}.title{1}", scene, i), true);
            item.desc.text = Language.GetText(string.Format("UI.Assistant.{0}.tip{1}", scene, i), true);
        }
    }

    public void Hide()
    {
        // Turns back on the pet effect that ShowDetail switched off. It must run before
        // _currentScene is reset.
        if (_currentScene == Scene.UIPet)
            EventCenter.Invoke("PetCarryEffect", true);
        _currentScene = Scene.None;
        Close(null);
    }

    private void OnDestroy()
    {
        this._objPoolList.Destroy();
        this._objPoolList = null;
    }
}
