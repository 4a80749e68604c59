/*
 * Fires each registered callback once, after a delay measured in the units of
 * NewDays.LocalTimeStamp. AddEvent turns the delay into a deadline, stores it under the callback,
 * and caches the callback with the earliest deadline. Each frame, Update checks only that cached
 * callback. When it is due, Update removes it, invokes it and finds the next earliest. Disabling
 * the component clears every pending callback unless ClearOnDisable is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 计时器回调组件
/// 效果:
/// 1.在预设的时间秒数后触发指定的事件
/// 2.组件不被禁用或节点摧毁则一直保存队列，不同回调事件可用于不同的倒计时，根据时间戳比较依次触发回调。
/// 3.调用Clear()方法清空队列
/// 注意:
/// 1.根据UI框架，确保父节点在渐入渐出操作中时 子节点不会被禁用 否则计时器会终止
/// </summary>
public class OntimeCallback : MonoBehaviour
{
	private Dictionary<UnityAction, long> callbacks = new Dictionary<UnityAction, long>();

	public bool ClearOnDisable = true;
	
    private UnityAction _nextEvent;

    public static OntimeCallback AddEvent(GameObject node, UnityAction callback, long expire)
    {
        // Reuses any OntimeCallback on the node or its children, inactive ones included, so
        // repeated calls share one queue; a new component is added to the node itself only when
        // none exists.
        OntimeCallback comp = node.GetComponentInChildren<OntimeCallback>(true);
        if (comp == null)
        {
            comp = node.AddComponent<OntimeCallback>();
        }
        comp.AddEvent(callback, expire);

        return comp;
    }

    /// <summary>
	/// 添加一个计时事件
	/// </summary>
	/// <param name="callback">计时结束执行的回调接口</param>
	/// <param name="expire">距离现在的时间间隔</param>
    public void AddEvent(UnityAction callback, long expire)
    {
		// A non-positive delay is ignored and leaves any existing deadline for the same callback
		// unchanged.
		if (expire <= 0)
		{
			return;
		}

		// Each callback holds at most one deadline, so adding it again replaces the old one. For
		// example, a delay of 5 at timestamp 100 gives a deadline of 105.
		if (!callbacks.ContainsKey(callback))
		{
			callbacks.Add(callback, expire + NewDays.LocalTimeStamp);     // save timestamp
		}
		else
		{
			callbacks[callback] = expire + NewDays.LocalTimeStamp;     // save timestamp
		}

        //计算下一个激活的回调
        CountNextEventStamp();
    }

    /// <summary>
    /// 计算下一个激活的回调
    /// </summary>
    private void CountNextEventStamp()
    {
        // When the dictionary is empty, _nextEvent keeps its old value; Update's count check stops
        // it from being looked up.
        long temp = long.MaxValue;

        //因为集合是无序的，无法知道那个时间是最短时间
        //当出现时间相同的时候，用后面添加的时间
        foreach (var item in callbacks)
        {
            if (item.Value <= temp)
            {
                temp = item.Value;
                _nextEvent = item.Key;
            }
        }
    }

    void Update()
    {
        if (callbacks.Count == 0) return;

        // At most one callback fires per frame, so several callbacks that fall due together fire
        // over successive frames in deadline order.
        if (NewDays.LocalTimeStamp >= callbacks[_nextEvent])
        {
            UnityAction fired = _nextEvent;
            // The entry is removed before the call, so a callback that registers itself again
            // inside fired() keeps its new deadline.
            callbacks.Remove(fired);
            fired();

            CountNextEventStamp();
        }
    }

    private void OnDisable()
    {
        if (ClearOnDisable)
        {
            Clear();
        }
    }

	/// <summary>
	/// 清空所有事件
	/// </summary>
	public void Clear()
	{
		callbacks.Clear();
	}
}
