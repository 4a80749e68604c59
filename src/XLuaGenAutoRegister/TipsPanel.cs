/*
 * One shared message box, created on the first Show from the Common/UI/TipsPanel asset and kept
 * across scene loads. Show fills in the text, shows the cancel button only when a cancel callback
 * is given, and brings the panel to the front. Either button hides the panel and then calls its
 * callback. IsDisableBackbtn reports whether the panel is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : MonoBehaviour
{
    public enum TipsPanelType
    {
        Normal,
        Relogin,
    }

    public class Param
    {
        public string content;
        public Action onOkClick;
        public Action onCancelClick;
        public TipsPanelType tipsType = TipsPanelType.Normal;

        public Param(string content)
        {
            this.content = content;
        }
    }

    private static TipsPanel s_instance;

    [SerializeField]
    private Text _content;
    [SerializeField]
    private Button _okBtn;
    [SerializeField]
    private Button _cancelBtn;

    private Param _param;

    public static bool IsDisableBackbtn
    {
        get { return s_instance != null && s_instance.gameObject.activeSelf; }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _okBtn.onClick.AddListener(OnOkClick);
        _cancelBtn.onClick.AddListener(OnCancelClick);
    }

    public static void Show(Param param)
    {
        if (s_instance == null)
        {
            s_instance = Instantiate(GameAssets.Load<GameObject>("Common/UI/TipsPanel")).GetComponent<TipsPanel>();
        }
        // A visible Relogin tip cannot be replaced: further Show calls are dropped until one of
        // its buttons closes it.
        if (s_instance._param != null && s_instance._param.tipsType == TipsPanelType.Relogin && s_instance.gameObject.activeSelf)
        {
            return;
        }
        s_instance._param = param;
        s_instance._content.text = param.content;
        s_instance._cancelBtn.gameObject.SetActive(param.onCancelClick != null);
        s_instance.transform.SetAsLastSibling();
        s_instance.gameObject.SetActive(true);
    }

    private void OnOkClick()
    {
        // Hiding first lets the callback call Show again and open a new tip that stays visible.
        gameObject.SetActive(false);
        if (_param.onOkClick != null)
        {
            _param.onOkClick();
        }
    }

    private void OnCancelClick()
    {
        gameObject.SetActive(false);
        if (_param.onCancelClick != null)
        {
            _param.onCancelClick();
        }
    }
}
