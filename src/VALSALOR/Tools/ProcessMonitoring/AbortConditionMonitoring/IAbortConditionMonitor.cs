/*
 * Contract for a disposable monitor that watches abort conditions in the background between
 * StartMonitoringAsync and StopMonitoring. It reports whether a condition fired and why, and
 * describes its conditions as text lines. It raises events when monitoring starts and when a
 * condition triggers.
 */
using System.Collections.Generic;

namespace VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring
    {
    public interface IAbortConditionMonitor : System.IDisposable

        {
        void StartMonitoringAsync ();

        void StopMonitoring ();

        bool IsRunning { get; }

        bool AbortConditionTriggered { get; }

        string AbortReason { get; }

        List<string> GetMonitorConditionsInfo ();

        event ProcessMonitoringStartedEventHandler ProcessMonitoringStarted;

        event AbortConditionMonitorTriggeredEventHandler AbortConditionMonitorTriggered;


        delegate void ProcessMonitoringStartedEventHandler ( object sender, ProcessMonitoringStartedEventArgs e );

        delegate void AbortConditionMonitorTriggeredEventHandler ( object sender, AbortConditionMonitorTriggeredEventArgs e );
        }
    }
