/*
 * Runs GameTasks one at a time: invoked tasks wait in a list until no task is current and the game
 * is not paused, then the ready task with the highest priority is taken off the list and its
 * action runs. That task stays current until Complete is called for it, which clears it and at
 * once picks the next one. LateUpdate retries every frame, so tasks held back by a pause or
 * predicate start once conditions change. Each add, complete and execute is logged to the crash
 * helper and, with debug logging on, dumped as a full queue listing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    private List<GameTask> tasks;
    /// <summary>
    /// The task whose action has started but has not been completed; while set, Execute starts
    /// nothing new.
    /// </summary>
    private GameTask currentTask;

    private static TaskManager mInstance;
    public static TaskManager Instance
    {
        get { return TaskManager.mInstance; }
        private set { TaskManager.mInstance = value; }
    }

    public TaskManager()
    {
        tasks = new List<GameTask>();
    }

    private void Awake()
    {
        // GameTask.Invoke and Complete reach the manager only through this static, so it must be
        // set before any task is invoked.
        Instance = this;
    }

    private void LateUpdate()
    {
        Execute();
    }

    private void PrintTaskDetail(string operation, GameTask task)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("[TaskManager] operate={0}, task:{1}.{2}\n", operation, task.action.Target, task.action.Method.Name);
        sb.AppendFormat("total tasks count:{0}\n", tasks.Count);
        if (currentTask == null)
            sb.Append("current task:null\n");
        else
            sb.AppendFormat("current task:{0}.{1}, priority={2}, predicate={3}\n", currentTask.action.Target, currentTask.action.Method.Name, currentTask.priority, currentTask.Predicate());
        for (int i = 0; i < tasks.Count; i++)
        {
            GameTask t = tasks[i];
            sb.AppendFormat("task#{0}:{1}.{2}, priority={3}, predicate={4}\n", i + 1, t.action.Target, t.action.Method.Name, t.priority, t.Predicate());
        }
        Debug.Log(sb.ToString());
    }

    public void Invoke(GameTask task)
    {        
        // Re-invoking the running task does nothing, so it is not queued a second time.
        if(currentTask == task)
            return;

        // Invoking the same task instance again while it waits leaves a single entry.
        if (!tasks.Contains(task))
        {
            tasks.Add(task);

            if (Debug.enabled)
                PrintTaskDetail("add", task);

            GameCrashHelper.Instance.GameTaskLog("add", task);
        }

        // Tries to start right away instead of waiting for the next LateUpdate.
        if (currentTask == null)
            Execute();
    }

    public void Complete(GameTask task)
    {
        if (Debug.enabled)
            PrintTaskDetail("complete", task);

        GameCrashHelper.Instance.GameTaskLog("complete", task);

        // Completing a waiting task just drops it from the list; completing a task that is neither
        // current nor queued only logs.
        if (currentTask == task)
        {
            currentTask = null;
            Execute();
        }
        else if (tasks.Contains(task))
        {
            tasks.Remove(task);
        }

        if (Debug.enabled)
            PrintTaskDetail("complete check", task);
    }

    public void Execute()
    {
        if(currentTask != null || IsPause())
            return;

        int count = tasks.Count;
        if(count
            == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            if (tasks[i].Predicate())
            {
                // Strict greater-than keeps the earliest-queued task among equal priorities, e.g.
                // ready priorities 0, 1, 1 select the second entry.
                if (currentTask == null || tasks[i].priority > currentTask.priority)
                {
                    currentTask = tasks[i];
                }
            }
        }

        if (currentTask != null)
        {
            // Removed before the action runs, so the list only ever holds tasks that are waiting.
            tasks.Remove(currentTask);

            if (currentTask.action != null)
            {
                try
                {
                    if (Debug.enabled)
                        PrintTaskDetail("execute", currentTask);

                    GameCrashHelper.Instance.GameTaskLog("execute", currentTask);

                    currentTask.action.Invoke();
                }
                catch(Exception e)
                {
                    // Completing here clears currentTask and runs the next ready task straight
                    // away, so a throwing action does not stall the queue.
                    Complete(currentTask);
                    Debug.LogError(string.Format("GameTame Exception, Message: {0}; Stack: {1}", e.Message , e.StackTrace));
                }
               
            }
        }
    }

    public bool IsPause()
    {
        // Any one of these holds back every task: input disabled, a popup open, the guide flag
        // set, or the camera focusing.
        return !GameStateMgr.Instance.InputEnabled || PopupMgr.Instance.PopupActive
            || GuideMgr.Instance.IsNotNoviceGuideing || (Global.Camera != null && Global.Camera.IsFocusing);
    }
}
