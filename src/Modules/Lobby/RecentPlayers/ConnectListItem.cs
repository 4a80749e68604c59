/*
 * A click first runs the optional onConnect callback, then always opens the platform social invite
 * UI with a null argument.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

public class ConnectListItem : MonoBehaviour
{
    public UnityAction onConnect;

    public ConnectListItem()
    {
    }

    public void OnConnectClick()
    {
        if (this.onConnect != null) {
            this.onConnect();
        }

        CSharpSingleton<PlatformSocialMgr>.Instance.OpenInviteUI( null );
    }
}
