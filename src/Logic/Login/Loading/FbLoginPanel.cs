/*
 * A panel component holding only a nested constant, which sets click login to LoginType.Facebook.
 */
using UnityEngine;

public class FbLoginPanel : MonoBehaviour
{
    public static class FBLoginType
    {
        public const int loginByClick = LoginType.Facebook;
    }
}
