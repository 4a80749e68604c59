/*
 * Shows or hides the object, and each time it is shown pops it from half to full scale over 0.5
 * seconds with an overshooting ease.
 */
using UnityEngine;
using DG.Tweening;


public class AttackCannotText : MonoBehaviour
{
    public void SetActive(bool isShow)
    {
        gameObject.SetActive(isShow);
        if (isShow)
        {
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
    }
}
