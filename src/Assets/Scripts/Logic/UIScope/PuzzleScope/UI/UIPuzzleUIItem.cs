#define HOTFIX_ENABLE

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPuzzleItem : MonoBehaviour
{
    public UIPuzzleItem()
    {
#if HOTFIX_ENABLE
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
#endif
    }

#if HOTFIX_ENABLE
    static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_set_sp;
    static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_codeNum;
    static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_codeNum;
    static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_puzzleNum;
    static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_puzzleNum;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Awake;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnDestroy;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PlayUnloadAni;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Clip_DisableAnimator;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_ShowBox;
    static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_ShowFriendSign;
    static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_ShowNewPuzzleSign;
#endif

    public Sprite sp
    {
        set
        {
#if HOTFIX_ENABLE
            if (__Hitfix0_set_sp != null)
            {
                __Hitfix0_set_sp(this, value);
                return;
            }
#endif
            this.img.sprite = value;
            this.img.SetNativeSize();
            Utils.SetImageGreyStatus(this.img,this.mPuzzleNum!=0);
        }
    }

    public int codeNum
    {
        get
        {
#if HOTFIX_ENABLE
            if (__Hitfix0_get_codeNum != null)
            {
                return __Hitfix0_get_codeNum(this);
            }
#endif
            return this.mCodeNum;
        }
        set
        {
#if HOTFIX_ENABLE
            if (__Hitfix0_set_codeNum != null)
            {
                __Hitfix0_set_codeNum(this, value);
                return;
            }
            
#endif
            if (this.mCodeNum == 0)
            {
                this.mCodeNum = value;
                this.code.text = mCodeNum.ToString();
            }
        }
    }
    
    public int puzzleNum
    {
        get
        {
#if HOTFIX_ENABLE
            if (__Hitfix0_get_puzzleNum != null)
            {
                return __Hitfix0_get_puzzleNum(this);
            }
#endif
            return this.mPuzzleNum;
        }
        set
        {
#if HOTFIX_ENABLE
            if (__Hitfix0_set_puzzleNum != null)
            {
                __Hitfix0_set_puzzleNum(this, value);
                return;
            }
#endif
            this.mPuzzleNum = value;
            this.codeNumText.text ="x" + this.mPuzzleNum;
            this.sp = Global.assets.puzzleSprites[codeNum - 1];
        }
    }

    [SerializeField]
    Animator animator;

    void Awake()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Awake != null)
        {
            __Hitfix0_Awake(this);
            return;
        }
#endif
        this.animator.enabled = false;
        this.newPuzzleSign.SetActive(false);
        EventCenter.AddListener("UnloadPuzzleFinish",PlayUnloadAni);
    }
    
    void OnDestroy()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_OnDestroy != null)
        {
            __Hitfix0_OnDestroy(this);
            return;
        }
#endif
        EventCenter.RemoveListener("UnloadPuzzleFinish",PlayUnloadAni);
    }

    void PlayUnloadAni(object _index = null)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_PlayUnloadAni != null)
        {
            __Hitfix0_PlayUnloadAni(this, _index);
            return;
        }
#endif
        if (this.codeNum != (int)_index +1)
        {
            return;
        }
        this.animator.enabled = true;
        this.animator.SetTrigger(StringToIDHelper.Instance.GetStateID("play")); 
    }

    void Clip_DisableAnimator()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Clip_DisableAnimator != null)
        {
            __Hitfix0_Clip_DisableAnimator(this);
            return;
        }
#endif
        this.animator.enabled = false;
    }

    public UnityEngine.UI.Text codeNumText;
    public UnityEngine.UI.Image img;

    public UnityEngine.UI.Text code;

    public GameObject friendSign;

    public GameObject newPuzzleSign;

    int mCodeNum;

    int mPuzzleNum;

    public void ShowBox()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_ShowBox != null)
        {
            __Hitfix0_ShowBox(this);
            return;
        }
#endif
        UIPuzzle.Instance.UsePuzzle(this.codeNum);
    }

    public void ShowFriendSign(bool show)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_ShowFriendSign != null)
        {
            __Hitfix0_ShowFriendSign(this, show);
            return;
        }
#endif
        friendSign.SetActive(show);
    }

    public void ShowNewPuzzleSign(bool isNewPuzzle)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_ShowNewPuzzleSign != null)
        {
            __Hitfix0_ShowNewPuzzleSign(this, isNewPuzzle);
            return;
        }
#endif
        newPuzzleSign.SetActive(isNewPuzzle);
    }

}
