/*
 * Contract that builds an abort condition monitor for one Process from a set of termination
 * trigger rules.
 */
using System.Diagnostics;
using VALSALOR.Tools.ProcessMonitoring.Configuration;

namespace VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring
    {
    public interface IAbortConditionMonitorFactory
        {
        IAbortConditionMonitor GetAbortConditionMonitor ( Process process, TerminationTriggerRules triggerRules );
        }
    }
