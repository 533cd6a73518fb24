using System;
using System.IO;

namespace VALSALOR.Tools
{
    /// <summary>
    /// A file path with its parts and its file times. The parts are parsed from File_DPNE; the
    /// times are read from the file when File_DPNE is set and the file exists.
    /// </summary>
    public class JF_FileDef_cls
    {
        private string File_DPNE_lp = "";

        public string File_DPNE
        {
            get { return File_DPNE_lp; }
            set
            {
                File_DPNE_lp = value;
                if (File.Exists(value))
                {
                    DateCreated_datetime = File.GetCreationTime(value);
                    DateLastWrite_datetime_setNew = File.GetLastWriteTime(value);
                    DateLastAcces_datetime = File.GetLastAccessTime(value);
                }
            }
        }

        public string File_DP
        {
            get { return JF_ToolsFile.ParsePath_DP(File_DPNE_lp); }
        }

        public string File_NE
        {
            get { return JF_ToolsFile.ParsePath_NE(File_DPNE_lp); }
        }

        public string File_E
        {
            get { return JF_ToolsFile.ParsePath_E(File_DPNE_lp); }
        }

        public DateTime DateCreated_datetime { get; set; }

        public DateTime DateLastWrite_datetime_setNew { get; set; }

        public DateTime DateLastAcces_datetime { get; set; }
    }
}
