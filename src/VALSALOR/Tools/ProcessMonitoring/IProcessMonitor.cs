/*
 * Contract for a monitor driven by one settings object: Run locates the process, watches it and
 * returns how it ended. MonitoredProcessInfo exposes the located process and MonitorConditionsInfo
 * the current condition texts. Six events report the stages: searching for the process, finding
 * it, monitoring start, each pass of the watch loop, an abort condition firing, and the kill.
 */
using System.Collections.Generic;
using System.Diagnostics;
using VALSALOR.Tools.ProcessMonitoring.ProcessLocation;
using VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring;
using VALSALOR.Tools.ProcessMonitoring.Results;
using VALSALOR.Tools.ProcessMonitoring.Configuration;


namespace VALSALOR.Tools.ProcessMonitoring
    {
    public interface IProcessMonitor

        {
        ProcessMonitoringResults Run ( MonitoringSettings monitoringSettings );
        Process MonitoredProcessInfo { get; }
        List<string> MonitorConditionsInfo { get; }

        event SearchingForProcessEventHandler SearchingForProcess;

        event ProcessLocatedEventHandler ProcessLocated;

        event ProcessMonitoringStartedEventHandler ProcessMonitoringStarted;

        event ProcessMonitoringLoopEventHandler ProcessMonitoringLoop;

        event AbortConditionMonitorTriggeredEventHandler AbortConditionMonitorTriggered;

        event KillingProcessEventHandler KillingProcess;


        /// <summary>
        /// In ProcessMonitor one args object is shared by every loop pass of a run, and its
        /// CancelMonitoring and KillMonitoredProcess flags are read there to end the loop.
        /// </summary>
        delegate void ProcessMonitoringLoopEventHandler ( object sender, ProcessMonitoringLoopEventArgs e );

        delegate void KillingProcessEventHandler ( object sender, KillingProcessEventArgs e );

        delegate void AbortConditionMonitorTriggeredEventHandler ( object sender, AbortConditionMonitorTriggeredEventArgs e );

        delegate void ProcessMonitoringStartedEventHandler ( object sender, ProcessMonitoringStartedEventArgs e );

        delegate void SearchingForProcessEventHandler ( object sender, SearchingForProcessEventArgs e );

        delegate void ProcessLocatedEventHandler ( object sender, ProcessLocation.ProcessLocatedEventArgs e );

        }
    } // end of namespace VALSALOR.Tools.ProcessMonitoring
