/*
 * Animates a star image that pops out at a world position, bounces down and drifts right, then
 * passes its UI-space rectangle to "StarFly" listeners and hides. The last instance to run Awake
 * is stored statically, so effectCount reads and writes that instance's count of stars in flight.
 */
#region Using Directives

using DG.Tweening;
using System.Collections;
using UnityEngine;
using util;

#endregion

public class BuildStar : MonoBehaviour
{
    private static BuildStar buildStar;
    private int effectNum;
    private Transform img;
    private float up = 1f;
    private Transform endPos;

    /// <summary>
    /// Reading clamps a negative count to zero and stores the zero back. Using it before any
    /// instance has run Awake fails on the null instance.
    /// </summary>
    public static int effectCount
    {
        get
        {
            if (buildStar.effectNum < 0)
            {
                buildStar.effectNum = 0;
            }
            return buildStar.effectNum;
        }
        set
        {
            buildStar.effectNum = value;
        }
    }

    public IEnumerator PlayStarEffect(Vector3 startPos, Hashtable ht, float delay = 0f)
    {
        this.effectNum++;
        yield return new WaitForSeconds(delay);
        this.img.position = startPos;
        this.img.localScale = Vector3.one;
        this.img.gameObject.SetActive(true);
        yield return 0;
        AudioPlayer.Play("StarAppear.mp3");
        this.img.DOLocalMove(this.img.localPosition + (Vector3.down * 200f), this.up, false).SetEase<Tweener>(Ease.OutBounce);
        this.transform.DOMove(this.transform.position + (Vector3.right * 1f), this.up, false).SetEase<Tweener>(Ease.OutQuart);
        yield return new WaitForSeconds(this.up);
        this.img.transform.LookAt(Global.Camera.transform);
        Rect pos = UIUtils.WorldSpaceToUISpace(this.img.transform as RectTransform, UIMain.uimain.starflyContainer);
        EventCenter.Invoke("StarFly", pos);
        this.img.gameObject.SetActive(false);
        // ht must hold int values under "targetLevel" and "index". With targetLevel 3 and a
        // building at level 2 the count drops by one again; at level 3 or higher it stays raised.
        if (((int) ht["targetLevel"]) > Global.islandData.buildings[(int) ht["index"]])
        {
            this.effectNum--;
        }
    }

    private void Awake()
    {
        buildStar = this;
        this.img = base.transform.GetChild(0);
        this.img.gameObject.SetActive(false);
    }
}
