/*
 * Forwards clicks on the assigned button to onInvite, subscribing only while enabled so repeated
 * enables never stack listeners.
 */
using UnityEngine;

public class InviteListItem : MonoBehaviour
{
    public UnityEngine.Events.UnityAction onInvite;
    public UnityEngine.UI.Button inviteButton;

    void OnEnable()
    {
        inviteButton.onClick.AddListener(OnInvite);
    }

    void OnDisable()
    {
        inviteButton.onClick.RemoveListener(OnInvite);
    }

    void OnInvite()
    {
        if (onInvite != null)
        {
            onInvite();
        }
    }
}
