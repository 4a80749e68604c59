/*
 * Main crony window. OnOpen reads the crony type from the open parameters and, unless a load is
 * already running, starts Init, sets the title and reports an Enter event to CronyMgr. The
 * _isIniting flag keeps two list loads from overlapping. OnDisable stops coroutines and clears the
 * flag, so a later open can load again. OnEnable refreshes the red point for the stored type, and
 * for Normal it also records a check timestamp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密友助力
/// </summary>
[XLua.Hotfix]
public class UICrony : UIWin
{
    [SerializeField]
    Button _closeBtn = null;
    [SerializeField]
    Text _tittleText = null;
    [SerializeField]
    UICronyList _cronyList = null;

    CronyType _cronyType = CronyType.Normal;
    bool _isIniting = false;

    void OnEnable()
    {
        CSharpSingleton<CronyMgr>.Instance.SetupRedPoint(_cronyType);
        if(_cronyType == CronyType.Normal)
            MonoSingleton<ActivityCenterMgr>.Instance.RecordCheckDetailTimestamp("closeFriend");
    }

    void OnDisable()
    {
        StopAllCoroutines();
        _isIniting = false;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseClickCallBack);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        if(openParams != null)
        {
            // The open parameter must be a boxed CronyType; a null parameter keeps the previous
            // type.
            _cronyType = (CronyType)openParams;
        }

        // While a load is running, the title update and the Enter report are skipped too.
        if(_isIniting)
            return;

        StartCoroutine(Init());
        SetTittleText();

        CSharpSingleton<CronyMgr>.Instance.ReportData(_cronyType, ReportAction.Enter, ReportOperationType.Active);
    }

    void SetTittleText()
    {
        // Every type other than Dungeon gets the same title key.
        if(_cronyType == CronyType.Dungeon)
        {
            _tittleText.text = Language.GetText("ui.crony.noDungeon", true);
        }
        else if(_cronyType == CronyType.AngryBird)
        {
            _tittleText.text = Language.GetText("ui.crony.noAngryBird", true);
        }
        else
        {
            _tittleText.text = Language.GetText("ui.crony.noAngryBird", true);
        }
    }

    IEnumerator Init()
    {
        _isIniting = true;
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("closeFriend", false, false, false);
        // Runs the list's Initialize enumerator to the end before the flag is cleared.
        yield return _cronyList.Initialize(_cronyType);
        _isIniting = false;
    }

    void OnCloseClickCallBack()
    {
        Close();
    }
}
