/*
 * Abstract base for pet models shown in the UI. It parks the object far above the scene on Awake,
 * switches between a list pose and a detail pose, and fires animator triggers. Drag deltas build
 * up in rotate through OnRotate. RotateBack wraps that total into -180..180, and a coroutine turns
 * the model back at 500 degrees per second; StopRotateBack can interrupt it through hold.
 * Subclasses supply UseSkill and ShowTime, and may call InitAndListenSkillRequest, whose one-shot
 * "PetUseSkill" listener records whether ret was 0.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public abstract class PetModel : MonoBehaviour
{
    //宠物id
    public int id;

    //动画机
    protected Animator animator;
    //宠物尾部特效预制体
    protected GameObject tailEffectPrefab;
    //宠物尾部特效
    protected GameObject tailEffect;
    //缩放动画机
    private Animator animScale;

    //立绘出场坐标
    [SerializeField]
    protected Vector3 imgPos;
    //立绘技能坐标
    [SerializeField]
    protected Vector3 detailImgPos;
    //立绘欧拉角
    [SerializeField]
    protected Vector3 imgAngles;
    //立绘缩放值
    [SerializeField]
    protected float imgScale;
    //技能界面缩放值
    [SerializeField]
    protected float detailScale;

    //缓冲旋转
    private float rotate;
    //正在回正
    private bool isRotatingBack;
    //暂停回正
    private bool hold;
    /// <summary>
    /// Running RotatingBack coroutine, kept so a new RotateBack can stop the old one first.
    /// </summary>
    private Coroutine c;

    //是否收到服务器回执
    protected bool isUseRequestBack;
    //是否使用技能成功
    protected bool useSkillSucc;

    /// <summary>
    /// True while layer 0 of the model's animator is in the state named Happy; false if no animator
    /// was found.
    /// </summary>
    public bool isPlayingHappy
    {
        get
        {
            if (animator == null)
            {
                return false;
            }
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Happy");
        }
    }

    protected virtual void Awake()
    {
        // The motion animator is searched under the first child. Any Animator on this object
        // itself serves only the scale animation and starts disabled.
        animator = transform.GetChild(0).GetComponentInChildren<Animator>();
        animScale = GetComponent<Animator>();
        if (animScale != null)
        {
            animScale.enabled = false;
        }

        // Parked 1000 units up until SetTexturePosition places it.
        transform.position = Vector3.up * 1000;
    }

    #region 动画
    //宠物列表静态展示动画
    public virtual IEnumerator ShowClickMotion()
    {
        PlayHappyMotion();
        yield return new WaitForSeconds(3.0f);
    }

    public abstract IEnumerator UseSkill(Hashtable ht = null);

    public abstract IEnumerator ShowTime();

    public virtual IEnumerator PlayUIDetailShowMotion()
    {
        PlayIdleMotion();
        // Starts from a fixed position and scale and tweens to the detail pose; the 0.65 s wait
        // matches the tween duration.
        PlayUIDetailShowMotion(new Vector3(3.09f, 0.73f, -9.40f), 0.427177f, 0.65f);
        yield return new WaitForSeconds(0.65f);
    }

    protected virtual void PlayUIDetailShowMotion(Vector3 startPos, float startScale, float duration)
    {
        // The animator runs at triple speed during the tween and returns to 1 on completion. The
        // click motion is skipped if the object was deactivated in the meantime.
        animator.speed = 3;
        transform.localScale = Vector3.one * startScale;
        transform.localPosition = startPos;

        transform.DOScale(detailScale, duration);
        transform.DOLocalMove(detailImgPos, duration).OnComplete(() =>
        {
            animator.speed = 1;
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            StartCoroutine(ShowClickMotion());
        });
    }
    #endregion

    #region 缓冲旋转
    /// <summary>
    /// Each enable clears the rotation state. The coroutine reference is dropped because
    /// deactivating a GameObject stops its coroutines.
    /// </summary>
    void OnEnable()
    {
        rotate = 0;
        hold = false;
        isRotatingBack = false;
        c = null;
    }
    public void OnRotate(float rotate)
    {
        transform.Rotate(Vector3.down, rotate);
        this.rotate += rotate;
    }

    /// <summary>
    /// Also true when the accumulated turn is under 5 degrees either way, so PetShow treats a
    /// barely turned pet like one that is already returning.
    /// </summary>
    public bool rotatingBack { get { return isRotatingBack || Mathf.Abs(rotate) < 5; } }

    public bool holding { get { return hold; } }

    public void RotateBack()
    {
        isRotatingBack = true;
        hold = false;
        // Takes the shorter way back: 400 becomes 40, 300 becomes -60, and -300 stays -300 after %
        // and becomes 60.
        rotate %= 360;
        if (rotate > 180)
        {
            rotate -= 360;
        }
        else if (rotate < -180)
        {
            rotate += 360;
        }
        if (c != null)
        {
            StopCoroutine(c);
        }
        c = StartCoroutine(RotatingBack());
    }

    private IEnumerator RotatingBack()
    {
        while (true)
        {
            yield return null;
            // Steps 500 degrees per second of frame time, opposite to the drag, until the
            // remaining turn fits within one step or hold is set.
            float s = Time.deltaTime * 500;
            transform.Rotate(rotate < 0 ? Vector3.down : Vector3.up, s);
            rotate -= Mathf.Sign(rotate) * s;
            if (hold || Mathf.Abs(rotate) <= s)
            {
                break;
            }
        }
        // Snaps to imgAngles only when the return finished on its own. After StopRotateBack,
        // isRotatingBack is false and the current angle is kept, and hold stays set until the next
        // RotateBack or enable.
        if (isRotatingBack)
        {
            transform.localEulerAngles = imgAngles;
        }
        isRotatingBack = false;
        c = null;
    }
    #endregion

    public virtual void ShowTailEffect()
    {

    }

    /// <summary>
    /// Each step has a null check, so this can run when no effect was shown.
    /// </summary>
    public void DestoryTailEffect()
    {
        if (tailEffect != null)
        {
            Destroy(tailEffect);
        }
        if (tailEffectPrefab != null)
        {
            GameAssets.Unload(tailEffectPrefab);
        }
    }

    /// <summary>
    /// Sets hold only while a return is running, so RotatingBack stops on its next frame without
    /// snapping to imgAngles.
    /// </summary>
    public void StopRotateBack()
    {
        if (isRotatingBack)
        {
            hold = true;
        }
        isRotatingBack = false;
    }

    protected void PlayAnimScale()
    {
        if (animScale == null)
        {
            return;
        }

        animScale.enabled = true;
        // This object's Animator is enabled only for the Scale trigger; StopAnimScale turns it off
        // again.
        animScale.SetTrigger(StringToIDHelper.Instance.GetStateID("Scale"));
    }

    protected void StopAnimScale()
    {
        if (animScale == null)
        {
            return;
        }
        animScale.enabled = false;
    }

    #region 播放动画
    public void PlayIdleMotion()
    {
        animator.speed = 1;
        // Speed is reset because a detail tween killed before completion can leave the animator at
        // 3.
        animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Idle"));
    }

    public void PlayHappyMotion()
    {
        animator.speed = 1;
        animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Happy"));
    }

    public virtual void PlaySwimMotion()
    {
        animator.speed = 1;
        animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Swim"));
    }

    public void PlaySpecialMotion()
    {
        animator.speed = 1;
        animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Special"));
    }

    protected void PlaySkillMotion()
    {
        animator.speed = 1;
        animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Skill"));
    }
    #endregion
    /// <summary>
    /// 初始化技能使用
    /// </summary>
    protected void InitAndListenSkillRequest()
    {
        // Both flags are cleared before subscribing. OnUseSkillResult unsubscribes on its first
        // call, so each request needs a fresh call here.
        isUseRequestBack = false;
        useSkillSucc = false;
        EventCenter.AddListener("PetUseSkill", OnUseSkillResult);
    }

    protected virtual void OnUseSkillResult(object obj)
    {
        EventCenter.RemoveListener("PetUseSkill", OnUseSkillResult);
        isUseRequestBack = true;

        Hashtable ht = (Hashtable)obj;
        // ret 0 counts as success and any other value as failure; the cast expects an int.
        useSkillSucc = ((int)ht["ret"]) == 0;
    }

    public void SetTexturePosition(bool isModel)
    {
        // Stops this model's coroutines and tweens, including a running rotate-back and coroutines
        // PetShow started on the pet, before applying the pose.
        StopAllCoroutines();
        DOTween.Kill(transform);
        transform.localPosition = isModel ? detailImgPos : imgPos;
        transform.localEulerAngles = imgAngles;
        transform.localScale = Vector3.one * (isModel ? detailScale : imgScale);
    }

    public virtual void CancelSkill()
    {

    }
}
