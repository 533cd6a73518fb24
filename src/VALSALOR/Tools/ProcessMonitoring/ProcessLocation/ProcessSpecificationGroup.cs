/*
 * Combines process specifications into one that matches a process only when every member matches
 * it. Members are tested in the order they were added, and testing stops at the first miss. A
 * group with no members matches nothing. The constructors chain so that one to three members can
 * be given at once, and ToString joins the member texts with slashes.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
    {
    public class ProcessSpecificationGroup : IProcessSpecification

        {
        /// <summary>
        /// Members in the order they were added; Add appends and never removes or checks for
        /// duplicates.
        /// </summary>
        private List<IProcessSpecification> processSpeficications;

        public ProcessSpecificationGroup ()
            {
            this.processSpeficications = new List<IProcessSpecification> ();
            }

        public ProcessSpecificationGroup ( IProcessSpecification processSpecification ) : this ()
            {
            this.Add ( processSpecification );
            }

        public ProcessSpecificationGroup ( IProcessSpecification processSpecification, IProcessSpecification processSpecification2 ) : this ( processSpecification )
            {
            this.Add ( processSpecification2 );
            }

        public ProcessSpecificationGroup ( IProcessSpecification processSpecification, IProcessSpecification processSpecification2, IProcessSpecification processSpecification3 ) : this ( processSpecification, processSpecification2 )
            {
            this.Add ( processSpecification3 );
            }

        public void Add ( IProcessSpecification processSpecification )
            {
            this.processSpeficications.Add ( processSpecification );
            }


        /// <summary>
        /// Returns false at the first failing member. Reaching the end means all members passed,
        /// yet the result is true only if at least one member exists.
        /// </summary>
        public bool Matches ( Process process )
            {
            bool match = false;

            foreach ( IProcessSpecification ps in this.processSpeficications )
                {
                if ( !ps.Matches ( process ) )
                    return false;
                }

            if ( this.processSpeficications.Count > 0 )
                match = true;

            return match;
            }

        public override string ToString ()
            {
            System.Text.StringBuilder sb = new System.Text.StringBuilder ();

            foreach ( IProcessSpecification ps in this.processSpeficications )
                {
                // A slash goes before every member but the first, so members a, b and c give
                // a/b/c.
                if ( sb.Length > 0 )
                    sb.Append ( "/" );
                sb.Append ( ps.ToString () );
                }
            return sb.ToString ();
            }
        }
    } // end of namespace VALSALOR.Tools.ProcessMonitoring.ProcessLocation
