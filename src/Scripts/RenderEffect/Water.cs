/*
 * Holds a three-value mode, Refractive by default, and returns it unchanged from GetWaterMode.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    public enum WaterMode
    {
        Simple = 0,
        Reflective = 1,
        Refractive = 2,
    }

    public WaterMode waterMode = WaterMode.Refractive;

    public WaterMode GetWaterMode()
    {
        return waterMode;
    }
}
