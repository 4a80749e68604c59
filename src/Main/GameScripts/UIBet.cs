/*
 * Shows a short popup announcing a bet multiple change. ChangeMultiple raises WheelMultipleChange
 * for the listeners that apply the new multiple. During play it also blocks input until TextHandle
 * finishes. TextHandle loads the UI_Bet prefab once, then TextAni sets the text, plays two sounds
 * and shows the popup for one second before hiding it. The default text reads BetData.Multiple, so
 * the event's listeners must have updated it first.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBet : MonoBehaviour
{
    [SerializeField]
    Popup textPop;

    [SerializeField]
    Text multipleText;

    static UIBet s_instance;

    static IEnumerator Initialize()
    {
        if (s_instance == null)
        {
            var request = GameAssets.LoadAsync<GameObject>("Bet/UI_Bet");
            yield return request;
            s_instance = (Instantiate(request.asset as GameObject) as GameObject).GetComponentInChildren<UIBet>(true);
        }
    }
    
    void Awake() {
        textPop.isPopup = false;
        textPop.showAudioName = string.Empty;
        textPop.hideAudioName = string.Empty;
    }
    
    public static void ChangeMultiple(int multiple) {
        // An unchanged multiple raises no event and shows no popup.
        if (BetData.Multiple == multiple) {
            return;
        }
        EventCenter.Invoke("WheelMultipleChange", multiple);
        if (Global.Camera.Status == CameraStatus.Play) {//只有游戏中才会真的有禁止输入,避免在除了游戏状态时其他地方修改禁止输入bug
            GameStateUtils.DisableInputUntil(TextHandle());
        }
    }

    public static void ChangeMultiple(int multiple, string msg)
    {
        if (BetData.Multiple == multiple)
        {
            return;
        }
        EventCenter.Invoke("WheelMultipleChange", multiple);
        // With a null or empty msg this overload changes the multiple silently, unlike the
        // one-argument overload, which always shows the default tip.
        if (!string.IsNullOrEmpty(msg) && Global.Camera.Status == CameraStatus.Play)
        {//只有游戏中才会真的有禁止输入,避免在除了游戏状态时其他地方修改禁止输入bug
            GameStateUtils.DisableInputUntil(TextHandle(msg));
        }
    }
    
    void OnEnable() {
        textPop.gameObject.SetActive(false);
    }

    static IEnumerator TextHandle(string msg = "")
    {
        yield return Initialize();

        yield return s_instance.TextAni(msg);
    }
        
    IEnumerator TextAni(string msg)
    {
        // An empty msg falls back to the localized tip, formatted with the multiple now stored in
        // BetData.
        if (msg != string.Empty)
        {
            multipleText.text = msg;
        }
        else
        {
            multipleText.text = string.Format(Language.GetText("Wheel.bet.tip"), BetData.Multiple);
        }

        // Stops any show or hide tween still running on the popup, so a quick repeat does not
        // overlap the previous animation.
        DOTween.Kill(textPop.transform);

        AudioPlayer.Play("Bet_ChangeMultiple.mp3");
        AudioPlayer.Play("Bet_WheelChange.mp3");

        yield return null;

        yield return textPop.Show();

        yield return new WaitForSeconds(1f);

        yield return textPop.Hide();
    }
}
