/*
 * Shows the reward window after a curse is lifted: it plays a break effect and sound, then after a
 * fixed delay reveals the content with a medal for the level passed as the open parameter. The
 * medal is created once on awake, and each open sets its level and restarts the reveal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 岛屿诅咒奖励领取界面。
/// </summary>
public class UIIslandCurseReward : UIWin
{
    /// <summary>
    /// 勋章预置体对象。
    /// </summary>
    [SerializeField] private GameObject _medalPrefab;

    /// <summary>
    /// 诅咒破除效果预置体对象。
    /// </summary>
    [SerializeField] private GameObject _effectPrefab;

    /// <summary>
    /// 内容。
    /// </summary>
    private Transform _contentTrans;

    /// <summary>
    /// 勋章项。
    /// </summary>
    private CurseMedalItem _medalItem;

    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    private void InitUI()
    {
        _contentTrans = _transform.Find("Content");
        for (int i = 0, count = _contentTrans.childCount; i < count; i++)
        {
            Transform childTrans = _contentTrans.GetChild(i);
            switch (childTrans.name)
            {
                case "Medal":
                    var medal = Instantiate(_medalPrefab);
                    // The medal is placed under the Icon child of the Medal object.
                    medal.transform.SetParent(childTrans.Find("Icon"), false);
                    _medalItem = medal.GetComponent<CurseMedalItem>();
                    break;
                case "Close":
                    childTrans.GetComponent<Button>().onClick.AddListener(() => { Close(); });
                    break;
            }
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // The level must arrive as the open parameter, an int; without it the window logs an error
        // and closes at once.
        if (openParams == null)
        {
            Debug.LogError("No openParams to open UIIslandCurseReward");
            Close();
            return;
        }

        int level = (int)openParams;
        // Unlike the curse window's medals, the second value here is always 0.
        _medalItem.SetItem(level, 0);
        StartCoroutine(ShowContent());
    }

    /// <summary>
    /// 显示内容。
    /// </summary>
    private IEnumerator ShowContent()
    {
        // Content stays hidden for 4.5 seconds while the effect and sound play, then the effect is
        // destroyed and the content shown.
        _contentTrans.gameObject.SetActive(false);
        GameObject effect = Instantiate(_effectPrefab);
        AudioPlayer.Play("IslandCurseBroken.mp3");
        yield return new WaitForSeconds(4.5f);
        Destroy(effect);
        _contentTrans.gameObject.SetActive(true);
    }
}
