/*
 * Searches the local process list for the first process an IProcessSpecification matches, either
 * in a single pass or by rescanning about every 10 milliseconds until a deadline passes. Both
 * paths log the outcome through NLog and raise ProcessLocated only when a process was found,
 * passing it in the event args. The waiting path raises WaitingForUpcomingProcess once, before its
 * first scan. Both events are held in private backing events that the public accessors combine
 * into and remove from, and the raising code reads those backing fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;

namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
    {
    public class ProcessLocator : IProcessLocator

        {

        static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger ();


        /// <summary>
        /// Returns null when nothing matches; when several processes match, the first one in the
        /// order Process.GetProcesses returns them wins.
        /// </summary>
        public Process FindProcess ( IProcessSpecification processSpecification )
            {
            Process matchingProcess = null;

            Process [] LocalProcesses;

            LocalProcesses = Process.GetProcesses ();

            foreach ( Process localProcess in LocalProcesses )
                {

                // Matches runs on every process until the first match, so its cost grows with the
                // number of running processes.
                if ( processSpecification.Matches ( localProcess ) )
                    {
                    matchingProcess = localProcess;
                    break;

                    }
                }


            if ( matchingProcess != null )
                {
                log.Debug ( "found Process {0}:{1} by specification {2}", matchingProcess.ProcessName, matchingProcess.Id, processSpecification );

                // The backing event is checked for subscribers first, because invoking a null
                // delegate would throw.
                if ( this.ProcessLocatedEvent != null )
                    ProcessLocatedEvent ( this, new ProcessLocatedEventArgs ( matchingProcess ) );

                }
            else
                log.Debug ( "no process found matching specification {0}", processSpecification );

            return matchingProcess;
            }

        /// <summary>
        /// Scans at least once even for a zero or negative wait, because the deadline is tested
        /// only after each pass. For example, with a 2 second wait the passes repeat until
        /// DateTime.Now is later than start plus 2 s.
        /// </summary>
        public Process FindProcess ( IProcessSpecification processSpecification, TimeSpan waitForProcess )
            {
            Process matchingProcess = null;

            List<ProcessExtensions.ProcessNameAndId> processesCheckedBefore = new List<ProcessExtensions.ProcessNameAndId> ();

            if ( this.WaitingForUpcomingProcessEvent != null )
                WaitingForUpcomingProcessEvent ( this, new WaitingForUpcomingProcessEventArgs ( waitForProcess ) );

            DateTime startTime = DateTime.Now;
            // The deadline is computed once from local time. A wait so large that start plus wait
            // passes DateTime.MaxValue makes Add throw.
            DateTime endTime = startTime.Add ( waitForProcess );

            do
                {
                #region CheckProcesses
                Process [] localProcesses;

                localProcesses = Process.GetProcesses ();

                foreach ( Process localProcess in localProcesses )
                    {

                    //no need to check for each process multiple times. we have the exact ID so any specification should return the same result for the same process
                    if ( !processesCheckedBefore.Contains ( localProcess.GetProcessNameAndId () ) )
                        {
                        if ( processSpecification.Matches ( localProcess ) )
                            {
                            matchingProcess = localProcess;
                            // This break only leaves the foreach; the test after the scan then
                            // leaves the do loop.
                            break;

                            }
                        }


                    }
                #endregion

                if ( matchingProcess != null )
                    break;

                // Pauses 10 ms between scans, so the real interval is the scan time plus 10 ms.
                System.Threading.Thread.Sleep ( 10 );
                }
            while ( DateTime.Compare ( DateTime.Now, endTime ) <= 0 );

            if ( matchingProcess != null )
                {
                // The logged duration runs from startTime to now, so it includes the final scan.
                log.Debug ( "found Process {0}:{1} by specification {2} after waiting {3}ms for it", matchingProcess.ProcessName, matchingProcess.Id, processSpecification, DateTime.Now.Subtract ( startTime ).TotalMilliseconds );

                if ( this.ProcessLocatedEvent != null )
                    ProcessLocatedEvent ( this, new ProcessLocatedEventArgs ( matchingProcess ) );
                }
            else
                log.Debug ( "no process found matching specification {0} while waiting {1}ms for it", processSpecification, waitForProcess.TotalMilliseconds );

            return matchingProcess;
            }


        #region Events
        /// <summary>
        /// Private backing delegate for WaitingForUpcomingProcess; the accessors below combine into
        /// it and remove from it, and FindProcess raises it.
        /// </summary>
        private event IProcessLocator.WaitingForUpcomingProcessEventHandler WaitingForUpcomingProcessEvent;
        public event IProcessLocator.WaitingForUpcomingProcessEventHandler WaitingForUpcomingProcess { add { WaitingForUpcomingProcessEvent = (IProcessLocator.WaitingForUpcomingProcessEventHandler)System.Delegate.Combine ( WaitingForUpcomingProcessEvent, value );
            }
            remove {
                WaitingForUpcomingProcessEvent = (IProcessLocator.WaitingForUpcomingProcessEventHandler)System.Delegate.Remove ( WaitingForUpcomingProcessEvent, value );
                }
            }

        /// <summary>
        /// Private backing delegate for ProcessLocated, filled by the accessors below and raised by
        /// both FindProcess overloads.
        /// </summary>
        private event IProcessLocator.ProcessLocatedEventHandler ProcessLocatedEvent;
        public event IProcessLocator.ProcessLocatedEventHandler ProcessLocated { add { ProcessLocatedEvent = (IProcessLocator.ProcessLocatedEventHandler)System.Delegate.Combine ( ProcessLocatedEvent, value );
            }
            remove {
                ProcessLocatedEvent = (IProcessLocator.ProcessLocatedEventHandler)System.Delegate.Remove ( ProcessLocatedEvent, value );
                }
            }
        #endregion

        } // end of class ProcessLocator
    } // end of namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
