/*
 * Base component for union panels. Awake caches an optional Popup from the same object. InitData
 * moves the panel to the end of its sibling list, which places it on top, then shows it. Hiding
 * raises CloseWindow and hides the panel. With a Popup, showing and hiding run its coroutines.
 * Without one, the panel turns off its own object and sets the main UI visibility flag on the
 * Union channel.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnionUIBase : MonoBehaviour
{
    private Popup _popup;
    private string _uiPath;

    public virtual void Awake()
    {
        _popup = this.gameObject.GetComponent<Popup>();
    }

    public void SetBackInfo(UnityAction onClose = null)
    {
        var backInfo = new BackInfo(name) {close = onClose};
        EventCenter.Invoke("WindowChange", backInfo);
    }
    
    public virtual void InitData(params object[] args)
    {
        transform.SetAsLastSibling();
        this.Display();

        if (Debug.enabled)
        {
            Debug.LogFormat("Union UI is Show :{0}", _uiPath);
        }
    }

    public void SetUiPath(string path)
    {
        _uiPath = path;
    }
    
    public string GetUiPath()
    {
        return _uiPath;
    }

    public void Display()
    {
        if (_popup != null)
        {
            StartCoroutine(_popup.Show());
            return;
        }

        // Without a Popup this only hides the main UI; it does not activate this object.
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Union);
    }

    public virtual void Hiding()
    {
        var backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);

        if (_popup != null)
        {
            CoroutineProxy.Start(_popup.Hide());
        }
        else
        {
            this.gameObject.SetActive(false);
            GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Union);
        }

        if (Debug.enabled)
        {
            Debug.LogFormat("Union UI is hide :{0}", _uiPath);
        }
    }

    public virtual void OnDestroy()
    {
    }
}
