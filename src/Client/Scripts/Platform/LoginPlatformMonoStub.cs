using UnityEngine;

public class LoginPlatformMonoStub : MonoBehaviour
{
    public delegate void NativeCallCallback(string message);
}
