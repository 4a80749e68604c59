/*
 * Shows a sign button or a signed mark from the union's UnionSign model. Init subscribes to its
 * state event and applies the current state at once; clicks only request signing, and the view
 * changes when the model raises the event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnionSignPanel : MonoBehaviour
{
    [SerializeField]
    private Button _signBtn;
    [SerializeField]
    private GameObject _signedMark;

    private UnionSign _unionSign;

    private void Awake()
    {
        _signBtn.onClick.AddListener(OnSignClick);
    }

    public void Init()
    {
        // Unsubscribing first keeps a repeated Init from adding duplicate handlers.
        if (_unionSign != null)
        {
            _unionSign.OnUnionSignStateChangedEvent -= OnSignStateChanged;
        }
        _unionSign = CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionSign();
        _unionSign.OnUnionSignStateChangedEvent += OnSignStateChanged;
        OnSignStateChanged(_unionSign.Sign);
    }

    private void OnSignStateChanged(bool isSign)
    {
        _signBtn.gameObject.SetActive(!isSign);
        _signedMark.SetActive(isSign);
    }

    private void OnSignClick()
    {
        _unionSign.RequestSign();
    }

    private void OnDestroy()
    {
        if (_unionSign != null)
        {
            _unionSign.OnUnionSignStateChangedEvent -= OnSignStateChanged;
        }
    }
}
