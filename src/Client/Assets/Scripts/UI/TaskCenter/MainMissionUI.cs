/*
 * Displays the current main mission from MissionMgr in the task center: name, description, target,
 * a progress bar, reward previews and one button. InitUI finds and caches the child parts by name
 * once, from Awake or from the first SetupContent call. SetupContent fills everything and can
 * animate the name change, while SetupStatus updates only the target, progress and button. The
 * button either claims the reward when the mission is done, or closes the task center and jumps to
 * the mission's destination.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MainMissionUI : MonoBehaviour
{
    /// <summary>
    /// Button sprite used when the mission is done and can be claimed; _goButtonSprite is used
    /// otherwise.
    /// </summary>
    [SerializeField] private Sprite _getButtonSprite;
    [SerializeField] private Sprite _goButtonSprite;
    private Transform _transform;
    private GameObject _contentGO;
    private GameObject _noMissionGO;
    private Text _nameText;
    private Text _descriptionText;
    private Text _targetText;
    private Text _progressText;
    private Button _button;
    private Image _buttonImage;
    private Language _buttonLanguage;
    private Text _buttonText;
    private RectTransform _progressRectTrans;
    private Transform _rewardRootTrans;
    private GameObject _changeEffectGO;

    private GameObject _rewardPrefab;
    /// <summary>
    /// Starts with the template item found under Rewards; ShowByAutoLoadPreviewItem gets this list
    /// together with _rewardPrefab and the root.
    /// </summary>
    private List<RewardPreviewItem> _rewardItemList = new List<RewardPreviewItem>();

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        // A set _transform marks the lookup as done, so the calls from Awake and SetupContent run
        // it only once.
        if (null != _transform)
        {
            return;
        }
        _transform = transform;
        _noMissionGO = _transform.Find("NoMissionTips").gameObject;
        var content = _transform.Find("Content");
        _contentGO = content.gameObject;

        for (int i = 0, count = content.childCount; i < count; ++i)
        {
            var child = content.GetChild(i);
            switch (child.name)
            {
                case "Title":
                    var nameMaskTrans = child.Find("NameMask");
                    _nameText = nameMaskTrans.Find("Name").GetComponent<Text>();
                    // The name mask is hidden for alphabetic languages.
                    nameMaskTrans.gameObject.SetActive(!Utils.IsCurrentAlphabeticLanguage());
                    break;
                case "Shuaxin_effect":
                    _changeEffectGO = child.gameObject;
                    break;
                case "Description":
                    _descriptionText = child.Find("Viewport/Text").GetComponent<Text>();
                    break;
                case "Target":
                    _targetText = child.Find("Tips").GetComponent<Text>();

                    var progressTrans = child.Find("Progress");
                    _progressRectTrans = progressTrans.Find("Foreground").GetComponent<RectTransform>();
                    _progressText = progressTrans.Find("Value").GetComponent<Text>();
                    break;
                case "Rewards":
                    _rewardRootTrans = child.Find("Group");
                    var rewardPreviewTrans = _rewardRootTrans.GetChild(0);
                    _rewardItemList.Add(rewardPreviewTrans.GetComponent<RewardPreviewItem>());
                    _rewardPrefab = rewardPreviewTrans.gameObject;
                    break;
                case "Button":
                    _button = child.GetComponent<Button>();
                    _button.onClick.AddListener(OnClickButton);
                    _buttonImage = child.GetComponent<Image>();
                    _buttonText = child.GetComponentInChildren<Text>();
                    _buttonLanguage = child.GetComponentInChildren<Language>();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the effect so a tween cut short by disabling does not leave it showing.
    /// </summary>
    private void OnDisable()
    {
        _changeEffectGO.SetActive(false);
    }

    private void OnClickButton()
    {
        MainMissionData data = MonoSingleton<MissionMgr>.Instance.mainMissionData;
        if (data == null)
        {
            return;
        }
        if (data.IsDone())
        {
            // Disabled so a second click cannot send another claim; SetButton enables it again on
            // the next status update.
            _button.enabled = false;
            MonoSingleton<MissionMgr>.Instance.GetMainMissionReward();
        }
        else
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter, null);
            CoroutineProxy.Start(JumpInfoHelper.Jump(data.jumpType, JumpFormType.MainMission, data.key));
        }
    }

    public IEnumerator SetupContent(bool showTween = false)
    {
        if (null == _transform)
        {
            InitUI();
        }
        MainMissionData data = MonoSingleton<MissionMgr>.Instance.mainMissionData;

        // With no mission only the tips show, and the rest of the setup is skipped.
        _noMissionGO.SetActive(null == data);
        _contentGO.SetActive(null != data);

        if (data != null)
        {
            _descriptionText.text = data.Description;
            data.reward.ShowByAutoLoadPreviewItem(_rewardPrefab, _rewardRootTrans, _rewardItemList);

            SetupStatus(data);

            // Name swap: slide the name 100 to the right and fade it out over 0.6 s, set the new
            // text, then slide back and fade in over another 0.6 s. Without showTween the text is
            // set at once and the coroutine ends without waiting.
            var time = 0.6f;
            var posTween = _nameText.rectTransform;
            if (showTween)
            {
                _changeEffectGO.SetActive(true);
                posTween.DOAnchorPos(new Vector2(100f, 0), time);
                _nameText.DOFade(0f, time);
                AudioPlayer.Play("StarGain.mp3");
                yield return new WaitForSeconds(time);
            }
            _nameText.text = data.Name;
            if (showTween)
            {
                posTween.DOAnchorPos(new Vector2(0f, 0), time);
                _nameText.DOFade(1f, time);
                yield return new WaitForSeconds(time);
                _changeEffectGO.SetActive(false);
            }
        }
    }

    public void SetupStatus(MainMissionData data)
    {
        _targetText.text = data.Target;
        _progressText.text = data.ProgressText;
        // The bar is 0 wide when current is 0 or less, and otherwise grows from 13 to 148 by
        // Progress, which Lerp clamps to 0..1. For example, Progress 0.5 gives 13 + 0.5 × 135 =
        // 80.5. The height stays 13.
        const float minWidth = 13f;
        const float maxWidth = 148f;
        var width = data.current <= 0
            ? 0f
            : Mathf.Lerp(minWidth, maxWidth, data.Progress);
        _progressRectTrans.sizeDelta = new Vector2(width, minWidth);

        SetButton();
    }

    /// <summary>
    /// Reads mainMissionData from MissionMgr rather than the data passed to SetupStatus, so that
    /// field must not be null when this runs.
    /// </summary>
    private void SetButton()
    {
        _button.enabled = true;
        if (MonoSingleton<MissionMgr>.Instance.mainMissionData.IsDone())
        {
            _buttonImage.sprite = _getButtonSprite;
            _buttonText.text = Language.GetText("UI.DailyTask.claim", true);
            _buttonLanguage.SetEffectType(Language.TextEffectType.ShadowYellow);
        }
        else
        {
            _buttonImage.sprite = _goButtonSprite;
            _buttonText.text = Language.GetText("UI.DailyTask.btnGo", true);
            _buttonLanguage.SetEffectType(Language.TextEffectType.ShadowBlue);
        }
    }

}
