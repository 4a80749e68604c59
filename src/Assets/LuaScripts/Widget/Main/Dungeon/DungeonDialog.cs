/*
 * Shows short hint bubbles during a dungeon battle in response to EventCenter events: boss
 * weakness, misses, rage, shell shots, running out of shells, and idle time without attacking.
 * Handlers only set the text and a visible flag. Update acts only between the enter and exit
 * battle events: it pops the dialog in with a scale tween, and once that tween stops it starts a
 * shrink that hides the dialog after a two-second delay. Each hint kind has its own cap per
 * battle, and ResetData clears the counters and the used-text lists on every battle entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using DG.Tweening;
using DG;
[Hotfix]
public class DungeonDialog : MonoBehaviour
{
    [SerializeField]
    private GameObject dialog;
    [SerializeField]
    private Text text;
    bool inBattle;
    /// <summary>
    /// Local timestamp after which the no-attack hint may fire. It is pushed forward on battle
    /// entry, on each shell shot and on each no-attack hint.
    /// </summary>
    private long markTime;
    /// <summary>
    /// Idle delay added to markTime after a shot or a no-attack hint; noHandleDelay0 is the shorter
    /// delay used on battle entry.
    /// </summary>
    private long noHandleDelay = 12;
    private long noHandleDelay0 = 6;

    private int showNoShellCount = 0;
    private bool markNoShell;

    private bool weakMark;
    /// <summary>
    /// Counts shell shots since the last miss hint. Starting at 5 lets the first miss hint show at
    /// once; after that, five more shots are needed before the next one.
    /// </summary>
    private int missInterval = 5;
    private int ShowMissCount = 0;

    private List<int> weakShowIndexList = new List<int>();

    private bool showDouble;
    private int firstRageBomb;//连击时，首次打黄球次数

    private bool visible;
    private List<int> rageShowIndexList = new List<int>();
    private int rageTextShowCount;
    private int noAttackShowCount;
    private List<int> noAttackShowIndexList = new List<int>();
    
    Tween tween;
    void Awake()
    {
        EventCenter.AddListener<object>("EnterDungeonBattle", OnEnterBattle);
        EventCenter.AddListener<object>("ExitDungeonBattle", OnExitBattle);

        EventCenter.AddListener<object>("DungeonBossWeak", OnWeak);
        EventCenter.AddListener<object>("DungeonShellBomb", OnShellBomb);
        EventCenter.AddListener<object>("DungeonMiss", OnMiss);
        EventCenter.AddListener<object>("DungeonRage", OnDouble);
        EventCenter.AddListener<object>("ShellChanged", OnShellChange);
    }
    void OnDestroy()
    {
        EventCenter.RemoveListener<object>("EnterDungeonBattle", OnEnterBattle);
        EventCenter.RemoveListener<object>("ExitDungeonBattle", OnExitBattle);

        EventCenter.RemoveListener<object>("DungeonBossWeak", OnWeak);
        EventCenter.RemoveListener<object>("DungeonShellBomb", OnShellBomb);
        EventCenter.RemoveListener<object>("DungeonMiss", OnMiss);
        EventCenter.RemoveListener<object>("DungeonRage", OnDouble);
        EventCenter.RemoveListener<object>("ShellChanged", OnShellChange);
    }

    void Start()
    {
        dialog.SetActive(false);
    }

    void OnEnterBattle(object parms)
    {
        ResetData();
        inBattle = true;
        dialog.SetActive(false);
        markTime = NewDays.LocalTimeStamp + noHandleDelay0;
    }

    void OnExitBattle(object parms)
    {
        inBattle = false;
        dialog.SetActive(false);
    }

    void OnShellChange(object parms)
    {
        if (Global.userData.Shell.ValueInt == 0)
        {
            markNoShell = true;
        }
    }

    void OnWeak(object parms)
    {
        // The weakness hint shows once per battle; only ResetData clears weakMark.
        if (weakMark == true) { return; }
        weakMark = true;
        visible = true;
        text.text = GetTextFormKey("Dungeon.Dialog.Weak");
    }

    /// <summary>
    /// With index -1, a random suffix is drawn within the length of the "Dungeon.Dialog.Weak" text
    /// array; otherwise the given index is appended to the key.
    /// </summary>
    private string GetTextFormKey(string key, int index = -1)
    {
        if (index == -1)
        {
            return Language.GetText(key + UnityEngine.Random.Range(0, Language.GetArray("Dungeon.Dialog." + "Weak").Length), true);
        }
        else
        {
            return Language.GetText(key + index, true);
        }
    }

    void OnMiss(object parms)
    {
        if (ShowMissCount < 2 && missInterval > 4)
        {
            ShowMissCount++;
            missInterval = 0;
            visible = true;
            text.text = GetTextFormKey("Dungeon.Dialog.Miss", GetTextIndex(ref weakShowIndexList, "Dungeon.Dialog.Miss"));
        }
    }

    void OnDouble(object parms)
    {
        showDouble = true;
        firstRageBomb = 0;
    }

    void OnShellBomb(object parms)
    {
        // Any shot restarts the idle countdown, so the no-attack hint needs a full noHandleDelay
        // with no shots.
        markTime = NewDays.LocalTimeStamp + noHandleDelay;
        missInterval += 1;
        if (DungeonSceneManager.isRage)
        {
            firstRageBomb += 1;
        }

        // Rage text takes priority; the no-shell text can show only on a shot where the rage text
        // does not apply.
        if (showRageTextEnable)
        {
            ShowRageText();
        }
        else if (showNoShellTextEnable)
        {
            ShowNoShellText();
        }
    }

    private void Update()
    {
        if (!inBattle) { return; }

        if (showNoAttackTextEnable)
        {
            ShowNoAttackText();
        }

        if (visible)
        {
            visible = false;
            DialogActive(true);
        }

        if (visible == false && null != tween && false == tween.IsPlaying())
        {
            DialogActive(false);
        }
    }

    void ShowNoShellText()
    {
        markNoShell = false;
        showNoShellCount += 1;
        visible = true;
        text.text = Language.GetText("Dungeon.Dialog.noShell", true);
    }

    void ShowRageText()
    {
        showDouble = false;
        rageTextShowCount += 1;
        visible = true;
        text.text = GetTextFormKey("Dungeon.Dialog.double", GetTextIndex(ref rageShowIndexList, "Dungeon.Dialog.double"));
    }

    void ShowNoAttackText()
    {
        markTime = NewDays.LocalTimeStamp + noHandleDelay;
        visible = true;
        text.text = GetTextFormKey("Dungeon.Dialog.NoAttack", GetTextIndex(ref noAttackShowIndexList, "Dungeon.Dialog.NoAttack"));
        noAttackShowCount += 1; ;
    }

    /// <summary>
    /// Draws a random index into the text array for key. It redraws while the index was already
    /// used this battle, until every index has been used; after that, repeats are allowed. Returns
    /// 0 when the array is empty. Example: with max 3 and list {0,2}, it loops until it draws 1.
    /// </summary>
    int GetTextIndex(ref List<int> list, string key)
    {
        int max = Language.GetArray(key).Length;
        if (max <= 0) { return 0; }
        int index = 0;

        do
        {
            index = UnityEngine.Random.Range(0, max);
        } while (list.Contains(index) && list.Count < max);

        list.Add(index);
        return index;
    }

    #region GET
    bool showNoShellTextEnable
    {
        get
        {
            return markNoShell && showNoShellCount < 1;
        }
    }

    bool showRageTextEnable
    {
        get
        {
            // True on the second shot made during rage after the latest DungeonRage event, and at
            // most twice per battle.
            return rageTextShowCount < 2 && DungeonSceneManager.isRage && showDouble && firstRageBomb == 2;
        }
    }

    bool showNoAttackTextEnable
    {
        get
        {
            // True once markTime has passed. Up to four no-attack hints show per battle, and each
            // one pushes markTime forward again.
            return noAttackShowCount < 4 && markTime - NewDays.LocalTimeStamp < 0;
        }
    }
    #endregion

    void DialogActive(bool active)
    {
        // Kills any tween still running on the dialog's transform so a new animation does not
        // compete with an old one.
        dialog.transform.DOKill(false);

        if (active)//true
        {
            dialog.SetActive(true);
            dialog.transform.localScale = Vector3.zero;
            tween = dialog.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            tween = dialog.transform.DOScale(Vector3.zero, 0.15f).SetDelay(2).SetEase(Ease.InQuad).OnComplete(
                () =>
                {
                    dialog.SetActive(false);
                }
                );

        }
    }




    void ResetData()
    {
        weakShowIndexList.Clear();
        rageShowIndexList.Clear();
        noAttackShowIndexList.Clear();

        showDouble = false;
        markNoShell = false;
        weakMark = false;
        ShowMissCount = 0;
        rageTextShowCount = 0;
        noAttackShowCount = 0;


        showNoShellCount = 0;
        missInterval = 5;
        firstRageBomb = 0;
    }
}
