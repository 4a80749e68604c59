/*
 * Fills the share watermark with the player's shortened nick, stars and island progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHandbookWartermark : MonoBehaviour
{
    [SerializeField] private Text nick;
    [SerializeField] private Text level;
    [SerializeField] private Text txtSchedule;
    [SerializeField] private Slider schedule;

    public void Show()
    {
        gameObject.SetActive(true);
        nick.text = Utils.ShortenNick(Global.userData.nick, 6);
        level.text = Global.userData.stars.ToString();
        txtSchedule.text = string.Format("{0}/{1}", HandbookMgr.Instance.LightenNum, Global.userData.maxIslandId);
        // For example, islandId 3 with maxIslandId 10 gives 0.3.
        schedule.value = Global.islandData.islandId * 1f / Global.userData.maxIslandId;
    }
}
