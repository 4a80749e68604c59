/*
 * Shows one shared property dialog: on first use, Show loads the prefab, instantiates it and keeps
 * its component as Instance, then displays it. Its text, animation name and confirm action come
 * from PropertyDialogPanel's context, so that context must be set before Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PropertyDialogPanel : MonoBehaviour
{
    public static PropertyDialogPanel Instance { get; private set; }
    /// <summary>
    /// Static, so OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest request;
    public Popup popup;
    public Text conent;
    public PropSpineController propertySpine;
    private void OnDestroy()
    {
        request.Unload();
    }

    /// <summary>
    /// 显示道具对话框
    /// </summary>
    public static IEnumerator Show()
    {
        if (Instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/Shop/PropertyDialogPanel");
            yield return request;
            var go = GameObject.Instantiate(request.asset as GameObject) as GameObject;
            Instance = go.GetComponent<PropertyDialogPanel>();
        }
        Instance.ShowInternal();
    }

    /// <summary>
    /// 仅显示UI不涉及GameObject的创建与删除,
    /// 不能人为调用此方法
    /// </summary>
    void ShowInternal()
    {
        // Leaving early when already visible keeps WindowChange from being raised twice.
        if (popup.visible)
            return;

        var winfo = new BackInfo(name);
        // Hide is handed over as the close callback.
        winfo.close = Hide;
        EventCenter.Invoke("WindowChange", winfo);

        CoroutineProxy.Start(popup.Show());
        conent.text = context.content;
        propertySpine.Play(context.propertyName);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Hide()
    {
        var winfo = new BackInfo(Instance.name);
        EventCenter.Invoke("CloseWindow", winfo);
        CoroutineProxy.Start(popup.Hide());
    }

    /// <summary>
    /// 确认按钮回调
    /// </summary>
    public void OnConfirm()
    {
        // When a confirm callback is set, it runs instead of Hide, so the dialog stays open unless
        // the callback closes it.
        if (context.onConfirm != null)
            context.onConfirm();
        else
            Hide();
    }

    private PropertyDialogContext context
    {
        get
        {
            return PropertyDialogContext.Instance;
        }
    }
}
