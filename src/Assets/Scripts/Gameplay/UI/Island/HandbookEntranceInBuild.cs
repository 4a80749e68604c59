/*
 * Shows the handbook entrance button that matches the handbook's lit build index and registers it
 * as a guide target. A click closes the parent upgrade window and opens the handbook window.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.Serialization;
using util;

#endregion

public class HandbookEntranceInBuild : MonoBehaviour
{
    [SerializeField]
    private GameObject[] btns;
    private UIIslandUpgrade _uiBuild;

    private void OnEnable()
    {
        for (int i = 0; i < this.btns.Length; i++)
        {
            // Only the button whose index equals LightBuild stays active. An index outside the
            // array leaves every button hidden and sets no guide target.
            this.btns[i].SetActive(HandbookMgr.Instance.LightBuild == i);
            if (this.btns[i].activeSelf)
            {
                GuideMgr.Instance.SetTarget(GuideTargetID.HandbookEntInBuild, this.btns[i].transform, GuideTargetType.UI);
            }
        }
    }

    public void OnEntranceClick()
    {
        // Clicks are ignored while the novice guide is at step 15 or earlier, or while the
        // shield-select mask is showing.
        if (!((Global.userData.IsOnNoviceGuide && (Global.userData.Guide <= 15)) || UIIslandUpgrade.MaskMiniShieldSelect.gameObject.activeSelf))
        {
            this.uiBuild.OnClose();
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbook, null, null));
        }
    }

    private UIIslandUpgrade uiBuild
    {
        get
        {
            if (this._uiBuild == null)
            {
                this._uiBuild = base.GetComponentInParent<UIIslandUpgrade>();
            }
            return this._uiBuild;
        }
    }
}
