/*
 * Runs one panel for both creating a union and editing an existing one. OnOpen picks the mode by
 * whether the open parameter is a UnionInfoData. Arrow buttons cycle an approve-type index and a
 * need-star index, wrapping at both ends. The flag comes from a random pick or from the flag panel
 * through the "UnionFlagChange" event. On confirm, CheckCreateUnion validates the inputs,
 * SetCreateOrModifyData copies the form into _data, and the request goes through the
 * UnionCreateModfiy model, whose success events close the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Framework.Hotfix;

public class UIUnionCreatePanel : UIWin
{

    #region Fields
    [SerializeField] private Text _diamondText;
    [SerializeField] private Text _unionTittleText; //家族UI
    [SerializeField] private Text _unionApproveCurrentText; //认证item
    [SerializeField] private Text _unionNeedStarCurrentText; //需求星级
    [SerializeField] private Text _realCreateDiamondText;
    [SerializeField] private Text _maxCreateDiamondText;
    [SerializeField] private InputField _unionNameInput;
    [SerializeField] private InputField _unionNoticeInput;
    [SerializeField] private Button _createBtn;
    [SerializeField] private Button _approveLeftBtn;
    [SerializeField] private Button _approveRightBtn;
    [SerializeField] private Button _needStarLeftBtn;
    [SerializeField] private Button _needStarRightBtn;
    [SerializeField] private Button _modifyBtn;
    [SerializeField] private Button _editorFlagBtn;
    [SerializeField] private Button _closeBtn;
    [SerializeField] private Image _flagImage;
    private UnionApproveType _approveType;
    /// <summary>
    /// Index into the need-star option list, which CurrentNeedStar keeps between
    /// UnionDefine.UnionMinNeedStarIndex and the maximum from UUtils.
    /// </summary>
    private int _currentNeedStarIndex;
    /// <summary>
    /// Flag index shown in _flagImage and saved to _data on confirm. It becomes a random pick in
    /// create mode, _data.Flag in edit mode, or the value sent by the flag panel's event.
    /// </summary>
    private int currentFlagIndex;
    private UnionInfoData _data;//联盟设置信息/基本信息
    /// <summary>
    /// Despite its name, this holds a position in the approve-type list rather than a type. The int
    /// overload of GetApproveType turns it back into a UnionApproveType, so it must stay within
    /// 0.._approveTypeCount-1.
    /// </summary>
    private int currentApproveType;//当前认证类型
    private int _approveTypeCount; //配表认证数量
    /// <summary>
    /// Fetched again on every OnOpen; its two success events are what close the panel after a
    /// request.
    /// </summary>
    private UnionCreateModfiy _unionCreate;
    #endregion

    public UIUnionCreatePanel()
    {
        _approveType = UnionApproveType.AnyOne;
        currentFlagIndex = 1;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        ButtonListener();
        InitApproveData();
        // Every edit of the name passes through OnValueChaned, which truncates the text.
        _unionNameInput.onValueChanged.AddListener(OnValueChaned);
    }

    /// <summary>
    /// 创建名字字数限制
    /// </summary>
    /// <param name="str"></param>
    void OnValueChaned(string str)
    {
        // Keeps at most nameNum + 1 characters: a 9-character entry is cut to its first 7, while a
        // 5-character entry stays unchanged.
        int nameNum = 6;
        string resultStr = _unionNameInput.text.Substring(0, _unionNameInput.text.Length >= (nameNum + 1) ? nameNum + 1 : _unionNameInput.text.Length);
        _unionNameInput.text = resultStr;
    }


    protected override void OnWinEnable()
    {
        base.OnWinEnable();

        EventCenter.AddListener("UnionFlagChange", OnUnionFlagChange);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("UnionFlagChange", OnUnionFlagChange);
        // Removing the handlers here balances the += in OnOpen, so reopening does not stack
        // handlers and a closed panel stops reacting to later create or modify results.
        _unionCreate.OnCreateUnionSuccessEvent -= OnCreateUnionCallBack;
        _unionCreate.OnModfiyUnionSuccessEvent -= OnModifyUnionCallBack;
    }

    /// <summary>
    /// 初始化是可主动认证类型    
    /// </summary>
    private void InitApproveData()
    {
        _approveType = UnionDefine.UnionDefaultApprove;
        // This count bounds the wraparound in OnApprove.
        _approveTypeCount = UnionManager.Instance.UUtils.GetApproveTypeListCount();
    }

    /// <summary>
    /// 按钮监听
    /// </summary>
    private void ButtonListener()
    {
        _approveLeftBtn.onClick.AddListener(OnApproveLeftClickCallBack);
        _approveRightBtn.onClick.AddListener(OnApproveRightClickCallBack);
        _needStarLeftBtn.onClick.AddListener(OnNeedStarLeftClickCallBack);
        _needStarRightBtn.onClick.AddListener(OnNeedStarRightClickCallBack);
        _createBtn.onClick.AddListener(OnCreateUnionClickCallBack);
        _editorFlagBtn.onClick.AddListener(OnEditorFlagClickCallBack);
        _modifyBtn.onClick.AddListener(OnModifyBtnClickCallBack);
        _closeBtn.onClick.AddListener(OnCloseBtnClickCallBack);
    }

    /// <summary>
    /// This overload maps an approve type to its list index, and the int overload below maps back;
    /// the panel stores only the index form.
    /// </summary>
    public int GetApproveType(UnionApproveType type)
    {
        return UnionManager.Instance.UUtils.GetArrpoveTypeIndex(type);
    }

    public UnionApproveType GetApproveType(int index)
    {
        return UnionManager.Instance.UUtils.GetArrpoveType(index);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // Cleared first so a panel reopened without data falls back to create mode instead of
        // keeping the previous union.
        _data = null;
        if (openParams is UnionInfoData)
        {
            _data = (UnionInfoData)openParams;
        }

        // Edit mode shows only the modify button and create mode only the create button, so each
        // confirm path runs its own validation.
        _modifyBtn.gameObject.SetActive(_data != null);
        _createBtn.gameObject.SetActive(_data == null);
        if (_data != null)
        {
            _approveType = _data.ApproveType;
            currentFlagIndex = _data.Flag;
            _currentNeedStarIndex = UnionManager.Instance.UUtils.GetUnionNeedStarIndex(_data.NeedStar);
            currentApproveType = GetApproveType(_approveType);
            //界面设置
            SetPanelData(_data.ApproveType, _currentNeedStarIndex);
            // The diamond balance block is hidden when editing; only the create path checks
            // diamonds.
            _diamondText.transform.parent.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            //数据初始化
            InitDada();
            //界面设置
            ClearPanelData();
            // Two prices are shown only when UnionCreateCost differs from UnionCreateNeedDiamond
            // and the cooldown still has time remaining. For example, with a cost of 300 and a
            // need of 500, the real text reads 300 and the max text 500 is revealed. Otherwise
            // only UnionCreateNeedDiamond is shown.
            if (UnionDefine.UnionCreateCost != UnionDefine.UnionCreateNeedDiamond&&UnionData.Instance.UnionCreateDisExpireCD.RemainTime!=0)
            {
                _realCreateDiamondText.text = UnionDefine.UnionCreateCost.ToString();
                _maxCreateDiamondText.text = UnionDefine.UnionCreateNeedDiamond.ToString();
                _maxCreateDiamondText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _realCreateDiamondText.text = UnionDefine.UnionCreateNeedDiamond.ToString();
                _maxCreateDiamondText.transform.parent.gameObject.SetActive(false);
            }

            _diamondText.transform.parent.transform.parent.gameObject.SetActive(true);
        }
        _diamondText.text = Global.userData.Diamond.realValue.ToString();
        // These subscriptions are added on each open and removed in OnWinDisable.
        _unionCreate = UnionManager.Instance.GetUnionModel().GetUnionCreateModfiy();
        _unionCreate.OnCreateUnionSuccessEvent += OnCreateUnionCallBack;
        _unionCreate.OnModfiyUnionSuccessEvent += OnModifyUnionCallBack;
    }

    /// <summary>
    /// 随机旗帜索引0-19
    /// </summary>
    private int GetRandomFlag()
    {
        // Range with int bounds excludes the upper bound, so this yields 0 to 19.
        return UnityEngine.Random.Range(0, 20);
    }


    /// <summary>
    /// 界面数据设置：认证，需求，名称，公告，旗帜，认证状态
    /// </summary>
    private void SetPanelData(UnionApproveType approvetype, int starIndex)
    {
        _unionApproveCurrentText.text = UnionManager.Instance.UUtils.GetUnionApproveTypeDesc(approvetype);
        _unionNeedStarCurrentText.text = UnionManager.Instance.UUtils.GetUnionNeedStarDesc(starIndex).ToString();
        // Name, notice and flag come from _data rather than the parameters, so _data must be set
        // before this call. The name field is locked and its background image hidden, so the name
        // cannot be edited.
        _unionNameInput.text = _data.Name;
        _unionNameInput.gameObject.GetComponent<Image>().enabled = false; 
        _unionNoticeInput.text = _data.Notice;
        _flagImage.sprite = Global.GetUnionFlag(_data.Flag);
        _unionNameInput.interactable = false;
        _unionTittleText.text = Language.GetText("UI.union.modify.tittle");

    }

    /// <summary>
    /// 重置界面数据
    /// </summary>
    private void ClearPanelData()
    {
        _unionNameInput.text = string.Empty;
        _unionNoticeInput.text = string.Empty;
        _unionNameInput.gameObject.GetComponent<Image>().enabled = true; 
        // Create mode always starts from a random flag, replacing the constructor's 1.
        currentFlagIndex = GetRandomFlag();
        _flagImage.sprite = Global.GetUnionFlag(currentFlagIndex);
        _unionNameInput.interactable = true;

        _unionTittleText.text = Language.GetText("UI.union.create.titile");
    }

    /// <summary>
    /// 数据初始化
    /// </summary>
    private void InitDada()
    {
        // Reads whatever _approveType and _currentNeedStarIndex hold at this point: the values
        // from the constructor and OnAwake, or those left by a previous open.
        currentApproveType = GetApproveType(_approveType);
        _unionApproveCurrentText.text = UnionManager.Instance.UUtils.GetUnionApproveTypeDesc(_approveType);
        _unionNeedStarCurrentText.text = UnionManager.Instance.UUtils.GetUnionNeedStarDesc(_currentNeedStarIndex).ToString();
    }

    /// <summary>
    /// 创建联盟
    /// </summary>
    public void OnCreateUnionClickCallBack()
    {
        if (!CheckCreateUnion(true))
        {
            return;
        }
        // After validation the form is copied into _data; in create mode this allocates a new
        // UnionInfoData, which the request then carries.
        SetCreateOrModifyData();
        _unionCreate.CreateUnionRequest(_data);
    }

    private void OnCreateUnionCallBack()
    {
        Close();
    }

    /// <summary>
    /// 修改联盟
    /// </summary>
    private void OnModifyBtnClickCallBack()
    {
        if (!CheckCreateUnion())
        {
            return;
        }
        SetCreateOrModifyData();
        _unionCreate.ModefiyUnionRequest(_data);
    }

    /// <summary>
    /// 创建或修改界面数据设置
    /// </summary>
    private void SetCreateOrModifyData()
    {
        if (_data == null)
        {
            _data = new UnionInfoData();
        }
        _data.SetName(_unionNameInput.text);
        _data.SetNotice(_unionNoticeInput.text);
        _data.SetFlag(currentFlagIndex);
        // Converts the stored list index back to a UnionApproveType before saving.
        _data.SetApprove(GetApproveType(currentApproveType));
        // The need-star value is read back from the displayed text, so GetUnionNeedStarDesc must
        // produce a plain integer or int.Parse throws.
        _data.SetNeedStar(int.Parse(_unionNeedStarCurrentText.text));
    }
    /// <summary>
    /// 检查创建或者修改的合法性
    /// </summary>
    private bool CheckCreateUnion(bool isCreate = false)
    {
        if (string.IsNullOrEmpty(_unionNameInput.text))
        {
            TopTip.Show(Language.GetText("UI.union.create.inputName"), 2.0f);
            return false;
        }
        // A name is rejected whenever Utils.FilterText would change it; the notice gets the same
        // test below.
        if (!Utils.FilterText(_unionNameInput.text).Equals(_unionNameInput.text))
        {
           
            TopTip.Show(Language.GetText("ui.union.create.nameError"), 2.0f);
            return false;
        }
        if (!Utils.FilterText(_unionNoticeInput.text).Equals(_unionNoticeInput.text))
        {
            TopTip.Show(Language.GetText("ui.union.create.noticeError"), 2.0f);
            return false;
        }
       

        // Modification returns here, so only creation reaches the diamond check.
        if (!isCreate)
        {
            return true;
        }

        // Compares the balance against UnionCreateCost, not UnionCreateNeedDiamond. A shortfall
        // opens the pay prompt for that amount and blocks the request.
        if (Global.userData.Diamond.Value < UnionDefine.UnionCreateCost)
        {
            UIPayVerify.Show(UnionDefine.UnionCreateCost, new ReportModules(ReportPrimaryModuleID.family));
            return false;
        }

        return true;
    }

    /// <summary>
    /// 修改联盟回调
    /// </summary>
    private void OnModifyUnionCallBack()
    {
        Close();
    }

    #region LeftOrRightBtnEventCallBack

    /// <summary>
    /// 认证按钮是否前移
    /// </summary>
    private void OnApproveLeftClickCallBack()
    {
        OnApprove(false);
    }

    /// <summary>
    /// 认证按钮是否后移
    /// </summary>
    private void OnApproveRightClickCallBack()
    {
        OnApprove(true);
    }

    /// <summary>
    /// 认证加减计算
    /// </summary>
    /// <param name="isRight"></param>
    private void OnApprove(bool isRight)
    {
        if (isRight)
        {
            currentApproveType++;
        }
        else
        {
            currentApproveType--;
        }
        // Wraps both ways. With 3 approve types, stepping right from 2 gives 3, which becomes 0;
        // stepping left from 0 gives -1, which becomes 2.
        if (currentApproveType < 0)
        {
            currentApproveType = _approveTypeCount - 1;
        }
        else if (currentApproveType > _approveTypeCount - 1)
        {
            currentApproveType = 0;
        }
        _unionApproveCurrentText.text = UnionManager.Instance.UUtils.GetUnionApproveTypeDesc(GetApproveType(currentApproveType));
    }

    /// <summary>
    /// 需求按钮是否前移
    /// </summary>
    private void OnNeedStarLeftClickCallBack()
    {
        OnNeedStar(false);
    }

    /// <summary>
    /// 需求按钮是后移
    /// </summary>
    private void OnNeedStarRightClickCallBack()
    {
        OnNeedStar(true);
    }

    /// <summary>
    /// 需求计算
    /// </summary>
    /// <param name="isRight"></param>
    private void OnNeedStar(bool isRight)
    {
        _currentNeedStarIndex = CurrentNeedStar(isRight, _currentNeedStarIndex);
        _unionNeedStarCurrentText.text = UnionManager.Instance.UUtils.GetUnionNeedStarDesc(_currentNeedStarIndex).ToString();
    }

    /// <summary>
    /// 计算需求索引计算
    /// </summary>
    /// <param name="isRight"></param>
    /// <param name="currentIndex"></param>
    /// <returns></returns>
    private int CurrentNeedStar(bool isRight, int currentIndex)
    {
        if (isRight)
        {
            currentIndex++;
        }
        else
        {
            currentIndex--;
        }
        // Same wraparound over the star range. With a minimum of 1 and a maximum of 5, stepping
        // right from 5 gives 1 and stepping left from 1 gives 5.
        if (currentIndex < UnionDefine.UnionMinNeedStarIndex)
        {
            currentIndex = UnionManager.Instance.UUtils.GetMaxUnionNeedStarIndex();
        }
        else if (currentIndex > UnionManager.Instance.UUtils.GetMaxUnionNeedStarIndex())
        {
            currentIndex = UnionDefine.UnionMinNeedStarIndex;
        }

        return currentIndex;
    }
    #endregion

    /// <summary>
    /// 编辑旗帜
    /// </summary>
    private void OnEditorFlagClickCallBack()
    {
        // The chosen flag returns through the "UnionFlagChange" event, handled by
        // OnUnionFlagChange, which is registered only while this panel is enabled.
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionFlagPanel));
    }

    /// <summary>
    /// 关闭按钮回调
    /// </summary>
    private void OnCloseBtnClickCallBack()
    {
        Close();
    }

    /// <summary>
    /// 编辑旗帜回调
    /// </summary>
    /// <param name="obj"></param>
    private void OnUnionFlagChange(object obj)
    {
        // The event payload must be a boxed int; any other type makes this cast throw.
        int value = (int)obj;
        currentFlagIndex = value;
        _flagImage.sprite = Global.GetUnionFlag(value);
    }
}
