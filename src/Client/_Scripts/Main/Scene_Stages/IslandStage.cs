/*
 * Attaches this stage object to one of the Global islands, chosen by the serialized parent value.
 * After waiting for that island's tween to finish, it reparents to the island and, if the island
 * is hidden, shifts by Island.hideOffset. Once parented, Update mirrors the island's visibility:
 * showing is picked up at once, but hiding only after tweening stops. Each visibility change moves
 * the object 100 units up or down in local space.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 对应于MainScene的 3D Scene/Island Stage. 行为: 将SelfIsland挂接到Stage/SelfIsland 上
/// </summary>
public class IslandStage : MonoBehaviour {
    public enum Parent
    {
        SelfIsland,
        FriendIsland,
        AttackIsland,
        StealIsland0,
        StealIsland1,
        StealIsland2
    }

    [SerializeField]
    private Parent parent;

    private Island island;
    private bool mVisible = true;

    /// <summary>
    /// Start is a coroutine here, so reparenting can wait frames for the island's tween.
    /// </summary>
    private IEnumerator Start()
    {
        switch(parent)
        {
            case Parent.SelfIsland:
                island = Global.selfIsland;
                break;
            case Parent.FriendIsland:
                island = Global.friendIsland;
                break;
            case Parent.AttackIsland:
                island = Global.attackIsland;
                break;
            case Parent.StealIsland0:
                island = Global.stealIslands[0];
                break;
            case Parent.StealIsland1:
                island = Global.stealIslands[1];
                break;
            case Parent.StealIsland2:
                island = Global.stealIslands[2];
                break;
        }        

        // With no island for this slot, the object is never reparented, and Update's parent check
        // keeps it idle.
        if (island != null)
        {            
            while(island.tweening)
                yield return 0;
            transform.SetParent(island.transform);

            if (!island.visible)
            {
                transform.localPosition -= Island.hideOffset;
            }
        }
    }

    private void Update()
    {
        if (island != null && transform.parent == island.transform)
        {
            // A hidden island that is still tweening is not followed yet, so the object drops out
            // of view only when the tween has ended.
            if (island.visible || !island.tweening)
            {
                visible = island.visible;
            }
        }        
    }

    private bool visible
    {
        get { return mVisible; }
        set
        {
            if (mVisible == value)
                return;
            mVisible = value;
            // 规定attack岛屿与userIsland 相对位置 距离最大为100
            transform.localPosition += ((visible) ? 1 : -1) * 100 * Vector3.up;
        }
    }
}
