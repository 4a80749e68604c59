/*
 * Pairs a button label text with the action run when it is pressed.
 */
using UnityEngine.Events;

public class HeadClickInfo
{
    public string Language;
    public UnityAction CallBack;

    public HeadClickInfo(string desc, UnityAction callBack)
    {
        Language = desc;

        this.CallBack = callBack;
    }
}
