/*
 * Shows a short text tip beside a UI element from one shared instance and hides it two seconds
 * later. Show is a coroutine: the first call loads the prefab asynchronously and keeps the request
 * so OnDestroy can unload it, and later calls reuse the same instance. Each call restarts the hide
 * timer, so a newer tip always gets its full two seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILittleTip : MonoBehaviour
{
    private const float ShowDuration = 2f;

    private static UILittleTip s_instance;
    private static GameAssetRequest s_request;

    [SerializeField]
    private Text _text;

    private Coroutine _hideCoroutine;

    public static IEnumerator Show(RectTransform target, string text, Vector2 offset)
    {
        if (s_instance == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/UI/UILittleTip");
            yield return s_request;
            s_instance = Instantiate(s_request.asset as GameObject).GetComponent<UILittleTip>();
        }
        RectTransform rect = s_instance.transform as RectTransform;
        // Parenting to the target first makes the offset relative to the target; reparenting to
        // the root then keeps that world position while drawing above the target's siblings.
        rect.SetParent(target, false);
        rect.anchoredPosition = offset;
        rect.SetParent(target.root, true);
        rect.SetAsLastSibling();
        s_instance._text.text = text;
        s_instance.gameObject.SetActive(true);
        // Stopping the older countdown keeps an earlier tip's timer from hiding this one early.
        if (s_instance._hideCoroutine != null)
        {
            s_instance.StopCoroutine(s_instance._hideCoroutine);
        }
        s_instance._hideCoroutine = s_instance.StartCoroutine(s_instance.HideLater());
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(ShowDuration);
        gameObject.SetActive(false);
        _hideCoroutine = null;
    }

    private void OnDestroy()
    {
        s_instance = null;
        s_request.Unload();
    }
}
