/*
 * Shows one reward as a UI cell: an icon, a count text and, for pet rewards, a fragment progress
 * slider with its effect. On Awake the cell finds its child widgets by fixed names, then runs a
 * configuration hook. InitItem must come after Awake, because it uses the cached transform; it
 * reparents the cell, records its anchored position and stores the click handler. SetItem then
 * fills the widgets from one RewardDetailData. The scale, appearance, hiding and selection hooks
 * use defaults or do nothing here, so subclasses can override them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 通用的奖励Item类，所有简单的奖励内容展示使用该脚本
/// 特殊的保留其展示形式，但所有通用的奖励展示内容使用简单的奖励内容进行修改
/// </summary>
public class RewardItem : MonoBehaviour
{
    protected Transform _transform;
    /// <summary>
    /// 通用的图标Image，种类有限，无须配置，也只能是最简单的，一个图片即可
    /// </summary>
    [HideInInspector]
    public Image iconImage;

    [HideInInspector]
    public Transform imageRootTrans;

    /// <summary>
    /// Icon右下角的数量数值，需要手动配置进去
    /// </summary>
    [HideInInspector]
    public Text numText;

    /// <summary>
    /// 宠物碎片信息
    /// </summary>
    [HideInInspector]
    public Slider petPatch;

    /// <summary>
    /// 宠物碎片文字显示
    /// </summary>
    [HideInInspector]
    public Text petPatchNum;

    /// <summary>
    /// 碎片特效
    /// </summary>
    [HideInInspector]
    public GameObject patchEffect;
    
    /// <summary>
    /// 音效
    /// </summary>
    protected string _audioName;

    /// <summary>
    /// 点击的处理
    /// </summary>
    protected System.Action<RewardItem> _onClickHandler;

    /// <summary>
    /// Index and PropertyKey are set only by this class. Selection, scales and BornPosition also
    /// have protected setters for subclasses.
    /// </summary>
    private int _index;
    private string _propertyKey;
    private bool _isSelected;
    private float _imageScale;
    private float _textScale;
    private Vector3 _bornPosition;

    public int Index
    {
        get
        {
            return _index;
        }
        private set
        {
            _index = value;
        }
    }

    public string PropertyKey
    {
        get
        {
            return _propertyKey;
        }
        private set
        {
            _propertyKey = value;
        }
    }

    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
        protected set
        {
            _isSelected = value;
        }
    }

    public float ImageScale
    {
        get
        {
            return _imageScale;
        }
        protected set
        {
            _imageScale = value;
        }
    }

    public float TextSacle
    {
        get
        {
            return _textScale;
        }
        protected set
        {
            _textScale = value;
        }
    }

    public Vector3 BornPosition
    {
        get
        {
            return _bornPosition;
        }
        protected set
        {
            _bornPosition = value;
        }
    }

    /// <summary>
    /// InitUI runs before InitConfig, so an InitConfig override can use the widgets that InitUI
    /// found.
    /// </summary>
    void Awake()
    {
        InitUI();
        InitConfig();
    }

    /// <summary>
    /// 获取Item所有的的控件，代码关联各个控件
    /// </summary>
    protected virtual void InitUI()
    {
        _transform = transform;

        //手动调节的控件，放置在Prefab上，在child中获取控件单元
        imageRootTrans = _transform.Find("Root");
        // The prefab needs children named Root (holding Image), Num and petPatch (holding effect).
        // If one is missing, the lookup chain throws here.
        iconImage = imageRootTrans.Find("Image").GetComponent<Image>();
        numText = _transform.Find("Num").GetComponent<Text>();
        petPatch = _transform.FindChild("petPatch").GetComponent<Slider>();
        // Takes the first Text found under the slider.
        petPatchNum = petPatch.GetComponentInChildren<Text>();
        patchEffect = petPatch.transform.FindChild("effect").gameObject;
    }

    protected virtual void InitConfig()
    {
        
    }

    #region ICustomItem interface

    protected virtual void SetupScale(string propertyKey)
    {
        // Both scales default to 1. SetItem calls this with the new key before the icon is set.
        ImageScale = 1f;
        TextSacle = 1f;
    }

    public virtual void OnAppear()
    {
        
    }

    public virtual void OnAppearActionDone()
    {
        
    }

    /// <summary>
    /// Item即将被隐藏时的表现，通过返回协程的方式进行表现
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator BeforeHide()
    {
        // By default this waits one frame.
        yield return null;
    }

    public virtual void SetOnSelected()
    {
        
    }

    public virtual void SetUnSelected()
    {
        
    }

    #endregion

    /// <summary>
    /// 初始化该Item，该处理为通用处理，应该由所有Item调用
    /// </summary>
    public void InitItem(int index, Transform parent, System.Action<RewardItem> onClickHandler)
    {
        Index = index;
        // World position is kept during reparenting. The anchored position is read only after
        // that, so BornPosition is relative to the new parent.
        _transform.SetParent(parent, true);
        BornPosition = GetComponent<RectTransform>().anchoredPosition3D;
        IsSelected = false;
        _onClickHandler = onClickHandler;
    }

    public void SetItem(RewardDetailData reward)
    {
        PropertyKey = reward.propertyKey;
        SetupScale(PropertyKey);
        // The icon loads in a coroutine on this object, so the object must be active. The count
        // text below is set without waiting for the icon.
        StartCoroutine(PropertyUtils.SetRewardIcon(iconImage, reward));

        switch (reward.propertyKey)
        {
            case "wheelSkin":
                // wheelSkin rewards show the skin description for subKey instead of a count.
                numText.text = MonoSingleton<WheelSkinMgr>.Instance.GetDescById(reward.subKey);
                break;
            default:
                PropertyUtils.SetRewardNumText(numText, reward, "{0}");
                break;
        }
        // Passes Num, the lower bound, so a ranged pet reward adds its minimum.
        SetPetPatchText(reward.Num);
    }

    private void SetPetPatchText(long num)
    {
        int petId;
        // Only keys made of "pet" followed by an integer qualify; e.g. "pet12" gives id 12. A key
        // such as "petFood" fails the parse and hides the slider.
        if (PropertyKey.StartsWith("pet") && int.TryParse(PropertyKey.Substring("pet".Length), out petId))
        {
            petPatch.gameObject.SetActive(true);
            PetData petData = PetMgr.Instance.GetData(petId);
            // Progress is the shown fragment count plus this reward, divided by the level-up cost.
            // For example, 3 shown, 2 rewarded and a cost of 10 give 0.5 and "5/10".
            long showVale = petData.PatchData.ValueOnShow + num;
            petPatch.value = showVale / (float)petData.levelUpConsume;
            if (petPatch.value == 0)
            {
                petPatch.value = -1;
            }
            petPatchNum.text = String.Format("{0}/{1}", showVale, petData.levelUpConsume);
            patchEffect.SetActive(petData.CanLevelUp);
        }
        else
        {
            petPatch.gameObject.SetActive(false);
        }
    }

    protected void PlayAudio()
    {
        AudioPlayer.Play(_audioName);
    }
}
