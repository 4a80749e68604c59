/*
 * Refreshes UI Text after font textures are rebuilt. The static event handler only sets a flag,
 * and LateUpdate then notifies all Text objects at most once per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontTextureRebuilt : MonoBehaviour
{
    bool isDirty;

    void Awake()
    {
        Font.textureRebuilt += OnTextureRebuilt;
    }

    void OnTextureRebuilt(Font font)
    {
        isDirty = true;
    }

    void LateUpdate()
    {
        if (isDirty)
        {
            isDirty = false;
            foreach (var text in GameObject.FindObjectsOfType<Text>())
            {
                text.FontTextureChanged();
            }
        }
    }

    void OnDestroy()
    {
        // The event is static, so it must be unsubscribed here or it would keep calling into a
        // destroyed component.
        Font.textureRebuilt -= OnTextureRebuilt;
    }
}
