/*
 * Turns configured process criteria into one IProcessSpecification group. A set process id gives a
 * single by-id test; otherwise a non-empty name gives a name test joined with a parent-id test.
 */
namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
    {
    public class ProcessSpecificationFactory : IProcessSpecificationFactory

        {
        public ProcessSpecificationFactory ()
            {

            }

        public IProcessSpecification GetProcessSpecification ( Configuration.ProcessSpecification cfg )
            {
            IProcessSpecification retVal;

            ProcessSpecificationGroup psGroup = new ProcessSpecificationGroup ();

            // -1 marks an unset id, and a set id takes precedence, so name and parent id are then
            // ignored. With neither id nor name, the group stays empty and matches no process.
            if ( cfg.ProcessId != -1 )
                psGroup.Add ( new ProcessByIdSpecification ( cfg.ProcessId ) );
            else
                if ( !string.IsNullOrEmpty ( cfg.ProcessName ) )
                {
                psGroup.Add ( new ProcessByNameSpecification ( cfg.ProcessName ) );
                psGroup.Add ( new ProcessByParentSpecification ( cfg.parentProcessId ) );
                }

            retVal = psGroup;
            return retVal;
            }
        }
    } // end of namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
