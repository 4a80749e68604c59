/*
 * Loads the platform's LoginButton prefab once, parents an instance under this object and calls
 * Init on its LoginButtonBase, then relays grey state to it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LoginButtonProxy : MonoBehaviour
{
    /// <summary>
    /// Static, so all proxies share the request, and it is unloaded and cleared when any proxy is
    /// destroyed.
    /// </summary>
    private static GameAssetRequest s_assetRequest; 
    private LoginButtonBase _loginButton;

    public bool IsButtonCreated
    {
        get { return null != _loginButton; }
    }

    public IEnumerator CreateLoginButtons()
    {
        if (null == _loginButton)
        {
            s_assetRequest = GameAssets.LoadAsync<GameObject>(GameAssets.PlatformPath + "LoginButton");
            yield return s_assetRequest;
            GameObject buttoGo = Instantiate(s_assetRequest.asset as GameObject);
            // Passing false keeps the prefab's local layout rather than its world position.
            buttoGo.transform.SetParent(transform, false);
            _loginButton = buttoGo.GetComponent<LoginButtonBase>();
            _loginButton.Init();
        }
    }

    void OnDestroy()
    {
        if(s_assetRequest != null)
            s_assetRequest.Unload();
        s_assetRequest = null;
    }

    public void SetGreyStatus(bool isGrey)
    {
        if (null != _loginButton)
        {
            _loginButton.SetGrey(isGrey);
        }
    }
}
