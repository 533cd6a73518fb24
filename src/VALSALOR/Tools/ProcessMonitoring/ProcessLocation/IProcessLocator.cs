/*
 * Contract for finding a running process that fits a specification. It either scans once or keeps
 * polling until a wait time runs out, and it raises events when waiting starts and when a process
 * is located.
 */
using System;
using System.Diagnostics;

namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
    {
    public interface IProcessLocator

        {
        Process FindProcess ( IProcessSpecification processSpecification );
        Process FindProcess ( IProcessSpecification processSpecification, TimeSpan waitForProcess );

        event WaitingForUpcomingProcessEventHandler WaitingForUpcomingProcess;

        event ProcessLocatedEventHandler ProcessLocated;


        delegate void WaitingForUpcomingProcessEventHandler ( object sender, WaitingForUpcomingProcessEventArgs e );

        delegate void ProcessLocatedEventHandler ( object sender, ProcessLocatedEventArgs e );

        }
    } // end of namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
