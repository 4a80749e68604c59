/*
 * A window that shows the crony list and the box reward for one CronyType, which is passed in when
 * the window opens. OnOpen reads the type, then starts Init, which runs UICronyList.Initialize and
 * UICronyBoxReward.Init one after the other. It also reports entry and sets a title for the type.
 * _isIniting stops a second open from starting Init while one is running, and OnDisable stops the
 * coroutines and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using XLua;


public class UICronyWithBoxPanel : UIWin
{
    [SerializeField] private Button _closeBtn;
    [SerializeField] private Text _tittleText;
    [SerializeField] private UICronyList _cronyList;
    [SerializeField] private UICronyBoxReward _boxRewrad;

    private CronyType _cronyType = CronyType.Normal;
    private bool _isIniting = false;

    private void OnEnable()
    {
        CSharpSingleton<CronyMgr>.Instance.SetupRedPoint(_cronyType);
        if (_cronyType == CronyType.Normal)
        {
            MonoSingleton<ActivityCenterMgr>.Instance.RecordCheckDetailTimestamp("closeFriend");
        }
        
    }

    private void OnDisable()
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
        if (openParams != null)
        {
            // The type arrives boxed as an int and is cast to the enum.
            _cronyType = (CronyType)(int) openParams;
        }
        // While Init is still running, a repeated open updates the type but skips the init, the
        // report and the title.
        if (_isIniting)
        {
            return;
        }
        StartCoroutine(Init());
        CSharpSingleton<CronyMgr>.Instance.ReportData(_cronyType, ReportAction.Enter,
            ReportOperationType.Automatic);
        SetTittleText();
    }

    private void SetTittleText()
    {
        if (_cronyType == CronyType.Dungeon)
        {
            _tittleText.text = Language.GetText("ui.crony.noDungeon");
        }
        else if (_cronyType == CronyType.AngryBird)
        {
            _tittleText.text = Language.GetText("ui.crony.noAngryBird");
        }
        else
        {
            // Types other than Dungeon and AngryBird show no title.
            _tittleText.text = string.Empty;
        }
    }

    private IEnumerator Init()
    {
        _isIniting = true;
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("closeFriend", false, false, false);
        yield return _cronyList.Initialize(_cronyType);
        // Runs only after the list's Initialize has finished its fetch.
        yield return _boxRewrad.Init(_cronyType);
        _isIniting = false;
    }

    #region 界面响应点击事件-CallBack

    /// <summary>
    /// 关闭按钮点击回调
    /// </summary>
    private void OnCloseClickCallBack()
    {
        Close();
    }

    #endregion
}
