using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class FMCThreadRelay : MonoBehaviour
{
    // aka a flagging system for whether or not a specific map category has finished being prepared
    private static bool THREADFLAG_APT_CACHING_COMPLETE = false;
    private static bool THREADFLAG_RWY_CACHING_COMPLETE = false;
    private static bool THREADFLAG_NAVAID_CACHING_COMPLETE = false;
    private static bool THREADFLAG_FREQ_CACHING_COMPLETE = false;
    public static void FlagAirportCachingComplete(bool complete)
    {
        THREADFLAG_APT_CACHING_COMPLETE = complete;
    }
    public static void FlagRunwayCachingComplete(bool complete)
    {
        THREADFLAG_RWY_CACHING_COMPLETE = complete;
    }
    public static void FlagNavaidCachingComplete(bool complete)
    {
        THREADFLAG_NAVAID_CACHING_COMPLETE = complete;
    }
    public static void FlagFrequenciesCachingComplete(bool complete)
    {
        THREADFLAG_FREQ_CACHING_COMPLETE = complete;
    }

    // * ensures that all caching is FALSE
    public static void ResetAllCachingStates()
    {
        FlagAllCachingStatesAs(false);
    }

    public static void FlagAllCachingStatesAs(bool complete)
    {
        FlagAirportCachingComplete(complete);
        FlagRunwayCachingComplete(complete);
        FlagNavaidCachingComplete(complete);
        FlagFrequenciesCachingComplete(complete);
    }

    public static bool GetCachingState(FMCInputProcessor.FMCDataType data)
    {
        switch (data)
        {
            case FMCInputProcessor.FMCDataType.Airport:
                return THREADFLAG_APT_CACHING_COMPLETE;
            case FMCInputProcessor.FMCDataType.Runway:
                return THREADFLAG_RWY_CACHING_COMPLETE;
            case FMCInputProcessor.FMCDataType.NavAid:
                return THREADFLAG_NAVAID_CACHING_COMPLETE;
            case FMCInputProcessor.FMCDataType.Frequency:
                return THREADFLAG_FREQ_CACHING_COMPLETE;
            default:
                return false;
        }
    }

    public static bool GetAllCachingComplete()
    {
        return
            THREADFLAG_APT_CACHING_COMPLETE &&
            THREADFLAG_RWY_CACHING_COMPLETE &&
            THREADFLAG_NAVAID_CACHING_COMPLETE &&
            THREADFLAG_FREQ_CACHING_COMPLETE;
    }


    // * enlists threads together with a final action that has to wait until the thread work
    // is completed. A monitoring thread keeps track of the thread states and queues the final
    // actions of finished threads, which are then launched one per Update() from the main thread.
    private static Dictionary<Thread, Action> _enlistedThreads = new Dictionary<Thread, Action>();
    private static Thread _monitoringThread = null;
    private static List<Action> _pendingActions_mainThread = new List<Action>(0);
    /// <summary>
    /// The thread may be passed unstarted; the monitor starts it. Enlisting the same Thread twice
    /// makes Dictionary.Add throw. A null finish action is accepted and later dropped without
    /// running.
    /// </summary>
    public static void EnlistAndStartThread(Thread _thread, Action _finishAction)
    {
        // thread is null
        if (_thread == null) return;

        lock (_enlistedThreads) _enlistedThreads.Add(_thread, _finishAction);

        Debug.Log($"Enlisted thread {_thread.Name} with the finishing action: {_finishAction}()");

        // if monitoring thread IS null, or is NOT running (a monitor that finds no threads left nulls itself under the lock)
        lock (_enlistedThreads)
        if(_monitoringThread==null || (_monitoringThread.ThreadState != ThreadState.Running))
        {
            _monitoringThread = new Thread(MonitorEnlistedThreads);
            _monitoringThread.Start();
        }
    }

    /// <summary>
    /// Called by Update under the _enlistedThreads lock; it runs at most one action per frame.
    /// </summary>
    private static void LaunchFinishedActionsIfAny()
    {
        // if no pending actions
        if (_pendingActions_mainThread.Count == 0) return;

        // FIFO queue: runs the oldest pending action at index 0
        if (_pendingActions_mainThread[0] != null)
        {
            Action callback = _pendingActions_mainThread[0];
            // This runs while the main thread holds the lock. Re-enlisting from inside the
            // callback works because the lock is re-entrant, but the monitor is blocked until the
            // callback returns.
            callback();
            _pendingActions_mainThread.RemoveAt(0);
            _pendingActions_mainThread.TrimExcess();

            Debug.Log($"Launched thread's finish action from main thread.");
        }
        else
        {
            // Null finish actions are discarded without a call.
            _pendingActions_mainThread.RemoveAt(0);
        }
    }

    /// <summary>
    /// Handed from the monitor thread to Update only for logging.
    /// </summary>
    static bool _Debug = false;
    static string _cleanedThreadName = "";
    protected static void MonitorEnlistedThreads()
    {
        Debug.Log("Started monitor thread...");

        // The lock is taken once per pass, so enlisting and Update can interleave between passes.
        while (true)
        lock (_enlistedThreads) // * shared with the enlisting threads and the main thread
        {
            // With nothing enlisted, the monitor clears its own reference under the lock and
            // exits, so the next enlistment starts a fresh one.
            if (_enlistedThreads.Count == 0) { _monitoringThread = null; break; }

            Dictionary<Thread, Action> _threads_onclosure = new Dictionary<Thread, Action>();
            List<KeyValuePair<Thread, Action>> _cleanupList = new List<KeyValuePair<Thread, Action>>();

            // puts values into "closured" container dictionary per-frame
            foreach (var enlistedThreadPair in _enlistedThreads)
            {
                _threads_onclosure.Add(enlistedThreadPair.Key, enlistedThreadPair.Value);
            }

            // for closured threads, assigns final action to run on master thread if thread halted,
            // or starts threads which have yet to be started
            foreach(var item in _threads_onclosure)
            {
                Thread _thrd = item.Key;
                Action _finalAction = item.Value;

                switch (_thrd.ThreadState)
                {
                    // Queued into the list Update drains, which is guarded by the same lock.
                    case ThreadState.Stopped:

                        _pendingActions_mainThread.Add(_finalAction);
                        _cleanupList.Add(item);

                        Debug.Log("Thread [" + item.Key.Name + "] has concluded, finish action has been queued.");
                        break;
                    // Lets callers enlist threads without starting them.
                    case ThreadState.Unstarted:

                        Debug.Log("A monitored thread has been found as unstarted, started the thread...");
                        _thrd.Start();
                        break;
                    // Aborted threads are dropped and their finish action is never queued.
                    case ThreadState.Aborted:

                        Debug.Log("A monitored thread has been found as aborted, removing the thread with no finished-action call...");
                        _cleanupList.Add(item);
                        break;
                    // Running or waiting threads are rechecked on the next pass.
                    default:
                        break;
                }
            }

            


            // remove stopped threads
            foreach (var item in _cleanupList)
            {
                if (_enlistedThreads.ContainsKey(item.Key))
                {
                    _enlistedThreads.Remove(item.Key);
                    _cleanedThreadName = item.Key.Name;
                }
            }
            _Debug = true;
        }
        Debug.Log("Monitor thread finished.");
    }

    

    private void Awake()
    {
        ResetAllCachingStates();

        // With nothing enlisted yet, this monitor exits on its first pass.
        _monitoringThread = new Thread(MonitorEnlistedThreads);
        _monitoringThread.Start();
    }

    private void Start()
    {
        
    }
    private void Update()
    {
        if (_Debug) {
            if (_monitoringThread?.ThreadState == ThreadState.Running)
            Debug.Log("Monitoring thread running...");
            if (_cleanedThreadName != "")
            {
                Debug.Log($"Cleaned thread: {_cleanedThreadName}");
                _cleanedThreadName = "";
            }
            _Debug = false;
        }

        lock (_enlistedThreads) LaunchFinishedActionsIfAny();
    }
}
