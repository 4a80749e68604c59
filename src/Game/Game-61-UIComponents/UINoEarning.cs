/*
 * Shows a popup explaining that earnings are suspended, with a countdown taken from
 * UINoEarningEntrance. The prefab is loaded and instantiated on first Show and cached in a static,
 * and later calls reuse it. The text refreshes once per second. Once the suspension ends, the
 * popup closes itself and destroys its object one second later. Open and close are announced
 * through EventCenter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UINoEarning : MonoBehaviour
{
    private static GameAssetRequest _request;
    private static UINoEarning _noEarning;
    [SerializeField]
    private Popup popUp;
    [SerializeField]
    private Text context;

    private float time;

    public static IEnumerator Show()
    {
        // Unity's == treats a destroyed object as null, so a Show after self-destruction loads a
        // fresh copy.
        if (_noEarning == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("NoEarning/UI_NoEarning");
            yield return _request;
            _noEarning = Object.Instantiate<GameObject>(_request.asset as GameObject).GetComponent<UINoEarning>();
        }
        _noEarning.ShowPanel();
        yield return _noEarning.popUp.Show();
    }

    private void ShowPanel()
    {
        this.SetText();
        BackInfo info = new BackInfo(base.name);
        info.close = new UnityEngine.Events.UnityAction(this.OnClose);
        EventCenter.Invoke("WindowChange", info);
    }

    private void SetText()
    {
        // Puts the entrance's message above a remaining-time line, with the countdown value in
        // colour.
        context.text = string.Format("{0}\n距离状态解除还剩余时间：<color=#f74432>{1}</color>", UINoEarningEntrance.msg, UINoEarningEntrance.countDown);
    }

    private void Update()
    {
        // time starts at 0, so the text is set on the first frame and then about once a second.
        if (time <= 0)
        {
            SetText();
            time = 1;
        }
        time -= Time.deltaTime;
        if (!UINoEarningEntrance.isNoEarning)
        {
            OnClose();
            Destroy(gameObject, 1);
        }
    }

    public void OnClose()
    {
        CoroutineProxy.Start(this.popUp.Hide());
        BackInfo info = new BackInfo(base.name);
        EventCenter.Invoke("CloseWindow", info);
    }
}
