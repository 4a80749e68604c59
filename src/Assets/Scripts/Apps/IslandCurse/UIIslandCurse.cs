/*
 * Shows the curse window: a column of medals, one per curse level, a countdown to the curse's end,
 * a tip about the next level drop, and a button that either claims the reward or leads to
 * building. Medal slots are bound once on awake, with the first child mapped to the highest level.
 * On each open the claimable highlight and button label are set once. A coroutine then refreshes
 * the countdown, the selected medal and the tip every second from IslandCurseMgr.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 岛屿诅咒界面。
/// </summary>
public class UIIslandCurse : UIWin
{
    /// <summary>
    /// 勋章界面的单项UI的预置体。
    /// </summary>
    [SerializeField] private GameObject _medalItemPrefab;

    /// <summary>
    /// 因诅咒等级下降而产生的提示文本。
    /// </summary>
    private Text _levelTipsText;

    /// <summary>
    /// 按钮文本。
    /// </summary>
    private Text _buttonText;

    /// <summary>
    /// 解除诅咒所剩时间提示文本。
    /// </summary>
    private Text _leftTimeText;

    /// <summary>
    /// 勋章UI列表。
    /// </summary>
    private List<MedalInfoUI> _medalInfoUIList = new List<MedalInfoUI>();

    /// <summary>
    /// 显示用的当前诅咒等级。
    /// </summary>
    private int _currentLevel = -1;

    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    private void InitUI()
    {
        // Children of Container are bound by name; a child with any other name is ignored, and a
        // missing expected one leaves its field null.
        Transform containerTrans = _transform.Find("Container");
        for (int i = 0, count = containerTrans.childCount; i < count; i++)
        {
            Transform childTrans = containerTrans.GetChild(i);
            switch (childTrans.name)
            {
                case "Close":
                    childTrans.GetComponent<Button>().onClick.AddListener(() => { Close(); });
                    break;
                case "Content":
                    _levelTipsText = childTrans.Find("Top/Tips").GetComponent<Text>();
                    InitMedalUI(childTrans.Find("Bottom/Medal"));
                    break;
                case "Button":
                    childTrans.GetComponent<Button>().onClick.AddListener(OnClickHandleButton);
                    _buttonText = childTrans.Find("Text").GetComponent<Text>();
                    break;
                case "LeftTime":
                    _leftTimeText = childTrans.GetComponent<Text>();
                    break;
            }
        }
    }

    private void InitMedalUI(Transform parentTrans)
    {
        for (int i = 0, count = parentTrans.childCount; i < count; i++)
        {
            // Medals run from the top level down: with MaxCurseLevel 5, child 0 is level 5 and
            // child 4 is level 1; a sixth child would get level 0.
            _medalInfoUIList.Add(new MedalInfoUI(parentTrans.GetChild(i), _medalItemPrefab, IslandCurseMgr.MaxCurseLevel - i));
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // The claimable highlight and button label are set only on open, while the loop started
        // next keeps the countdown, selection and tip current.
        SetCanGetStatus();
        StartCoroutine(SetStatus());
    }

    /// <summary>
    /// 设置可领取状态显示。
    /// </summary>
    private void SetCanGetStatus()
    {
        for (int i = 0, count = _medalInfoUIList.Count; i < count; i++)
        {
            _medalInfoUIList[i].SetCanGetStatus();
        }

        _buttonText.text = MonoSingleton<IslandCurseMgr>.Instance.Status == RewardStatus.CanGet
            ? Language.GetText("IslandCurse.Button.GetReward")
            : Language.GetText("IslandCurse.Button.ToBuild");
    }

    /// <summary>
    /// 设置显示状态。
    /// </summary>
    private IEnumerator SetStatus()
    {
        WaitForSeconds oneSecond = new WaitForSeconds(1);
        while (true)
        {
            // TotalLeftSecond is read first because it calibrates the manager's CurrentLevel and
            // timestamp, which SetLevelStatus and HoursDemotionToNextLevel then read on the same
            // tick.
            _leftTimeText.text = string.Format(Language.GetText("IslandCurse.Tips.LeftTime"), Utils.GetLeftTimeStringRoughly(MonoSingleton<IslandCurseMgr>.Instance.TotalLeftSecond));
            SetLevelStatus();
            int totalHours = MonoSingleton<IslandCurseMgr>.Instance.HoursDemotionToNextLevel;
            // Above level 1 the tip is about the next drop, at level 1 about the last one; under
            // one full hour, e.g. 2700 s truncating to 0, the hours show as "<1".
            _levelTipsText.text = string.Format(_currentLevel > 1 ? Language.GetText("IslandCurse.Tips.LevelDayGap") : Language.GetText("IslandCurse.Tips.LevelGapLastLevel"), totalHours < 1 ? "<1" : totalHours.ToString());
            yield return oneSecond;
        }
    }

    /// <summary>
    /// 设置诅咒等级状态。
    /// </summary>
    private void SetLevelStatus()
    {
        // The initial -1 never matches a real level, so the first tick always sets the selection;
        // afterwards medals are only touched when the level changes.
        if (_currentLevel == MonoSingleton<IslandCurseMgr>.Instance.CurrentLevel)
        {
            return;
        }

        _currentLevel = MonoSingleton<IslandCurseMgr>.Instance.CurrentLevel;
        for (int i = 0, count = _medalInfoUIList.Count; i < count; i++)
        {
            _medalInfoUIList[i].SetSelectStatus();
        }
    }

    /// <summary>
    /// 点击操作按钮。
    /// </summary>
    private void OnClickHandleButton()
    {
        // Without a claimable reward the button closes this window and opens the island upgrade
        // window instead.
        if (MonoSingleton<IslandCurseMgr>.Instance.Status != RewardStatus.CanGet)
        {
            Close();
            UIIslandUpgrade.Show();
            return;
        }

        // Claiming runs as a coroutine on this window; on success the manager itself closes this
        // window and opens the reward window.
        StartCoroutine(MonoSingleton<IslandCurseMgr>.Instance.GetReward());
    }

    /// <summary>
    /// 勋章信息UI。
    /// </summary>
    private class MedalInfoUI
    {
        /// <summary>
        /// 选中动画对象。
        /// </summary>
        private GameObject _selectGO;

        /// <summary>
        /// 可领取动画对象。
        /// </summary>
        private GameObject _canGetSpineGO;

        /// <summary>
        /// 对应的诅咒等级。
        /// </summary>
        private int _level;

        public MedalInfoUI(Transform parentTrans, GameObject prefab, int level)
        {
            _level = level;
            for (int i = 0, count = parentTrans.childCount; i < count; i++)
            {
                var childTrans = parentTrans.GetChild(i);
                switch (childTrans.name)
                {
                    case "Select":
                        _selectGO = childTrans.gameObject;
                        break;
                    case "CanGetSpine":
                        _canGetSpineGO = childTrans.gameObject;
                        break;
                    case "Name":
                        // The medal name is formatted with this slot's level.
                        childTrans.GetComponent<Text>().text = string.Format(Language.GetText("IslandCurse.Medal.Name"), _level);
                        break;
                }
            }

            // A medal item is created under each slot; its second value is the number of levels
            // below the maximum, e.g. level 5 gets 0 and level 1 gets 4.
            var medal = Object.Instantiate(prefab);
            medal.transform.SetParent(parentTrans, false);
            medal.GetComponent<CurseMedalItem>().SetItem(_level, IslandCurseMgr.MaxCurseLevel - _level);
        }

        /// <summary>
        /// 设置可领取状态。
        /// </summary>
        public void SetCanGetStatus()
        {
            // Only the medal matching CompleteLevel shows the claimable animation; with
            // CompleteLevel 0, as after a reset, none does.
            _canGetSpineGO.SetActive(_level == MonoSingleton<IslandCurseMgr>.Instance.CompleteLevel);
        }

        /// <summary>
        /// 设置选择状态。
        /// </summary>
        public void SetSelectStatus()
        {
            // Only the medal at the current level is marked as selected.
            _selectGO.SetActive(_level == MonoSingleton<IslandCurseMgr>.Instance.CurrentLevel);
        }
    }
}
