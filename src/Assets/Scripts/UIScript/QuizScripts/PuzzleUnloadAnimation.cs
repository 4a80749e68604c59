/*
 * Plays the unload animation for one puzzle piece. An "UnloadPuzzle" event aimed at this piece,
 * once puzzle assets are loaded, starts the animator, shows the piece's sprite and brings its
 * parent to the front. PlayUnloadEffect then restarts the effect and broadcasts
 * "UnloadPuzzleFinish" with the recorded index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleUnloadAnimation : MonoBehaviour
{
    [SerializeField]
    private int index;

    [SerializeField]
    private Image img;

    [SerializeField]
    private GameObject unloadEffect;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject flag;

    private int mIndex;

    private void Awake()
    {
        animator.enabled = false;
        EventCenter.AddListener("UnloadPuzzle", Play);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("UnloadPuzzle", Play);
    }

    private void Start()
    {
        img.enabled = false;
    }

    private void Play(object _index)
    {
        // The event argument is 1-based: piece 0 answers to 1, piece 3 to 4.
        if ((int)_index != index + 1)
        {
            return;
        }

        if (!PuzzleAssets.IsAssetLoaded)
        {
            return;
        }

        PlayEffect();
        SetSprite();
        SetLayer();
        // Yields index if the flag was already hidden, else -1, so it must be read before the flag
        // is hidden below.
        mIndex = !flag.activeSelf ? index : -1;
        flag.SetActive(false);
    }

    private void PlayEffect()
    {
        animator.enabled = true;
        animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("play"));
    }

    private void SetLayer()
    {
        transform.parent.SetAsLastSibling();
    }

    private void ResetLayer()
    {
        transform.parent.SetSiblingIndex(Mathf.Clamp(index, 0, 8));
    }

    private void SetSprite()
    {
        if (!PuzzleAssets.IsAssetLoaded)
        {
            return;
        }
        img.sprite = Global.assets.puzzleSprites[index];
        img.SetNativeSize();
    }

    public void PlayUnloadEffect()
    {
        // Turning the effect off first makes it restart even while still active.
        unloadEffect.SetActive(false);
        unloadEffect.SetActive(true);
        EventCenter.Invoke("UnloadPuzzleFinish", (object)mIndex);
        animator.enabled = false;
    }
}
