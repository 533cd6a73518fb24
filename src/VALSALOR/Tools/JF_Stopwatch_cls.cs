using System.Diagnostics;

namespace VALSALOR.Tools
{
    /// <summary>
    /// A named stopwatch that starts when it is created.
    /// </summary>
    public class JF_Stopwatch_cls
    {
        private readonly Stopwatch Watch_lp = Stopwatch.StartNew();

        public JF_Stopwatch_cls(string Name_p)
        {
            Name = Name_p;
        }

        public string Name { get; set; }

        public void Stop()
        {
            Watch_lp.Stop();
        }

        /// <summary>
        /// The time measured so far, e.g. "1.50(sec)".
        /// </summary>
        public string TimeUsed_str()
        {
            return JF_Time_cls.DurationOfTimeSpann_toStr(Watch_lp.Elapsed);
        }
    }
}
