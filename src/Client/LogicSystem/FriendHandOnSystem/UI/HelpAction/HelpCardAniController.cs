/*
 * Animates a row of help cards in step with the current stage of the FriendHelpAction singleton.
 * Each PlayAnimator call reads that stage and drives the main animator, the selected card (index
 * from FriendHelpMgr.SelectIndex) or the other cards. Over the stages, the cards play their intro
 * and become clickable. The chosen card rotates first and the rest follow. Then the unchosen cards
 * are hidden and destroyed, and the chosen card plays, pauses and finally is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpCardAniController : MonoBehaviour
{
    [SerializeField] private Animator _mainAnimator;
    [SerializeField] private FriendHelpCardItem[] _items;
    [SerializeField] private Text _text;

    /// <summary>
    /// The countdown text and the main animator stay hidden until the first PlayAnimator or
    /// SetCountDown call.
    /// </summary>
    private void Awake()
    {
        _text.enabled = false;
        _mainAnimator.gameObject.SetActive(false);
    }

    public void PlayAnimator()
    {
        // Activates the main animator's object before any trigger is set on it.
        _mainAnimator.gameObject.SetActive(true);
        var curStatus = MonoSingleton<FriendHelpAction>.Instance.CurrentStage;
        switch (MonoSingleton<FriendHelpAction>.Instance.CurrentStage)
        {
            case FriendHelpActionStage.show:
                // Colliders and clicks are enabled only after the show animation has fully played,
                // so cards cannot be picked during the intro.
                StartCoroutine(SetMainAni(curStatus, () =>
                {
                    SetCollider();
                    EnableSelect();
                }));
                break;
            case FriendHelpActionStage.rotate:
                StartCoroutine(OnSelect());
                SetSelectedEff(curStatus);
                break;
            case FriendHelpActionStage.prepareToFly:
                SetSelectedAni(curStatus);
                HideUnSelected();
                StartCoroutine(SetMainAni(curStatus));
                break;
            case FriendHelpActionStage.flyToIsland:
                SetSelectedAni(curStatus);
                DestroyUnSelected();
                break;
            case FriendHelpActionStage.use:
                SetSelectedAni(curStatus);
                break;
            case FriendHelpActionStage.usePause:
                PauseSelectedAni(true);
                break;
            case FriendHelpActionStage.useUnpause:
                PauseSelectedAni(false);
                // The selected card is destroyed 0.2 seconds after unpausing, and SelectIndex is
                // read again after that wait.
                StartCoroutine(DelayDestroySelected(0.2f));
                break;
        }
    }

    public void SetCountDown(int remain)
    {
        // For example, remain 3 shows "3s", while 0 sets "0s" but hides it.
        _text.enabled = remain > 0;
        _text.text = remain + "s";
    }

    /// <summary>
    /// The selected card starts rotating at once, and the other cards follow 1.5 seconds later with
    /// a second sound.
    /// </summary>
    private IEnumerator OnSelect()
    {
        AudioPlayer.Play("FriendHelp_rotate.mp3");
        InitCardView();
        SetSelectedAni(FriendHelpActionStage.rotate);
        yield return Yielders.GetWaitForSeconds(1.5f);
        SetUnSelectedAni(FriendHelpActionStage.rotate);
        AudioPlayer.Play("FriendHelp_rotateAll.mp3");
    }

    private void InitCardView()
    {
        for (int i = 0; i < _items.Length; i++)
            _items[i].SetupUI();
    }
    
    private IEnumerator SetMainAni(FriendHelpActionStage status, UnityEngine.Events.UnityAction callback = null)
    {
        _mainAnimator.SetTrigger(status.ToString());

        // Waits one frame so the triggered transition has started before normalizedTime is polled.
        // Without this, the previous state's finished time could end the wait at once.
        yield return null;
        // A normalizedTime of 1 or more means the current state on layer 0 has played through
        // once.
        yield return new WaitWhile(() => _mainAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);

        callback?.Invoke();
    }

    private int GetSelectIndex()
    {
        return MonoSingleton<FriendHelpMgr>.Instance.SelectIndex;
    }

    private void SetCollider()
    {
        for (int i = 0; i < _items.Length; i++)
            _items[i].SetCollider();
    }

    private void EnableSelect()
    {
        for (int i = 0; i < _items.Length; i++)
            _items[i].EnableClick(true);
    }

    private void SetSelectedAni(FriendHelpActionStage status)
    {
        // Nothing happens when SelectIndex is not below the number of cards.
        if (_items.Length > GetSelectIndex())
            _items[GetSelectIndex()].SetAni(status);
    }

    private void SetSelectedEff(FriendHelpActionStage status)
    {
        if (_items.Length > GetSelectIndex())
            _items[GetSelectIndex()].PlayEff(status);
    }

    private void PauseSelectedAni(bool pause)
    {
        if (_items.Length > GetSelectIndex())
            _items[GetSelectIndex()].PauseAni(pause);
    }

    private void SetUnSelectedAni(FriendHelpActionStage status)
    {
        for (int i = 0; i < _items.Length; i++)
            if (i != GetSelectIndex())
                _items[i].SetAni(status);
    }

    private void HideUnSelected()
    {
        for (int i = 0; i < _items.Length; i++)
            if (i != GetSelectIndex())
                _items[i].Hide();
    }

    private IEnumerator DelayDestroySelected(float delay)
    {
        yield return Yielders.GetWaitForSeconds(delay);
        for (int i = 0; i < _items.Length; i++)
            if (i == GetSelectIndex())
                _items[i].Destroy();
    }

    /// <summary>
    /// Leaves only the selected card, which is destroyed later by DelayDestroySelected.
    /// </summary>
    private void DestroyUnSelected()
    {
        for (int i = 0; i < _items.Length; i++)
            if (i != GetSelectIndex())
                _items[i].Destroy();
    }
}
