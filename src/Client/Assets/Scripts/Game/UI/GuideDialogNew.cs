/*
 * Runs one guide dialog step as a coroutine. It shows the localized text and plays an entrance: an
 * animator trigger on the first guide shown, otherwise a canvas fade. Then it plays the voice
 * clip, waits for a click or a timed delay picked by the config item, and hides. ShowIslandRole
 * takes the same path with a sprite and always fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using DG.Tweening;
using UnityEngine.UI;

[Hotfix]
public class GuideDialogNew : MonoBehaviour
{
    public GameObject Container;
    public GameObject Dialog;
    public GuideRole Role;
    public Image IslandRole;
    public GameObject NextButton;
    public Text DialogText;

    Animator DialogAnimator;
    CanvasGroup canvasGroup;

    private void Awake()
    {
        DialogAnimator = Container.GetComponent<Animator>();
        canvasGroup = Container.GetComponent<CanvasGroup>();
        // Starts hidden, so nothing shows until Show or ShowIslandRole runs.
        Hide();
    }
    public IEnumerator Show(DialogConfigItem item)
    {
        Container.SetActive(true);

        Role.Hide();
        Role.gameObject.SetActive(true);
        SetDialogText(item.Context);
        if (GuideMgr.Instance.GetIsFirstShowGuide())
        {
            canvasGroup.alpha = 1;
            DialogAnimator.enabled = true;
            DialogAnimator.SetTrigger(StringToIDHelper.Instance.GetStateID("chuxian"));
            yield return new WaitForSeconds(0.6f);
        }
        else
        {
            canvasGroup.alpha = 0;
            DialogAnimator.enabled = false;
            // The fade waits 0.2s and lasts 0.3s, but the coroutine resumes after 0.2s, so audio
            // and waiting start while the dialog is still fading in.
            canvasGroup.DOFade(1, 0.3f).SetDelay(0.2f);
            yield return new WaitForSeconds(0.2f);
            
        }
        PlayAudio(item.AudioName);
        yield return WaitForFinish(item);
        // Set only after the wait ends, so the animator entrance repeats until one dialog has run
        // to completion.
        GuideMgr.Instance.SetFnishFirstShow();
        Hide();
    }

    IEnumerator WaitForFinish(DialogConfigItem item)
    {
        // A Dislay of 0 waits for a click with no time limit. Any other value is the total display
        // time in seconds.
        if (item.Dislay == 0)
        {
            yield return WaitForClick();
        }
        else
        {
            yield return WaitForDialog(item.Dislay);
        }
    }

    public IEnumerator ShowIslandRole(DialogConfigItem item, Sprite islandRole = null)
    {
        Container.SetActive(true);
        Role.Hide();
        canvasGroup.alpha = 0;
        DialogAnimator.enabled = false;
        canvasGroup.DOFade(1, 0.3f).SetDelay(0.2f);
        IslandRole.gameObject.SetActive(true);
        IslandRole.sprite = islandRole;
        IslandRole.SetNativeSize();
        SetDialogText(item.Context);
        yield return new WaitForSeconds(0.5f);
        PlayAudio(item.AudioName);
        yield return WaitForFinish(item);
        Hide();
    }

    public void Hide()
    {
        Role.Hide();
        Role.gameObject.SetActive(false);
        NextButton.SetActive(false);
        Container.SetActive(false);
        IslandRole.gameObject.SetActive(false);
        StopAllCoroutines();
    }

    IEnumerator WaitForClick()
    {
        NextButton.gameObject.SetActive(false);

        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }
    }

    IEnumerator WaitForDialog(float delay = 5.5f)
    {
        // Clicks are not polled during the first 1.5 seconds. The loop then runs delay minus 1.5
        // seconds, so the whole wait is about delay: 5.5 gives 1.5 + 4.0 seconds. A delay of 1.5
        // or less ends on the first frame after the pause.
        yield return new WaitForSeconds(1.5f);
        NextButton.SetActive(true);
        var timer = 0.0f;
        while (true)
        {
            timer += Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            else if (timer >= delay-1.5f)
            {
                break;
            }
            yield return null;
        }
        NextButton.SetActive(false);
    }

    private void SetDialogText(string text)
    {
        DialogText.text = Language.GetText(text, true);
    }

    private void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName, 0.5f);
    }
}
