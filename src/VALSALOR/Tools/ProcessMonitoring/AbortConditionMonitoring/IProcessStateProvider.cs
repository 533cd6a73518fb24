/*
 * Disposable contract that samples a process. Initialize binds it to a Process and a core count,
 * and Run starts the sampling. The getters then report CPU percent, threads, total and private
 * memory averaged over a timespan, GUI responsiveness and whether the process has exited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring
    {
    public interface IProcessStateProvider : IDisposable

        {

        void Initialize ( Process process, int processUsesNCores );

        void Run ();

        double GetCpuUsagePercent ();

        IEnumerable<ProcessThread> GetProcessThreads ();

        double GetTotalMemoryUsageMb ( TimeSpan averageTimespan );

        double GetPrivateMemoryUsageMb ( TimeSpan averageTimespan );

        bool GuiIsResponding { get; }

        bool HasExited { get; }
        }
    } // end of namespace VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring
