/*
 * Animates a selected shop tab dropping into place. Prepare hides the chosen tab's button and
 * every selected image. After 0.3 seconds the chosen selected image is shown and DropPercent is
 * tweened linearly from 1 to 0 over 0.3 seconds. Each value is mapped through the "shopTabDrop"
 * curve to a vertical offset of the image.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(TabGroup))]
public class UIShopTabShower : MonoBehaviour
{
    private TabGroup _tabs;
    private RectTransform _tarRect;

    private TabGroup Tabs
    {
        get
        {
            // Cached on first use. RequireComponent makes sure a TabGroup exists on the same
            // object.
            if (_tabs == null)
            {
                _tabs = GetComponent<TabGroup>();
            }

            return _tabs;
        }
    }

    public IEnumerator Show(int index)
    {
        // An out-of-range index ends the coroutine without changing any tab.
        if (index < 0 || index >= Tabs.ButtonCount)
            yield break;
        Prepare(index);

        yield return new WaitForSeconds(0.3f);

        DropPercent = 1f;
        _tarRect.gameObject.SetActive(true);
        DOTween.To(() => DropPercent, x => DropPercent = x,
            0f, 0.3f).SetEase(Ease.Linear);
    }

    private void Prepare(int index)
    {
        _tarRect = Tabs.Buttons[index].selectedImage;
        for (int i = 0, imax = Tabs.ButtonCount; i < imax; i++)
        {
            Tabs.Buttons[i].button.gameObject.SetActive(!(i == index));
            Tabs.Buttons[i].selectedImage.gameObject.SetActive(false);
        }
    }

    public float DropPercent
    {
        get
        {
            // DOTween reads this getter for its start value. It reports the current y position as
            // a fraction of the image height.
            return _tarRect.anchoredPosition.y / _tarRect.rect.height;
        }
        set
        {
            // x is pinned to 0. y is the height times the curve's value, so the curve shapes the
            // drop.
            _tarRect.anchoredPosition = new Vector2(0, _tarRect.rect.height * CurveRecord.GetCurve("shopTabDrop").Evaluate(value));
        }
    }
}
