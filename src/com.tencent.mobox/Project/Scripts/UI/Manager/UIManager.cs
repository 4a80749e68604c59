/*
 * Keeps one scene-wide UI manager that shows and closes configured pages by their numeric type,
 * clones windows under its own transform, and builds page and window components at runtime from
 * type names for Lua. Start creates a RuntimePages container that ShowPage and non-root pages use
 * as parent, so those calls expect Start to have run. Components built by name are cached in
 * prototypes, which the two lookup methods read back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Reflection;
using XLua;

[LuaCallCSharp]
public class UIManager : SerializedMonoBehaviour
{
    public Dictionary<string, UIPage> PageDictionary { get { return pageDictionary; } set { pageDictionary = value; } }
    public Transform HomeTrans { get { return homeTrans; } }
    public LuaTable LuaTable { get { return luaTable; } }

    /// <summary>
    /// Returns the instance set in Awake, or on access before that searches the scene with
    /// FindObjectOfType; stays null if no UIManager exists.
    /// </summary>
    public static UIManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<UIManager>();

            return instance;
        }
    }


    /// <summary>
    /// Keys are the page enum's integer value as a decimal string, so a page type with value 3 is
    /// looked up as "3".
    /// </summary>
    [LabelText("页面字典")]
    private Dictionary<string, UIPage> pageDictionary = new Dictionary<string, UIPage>();

    [LabelText("页面根节点")]
    [SerializeField]
    private Transform homeTrans;

    //运行时调入Page的节点
    private Transform runtimePageHome;


    private static UIManager instance;

    #region Lua
    public LuaTable luaTable;
    /// <summary>
    /// Cache of components built by name, keyed by type name; filled by CreatePageComponent, and by
    /// CreateWindowComponent when the new component is a UIPage.
    /// </summary>
    Dictionary<string, UIPage> prototypes = new Dictionary<string, UIPage>();

    #endregion
    private void Awake()
    {
        // Overwrites any earlier instance, so the most recently awakened manager wins.
        instance = this;
    }

    private void Start()
    {
        CreateRuntimePageRoot();
    }

    //PC端调用程序，PC端窗口管理暂定由C#实现，页面跳转使用C#接口，页面逻辑由Lua完成
    public void ShowPage(CommonDefine.UIPageType page)
    {
        Debug.Log("showpage:"+((int)page).ToString());
        UIPage loadPage;
        // A page type missing from the dictionary returns after the log with no further effect.
        if (!pageDictionary.TryGetValue(((int)page).ToString(), out loadPage))
            return;

        Debug.Log("CreateRuntimePage");

        // Uses runtimePageHome, which exists only once Start has run.
        loadPage.InitPage(runtimePageHome.transform);
    }

    public void ClosePage(CommonDefine.UIPageType page)
    {
        Debug.Log("closepage:" + ((int)page).ToString());
        UIPage loadPage;
        if (!pageDictionary.TryGetValue(((int)page).ToString(), out loadPage))
            return;

        loadPage.ClosePage();
    }

    public void ShowWindow(UIWindow win)
    {
        var layer = transform;

        // Clones the given window's GameObject as a child of this manager and initializes the
        // clone, not the template.
        GameObject result = (GameObject)Instantiate(win.gameObject, layer);
        result.GetComponent<UIWindow>().InitWindow();
        // NowLayer is used as a sibling index, so a higher value draws later, on top of earlier
        // siblings.
        result.transform.SetSiblingIndex(win.NowLayer);
    }

    public void CloseWindow(UIWindow win)
    {
        // Destroys within this call rather than at frame end as Destroy would.
        DestroyImmediate(win.gameObject);
    }

    //生成运行时窗口父物体
    private void CreateRuntimePageRoot()
    {
        // Builds the RuntimePages container with a RectTransform reset to zero size and anchored
        // at the parent's top-left corner, anchor (0,1).
        runtimePageHome = new GameObject("RuntimePages").transform;
        runtimePageHome.SetParent(transform);

        var rect = runtimePageHome.gameObject.AddComponent<RectTransform>();
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;

        rect.anchorMin = Vector2.up;
        rect.anchorMax = Vector2.up;
    }

    //生成运行时Page类型,用于Lua调用
    //isRoot表明此Page是否为根节点(左侧菜单、顶部栏等)
    public UIPage CreatePageComponent(string name, bool isRoot = false)
    {
        UIPage prototype;
        // Returns the cached component if this name was built before, so isRoot is ignored on
        // repeat calls.
        if (prototypes.TryGetValue(name, out prototype))
            return prototype;
        // Resolves the type by its full name in the Assembly-CSharp assembly.
        Assembly asm = Assembly.Load("Assembly-CSharp");
        System.Type type = asm.GetType(name);

        GameObject go = new GameObject(name);
        // Root pages hang directly under the manager; others go under RuntimePages, which must
        // already exist.
        if (isRoot)
            go.transform.SetParent(transform);
        else
            go.transform.SetParent(runtimePageHome);

        var rect = go.AddComponent<RectTransform>();
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;

        // Anchors from (0,0) to (0,1) with zero sizeDelta give zero width and the parent's full
        // height along its left edge.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.up;

        UIPage page = (UIPage)go.AddComponent(type);
        // Add would throw on a repeated key, but the early return above already handles names seen
        // before.
        prototypes.Add(name, page);
        return page;
    }

    //生成运行时Window类型,用于Lua调用
    public UIWindow CreateWindowComponent(GameObject go, string name)
    {
        GameObject newGo = new GameObject(name);
        // Created inactive, so the component added below does not get Awake until the object is
        // activated.
        newGo.SetActive(false);
        UIPage prototype;
        if (prototypes.TryGetValue(name, out prototype))
        {
            // On a cache hit, returns a clone of the cached page parented under go instead of
            // building a new component.
            var win = Instantiate(prototype);
            win.transform.SetParent(go.transform);
            return win;
        }
        Assembly asm = Assembly.Load("Assembly-CSharp");
        System.Type type = asm.GetType(name);

        var uiWin = newGo.AddComponent(type);

        newGo.transform.SetParent(go.transform);

        var rect = newGo.AddComponent<RectTransform>();
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;

        // Only UIPage components are cached; a plain UIWindow type is rebuilt on every call.
        var uiPage = uiWin as UIPage;
        if (uiPage != null)
            prototypes.Add(name, uiPage);
        // The cast throws if the named type is not a UIWindow.
        return (UIWindow)uiWin;
    }



    /// <summary>
    /// Only reads the cache; returns null for names not built through the two create methods.
    /// </summary>
    [LuaCallCSharp]
    public UIPage GetUIPageComponent(string name)
    {
        UIPage prototype;
        if (prototypes.TryGetValue(name, out prototype))
            return prototype;
        return null;
    }

    /// <summary>
    /// Reads the same UIPage cache, so it can only return windows that are also UIPages.
    /// </summary>
    [LuaCallCSharp]
    public UIWindow GetUIWindowComponent(string name)
    {
        UIPage prototype;
        if (prototypes.TryGetValue(name, out prototype))
            return prototype;
        return null;
    }
}
