/*
 * Holds Transform references for a map island that are assigned in the Unity inspector. The ship
 * position and the root are exposed as read-only properties for other code to use.
 */
using UnityEngine;

public class MapIslandRefStub : MonoBehaviour
{
    [SerializeField]
    private Transform m_ShipPosition;
    public Transform ShipPosition
    {
        get
        {
            return m_ShipPosition;
        }
    }

    /// <summary>
    /// 方舟左边锁的位置
    /// </summary>
    [SerializeField]
    private Transform m_LockIslandShipPositionLeft;

    /// <summary>
    /// 方舟右边锁的位置
    /// </summary>
    [SerializeField]
    private Transform m_LockIslandShipPositionRight;

    [SerializeField]
    private Transform m_Root;
    public Transform Root
    {
        get
        {
            return m_Root;
        }
    }
}
