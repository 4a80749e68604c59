/*
 * Shows a pop-up of up to five building buttons over an island, loaded from an asset once and then
 * reused as a single shared instance. Show and ShowForBoom first wait for that load, then pick a
 * strategy object (Attack or Boom) that decides each button's icon and whether it can be clicked.
 * ShowInternal places the buttons from the island's config and starts a coroutine that reveals
 * them one at a time. Hide stops any reveal and shrinks the visible buttons in turn. If no
 * building qualifies, a tip scales in and out instead.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class AttackSelect : MonoBehaviour
{
    /// <summary>
    /// Created by Init on the first show and reused after that; every static member works through
    /// it.
    /// </summary>
    private static AttackSelect mInstance;
    /// <summary>
    /// Kept so OnDestroy can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest request;

    [SerializeField]
    public AttackIslandButton[] buttons = new AttackIslandButton[5];
    public Transform noBuildingTip;
    [SerializeField]
    private Sprite[] icons = new Sprite[6];

    private bool mVisible;
    private bool noBuilding;
    private Coroutine showRoutine;
    private Coroutine hideRoutine;
    private IslandData islandData;
    /// <summary>
    /// Set by Show or ShowForBoom just before each ShowInternal call.
    /// </summary>
    private ShowHandle _IShowHandle;

    private void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            IslandButton b = buttons[i];
            // AttackIslandButton entries are stored as IslandButton, so each button learns its
            // slot number here.
            b.index = i;
        }
        noBuildingTip.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        request.Unload();
    }

    /// <summary>
    /// Must run as a coroutine because Init may wait for the asset load; passing null reuses the
    /// island from the previous show.
    /// </summary>
    public static IEnumerator Show(IslandData islandData = null)
    {
        yield return Init();
        mInstance._IShowHandle = new Attack();
        mInstance.ShowInternal(islandData);
    }

    private static IEnumerator Init()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("IslandButton/AttackSelect");
            yield return request;
            GameObject go = Instantiate(request.asset as GameObject);
            go.name = "AttackSelect";
            mInstance = go.GetComponent<AttackSelect>();
        }
    }

    public static IEnumerator ShowForBoom(IslandData islandData)
    {
        yield return Init();
        mInstance._IShowHandle = new Boom();
        mInstance.ShowInternal(islandData);
    }

    private void ShowInternal(IslandData islandData)
    {
        // A null argument falls back to the stored island; the error is raised only when neither
        // exists.
        if (islandData == null && this.islandData == null)
        {
            Debug.LogError("Island Data is null.");
            return;
        }
        if (islandData != null)
        {
            this.islandData = islandData;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            RectTransform rect = buttons[i].transform as RectTransform;
            // The Boom camera moves every button 140 units down, so a config position of (0,200)
            // becomes (0,60).
            rect.anchoredPosition = Island.GetAttackSelectConfig(this.islandData.islandId, i);
            if (Global.Camera.Status == CameraStatus.Boom)
            {
                rect.anchoredPosition += Vector2.down * 140;
            }
        }
        mVisible = true;
        // Stops a running hide so it cannot keep hiding buttons that this show reveals.
        if (hideRoutine != null) StopCoroutine(hideRoutine);
        showRoutine = StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine(float delay = 0)
    {
        // Clears state left by an earlier show before the staggered reveal starts.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Hide(false);
            buttons[i].StopTween();
            buttons[i].button.interactable = false;
        }

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        noBuilding = true;
        int firstVisibleIndex = -1;
        noBuildingTip.gameObject.SetActive(false);
        // A slot appears when it has a building above zero and its status is not 2; where
        // ClickEnable is false, the button is shown disabled.
        for (int i = 0; i < 5; i++)
        {
            if (islandData.buildings[i] > 0 && islandData.GetBuildingStatus(i) != 2)
            {
                // The guide targets the first clickable slot. If slots 1 and 3 are clickable, both
                // calls target button 1 and the event fires twice.
                if (firstVisibleIndex < 0 && _IShowHandle.ClickEnable(i))
                {
                    firstVisibleIndex = i;
                }
                noBuilding = false;
                buttons[i].Show(_IShowHandle.GetIcon(i), !_IShowHandle.ClickEnable(i));
                if (_IShowHandle.ClickEnable(i))
                {
                    GuideMgr.Instance.SetTarget(GuideTargetID.AttackSelect, buttons[firstVisibleIndex].transform, GuideTargetType.UI);
                    GuideMgr.Instance.InvokeEvent(GuideEvent.AttackSelectShow);
                }
                // Only slots that are actually shown add a wait, so skipped slots cost no time.
                yield return new WaitForSeconds(IslandButton.showDuration * 0.5f);
            }
        }

        // noBuilding stays true when no slot qualified; the tip then grows from 0.1 to full scale
        // over 0.3 seconds.
        if (noBuilding)
        {
            noBuildingTip.gameObject.SetActive(true);
            DOTween.Kill(noBuildingTip);
            noBuildingTip.localScale = Vector3.one * 0.1f;
            Tween tween = noBuildingTip.DOScale(1, 0.3f);
            yield return tween.WaitForCompletion();
        }

        showRoutine = null;
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.HideInternal();
        }
    }

    public static void Destroy()
    {
        if (mInstance != null)
        {
            Destroy(mInstance.gameObject);
        }
    }

    private void HideInternal()
    {
        mVisible = false;
        // Halts a reveal that is still in progress, so no further buttons appear once hiding has
        // begun.
        if (showRoutine != null) StopCoroutine(showRoutine);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].StopTween();
            buttons[i].button.interactable = false;
        }
        hideRoutine = StartCoroutine(HideCoroutine());
        GuideMgr.Instance.RemoveTarget(GuideTargetID.AttackSelect);
    }

    private IEnumerator HideCoroutine()
    {
        GuideMgr.Instance.RemoveEvent(GuideEvent.AttackSelectShow);
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons that are already hidden are skipped without any delay.
            if (buttons[i].visible)
            {
                buttons[i].Hide(true);
                yield return new WaitForSeconds(IslandButton.hideDuration * 0.5f);
            }
        }

        // The tip shrinks only if the last show left it displayed; resetting the flag keeps a
        // second hide from animating it again.
        if (noBuilding)
        {
            noBuilding = false;
            DOTween.Kill(noBuildingTip);
            noBuildingTip.localScale = Vector3.one;
            Tween tween = noBuildingTip.DOScale(0.1f, 0.3f);
            yield return tween.WaitForCompletion();
            noBuildingTip.gameObject.SetActive(false);
        }
        hideRoutine = null;
    }

    public static void Change2GoldBubble()
    {
        // Does nothing unless the pop-up is shown; otherwise it hides all buttons at once and
        // replays the reveal with the current handle and island after the cannon's shell-loading
        // time.
        if (mInstance == null || !mInstance.mVisible)
            return;
        if (mInstance.showRoutine != null) mInstance.StopCoroutine(mInstance.showRoutine);
        mInstance.showRoutine = mInstance.StartCoroutine(mInstance.ShowCoroutine(AttackActionMgr.Instance.Cannon.loadShellTime));
    }

    public static IslandButton GetWantedGuideButton()
    {
        // Returns the first visible button, or button 0 when none is visible.
        foreach (IslandButton button in mInstance.buttons)
        {
            if (button.visible)
                return button;
        }
        return mInstance.buttons[0];
    }

    public static bool Visible
    { get { return mInstance != null && mInstance.mVisible; } }

    interface ShowHandle
    {
        Sprite GetIcon(int index);
        bool ClickEnable(int index);
    }
    class Attack : ShowHandle
    {
        /// <summary>
        /// In attack mode every shown slot can be clicked.
        /// </summary>
        public bool ClickEnable(int index)
        {
            return true;
        }

        public Sprite GetIcon(int index)
        {
            // While this pet check holds, every button shares one icon instead of its per-slot
            // icon.
            if (UISkillSelector.IsUsingPet(6))
            {
                return mInstance.icons[5];
            }
            return mInstance.icons[index];
        }
    }
    class Boom : ShowHandle
    {
        public bool ClickEnable(int index)
        {
            // A slot is clickable only while it has no bomb status; bombed slots also get a
            // separate icon.
            BombStatus status = mInstance.islandData.GetBombStatus(index);
            return status == BombStatus.None;
        }

        public Sprite GetIcon(int index)
        {
            BombStatus status = mInstance.islandData.GetBombStatus(index);
            if (status != BombStatus.None)
            {
                return mInstance.icons[6];
            }
            return mInstance.icons[index];
        }
    }

}
