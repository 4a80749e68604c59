/*
 * Activity button for the next function unlock. It shows the star count of the manager's current
 * unlock entry, and it lights an effect when that unlock can be done and is not on the super
 * wheel. While enabled it redraws on each UnlockIconUpdate event. When no unlock entry remains, it
 * hides itself and refreshes the preview activity's data.
 */
using UnityEngine;
using UnityEngine.UI;

public class FucUnlockActBtn : ActButtonBase
{
    private GameObject unlockBtnEffect;
    private GameObject unlockGo;
    private Text unlockStar;
    protected override void OnAwake()
    {
        // The children of AniController are matched by name, so a missing effect or Unlock child
        // leaves its field null.
        var tran = contentGo.transform.Find("AniController");
        actBtnAni = tran.GetComponent<Animator>();
        int childCount = tran.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = tran.GetChild(i);
            switch (child.name)
            {
                case "effect":
                    unlockBtnEffect = child.gameObject;
                    break;
                case "Unlock":
                    unlockGo = child.gameObject;
                    unlockGo.SetActive(false);
                    if (Global.IsInternationalVersion)
                    {
                        unlockGo.transform.localPosition = new Vector3(0, -30);
                    }
                    unlockStar = child.Find("StarNum").GetComponent<Text>();
                    break;
            }
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled button gets no update callbacks; OnDisable
        // removes the same handler.
        EventCenter.AddListener<object>("UnlockIconUpdate",SetContent);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener<object>("UnlockIconUpdate", SetContent);
    }

    public override void SetBtnContent()
    {
        SetContent();
    }

    void SetContent(object obj = null)
    {
        var unlockData = FucUnlockMgr.Instance.curUnlockData;
        // Hiding here also ends the subscription through OnDisable, so no later event redraws an
        // empty entry.
        if (unlockData == null)
        {
            gameObject.SetActive(false);
            ActivityCenterMgr.Instance.RefreshActData("preview", false, false, false);
            return;
        }
        SetActivityName(unlockData.id);
        actBtnAni.enabled = false;
        unlockStar.text = unlockData.star.ToString();
        unlockGo.SetActive(true);
        unlockBtnEffect.SetActive(FucUnlockMgr.Instance.IsCanUnlock() && !FucUnlockMgr.Instance.UnlockOnSuperWheel());
    }
}
