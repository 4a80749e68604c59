using Lean;
using UnityEngine;

// The main scene's LeanTouch, which GameStateMgr turns off and on with the game's input.
public class MainSceneTouch : MonoBehaviour
{
    void Awake()
    {
        Global.touch = GetComponent<LeanTouch>();
    }
}
