/*
 * Makes a UI graphic act as a clickable player head. Awake makes sure a Button and a click-audio
 * component exist and routes clicks to OnClick, which opens the more-option popup at this
 * transform. Init must supply the uid and the info callback; until then clicks do nothing, and the
 * label callback is optional.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(MaskableGraphic))]
public class HeadClickUtils : MonoBehaviour 
{
    public delegate CheckIslandInfo OnClickGetInfoHandler();
    public delegate HeadClickInfo OnClickHeadHandler();

    OnClickGetInfoHandler _onClickGetInfoCallBack;
    OnClickHeadHandler _headComonClickCallBack;

    int _uid;

    void Awake()
    {
        Button _button = GetComponent<Button>();
        if (_button == null)
        {
            _button = gameObject.AddComponent<Button>();
            _button.transition = Selectable.Transition.None;
        }
        // A Button without an Animation transition is set to None, so no tint or sprite swap is
        // applied.
        if (_button.transition != Selectable.Transition.Animation)
            _button.transition = Selectable.Transition.None;

        _button.onClick.AddListener(OnClick);

        if (GetComponent<UIClickAudio>() == null)
        {
            gameObject.AddComponent<UIClickAudio>();
        }
    }

    void OnClick()
    {
        if (_onClickGetInfoCallBack == null) return;
        if (_headComonClickCallBack != null)
        {
            // Both callbacks are invoked at click time, so the popup gets fresh data on each
            // click.
            UIMyFriendMoreOption.Show(this.transform, this._uid, _onClickGetInfoCallBack(), _headComonClickCallBack());
        }
        else
        {
            UIMyFriendMoreOption.Show(this.transform, this._uid, _onClickGetInfoCallBack(), null);
        }
    }

	public void Init(int uid , OnClickGetInfoHandler callBack ,OnClickHeadHandler clicCallBack = null)
	{
        _uid = uid;
        _onClickGetInfoCallBack = callBack;
        _headComonClickCallBack = clicCallBack;
	}

   
}
