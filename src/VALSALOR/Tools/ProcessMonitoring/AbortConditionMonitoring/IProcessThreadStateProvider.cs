/*
 * Contract for tracking one thread of a process, set up with the ProcessThread and its owning
 * process state provider, reporting its id, per-core CPU usage and exit.
 */
using System.Diagnostics;

namespace VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring
    {
    public interface IProcessThreadStateProvider
        {

        void Initialize ( ProcessThread processThread, IProcessStateProvider process );

        int ThreadId { get; }

        double GetCpuCoreUsagePercent ();

        bool HasExited { get; }
        }
    } // end of namespace VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring
