using UnityEngine;

// The main scene's camera that draws above the UI (the help cards): FriendHelpMgr puts it under the attack panel's slider.
public class AboveUICamera : MonoBehaviour
{
    void Awake()
    {
        Global.aboveUICamera = GetComponent<Camera>();
    }
}
