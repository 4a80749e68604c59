/*
 * Scans the objects array in order for the first non-null entry with the given name; GetSprite
 * returns null when that entry isn't a Sprite.
 */
using UnityEngine;

public class ObjectCache : MonoBehaviour
{
    public Object[] objects;

    public Object Get(string objectName)
    {
        foreach (Object obj in objects)
        {
            if (obj != null && obj.name == objectName)
            {
                return obj;
            }
        }
        return null;
    }

    public Sprite GetSprite(string spriteName)
    {
        return Get(spriteName) as Sprite;
    }
}
