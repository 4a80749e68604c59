/*
 * Describes one unit of deferred work for TaskManager: an action, an integer priority and an
 * optional condition that must hold before it may run. Invoke and Complete forward to the
 * TaskManager singleton, which queues the task and later runs the highest-priority ready one.
 * TaskPredicate supplies camera-state conditions to pass as that condition, and TaskPriority holds
 * shared priority constants, where larger values win.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class GameTask
{
    public int priority { get; private set; }
    public UnityAction action { get; private set; }

    public Func<bool> predicate { get; private set; }

    public GameTask(UnityAction action):this(action, 0, null)
    {
    }

    public GameTask(UnityAction action, int priority):this(action, priority, null)
    {
    }

    public GameTask(UnityAction action, Func<bool> predicate):this(action, 0, predicate)
    {
    }

    public GameTask(UnityAction action, int priority, Func<bool> predicate)
    {
        this.action = action;
        this.priority = priority;
        this.predicate = predicate;
    }

    /// <summary>
    /// Requires TaskManager.Instance to have been set by its Awake; before that this call fails.
    /// </summary>
    public void Invoke()
    {
        TaskManager.Instance.Invoke(this);
    }

    /// <summary>
    /// Must be called once the action's work is done, or no other task can start.
    /// </summary>
    public void Complete()
    {
        TaskManager.Instance.Complete(this);
    }

    public bool Predicate()
    {
        // A task with no predicate is always ready.
        return predicate == null || predicate();
    }
}

public static class TaskPredicate
{
    public static bool IsAlmostPlayOrIsland()
    {
        // A missing camera counts as not ready, so the task keeps waiting.
        return Global.Camera != null && Global.Camera.IsAlmostPlayOrIsland;
    }

    public static bool CameraAtPlay()
    {
        return Global.Camera != null && Global.Camera.Status == CameraStatus.Play;
    }

    public static bool CameraAtIsland()
    {
        return Global.Camera != null && Global.Camera.Status == CameraStatus.Island;
    }
}

public class TaskPriority
{
    public const int GameStart = 100;

    public const int GetPuzzle = 1;
    /// <summary>
    /// Negative values lose to the default priority 0 when both tasks are ready.
    /// </summary>
    public const int FindNewIsland = -1;
    public const int FucUnlock = -10;
    public const int Guide = -11;
}
