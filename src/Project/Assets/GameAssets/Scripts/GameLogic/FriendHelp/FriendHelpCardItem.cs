/*
 * Drives one selectable help card: SetupUI fills the title, tips, icon and rare mark from the help
 * type that FriendHelpMgr holds for this card's index, and a click raises the shared
 * "SelectWheelHelpCard" event with that index. Every enabled card listens for the same event, so
 * any selection turns off clicking on all of them. Animation stages arrive as Animator triggers
 * and effects, and Hide plays a detached exit effect before deactivating the card.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FriendHelpCardItem : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private RaycastHelper _raycastHelper;

    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _tip0;

    [SerializeField]
    private Text _tip1;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private GameObject _showEff;
    [SerializeField]
    private GameObject _hideEff;

    [SerializeField]
    private GameObject _rareMarkObj;

    /// <summary>
    /// Position of this card in FriendHelpMgr's list; it is also the value sent on selection, and
    /// card 0 becomes the guide target.
    /// </summary>
    [SerializeField]
    private int _index;

    private FriendHelpType _type;

    private void OnEnable()
    {
        EventCenter.AddListener("SelectWheelHelpCard", new UnityAction<object>(RemoveListener));
    }

    public void SetupUI()
    {
        _type = MonoSingleton<FriendHelpMgr>.Instance.GetTypeInList(_index);
        _title.text = Language.GetText("WheelHelp.Card.title." + (int)_type, true);
        _tip0.text = Language.GetText("WheelHelp.Card.tip0." + (int)_type, true);
        _tip1.text = Language.GetText("WheelHelp.Card.tip1." + (int)_type, true);
       _icon.sprite= MonoSingleton<FriendHelpAction>.Instance.GetSpriteByType(_type);
        _rareMarkObj.SetActive(_type == FriendHelpType.Minishield || _type == FriendHelpType.Repair);
        // Runs after the sprite swap so the image takes the new sprite's native size.
        _icon.SetNativeSize();
        
    }

    public void EnableClick(bool enable)
    {
        _raycastHelper.OnClick = !enable ? null : (System.Action)OnSelect;
    }

    void OnSelect()
    {
        EventCenter.Invoke("SelectWheelHelpCard", _index);
    }

    /// <summary>
    /// Runs when any card is selected; the event argument is ignored, and the card unsubscribes and
    /// stops taking clicks.
    /// </summary>
    void RemoveListener(object args=null)
    {
        EventCenter.RemoveListener("SelectWheelHelpCard", new UnityAction<object>(RemoveListener));
        EnableClick(false);
    }

    public void SetCollider()
    { 
        _raycastHelper.gameObject.AddComponent<BoxCollider>();
        if (_index == 0)
        {
            GuideMgr.Instance.SetTarget(GuideTargetID.HelpCard, transform, GuideTargetType.Scene);
            GuideMgr.Instance.SetTarget(GuideTargetID.HelpCardMiddle, transform, GuideTargetType.Scene);
        }
    }

    public void SetAni(FriendHelpActionStage stage)
    {
        // Speed is reset first so a card paused by PauseAni moves again; the trigger name is the
        // enum member's name, so the Animator needs a parameter with that exact name.
        _animator.speed = 1;
        _animator.SetTrigger(stage.ToString());
    }

    public void PlayEff(FriendHelpActionStage stage)
    {
        if(stage==FriendHelpActionStage.rotate)
            _showEff.SetActive(true);
    }

    public void PauseAni(bool pause)
    {
        _animator.speed = pause ? 0 : 1;
    }

    public void Hide()
    {
        StartCoroutine(HideCoroutine());
    }

    IEnumerator HideCoroutine()
    {
        // Reparenting with the world position kept lets the effect stay visible after this card is
        // deactivated 0.1 seconds later.
        _hideEff.transform.SetParent(transform.parent, true);
        _hideEff.gameObject.SetActive(true);
        yield return Yielders.GetWaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }

    public void Destroy()
    {
        // Resolves to UnityEngine.Object.Destroy, so the whole card object is removed at the end
        // of the frame.
        Destroy(gameObject);
    }

    
}
