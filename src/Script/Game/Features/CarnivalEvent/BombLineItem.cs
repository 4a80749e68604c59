/*
 * Drives one wire of the carnival bomb-defuse screen. Awake finds the child widgets by name.
 * SetItem binds a line index and the bomb data, then locks the buttons and shows the looping flag
 * if that line is already cut. Either button asks the carnival manager to defuse this index.
 * ShowCutResult later plays the right or wrong flag animation and calls back when it ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;
using System;

public class BombLineItem : MonoBehaviour
{
    private Transform _transform;
    private Button _defuseButton;
    private Button _lineButton;
    private Text _cutterNameText;
    private SkeletonGraphic _wrongEffectSpine;
    private DynamicSpine _flagSpine;

    private int _index;
    private CarnivalBombData _bombData;
    private BombLineInfo _lineInfo;

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;
        // Only direct children are scanned; a child that is absent leaves its field null, and the
        // Spine child must hold both WrongEffect and FlagSpine.
        for (int i = 0, count = _transform.childCount; i < count; i++)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Line":
                    _lineButton = child.GetComponent<Button>();
                    // The wire and the defuse button share one handler, so clicking either sends
                    // the same defuse request.
                    _lineButton.onClick.AddListener(OnClickButton);
                    break;
                case "Button":
                    _defuseButton = child.GetComponent<Button>();
                    _defuseButton.onClick.AddListener(OnClickButton);
                    break;
                case "Spine":
                    _wrongEffectSpine = child.Find("WrongEffect").GetComponent<SkeletonGraphic>();
                    _flagSpine = child.Find("FlagSpine").GetComponent<DynamicSpine>();
                    break;
                case "Name":
                    _cutterNameText = child.GetComponent<Text>();
                    break;
                default:
                    break;
            }
        }
    }

    private void OnClickButton()
    {
        // Clicks are dropped while the bomb effect plays, and once HasSelfCut is true a tip is
        // shown instead of another defuse.
        if (_bombData.IsOnBombEffectStatus())
        {
            return;
        }
        if (_bombData.HasSelfCut())
        {
            TopTip.Show(Language.GetText("Carnival.Bomb.Tips.NoCountToDefuse"), 2);
            return;
        }
        StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.DefuseBomb(_bombData, _index));
    }

    public void SetItem(int index, CarnivalBombData bombData)
    {
        _index = index;
        _bombData = bombData;
        _lineInfo = _bombData.GetLineInfo(_index);
        var hasCut = _lineInfo.HasCut;
        SetStatus(hasCut);
        if (hasCut)
        {
            // An already cut line skips the intro and starts directly on the looping flag
            // animation.
            StartCoroutine(_flagSpine.Play(GetFlagSpineConfig(SpineLoopAnimationName, true), false));
        }
    }

    private void SetStatus(bool hasCut)
    {
        _flagSpine.gameObject.SetActive(hasCut);
        _cutterNameText.gameObject.SetActive(hasCut);
        Utils.SetButtonLocked(_defuseButton, hasCut);
        Utils.SetButtonLocked(_lineButton, hasCut);
        // The name is blanked only when the current user cut the right wire; a wrong cut or
        // another user's cut shows GetShowCutterName.
        _cutterNameText.text = (_lineInfo.Status == BombLineStatus.CutRight && _lineInfo.CutterUid == Global.userData.uid) ? string.Empty : _lineInfo.GetShowCutterName();
    }

    public IEnumerator ShowCutResult(Action onSpineFinish)
    {
        // Uses the _lineInfo bound by SetItem, so SetItem must run first; its status picks the
        // right or wrong assets.
        SetStatus(true);
        if (_lineInfo.Status == BombLineStatus.CutWrong)
        {
            _wrongEffectSpine.gameObject.SetActive(true);
            _wrongEffectSpine.ChangeAnimation("wrong", false, 1f);
        }
        DynamicSpineConfig config = GetFlagSpineConfig(SpineNameKey, false);
        // The intro clip shares the asset key's name and then hands over to the looping clip.
        config.AddFollowUpAnimation(new SpineAnimationNode(SpineLoopAnimationName, true));
        yield return _flagSpine.Play(config, false);
        onSpineFinish?.Invoke();
    }

    private DynamicSpineConfig GetFlagSpineConfig(string startAniName, bool loop)
    {
        // For a right cut this yields Common_Reward/Spine_BombDefuseRightFlag/dui_Material and
        // dui_SkeletonData; a wrong cut uses WrongFlag and cuo.
        string atlasFileName = string.Format("{0}/{1}_Material", SpineFolderName, SpineNameKey);
        string skeletonFileName = string.Format("{0}/{1}_SkeletonData", SpineFolderName, SpineNameKey);
        var config = new DynamicSpineConfig(atlasFileName, skeletonFileName, startAniName, loop);
        return config;
    }

    /// <summary>
    /// These are evaluated on every access, so they follow the current status of _lineInfo.
    /// </summary>
    private string SpineFolderName => string.Format("Common_Reward/Spine_BombDefuse{0}Flag", _lineInfo.Status == BombLineStatus.CutRight ? "Right" : "Wrong");
    private string SpineLoopAnimationName => "loop";
    private string SpineNameKey => _lineInfo.Status == BombLineStatus.CutRight ? "dui" : "cuo";
}
