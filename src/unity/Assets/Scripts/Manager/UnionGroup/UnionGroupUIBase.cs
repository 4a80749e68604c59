/*
 * Base for a union group panel that shows one of five views: create button, join button, unbind
 * button, joined info or nothing info. Subclasses override Show and the three button callbacks
 * that OnAwake wires up, and switch views through the protected helpers. BindGroupRequestCallBack
 * shows the unbind view when the request succeeds and the create view otherwise.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UnionGroupUIBase : MonoBehaviour
{
    [SerializeField]
    protected Button _createBtn;
    [SerializeField]
    protected Button _joinBtn;
    [SerializeField]
    protected Button _unBindBtn;
    [SerializeField]
    protected GameObject _joinedInfo;
    [SerializeField]
    protected GameObject _nothingInfo;

    /// <summary>
    /// Awake stays private and calls the virtual OnAwake, so a subclass that overrides OnAwake must
    /// call base to keep the button listeners.
    /// </summary>
    private void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake()
    {
        _createBtn.onClick.AddListener(OnCreateClickCallBack);
        _joinBtn.onClick.AddListener(OnJoinClickCallBack);
        _unBindBtn.onClick.AddListener(OnExitClickCallBack);
    }

    public virtual void Show()
    {
    }

    public virtual void OnCreateClickCallBack()
    {
    }

    public virtual void OnJoinClickCallBack()
    {
    }

    public virtual void OnExitClickCallBack()
    {
    }

    /// <summary>
    /// Every view is compared with the one given; for example, passing _joinedInfo hides the other
    /// four.
    /// </summary>
    private void ShowInfo(GameObject active)
    {
        _createBtn.gameObject.SetActive(active == _createBtn.gameObject);
        _joinBtn.gameObject.SetActive(active == _joinBtn.gameObject);
        _unBindBtn.gameObject.SetActive(active == _unBindBtn.gameObject);
        _joinedInfo.SetActive(active == _joinedInfo);
        _nothingInfo.SetActive(active == _nothingInfo);
    }

    protected void ShowCreateBtnInfo()
    {
        ShowInfo(_createBtn.gameObject);
    }

    protected void ShowJoinBtnInfo()
    {
        ShowInfo(_joinBtn.gameObject);
    }

    protected void ShowUnBindBtnInfo()
    {
        ShowInfo(_unBindBtn.gameObject);
    }

    protected void ShowJoinedInfo()
    {
        ShowInfo(_joinedInfo);
    }

    protected void ShowNothingInfo()
    {
        ShowInfo(_nothingInfo);
    }

    protected void BindGroupRequestCallBack(JsonData json)
    {
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            ShowUnBindBtnInfo();
        }
        else
        {
            ShowCreateBtnInfo();
        }
    }
}
