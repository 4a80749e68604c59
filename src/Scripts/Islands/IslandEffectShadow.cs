/*
 * Turns on only the chosen shadow object and turns all the others off.
 */
using UnityEngine;

public class IslandEffectShadow : MonoBehaviour
{
    public GameObject[] shadows;

    public void SetShadow(int shadowIndex = 0)
    {
        // An index out of range falls back to the first shadow.
        if (shadowIndex < 0 || shadowIndex >= shadows.Length)
        {
            shadowIndex = 0;
        }
        for (int i = 0; i < shadows.Length; i++)
        {
            shadows[i].SetActive(i == shadowIndex);
        }
    }
}
