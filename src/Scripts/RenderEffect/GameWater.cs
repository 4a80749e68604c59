/*
 * Holds a three-value mode, Simple by default, and returns it unchanged from GetWaterMode.
 */
using UnityEngine;

public class GameWater : MonoBehaviour
{
    public enum WaterMode
    {
        Simple = 0,
        Reflective = 1,
        Refractive = 2,
    }

    public WaterMode waterMode = WaterMode.Simple;

    public WaterMode GetWaterMode()
    {
        return waterMode;
    }
}
