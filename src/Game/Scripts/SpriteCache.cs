using UnityEngine;

public class SpriteCache : MonoBehaviour
{
    public Sprite[] sprites;

    public Sprite Get(string spriteName)
    {
        foreach (Sprite sprite in sprites)
        {
            if (sprite != null && sprite.name == spriteName)
            {
                return sprite;
            }
        }
        return null;
    }
}
