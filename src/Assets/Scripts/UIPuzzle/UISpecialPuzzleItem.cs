/*
 * Shows one special puzzle piece: an image, an "xN" count label and an unload animation. Setting
 * puzzleNum updates both the label and the image's grey state. The animation starts from the
 * "UnloadPuzzleFinish" event and turns the animator off again when the clip calls back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpecialPuzzleItem : MonoBehaviour
{
    [SerializeField] private Text picCount;
    [SerializeField] private Animator animator;
    public Image img;
    private int mPuzzleNum;

    public int puzzleNum
    {
        get { return mPuzzleNum; }
        set
        {
            // For example, setting the value to 3 shows "x3" and passes true to the grey-status
            // helper. Setting it to 0 passes false.
            mPuzzleNum = value;
            picCount.text = "x" + mPuzzleNum;
            SetSpriteStatus();
        }
    }

    void Awake()
    {
        // The listener is removed in OnDestroy, so the event center does not keep calling a
        // destroyed item.
        EventCenter.AddListener("UnloadPuzzleFinish", PlayUnloadAni);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("UnloadPuzzleFinish", PlayUnloadAni);
    }

    void PlayUnloadAni(object index)
    {
        // Reacts only when the event argument is -1. The cast unboxes the argument, so it must be
        // a boxed int.
        if ((int) index != -1) return;

        // The animator is turned on just for this clip. Clip_DisableAnimator turns it off again
        // when the clip ends.
        animator.enabled = true;
        animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("play"));
    }

    //动画播放完毕的调用
    void Clip_DisableAnimator()
    {
        animator.enabled = false;
    }

    void SetSpriteStatus()
    {
        Utils.SetImageGreyStatus(img, mPuzzleNum != 0);
    }
}
