/*
 * Slides a UI panel up when the on-screen keyboard appears and back down when it hides. Update
 * compares the last seen keyboard visibility with the current one and starts the MoveUI coroutine
 * on each change, after stopping any move still pending. On showing, the keyboard height is read
 * natively (Android visible frame or iOS keyboard area), scaled into popup canvas units and
 * reduced by offset, and root is tweened up by the result. On hiding, root is tweened back to the
 * origin after a short delay.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class KeyboardMover : MonoBehaviour
{
    /// <summary>
    /// Subtracted from the scaled keyboard height; it is meant to be set through the OnSetOffset
    /// callback, which runs just before the height is measured.
    /// </summary>
    [HideInInspector]public int offset;
    public RectTransform root;
    public Action OnSetOffset;

    /// <summary>
    /// Last computed lift in canvas units; it is kept between shows, so when OnSetOffset is null
    /// the previous value is reused.
    /// </summary>
    private int _height;
    private bool _keyboardVisible;
    private Coroutine _cMove;

    /// <summary>
    /// Keyboard height in screen pixels: 0 on platforms other than Android and iPhone, and 0 while
    /// the keyboard has not yet been laid out.
    /// </summary>
    private int KeyboardHeight
    {
        get
        {
            if (Utils.IsAndroid())
            {
                using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                    var view = activity.Call<AndroidJavaObject>("getWindow").Call<AndroidJavaObject>("getDecorView");
                    using (var rect = new AndroidJavaObject("android.graphics.Rect"))
                    {
                        view.Call("getWindowVisibleDisplayFrame", rect);
                        // The visible frame shrinks by whatever covers the window, so full screen
                        // height minus the frame height gives the covered part.
                        return Screen.height - rect.Call<int>("height");
                    }
                }
            }
            if (Utils.IsIPhone())
            {
                return (int)TouchScreenKeyboard.area.height;
            }
            return 0;
        }
    } 

	private void Update()
	{
	    // XOR is true only when the stored state and the live state differ, so this runs once per
	    // show or hide and not on every frame.
	    if (_keyboardVisible ^ TouchScreenKeyboard.visible)
	    {
	        if (_cMove != null)
	        {
	            StopCoroutine(_cMove);
	        }
	        // The old state is passed, so true means the keyboard was visible and is now hiding.
	        _cMove = StartCoroutine(MoveUI(_keyboardVisible));
	        _keyboardVisible = TouchScreenKeyboard.visible;
	    }
	}

    private IEnumerator MoveUI(bool isDown)  
    {
        if (isDown)
        {
            yield return new WaitForSeconds(0.2f);
            // Killing running tweens on root keeps a half-finished opposite slide from fighting
            // the new one.
            DOTween.Kill(root);
            ShortcutExtensions46.DOAnchorPos(root, Vector2.zero, 0.2f).SetEase(Ease.Linear);
            AudioPlayer.Play("PanelHide.mp3");
        }
        else
        {
            if (OnSetOffset != null)
            {
                OnSetOffset();
                _height = KeyboardHeight;
                // The height can read 0 for a few frames after the keyboard opens, so it is polled
                // once per frame until a nonzero value arrives.
                while (_height == 0)
                {
                    yield return null;
                    _height = KeyboardHeight;
                }
                yield return new WaitForSeconds(0.28f);
                _height = KeyboardHeight;
                // Example: a 768 px keyboard on a 1920 px screen with a 1334-unit popup rect gives
                // 768/1920*1334 = 533; plus 114 is 647; with offset 200 the lift is 447, and any
                // offset at or above 647 gives 0.
                _height = (int)((float)_height / Screen.height * (Global.canvas.Popup.transform as RectTransform).rect.height);
                _height += 114;
                _height = offset < _height ? _height - offset : 0;
            }
            DOTween.Kill(root);
            ShortcutExtensions46.DOAnchorPos(root, Vector2.up * _height, 0.2f).SetEase(Ease.Linear);
            AudioPlayer.Play("PanelShow.mp3");
        }
    }
}
