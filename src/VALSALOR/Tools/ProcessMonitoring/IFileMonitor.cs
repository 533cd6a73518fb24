/*
 * Disposable contract for watching a file, started with an option to tail from the beginning and a
 * seconds value, and stopped explicitly. It reports every state change through one event, whose
 * kind is one of the FileMonitoringEventKind values.
 */
using System;

namespace VALSALOR.Tools.ProcessMonitoring
    {
    public interface IFileMonitor : IDisposable
        {
        void StartMonitoring ( bool tailFromBeginning = false, int tailForceSeconds = 5 );
        void StopMonitoring ();

        event FileMonitoringEventEventHandler FileMonitoringEvent;
        delegate void FileMonitoringEventEventHandler ( object sender, FileMonitoringEventArgs e );
        }

    public enum FileMonitoringEventKind
        {
        WaitingForFile,
        WaitingForFileCanceled,
        MonitoringStarted,
        NewContent,
        Failure,
        MonitoringStopped,

        }
    } // end of namespace VALSALOR.Tools.ProcessMonitoring
