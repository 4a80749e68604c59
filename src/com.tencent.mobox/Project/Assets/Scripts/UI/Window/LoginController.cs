/*
 * A UIWindow whose Login uses new, hiding rather than overriding the base member.
 */
using GCloud;
using UnityEngine;
using XLua;


public class LoginController : UIWindow
{
    public new void Login(ChannelType channelType)
    {
    }
}
