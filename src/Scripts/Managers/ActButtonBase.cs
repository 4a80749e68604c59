/*
 * Base behaviour for an activity-center button. Awake finds child objects by name, hooks the click
 * and then calls OnAwake for subclasses. The owner must assign actData before SetBtnContent,
 * UpdateRedPoint or a click. While enabled, a coroutine refreshes the countdown once per second;
 * when time runs out it hides the button and asks the activity manager to refresh. Clicks route by
 * activity id to a window or a jump, and ShowHideByType plays scale tweens.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ActButtonBase : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the scale-in and scale-out tweens.
    /// </summary>
    private const float ShowHideDuration = 0.2f;

    public ActivityData actData;
    public GameObject contentGo;
    public Animator actBtnAni;
    public Image actBtnIcon;
    public Text actBtnText;
    public Text timeText;
    public GameObject redPointGo;

    private void Awake()
    {
        // Only direct children are searched here. Content's own children then supply the animator,
        // icon and label, so a child named Content is required.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            switch (child.name)
            {
                case "Content":
                    contentGo = child.gameObject;
                    break;
                case "RedPoint":
                    redPointGo = child.gameObject;
                    break;
                case "Time":
                    timeText = child.GetComponent<Text>();
                    break;
            }
        }
        for (int i = 0; i < contentGo.transform.childCount; i++)
        {
            Transform child = contentGo.transform.GetChild(i);
            switch (child.name)
            {
                case "AniController":
                    actBtnAni = child.GetComponent<Animator>();
                    break;
                case "Icon":
                    actBtnIcon = child.GetComponent<Image>();
                    break;
                case "Text":
                    actBtnText = child.GetComponent<Text>();
                    break;
            }
        }
        // A Button component on this object is required. OnAwake runs last so subclasses see the
        // resolved references.
        GetComponent<Button>().onClick.AddListener(OnBtnClick);
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    private void OnEnable()
    {
        // Unity stops this coroutine when the object is disabled, and each enable starts a new
        // one.
        StartCoroutine(UpdateRemainTime());
        OnActBtnEnable();
    }

    private void OnDisable()
    {
        OnActBtnDisEnable();
    }

    protected virtual void OnActBtnEnable()
    {
    }

    protected virtual void OnActBtnDisEnable()
    {
    }

    private void OnBtnClick()
    {
        AudioPlayer.Play("ClickList.mp3");
        // Runs as a coroutine because opening windows and jumping are awaited.
        StartCoroutine(HandleActBtnClick());
    }

    public virtual IEnumerator HandleActBtnClick()
    {
        // Known ids map to fixed windows or jumps, and any other id uses the jump type from the
        // activity's JSON. For "unlock", the animation window opens when an unlock is possible and
        // the plain window opens otherwise.
        switch (actData.id)
        {
            case "task":
                yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UITaskCenter);
                break;
            case "Action":
                yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIActivityPanel);
                break;
            case "unlock":
                yield return MonoSingleton<UIManager>.Instance.OpenWin(FucUnlockMgr.Instance.IsCanUnlock() ? WinID.UIFucUnlockAni : WinID.UIFucUnlock);
                break;
            case "pet":
                yield return JumpInfoHelper.Jump(JumpType.Pet, JumpFormType.None);
                break;
            case "family":
                yield return JumpInfoHelper.Jump(JumpType.Union, JumpFormType.None);
                break;
            case "dungeon":
                yield return JumpInfoHelper.Jump(JumpType.Dungeon, JumpFormType.None);
                break;
            case "slingshot":
                yield return JumpInfoHelper.Jump(JumpType.AngryBird, JumpFormType.None);
                break;
            case "firstPay":
                yield return MonoSingleton<GiftBagMgr>.Instance.OpenWin(GiftBagType.FirstPay);
                break;
            default:
                yield return JumpInfoHelper.Jump(actData.jump, JumpFormType.None);
                break;
        }
    }

    public virtual void SetBtnContent()
    {
        SetActivityName(actData.id);
        SetActivityIcon(actData.id);
        timeText.gameObject.SetActive(actData.showRemainSecond);
        // Visibility follows IsShow, so a done or expired activity hides its button.
        gameObject.SetActive(actData.IsShow);
    }

    public void SetActivityName(string id)
    {
        // The text key is the id appended to a fixed prefix: id "task" gives
        // "ActivityName.Name.task".
        actBtnText.text = Language.GetText("ActivityName.Name." + id, true);
    }

    public void SetActivityIcon(string key)
    {
        actBtnIcon.sprite = GameAssets.Load<Sprite>("ActivityCenter/Icon/" + key);
    }

    public virtual void UpdateRedPoint()
    {
        redPointGo.SetActive(actData.IsNotice);
    }

    private IEnumerator UpdateRemainTime()
    {
        // One wait object is reused on every tick.
        WaitForSeconds wait = new WaitForSeconds(1f);
        while (true)
        {
            if (actData != null)
            {
                SetRemainTime();
            }
            // The countdown is skipped until actData is assigned.
            yield return wait;
        }
    }

    protected virtual void SetRemainTime()
    {
        if (!actData.showRemainSecond)
        {
            return;
        }
        // On expiry the flag is cleared first, so later ticks return early. The manager is asked
        // to refresh this id with the flags shown, and the button is hidden, which also stops this
        // coroutine.
        if (actData.ActivityRemainSecond <= 0)
        {
            actData.showRemainSecond = false;
            timeText.gameObject.SetActive(false);
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData(actData.id, false, false, true);
            gameObject.SetActive(false);
            return;
        }
        timeText.text = Utils.SecondToHMS(actData.ActivityRemainSecond);
    }

    public void ShowHideByType(ActBtnShowHideType type)
    {
        // Killing tweens on this transform first keeps an unfinished show or hide from fighting
        // the new one.
        DOTween.Kill(transform);
        switch (type)
        {
            case ActBtnShowHideType.OuterBtnShow:
            case ActBtnShowHideType.InnerBtnShow:
                // Both show types reset the scale to zero and then grow it to one with an
                // overshoot ease.
                transform.localScale = Vector3.zero;
                transform.DOScale(Vector3.one, ShowHideDuration).SetEase(Ease.OutBack);
                OnShow();
                break;
            case ActBtnShowHideType.OuterBtnHide:
                // An outer hide snaps the scale back to one with no tween, while an inner hide
                // shrinks it to zero.
                transform.localScale = Vector3.one;
                OnHide();
                break;
            case ActBtnShowHideType.InnerBtnHide:
                transform.DOScale(Vector3.zero, ShowHideDuration).SetEase(Ease.InBack);
                OnHide();
                break;
        }
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }
}
