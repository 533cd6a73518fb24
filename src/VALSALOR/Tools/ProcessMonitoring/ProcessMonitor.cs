/*
 * Locates a process from monitoring settings and watches it until it exits, an abort rule fires,
 * or a loop subscriber asks to stop, then reports how it ended. Run builds the specification,
 * finds the process either once or by waiting, and passes it to MonitorProcess. MonitorProcess
 * runs an abort condition monitor inside a using block and polls about every 10 milliseconds.
 * Events from the locator and the abort monitor are forwarded through this class's own events.
 * MonitoredProcessInfo and MonitorConditionsInfo keep the located process and the latest condition
 * texts after Run returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VALSALOR.Tools.ProcessMonitoring.ProcessLocation;
using VALSALOR.Tools.ProcessMonitoring.AbortConditionMonitoring;

using VALSALOR.Tools.ProcessMonitoring.Results;
using VALSALOR.Tools.ProcessMonitoring.Configuration;


namespace VALSALOR.Tools.ProcessMonitoring
    {
    public class ProcessMonitor : IProcessMonitor
        {
        /// <summary>
        /// Starts with an empty list, so MonitorConditionsInfo returns a list rather than null
        /// before any process has been monitored.
        /// </summary>
        public ProcessMonitor ()
            {
            this.MonitorConditionsInfo_lp = new List<string> ();
            }

        /// <summary>
        /// When no process matches, returns results whose EndType is NoProcessFound; otherwise
        /// returns what MonitorProcess produced. A new locator is created for each call.
        /// </summary>
        public ProcessMonitoringResults Run ( MonitoringSettings monitoringSettings )
            {

            IProcessSpecificationFactory processSpecificationFactory = new ProcessSpecificationFactory ();
            IProcessSpecification processSpecification;

            processSpecification = processSpecificationFactory.GetProcessSpecification ( monitoringSettings.ProcessSpecification );

            Process processToMonitor = null;

            ProcessLocation.IProcessLocator processLocator = new ProcessLocator ();
            // The handlers are attached before searching, so the waiting and located events of
            // this search reach this monitor's subscribers.
            processLocator.WaitingForUpcomingProcess += new VALSALOR.Tools.ProcessMonitoring.ProcessLocation.IProcessLocator.WaitingForUpcomingProcessEventHandler ( this.ProcessLocatorWaitingForUpcomingProcess );

            processLocator.ProcessLocated += new IProcessLocator.ProcessLocatedEventHandler ( this.ProcessLocatedForward );
            // TimeSpan.MinValue in the settings selects a single scan; any other value, even zero,
            // selects the polling search with that wait.
            if ( monitoringSettings.ProcessSpecification.waitForProcess == System.TimeSpan.MinValue )
                processToMonitor = processLocator.FindProcess ( processSpecification );
            else
                processToMonitor = processLocator.FindProcess ( processSpecification, monitoringSettings.ProcessSpecification.waitForProcess );
            // Removing a newly created delegate works because delegate removal compares target and
            // method, not the delegate instance. Detaching here means the locator's events stop
            // before monitoring begins.
            processLocator.WaitingForUpcomingProcess -= new VALSALOR.Tools.ProcessMonitoring.ProcessLocation.IProcessLocator.WaitingForUpcomingProcessEventHandler ( this.ProcessLocatorWaitingForUpcomingProcess );
            processLocator.ProcessLocated -= new IProcessLocator.ProcessLocatedEventHandler ( this.ProcessLocatedForward );

            ProcessMonitoringResults monitoringResults;
            if ( processToMonitor != null )
                {
                // The process is stored only when found, so after a failed search
                // MonitoredProcessInfo keeps the process from any earlier run.
                this.MonitoredProcessInfo_lp = processToMonitor;
                monitoringResults = this.MonitorProcess ( processToMonitor, monitoringSettings );

                }
            else
                {
                // Only EndType is set here; every other result field keeps its default.
                monitoringResults = new ProcessMonitoringResults ();
                monitoringResults.EndType = ProcessEndType.NoProcessFound;
                }

            return monitoringResults;
            }


        /// <summary>
        /// Process located by the most recent successful Run; null until a search succeeds.
        /// </summary>
        public Process MonitoredProcessInfo { get { return MonitoredProcessInfo_lp; } }
        private Process MonitoredProcessInfo_lp;

        /// <summary>
        /// Condition texts from the abort monitor, refreshed about once per second while monitoring
        /// and left at their last value afterwards.
        /// </summary>
        public List<string> MonitorConditionsInfo { get { return MonitorConditionsInfo_lp; } }
        private List<string> MonitorConditionsInfo_lp;

        #region private methods



        /// <summary>
        /// Watches one located process and fills the results. It hooks the abort monitor's events
        /// to the forwarders, reads the condition texts, starts monitoring, then loops until the
        /// process exits, an abort condition fires, or the loop args ask to cancel or kill. The end
        /// is classified with this priority: process exited first, then termination, then still
        /// running.
        /// </summary>
        private ProcessMonitoringResults MonitorProcess (
                    Process processToMonitor,
                    MonitoringSettings monitoringSettings
                    )
            {

            ProcessMonitoringResults monitoringResults = new ProcessMonitoringResults ();
            // StartTime is read while the process still runs; once it has exited the Process
            // object may throw instead of answering.
            monitoringResults.StartTime = processToMonitor.StartTime;

            // The factory and the monitor are created per call, and the using block disposes the
            // monitor on every way out, including exceptions.
            IAbortConditionMonitorFactory abortConditionMonitorFactory = new AbortConditionMonitorFactory ();
            using ( IAbortConditionMonitor abortConditionMonitor
                = abortConditionMonitorFactory.GetAbortConditionMonitor (
                    processToMonitor,
                    monitoringSettings.TerminationTriggerRules
                    ) )
                {
                // Handlers are attached before StartMonitoringAsync, so events raised as soon as
                // monitoring starts already reach the forwarders.
                abortConditionMonitor.ProcessMonitoringStarted += new IAbortConditionMonitor.ProcessMonitoringStartedEventHandler ( this.ProcessMonitoringStartedForward );
                abortConditionMonitor.AbortConditionMonitorTriggered += new IAbortConditionMonitor.AbortConditionMonitorTriggeredEventHandler ( this.AbortConditionMonitorTriggeredForward );

                // Reads the condition texts once before starting, so they are available before the
                // first loop pass.
                this.MonitorConditionsInfo_lp = abortConditionMonitor.GetMonitorConditionsInfo ();
                abortConditionMonitor.StartMonitoringAsync ();

                // MinValue makes the first pass refresh the texts at once. After that, a pass
                // refreshes them only when more than one second has passed: refreshed at time t,
                // the next refresh is on the first pass later than t plus 1 s.
                DateTime lastCheckMonitorConditionsInfo = DateTime.MinValue;
                // One args object is reused for every pass, so a flag a subscriber sets stays set
                // and ends the loop after that pass.
                ProcessMonitoringLoopEventArgs ProcessMonitoringloopEventArgs = new ProcessMonitoringLoopEventArgs ();
                do
                    {
                    if ( DateTime.Compare ( DateTime.Now, lastCheckMonitorConditionsInfo.AddSeconds ( 1 ) ) > 0 )
                        {
                        this.MonitorConditionsInfo_lp = abortConditionMonitor.GetMonitorConditionsInfo ();
                        lastCheckMonitorConditionsInfo = DateTime.Now;
                        }

                    // Each pass takes at least 10 ms plus the time the loop handlers and the
                    // occasional condition refresh need.
                    System.Threading.Thread.Sleep ( 10 );

                    // The loop event is raised after the pause and before the exit test, so flags
                    // a handler sets are read in the same pass.
                    if ( ProcessMonitoringLoopEvent != null )
                        ProcessMonitoringLoopEvent ( this, ProcessMonitoringloopEventArgs );

                    }
                while ( !processToMonitor.HasExited && !abortConditionMonitor.AbortConditionTriggered && !ProcessMonitoringloopEventArgs.CancelMonitoring && !ProcessMonitoringloopEventArgs.KillMonitoredProcess );

                //if the process has ended normally, get information about how it ended
                if ( processToMonitor.HasExited )
                    {
                    // HasExited is read again here. A process that exits after an abort fired but
                    // before this test therefore counts as a normal end, and it is not killed.
                    monitoringResults.EndType = ProcessEndType.Normal;
                    // Reading ExitCode can throw; the result then reports 0.
                    try
                        {
                        monitoringResults.ExitCode = processToMonitor.ExitCode;
                        }
                    catch ( Exception ex )
                        {
                        monitoringResults.ExitCode = 0;
                        }
                    // If ExitTime cannot be read, the time of this check is used, which can be
                    // later than the real exit by a loop pass or more.
                    try
                        {
                        monitoringResults.EndTime = processToMonitor.ExitTime;
                        }
                    catch ( Exception ex )
                        {
                        monitoringResults.EndTime = DateTime.Now;
                        }
                    }
                else
                    {
                    //if the process has NOT ended normally because the user decided to stop us, return that information
                    if ( abortConditionMonitor.AbortConditionTriggered || ProcessMonitoringloopEventArgs.KillMonitoredProcess )
                        {
                        // Reached when an abort rule fired or a subscriber set
                        // KillMonitoredProcess; CancelMonitoring alone leaves the process running.
                        // KillingProcess is raised before any kill, with the child-process and
                        // simulate flags, so subscribers see the choice even when termination is
                        // only simulated.
                        if ( this.KillingProcessEvent != null )
                            KillingProcessEvent ( this, new KillingProcessEventArgs ( processToMonitor, monitoringSettings.killChildProcesses, monitoringSettings.simulateProcessTermination ) );

                        // With simulateProcessTermination set nothing is killed, yet the results
                        // still report Terminated. Otherwise killChildProcesses picks between
                        // killing only this process and killing its tree.
                        if ( !monitoringSettings.simulateProcessTermination )
                            {
                            if ( !monitoringSettings.killChildProcesses )
                                processToMonitor.KillAndDisposeProcess ();
                            else
                                processToMonitor.KillProcessTree ();
                            }

                        // EndTime is the time of the kill decision, not a time read from the
                        // process.
                        monitoringResults.EndType = ProcessEndType.Terminated;
                        monitoringResults.EndTime = DateTime.Now;
                        // AbortReason comes from the abort monitor only when one of its rules
                        // fired; otherwise a loop subscriber requested the kill.
                        monitoringResults.TerminateReason = abortConditionMonitor.AbortConditionTriggered ? abortConditionMonitor.AbortReason : "kill requested by a loop subscriber";
                        }
                    else
                        {
                        // Reached only when CancelMonitoring ended the loop. The process keeps
                        // running, and EndTime is set to DateTime.MaxValue because no end is
                        // known.
                        monitoringResults.EndType = ProcessEndType.StillRunning;
                        monitoringResults.EndTime = DateTime.MaxValue;
                        monitoringResults.TerminateReason = "none - process is still running";

                        }
                    }
                } // end of using-resource abortConditionMonitor
            return monitoringResults;
            }
        #endregion

        #region events
        //SearchingForProcess
        public event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.SearchingForProcessEventHandler SearchingForProcess
            { add { SearchingForProcessEvent = ( IProcessMonitor.SearchingForProcessEventHandler ) System.Delegate.Combine ( this.SearchingForProcessEvent, value );
                }
                remove { SearchingForProcessEvent = ( IProcessMonitor.SearchingForProcessEventHandler ) System.Delegate.Remove ( this.SearchingForProcessEvent, value );
                    }
                }
        /// <summary>
        /// Private backing event for SearchingForProcess; the accessors above combine into it and
        /// remove from it.
        /// </summary>
        private event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.SearchingForProcessEventHandler SearchingForProcessEvent;

        /// <summary>
        /// Forwards the locator's waiting event as SearchingForProcess, keeping the locator as
        /// sender and passing on its wait time.
        /// </summary>
        public void ProcessLocatorWaitingForUpcomingProcess ( object sender, ProcessLocation.WaitingForUpcomingProcessEventArgs e )
            {
            if ( SearchingForProcessEvent != null )
                SearchingForProcessEvent ( sender, new SearchingForProcessEventArgs ( e.WaitTime ) );
            }

        //ProcessLocated
        public event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.ProcessLocatedEventHandler ProcessLocated
            { add { ProcessLocatedEvent = ( IProcessMonitor.ProcessLocatedEventHandler ) System.Delegate.Combine ( this.ProcessLocatedEvent, value );
                }
                remove { ProcessLocatedEvent = ( IProcessMonitor.ProcessLocatedEventHandler ) System.Delegate.Remove ( this.ProcessLocatedEvent, value );
                    }
                }
        private event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.ProcessLocatedEventHandler ProcessLocatedEvent;

        /// <summary>
        /// Passes the locator's event args through unchanged, with the locator as sender.
        /// </summary>
        public void ProcessLocatedForward ( object sender, ProcessLocation.ProcessLocatedEventArgs e )
            {
            if ( ProcessLocatedEvent != null )
                ProcessLocatedEvent ( sender, e );
            }

        //ProcessMonitoringStarted
        public event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.ProcessMonitoringStartedEventHandler ProcessMonitoringStarted { add { ProcessMonitoringStartedEvent = ( IProcessMonitor.ProcessMonitoringStartedEventHandler ) System.Delegate.Combine ( this.ProcessMonitoringStartedEvent, value );
            }
            remove { ProcessMonitoringStartedEvent = ( IProcessMonitor.ProcessMonitoringStartedEventHandler ) System.Delegate.Remove ( this.ProcessMonitoringStartedEvent, value );
                }
            }
        private event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.ProcessMonitoringStartedEventHandler ProcessMonitoringStartedEvent;

        /// <summary>
        /// Unlike the other forwarders, this one raises the event with this monitor as sender
        /// instead of the abort monitor.
        /// </summary>
        public void ProcessMonitoringStartedForward ( object sender, AbortConditionMonitoring.ProcessMonitoringStartedEventArgs e )
            {
            if ( ProcessMonitoringStartedEvent != null )
                ProcessMonitoringStartedEvent ( this, e );
            }

        //ProcessMonitoringLoop
        public event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.ProcessMonitoringLoopEventHandler ProcessMonitoringLoop { add { ProcessMonitoringLoopEvent = ( IProcessMonitor.ProcessMonitoringLoopEventHandler ) System.Delegate.Combine ( this.ProcessMonitoringLoopEvent, value );
            }
            remove { ProcessMonitoringLoopEvent = ( IProcessMonitor.ProcessMonitoringLoopEventHandler ) System.Delegate.Remove ( this.ProcessMonitoringLoopEvent, value );
                }
            }
        /// <summary>
        /// Raised directly from the MonitorProcess loop on every pass, not forwarded from another
        /// object.
        /// </summary>
        private event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.ProcessMonitoringLoopEventHandler ProcessMonitoringLoopEvent;



        //AbortConditionMonitorTriggered
        public event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.AbortConditionMonitorTriggeredEventHandler AbortConditionMonitorTriggered { add { AbortConditionMonitorTriggeredEvent = ( IProcessMonitor.AbortConditionMonitorTriggeredEventHandler ) System.Delegate.Combine ( this.AbortConditionMonitorTriggeredEvent, value );
            }
            remove { AbortConditionMonitorTriggeredEvent = ( IProcessMonitor.AbortConditionMonitorTriggeredEventHandler ) System.Delegate.Remove ( this.AbortConditionMonitorTriggeredEvent, value );
                }
            }
        private event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.AbortConditionMonitorTriggeredEventHandler AbortConditionMonitorTriggeredEvent;

        /// <summary>
        /// Passes the abort monitor's args through unchanged, with the abort monitor as sender.
        /// </summary>
        public void AbortConditionMonitorTriggeredForward ( object sender, AbortConditionMonitoring.AbortConditionMonitorTriggeredEventArgs e )
            {
            if ( AbortConditionMonitorTriggeredEvent != null )
                AbortConditionMonitorTriggeredEvent ( sender, e );
            }

        //KillingProcess
        public event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.KillingProcessEventHandler KillingProcess { add { KillingProcessEvent = ( IProcessMonitor.KillingProcessEventHandler ) System.Delegate.Combine ( this.KillingProcessEvent, value );
            }
            remove { KillingProcessEvent = ( IProcessMonitor.KillingProcessEventHandler ) System.Delegate.Remove ( this.KillingProcessEvent, value );
                }
            }
        /// <summary>
        /// Raised directly in MonitorProcess right before a kill or a simulated kill.
        /// </summary>
        private event VALSALOR.Tools.ProcessMonitoring.IProcessMonitor.KillingProcessEventHandler KillingProcessEvent;
        #endregion
        } // end of class ProcessMonitor
    }// end of namespace VALSALOR.Tools.ProcessMonitoring
