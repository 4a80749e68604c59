/*
 * Shows a guide dialog with its character, plays a voice line, waits, then hides everything again.
 * Show is a coroutine that runs ShowNoHide, then picks one of three waits from isNext and delay.
 * ShowNoHide can be used alone to leave the dialog open. Awake reads the Animator from Container
 * and hides everything, so Container must carry one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideDialog : MonoBehaviour
{
    public GameObject Container;
    public GameObject Dialog;
    public GuideRole Role;
    public GameObject NextButton;
    public Text DialogText;
    private Animator DialogAnimator;

    private void Awake()
    {
        DialogAnimator = Container.GetComponent<Animator>();
        Hide();
    }

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        transform.SetParent(parent, worldPositionStays);
    }

    public IEnumerator Show(string audioName = "", bool isNext = false, float delay = 5.5f, float audioDelay = 0)
    {
        yield return ShowNoHide(audioName, isNext, delay, audioDelay);
        // Examples: isNext false with delay 0 waits for a click; isNext false with delay 5.5 waits
        // 5.5 s; isNext true with delay 5.5 waits for a click or about 5.5 s, whichever comes
        // first.
        if (!isNext && delay == 0)
        {
            yield return WaitForClick();
        }
        else if (!isNext)
        {
            yield return WaitFor(delay);
        }
        else
        {
            yield return WaitForDialog(delay);
        }
        Hide();
    }

    public IEnumerator ShowNoHide(string audioName = "", bool isNext = false, float delay = 5.5f, float audioDelay = 0)
    {
        Container.SetActive(true);
        Dialog.SetActive(true);

        // Reactivating the role runs its OnEnable fade-in, but only if Hide deactivated it before.
        // An already active role is hidden and stays invisible.
        Role.Hide();
        DialogAnimator.SetTrigger(StringToIDHelper.Instance.GetStateID("chuxian"));
        Role.gameObject.SetActive(true);
        // ShowNoHide returns only after audioDelay, so Show's wait starts once the audio has
        // started.
        yield return new WaitForSeconds(audioDelay);
        PlayAudio(audioName);
    }

    public void Hide()
    {
        Container.SetActive(false);
        Role.gameObject.SetActive(false);
        Dialog.SetActive(false);
        NextButton.SetActive(false);
        Role.Hide();
    }

    private IEnumerator WaitFor(float delay = 5.5f)
    {
        NextButton.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
    }

    private IEnumerator WaitForClick()
    {
        NextButton.gameObject.SetActive(false);
        // The next button appears after 3 s, and clicks during those 3 s are ignored.
        yield return new WaitForSeconds(3);
        NextButton.gameObject.SetActive(true);
        while (true)
        {
            // Any left-button press or touch anywhere counts, not just a press on the next button.
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }
        NextButton.gameObject.SetActive(false);
    }

    private IEnumerator WaitForDialog(float delay = 5.5f)
    {
        // These 1.5 s count against delay, so the loop stops at delay − 1.5. If delay is under
        // 1.5, it stops on the first frame.
        yield return new WaitForSeconds(1.5f);
        NextButton.SetActive(true);
        float duration = 0;
        while (true)
        {
            duration += Time.deltaTime;
            if (Input.GetMouseButtonDown(0) || duration >= (delay - 1.5f))
            {
                break;
            }
            yield return 0;
        }
        NextButton.SetActive(false);
    }

    public void SetDialogText(string text)
    {
        DialogText.text = Language.GetText(text, true);
    }

    private void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0f);
    }
}
