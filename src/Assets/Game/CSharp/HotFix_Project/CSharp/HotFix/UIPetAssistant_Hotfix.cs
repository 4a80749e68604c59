/*
 * Opens the assistant window on the pet scene when its button is clicked, hides the goofs and
 * plays a click sound. Clicks do nothing while the pet guide runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetAssistant : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
        {
            return;
        }
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIAssistant, null, UIAssistant.Scene.UIPet));
        StartCoroutine(CSharpSingleton<UIPetMgr>.Instance.HideGoofs());
        AudioPlayer.Play("UIClick.mp3");
    }
}
