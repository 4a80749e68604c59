/*
 * Pops in a set of objects one after another whenever the component is enabled or Show is called.
 * All of them are first set to zero scale, then each grows to full size with an overshoot ease,
 * gap seconds apart.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIGroupAppear : MonoBehaviour
{
    public GameObject[] items = new GameObject[0];
    public float gap = 0.05f;
    public float duration = 0.2f;

    private void OnEnable()
    {
        Show();
    }

    public void SetupItems(GameObject[] items)
    {
        this.items = items;
    }

    public void Show()
    {
        StopAllCoroutines();
        // No coroutine can start on an inactive object, so this waits for OnEnable to call Show.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Appear());
        }
    }

    private IEnumerator Appear()
    {
        foreach (GameObject item in items)
        {
            if (item != null)
            {
                item.transform.localScale = Vector3.zero;
            }
        }
        WaitForSeconds wait = new WaitForSeconds(gap);
        foreach (GameObject item in items)
        {
            if (item != null)
            {
                item.transform.DOScale(Vector3.one, duration).SetEase(Ease.OutBack);
                yield return wait;
            }
        }
    }
}
