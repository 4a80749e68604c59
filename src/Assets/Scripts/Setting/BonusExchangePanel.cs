/*
 * Lets the player type a code and redeem it with the server for a reward, and offers buttons that
 * open the game's community page. OnExchange first hands the text to GameDebuger.ExcuteCommand.
 * Only when that returns false does it lock the input and button and start the Submit coroutine.
 * Submit posts the code and, on a zero return code, shows the reward text, closes this panel and
 * the settings panel, and passes the reward data to RewardMgr. Submit re-enables the input
 * whatever the result, and OnOpen does the same on each opening.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using LitJson;
using DG.Tweening;

public class BonusExchangePanel : UIWin
{
    public InputField inputField;
    public Button exchangButton;
    public Button fanPageButton;
    public Button fbLinkButton;
    public Button closeButton;
    public GameObject content;
    public Text linkText;

    protected override void OnAwake()
    {
        base.OnAwake();
        closeButton.onClick.AddListener(OnCloseClickCallBack);
        exchangButton.onClick.AddListener(OnExchange);
        fanPageButton.onClick.AddListener(ToFansPage);
        fbLinkButton.onClick.AddListener(ToFbPage);
        // On the Tencent platform the fan page button is hidden; its listener stays attached.
        if(Global.platform == Platform.Tencent)
        {
            fanPageButton.gameObject.SetActive(false);
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        inputField.interactable = true;
        exchangButton.interactable = true;
    }

    void OnCloseClickCallBack()
    {
        Close();
    }

    public void OnExchange()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            return;
        }

        if (GameDebuger.ExcuteCommand(inputField.text))
        {
            inputField.text = string.Empty;
            return;
        }

        // Both controls stay locked until Submit finishes, so a second request for the same code
        // cannot start while one is pending.
        inputField.interactable = false;
        exchangButton.interactable = false;
        CoroutineProxy.Start(Submit(inputField.text));
    }
    public void ToFansPage()
    {
        Utils.ToFansPage();
    }

    string FBAppName
    {
        get
        {
            // Identifier checked by Utils.IsAppInstalled: a package name on Android, a URL scheme
            // on iPhone, and empty elsewhere.
            if (Utils.IsAndroid())
            {
                return "com.facebook.katana";
            }
            else if (Utils.IsIPhone())
            {
                return "fb://";
            }
            return string.Empty;
        }
    }

    void ToFbPage()
    {
        if(string.IsNullOrEmpty(linkText.text))
        {
            return;
        }
        bool isFacebookAppInstall = Utils.IsAppInstalled(FBAppName);
        Debug.Log("isFacebookAppInstall-- " + isFacebookAppInstall);
        if (isFacebookAppInstall)
        {
            Application.OpenURL("fb://page/000000000000000");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/ExampleGameCommunity/");
        }
    }

    IEnumerator Submit(string text)
    {
        var form = new WWWForm();
        form.AddField("code", text);
        var operation = HTTP.Submit("code/reward/", form, true);
        yield return operation;

        var data = operation.GetJsonData();
        var retCode = JsonUtils.GetRequestRet(data);
        string tips = string.Empty;

        // A nonzero return code shows nothing here and leaves the panel open.
        if (retCode == 0)
        {
            tips = JsonUtils.GetString(data, "rewardDesc");
            TopTip.Show(tips);
            OnCloseClickCallBack();
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.SettingsPanel);
            MonoSingleton<RewardMgr>.Instance.ShowRewardDirectly(JsonUtils.GetJson(data, "data"));
        }

        inputField.text = string.Empty;
        inputField.interactable = true;
        exchangButton.interactable = true;
    }

}
