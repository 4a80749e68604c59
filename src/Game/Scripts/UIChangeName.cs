/*
 * Window for renaming the player: OnOpen stores an optional callback, and Change posts the input
 * text to userinfo/update. On a zero result code it saves the new nick, records a rename flag in
 * PlayerPrefs, runs the callback and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIChangeName : UIWin
{
    public InputField inputField;
    UnityEngine.Events.UnityAction OnChanged;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // When openParams is not null, it must be a UnityAction, or the cast throws.
        if (openParams != null)
            OnChanged = (UnityEngine.Events.UnityAction)openParams;
    }

    public void Hide()
    {
        Close(null);
    }
    
    public void Change()
    {
        StartCoroutine(ChangeUserName());
    }

    IEnumerator ChangeUserName()
    {
        string name = inputField.text;
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("cur_flag", 1);
        form.AddField("cur_pic", Global.userData.head);

        // Empty input only shows a tip; no request is sent.
        if (name.Length == 0)
        {
            TopTip.Show(Language.GetText("UI.menu.changename.noInput"));
        }
        else
        {
            HTTPOperation op = HTTP.Submit("userinfo/update", form);
            yield return GameStateUtils.DisableInputUntil(op);
            LitJson.JsonData jd = op.GetJsonData();
            // On any nonzero code the window stays open and shows no message.
            if (JsonUtils.GetRequestRet(jd) == 0)
            {
                PlayerPrefs.SetString("HasChangeName", "true");
                TopTip.Show(Language.GetText("UI.menu.changename.changeSuccess"));
                Global.userData.nick = name;
                if (OnChanged != null)
                    OnChanged.Invoke();
                Hide();
            }
        }
    }
}
