/*
 * Per-island placement data saved as a ScriptableObject asset. It holds five entries for each
 * effect category and one treasure position.
 */
using UnityEngine;

/// <summary>
/// Position, Euler rotation and scale stored as plain vectors so Unity can serialize them.
/// </summary>
[System.Serializable]
public class SerializableTransform
{
    public Vector3 position;
    public Vector3 eulerAngles;
    public Vector3 scale;
}

public class IslandConfig : ScriptableObject
{
    [SerializeField]
    public SerializableTransform[] destory = new SerializableTransform[5];

    public Vector3[] damage = new Vector3[5];

    public Vector3[] bomb = new Vector3[5];

    public Vector3[] build = new Vector3[5];

    public Vector3[] attackSelect = new Vector3[5];

    public Vector3 treasure;

    /// <summary>
    /// A vector whose components are all int.MinValue converted to float.
    /// </summary>
    public static Vector3 FlaseValue = new Vector3(int.MinValue, int.MinValue, int.MinValue);
}
