/*
 * Shows one guide overlay at a time (the dialog, the steal notice or the shield notice) by
 * switching on its object and making the shared canvas group opaque. Each Show coroutine first
 * kills the tweens on the canvas group, keeps the shown object in _currentObj, waits for the
 * dialog or the given delay, and then calls Hide. Hide stops the coroutines, switches off the
 * current object, hides the dialog and makes the group transparent again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class GuideTexts : MonoBehaviour {
    public static float duration = 0.5f;
    public GameObject shield;
    public GameObject steal;
    public RectTransform dialogRect;
    public GuideDialogNew _dialog;

    public CanvasGroup canvasGroup;

    Coroutine _dialogCoroutine;
        
    private void Awake()
    {
        // Starts fully transparent, so nothing shows until a Show method runs.
        canvasGroup.alpha = 0f;
    }

    public void ShowDialogSyn(DialogConfigItem item)
    { 
        StartCoroutine(ShowDialog(item));
    }
    
    //显示对话文本
    public IEnumerator ShowDialog(DialogConfigItem item)
    {
        // Killing the tweens first keeps a running fade from overriding the alpha that is set
        // below.
        DOTween.Kill(canvasGroup, false);
        _currentObj = _dialog.gameObject;
        _currentObj.SetActive(true);
        canvasGroup.alpha = 1;
        // item.Pos is the dialog's vertical offset.
        dialogRect.anchoredPosition = new Vector3(0f, item.Pos);

        yield return _dialog.Show(item);
        Hide();
    }
    
    //偷窃
    public IEnumerator ShowSteal(float delay = 0)
    {
        DOTween.Kill(canvasGroup, false);
        _currentObj = steal;
        _currentObj.SetActive(true);
        canvasGroup.alpha = 1;
        PlayAudio("NoviceGuide_11.mp3");
        // The notice stays up for delay seconds; with the default of 0 it is hidden after a single
        // wait.
        yield return new WaitForSeconds(delay);
        
        Hide();
    }

    //立场
    public IEnumerator ShowShield(float delay = 0)
    {
        DOTween.Kill(canvasGroup, false);
        _currentObj = shield;
        _currentObj.SetActive(true);
        canvasGroup.alpha = 1;
        PlayAudio("NoviceGuide_10.mp3");
        yield return new WaitForSeconds(delay);
        
        Hide();
    }
    
    public IEnumerator ShowDialogIslandRole(DialogConfigItem item,Sprite islandRole = null)
    {
        DOTween.Kill(canvasGroup, false);
        _currentObj = _dialog.gameObject;
        _currentObj.SetActive(true);
        canvasGroup.alpha = 1;

        dialogRect.anchoredPosition = new Vector3(0f, item.Pos);

        yield return _dialog.ShowIslandRole(item,islandRole);
        Hide();
    }
    
    GameObject _currentObj;

    void PlayAudio(string name)
    {
        GuideAudioPlayer.Instance.PlayAudio(name, 0f);
    }

    public void Hide()
    {
        // Stopping every coroutine also ends any Show that is still waiting, so a new Show or Hide
        // replaces the overlay currently shown.
        StopAllCoroutines();
        if (_dialogCoroutine != null)
        {
            StopCoroutine(_dialogCoroutine);
            _dialogCoroutine = null;
        }

        DOTween.Kill(canvasGroup, false);

        if (_currentObj != null)
        {
            _currentObj.gameObject.SetActive(false);
            _currentObj = null;
        }

        _dialog.Hide();
        
        canvasGroup.alpha = 0f;
        
    }
}
