/*
 * Static file-system helpers for the tool. FileStreamGet retries opening a locked file until a
 * deadline. The ParsePath_ methods split a path with System.IO.Path and build variants from each
 * other's results, most of them on top of ParsePath_DP. The two date formatters read JF_DateReset
 * as "use the current time", and ParsePath_NExtendWithDateAndTime uses that value as its default
 * date. Touching file times, writing lines and deleting or creating folders report through
 * JF_Return_cls, and the find methods return "" or null when nothing is found. FileStreamGet and
 * FileDelete can throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.VisualBasic;
using My = VALSALOR.MailEngine.My;
using Microsoft.VisualBasic.CompilerServices;

namespace VALSALOR.Tools
{
    /// <summary>
    /// Filesystem-Tools
    /// </summary>
    public sealed partial class JF_ToolsFile
    {
        #region "Stream"
        /// <summary>
        /// Open a FileStream, retry while the file is locked until the timeout is over
        /// Defaults: Open, Read, no sharing, 1000 ms
        /// </summary>
        /// <param name="path_p"></param>
        /// <param name="mode_p"></param>
        /// <param name="access_p"></param>
        /// <param name="share_p"></param>
        /// <param name="timeout_p"></param>
        /// <returns></returns>
        public static FileStream FileStreamGet(string path_p, FileMode? mode_p = null, FileAccess? access_p = null, FileShare? share_p = null, TimeSpan? timeout_p = null)
        {
            // Null arguments fall back to Open, Read, no sharing and a 1000 ms timeout.
            mode_p = mode_p ?? FileMode.Open;
            access_p = access_p ?? FileAccess.Read;
            share_p = share_p ?? FileShare.None;
            timeout_p = timeout_p ?? TimeSpan.FromMilliseconds(1000);

            // The deadline is fixed before the first try, and the do-while makes at least one
            // attempt even with a zero or negative timeout.
            DateTime TimeEnd = DateTime.Now.Add(timeout_p.Value);
            IOException LastException = null;

            do
            {
                try
                {
                    return new FileStream(path_p, mode_p.Value, access_p.Value, share_p.Value);
                }
                catch (IOException ex)
                {
                    LastException = ex;
                    Thread.Sleep(10);
                }
            }
            while (DateTime.Compare(DateTime.Now, TimeEnd) <= 0);

            // Reached only after every attempt failed with IOException, so LastException is set.
            throw LastException;
        }
        #endregion

        #region "Path"

        #region "Parse/Split"
        /// <summary>
        /// Get PathRoot
        /// Parses a file path string to get its PathRoot (Disk Name)
        /// the Backslash ('\') is trimmed
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_D(string Path_p)
        {
            // GetPathRoot("C:\\Mail\\In\\a.txt") is "C:\\", which is trimmed to "C:". A relative
            // path has an empty root and gives "".
            return Path.GetPathRoot(Path_p).TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Get Path
        /// Parses a file path string to get it's Path incl. all subdirs (Path = Directoy without Filename)
        /// !! WITHOUT 1st Path Entry == Root == Disk Name
        /// the Backslash ('\') is trimmed
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_P(string Path_p)
        {
            // Strings.Mid is 1-based, and the +2 skips the root and its separator. For
            // "C:\\Mail\\In\\a.txt" the directory is "C:\\Mail\\In" and the root "C:" has length
            // 2, so Mid starts at position 4 and returns "Mail\\In".
            return Strings.Mid(Path.GetDirectoryName(Path_p), ParsePath_D(Path_p).Length + 2);
        }

        /// <summary>
        /// Get Extensiojn
        /// Parses a file path string to get the File-Extension
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_E(string Path_p)
        {
            return Path.GetExtension(Path_p);
        }
        /// <summary>
        /// Get Name
        /// Parses a file path string to get the File-Name without Extension
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_N(string Path_p)
        {
            return Path.GetFileNameWithoutExtension(Path_p);
        }

        /// <summary>
        /// Get Dir Path
        /// Parses a file path string to get the Dir-Path
        /// the Backslash ('\') is trimmed
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_DP(string Path_p)
        {
            return Path.GetDirectoryName(Path_p);
        }

        /// <summary>
        /// Get Dir Path of Directory
        /// Parses a file path string to get the Root-Path of a given Path
        /// the Backslash ('\') is trimmed
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_DPMinus1(string Path_p)
        {
            // Goes up two levels: "C:\\Mail\\In\\a.txt" gives "C:\\Mail". For "C:\\Mail\\In\\" the
            // first call only drops the trailing separator, so the result is also "C:\\Mail".
            return ParsePath_DP(ParsePath_DP(Path_p));
        }

        /// <summary>
        /// Get File-Name incl Extension
        /// Parses a file path string to get the File-Name with Extension
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_NE(string Path_p)
        {
            return Path.GetFileName(Path_p);
        }

        /// <summary>
        /// Clear Extension
        /// Parses a file path string remove the the File-Extension
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_DPN(string Path_p)
        {
            // Only the last extension is removed: "C:\\Mail\\In\\a.tar.gz" gives
            // "C:\\Mail\\In\\a.tar". A bare name "a.txt" has an empty directory and gives "a".
            return Path.Combine(ParsePath_DP(Path_p), ParsePath_N(Path_p));
        }
        #endregion
        #region "Manipulate Code"
        /// <summary>
        /// Swaps the last directory name for TopReplace. With a trailing separator,
        /// "C:\\Mail\\In\\" and "Out" give "C:\\Mail\\Out". Otherwise the result starts as the
        /// grandparent joined with TopReplace and is then changed according to the parts that
        /// JF_FileDef reports.
        /// </summary>
        public static string ParsePath_PTopReplace(string path_p, string TopReplace)
        {
            //Parse inut Path
            JF_FileDef_cls JF_FileDef = new JF_FileDef_cls();
                JF_FileDef.File_DPNE = path_p;

            string ParsedPath_DPNE = "";

                //"Behind Backslash = only Directory
                if (path_p.EndsWith(Conversions.ToString(System.IO.Path.DirectorySeparatorChar)))
                {
                    //"Name - if Directory is handed over ath P
                    return ParsedPath_DPNE = Path.Combine(ParsePath_DPMinus1(path_p), TopReplace);
                }
                else
                {
                    //"Name - if File is handed over ath P
                    //"Path only
                    ParsedPath_DPNE = Path.Combine(ParsePath_DPMinus1(path_p), TopReplace);

                    //"Path + File-Name
                    if ((JF_FileDef.File_DP ?? "") != "" && (JF_FileDef.File_NE ?? "") != "" && (JF_FileDef.File_E ?? "") != "")
                    {
                        // When directory, name and extension parts are all present the file name
                        // is kept, so "C:\\Mail\\In\\a.txt" becomes "C:\\Mail\\Out\\a.txt".
                        ParsedPath_DPNE = Path.Combine(Path.Combine(ParsePath_DPMinus1(path_p), TopReplace), JF_FileDef.File_NE);
                    }
                    //"Path withOut File-Name
                    if ((JF_FileDef.File_DP ?? "") != "" && (JF_FileDef.File_E ?? "") == "")
                    {
                        // With no extension part the last segment is treated as a folder. The
                        // appended separator stops ParsePath_DPMinus1 from climbing one level too
                        // far, so "C:\\Mail\\In" gives "C:\\Mail\\Out" rather than "C:\\Out".
                        ParsedPath_DPNE = Path.Combine(ParsePath_DPMinus1(path_p + Conversions.ToString(System.IO.Path.DirectorySeparatorChar)), TopReplace);
                    }

                    //Retrun result
                    return ParsedPath_DPNE;
                }
        }

        /// <summary>
        /// OutputString = TopPath + file or dir name
        /// </summary>
        /// <param name="path_p"></param>
        /// <returns></returns>
        public static string ParsePath_PTopNE(string path_p)
        {
            // Joins the parent folder name and the file name: "C:\\Mail\\In\\a.txt" gives
            // "In\\a.txt".
            var TempString = ParsePath_PTop(path_p) + Conversions.ToString(System.IO.Path.DirectorySeparatorChar) + ParsePath_NE(path_p); // Name of Top-Path ;
            if (TempString == null)
                TempString = "";

            return TempString;
        }

        /// <summary>
        /// OutputString = TopPath (all, no linebreaks etc)
        /// </summary>
        /// <param name="path_p"></param>
        /// <returns></returns>
        public static string ParsePath_PTop(string path_p)
        {
            // GetFileNameWithoutExtension is applied to the folder, so a folder named "v1.2" comes
            // back as "v1". For a root path GetDirectoryName returns null, which passes through as
            // null and is replaced by "".
            var TempString = ParsePath_N(ParsePath_DP(path_p)); // Name of Top-Path ;
            if (TempString == null)
                TempString = "";

            return TempString;
        }

        /// <summary>
        /// Insert TopPath 
        ///      File/Dir = Full Path & Name and Exension of File
        ///      Insert TopPath = String inbetwen Last Backslash & File-Name
        ///      Output String = File/Dir = Full Path (with TopPath) & Name and Exension of File
        /// </summary>
        /// <param name="Path_p"></param>
        /// <returns></returns>
        public static string ParsePath_PInsertTP(string Path_p, string TP)
        {
            // Puts TP between the directory and the file name: "C:\\Mail\\In\\a.txt" with "Done"
            // gives "C:\\Mail\\In\\Done\\a.txt".
            return Path.Combine(Path.Combine(ParsePath_DP(Path_p) + Conversions.ToString(System.IO.Path.DirectorySeparatorChar), TP), ParsePath_NE(Path_p));
        }

        /// <summary>
        /// Extend File-Name at End of File-Name & before Extension
        /// </summary>
        /// <param name="Path_p"></param>
        /// <param name="NameExtendAtEnd"></param>
        /// <returns></returns>
        public static string ParsePath_NExtendAtEnd(string Path_p, string NameExtendAtEnd)
        {
            // "C:\\Mail\\In\\a.txt" with "_old" gives "C:\\Mail\\In\\a_old.txt". Without an
            // extension the text is simply appended.
            return ParsePath_DPN(Path_p) + NameExtendAtEnd + ParsePath_E(Path_p);
        }

        /// <summary>
        /// Replace File-Extension
        /// </summary>
        /// <param name="Path_p"></param>
        /// <param name="ExtensionNew"></param>
        /// <returns></returns>
        public static string ParsePath_E_Replace(string Path_p, string ExtensionNew)
        {
            // Leading dots of ExtensionNew are dropped, so "csv" and ".csv" both give
            // "C:\\Mail\\In\\a.csv". An empty ExtensionNew leaves a trailing ".".
            return ParsePath_DPN(Path_p) + "." + ExtensionNew.TrimStart('.');
        }

        /// <summary>
        /// Extend File-Name with Date and Time before Extension
        /// </summary>
        /// <param name="FileIn_DPNE"></param>
        /// <param name="DateTime_in"></param>
        /// <param name="DateTimeForFileExtend_ienum"></param>
        /// <returns></returns>
        public static string ParsePath_NExtendWithDateAndTime(string FileIn_DPNE, [System.Runtime.InteropServices.Optional, System.Runtime.CompilerServices.DateTimeConstant(599266080000000000L)] DateTime DateTime_in, DateTimeFormat_enum DateTimeForFileExtend_ienum = DateTimeFormat_enum.Format_YYMMDDHM)
        {
            // The optional date has the same tick value as JF_DateReset, so leaving DateTime_in
            // out stamps the current time. With the default format, "a.txt" becomes
            // "a_YYYY-MM-DD_HH-mm.txt".
            return ParsePath_DPN(FileIn_DPNE) + "_" + DateTimeForFileExtend(DateTime_in, DateTimeForFileExtend_ienum) + ParsePath_E(FileIn_DPNE);
        }
        #endregion

        #endregion

        #region "DateTime"

        /// <summary>
        /// Formated DateTime 
        /// </summary>
        /// <param name="DateTime_p"></param>
        /// <returns></returns>
        public static string DateTimeForFileExtend(DateTime DateTime_p, DateTimeFormat_enum DateTimeFormat_enum_p = DateTimeFormat_enum.Format_YYMMDDHM)
        {
            // Reset to Now
            if (DateTime.Compare(DateTime_p, JF_DateReset) == 0)
                DateTime_p = DateAndTime.Now;

            // Month and day are padded to two digits, so month 3 becomes "03". The year is written
            // as it is, without padding.
            string DateTimeString = DateTime_p.Year.ToString() + "-" + DateTime_p.Month.ToString().PadLeft(2, '0') + "-" + DateTime_p.Day.ToString().PadLeft(2, '0');

            // Each test relies on the enum's ascending values, so a format adds its own parts to
            // those of every smaller one. Format_YYMMDDHM appends "_HH" and then "-mm", and
            // Format_YYYY_MM_DD_H_M_S gives the same text here as Format_YYMMDDHMS.
            if (DateTimeFormat_enum_p >= DateTimeFormat_enum.Format_YYMMDDH)
                DateTimeString = DateTimeString + "_" + DateTime_p.Hour.ToString().PadLeft(2, '0');
            if (DateTimeFormat_enum_p >= DateTimeFormat_enum.Format_YYMMDDHM)
                DateTimeString = DateTimeString + "-" + DateTime_p.Minute.ToString().PadLeft(2, '0');
            if (DateTimeFormat_enum_p >= DateTimeFormat_enum.Format_YYMMDDHMS)
                DateTimeString = DateTimeString + "-" + DateTime_p.Second.ToString().PadLeft(2, '0');

            //Retrun result
            return DateTimeString;
        }
        /// <summary>
        /// Formated DateTime without Zero
        /// </summary>
        /// <param name="DateTime_p"></param>
        /// <param name="DateTimeFormat_enum_p"></param>
        /// <returns></returns>
        public static string DateTimeCompact(DateTime DateTime_p, DateTimeFormat_enum DateTimeFormat_enum_p = DateTimeFormat_enum.Format_YYMMDDHM)
        {
            // Reset to Now
            if (DateTime.Compare(DateTime_p, JF_DateReset) == 0)
                DateTime_p = DateAndTime.Now;

            // Substring(2) keeps the last two digits of a four-digit year, and the parts are
            // joined with no separators: month 3 and day 5 add "0305", which gives a six-digit
            // date.
            string DateTimeString = DateTime_p.Year.ToString().Substring(2) + DateTime_p.Month.ToString().PadLeft(2, '0') + DateTime_p.Day.ToString().PadLeft(2, '0');

            // Hour, minute and second are appended without separators by the same ascending tests,
            // so Format_YYMMDDHMS gives twelve digits.
            if (DateTimeFormat_enum_p >= DateTimeFormat_enum.Format_YYMMDDH)
                DateTimeString = DateTimeString + DateTime_p.Hour.ToString().PadLeft(2, '0');
            if (DateTimeFormat_enum_p >= DateTimeFormat_enum.Format_YYMMDDHM)
                DateTimeString = DateTimeString + DateTime_p.Minute.ToString().PadLeft(2, '0');
            if (DateTimeFormat_enum_p >= DateTimeFormat_enum.Format_YYMMDDHMS)
                DateTimeString = DateTimeString + DateTime_p.Second.ToString().PadLeft(2, '0');
            // The largest format throws away the compact text and rebuilds it as
            // "YYYY-MM-DD_HH-mm-ss" with separators.
            if (DateTimeFormat_enum_p >= DateTimeFormat_enum.Format_YYYY_MM_DD_H_M_S)
                DateTimeString = DateTime_p.Year.ToString() + "-" + DateTime_p.Month.ToString().PadLeft(2, '0') + "-" + DateTime_p.Day.ToString().PadLeft(2, '0') + "_" + DateTime_p.Hour.ToString().PadLeft(2, '0') + "-" + DateTime_p.Minute.ToString().PadLeft(2, '0') + "-" + DateTime_p.Second.ToString().PadLeft(2, '0') + "";

            return DateTimeString;
        }
        #region DateTimeFormat_enum
        /// <summary>
        /// Format of the Convert DateTime to String Funtion
        /// YYMMDD
        /// YYMMDDHM
        /// </summary>
        public enum DateTimeFormat_enum
        {
            /// <summary>
            /// Values rise with the amount of detail, and the formatters compare them with &gt;=,
            /// so the order of the values is what counts, not single bits.
            /// </summary>
            Format_YYMMDD = 1,
            Format_YYMMDDH = 2,
            Format_YYMMDDHM = 4,
            Format_YYMMDDHMS = 8,
            Format_YYYY_MM_DD_H_M_S = 16
        }
        #endregion
        #endregion

        #region "Const's"

        public const int JF_IntegerReset = -214748364;
        public const long JF_LongReset = -9223372036854775807L;
        public const double JF_DoubleReset = -9223372036854775808L;
        /// <summary>
        /// Both date formatters replace an argument equal to this value with the current time.
        /// </summary>
        public static readonly DateTime JF_DateReset = new DateTime(599266080000000000L); // 01.01.1900 00:00:00
        #endregion

        #region "touchFile_WithCretationTime"
        /// <summary>
        /// Set File-Times of FileDef_cls
        /// </summary>
        /// <param name="JF_FileDef_Obj_p"></param>
        public static JF_Return_cls JF_touchFile_JF_FileDef(JF_FileDef_cls JF_FileDef_Obj_p)
        {
            //Set Result
            JF_Return_cls Result = new JF_Return_cls();

            // The times are set in this order: creation, last write, last access. If one setter
            // throws, the times already set stay changed. A missing file makes the first setter
            // fail, and that error goes into the result.
            try
            {
                //Get File
                var fn = new FileInfo(JF_FileDef_Obj_p.File_DPNE);

                fn.CreationTime = JF_FileDef_Obj_p.DateCreated_datetime;
                fn.LastWriteTime = JF_FileDef_Obj_p.DateLastWrite_datetime_setNew;
                fn.LastAccessTime = JF_FileDef_Obj_p.DateLastAcces_datetime;

                // This clears only the local parameter; the caller's object is unchanged.
                JF_FileDef_Obj_p = default;

                //Set Result-Object
                Result.Ex = null;
                Result.ReturnBol = true;
            }
            catch (Exception ex)
            {
                //Set Result-Object
                Result.Ex = ex;
                Result.ReturnBol = false;
            }


            return Result;
        }
        #endregion
        #region "File"


        /// <summary>
        /// Delete File
        /// </summary>
        /// <param name="File_DPNE_p"></param>
        /// <returns></returns>
        public static bool FileDelete(string File_DPNE_p)
        {
            // File.Delete does not throw for a missing file, so an absent file returns true. Other
            // errors, such as a bad path or denied access, reach the caller.
            System.IO.File.Delete(File_DPNE_p);

            if (System.IO.File.Exists(File_DPNE_p))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Copy StringList to File
        /// </summary>
        /// <param name="StringList_p"></param>
        /// <param name="File_DPNE"></param>
        /// <param name="append"></param>
        /// <returns></returns>
        public static JF_Return_cls StringListWriteToFile(List<string> StringList_p, string File_DPNE, bool append, System.Text.Encoding encoding_p)
        {
            var Result = new JF_Return_cls();

            try
            {
                var TempSTring = "";

                foreach (var Text_p in StringList_p)
                {
                    // Each line, the last included, is followed by CRLF, and the whole text is
                    // written in one WriteAllText call that appends or overwrites according to
                    // append. Any failure, including a null list, is caught and stored in Result.
                    TempSTring = TempSTring + Text_p + "\r\n";
                }

                TempSTring.TrimEnd('\r', '\n');

                My.MyProject.Computer.FileSystem.WriteAllText(File_DPNE, TempSTring, append, encoding_p);
            }
            catch (Exception ex)
            {
                Result.ReturnBol = false;
                Result.Ex = ex;
            }

            return Result;
        }

        #endregion
        #region "Dir"

        /// <summary>
        /// Remove Dir
        /// </summary>
        /// <param name="Dir_DP_p"></param>
        /// <param name="FileIO_RecycleOption_p"></param>
        /// <returns></returns>
        public static JF_Return_cls DirDelete(string Dir_DP_p, Microsoft.VisualBasic.FileIO.RecycleOption FileIO_RecycleOption_p)
        {
            // A missing folder counts as success, so deleting the same folder twice returns true
            // both times.
            var Result = new JF_Return_cls();

            // DirPath not exist?
            if (!My.MyProject.Computer.FileSystem.DirectoryExists(Dir_DP_p))
            {
                Result.ReturnBol = true;
            }
            // DirPath exist?
            else
            {
                // DirPath exist!
                // Delete Dir
                try
                {
                    My.MyProject.Computer.FileSystem.DeleteDirectory(Dir_DP_p, Microsoft.VisualBasic.FileIO.DeleteDirectoryOption.DeleteAllContents);
                    Result.ReturnBol = true;
                }
                catch (Exception ex)
                {
                    // The error is recorded, but the existence check that follows decides the
                    // outcome. A folder that is gone despite an exception still returns ReturnBol
                    // true with Ex set.
                    Result.ExUp = true;
                    Result.Ex = ex;
                }

                // Check if the Dir is gone
                if (!My.MyProject.Computer.FileSystem.DirectoryExists(Dir_DP_p))
                {
                    Result.ReturnBol = true;
                }
                else
                {
                    Result.ReturnBol = false;
                }

            }

            return Result;
        }

        /// <summary>
        /// Create Dir
        /// </summary>
        /// <param name="Dir_DP"></param>
        /// <returns></returns>
        public static JF_Return_cls DirCreate(string Dir_DP)
        {
            // An existing folder counts as success. If creation throws, only Ex is set, and
            // ReturnBol keeps whatever value JF_Return_cls starts with.
            var Result = new JF_Return_cls();

            // DirPath not exist?
            if (!My.MyProject.Computer.FileSystem.DirectoryExists(Dir_DP))
            {
                // Create Dir
                try
                {
                    My.MyProject.Computer.FileSystem.CreateDirectory(Dir_DP);
                    Result.ReturnBol = true;
                }
                catch (Exception ex)
                {
                    Result.Ex = ex;
                }

            }
            // DirPath exist?
            else
            {
                // DirPath exist!
                Result.ReturnBol = true;
            }

            return Result;
        }

        #endregion
        #region "find"

        /// <summary>
        /// Find first file in intput dir and all subdors for the given file-extension
        /// </summary>
        /// <param name="Root_DP"></param>
        /// <param name="FileMasks"></param>
        /// <returns></returns>
        public static string FileFindFirstFileInSubDir(string Root_DP, string[] FileMasks)
        {
            System.Collections.ObjectModel.ReadOnlyCollection<string> FilesFound = null;
            try
            {
                // Any error, such as a missing root folder, is swallowed and returned as "".
                // "First" means first in the order GetFiles returns; the list is not sorted here.
                FilesFound = My.MyProject.Computer.FileSystem.GetFiles(Root_DP, Microsoft.VisualBasic.FileIO.SearchOption.SearchAllSubDirectories, FileMasks);
            }
            catch (Exception)
            {
                FilesFound = null;
            }

            if (FilesFound != null)
            {
                if (FilesFound.Count > 0)
                {
                    return FilesFound[0];
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Find first file in intput dir and all subdors for the given file-extension
        /// </summary>
        /// <param name="Root_DP"></param>
        /// <param name="FileMask"></param>
        /// <returns></returns>
        public static string FileFindFirstFileInSubDir(string Root_DP, string FileMask)
        {
            // Wraps the single mask in an array for the overload above.
            return FileFindFirstFileInSubDir(Root_DP, new[] { FileMask });
        }

        /// <summary>
        /// Find all files in intput dir (and subdirs) for the given file-extensions
        /// </summary>
        /// <param name="Root_DP"></param>
        /// <param name="FileMasks"></param>
        /// <returns></returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<string> FileFindAllFilesInSubDir(string Root_DP, string[] FileMasks, Microsoft.VisualBasic.FileIO.SearchOption FileIO_SearchOption)
        {
            System.Collections.ObjectModel.ReadOnlyCollection<string> FilesFound = null;
            try
            {
                // A search error and an empty result both give null, so callers must test for null
                // and never get an empty collection.
                FilesFound = My.MyProject.Computer.FileSystem.GetFiles(Root_DP, FileIO_SearchOption, FileMasks);

                if (FilesFound != null)
                {
                    if (FilesFound.Count < 1)
                    {
                        FilesFound = null;
                    }
                }

            }
            catch (Exception)
            {
                FilesFound = null;
            }

            return FilesFound;
        }

        /// <summary>
        /// Find all files in intput dir (and subdirs) for the given file-extension
        /// </summary>
        /// <param name="Root_DP"></param>
        /// <param name="FileMask"></param>
        /// <returns></returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<string> FileFindAllFilesInSubDir(string Root_DP, string FileMask, Microsoft.VisualBasic.FileIO.SearchOption FileIO_SearchOption)
        {
            // Single-mask form of the overload above.
            return FileFindAllFilesInSubDir(Root_DP, new[] { FileMask }, FileIO_SearchOption);
        }
        #endregion

        #region "JF_SimpleFileFunctions"

        /// <summary>
        /// Remove forbidden chars in filename
        /// </summary>
        /// <param name="FileName_inDPNE"></param>
        /// <param name="ReplaceString"></param>
        /// <returns></returns>

        public static string FileNameRemoveForbiddenChars(string FileName_inDPNE, string ReplaceString = "_")
        {
            string FileName_out = "";

            // Only ASCII digits and letters and '_', '.' and '-' pass the code test. Every other
            // character becomes ReplaceString, including spaces, path separators and non-ASCII
            // letters. "mail 1:x.txt" gives "mail_1_x.txt" and "C:\\a.txt" gives "C__a.txt", so
            // pass a bare name, not a full path. A longer ReplaceString makes the name longer, and
            // an empty one drops the character.
            foreach (var chrTemp in FileName_inDPNE)
            {
                int AscValue = Strings.Asc(chrTemp);
                if ((AscValue >= 48 && AscValue <= 57) || (AscValue >= 65 && AscValue <= 90) || (AscValue >= 97 && AscValue <= 122) || AscValue == (int)'_' || AscValue == (int)'.' || AscValue == (int)'-' )
                {
                    FileName_out = FileName_out + Conversions.ToString(chrTemp);
                }
                else
                {
                    FileName_out = FileName_out + ReplaceString;
                }
            }

            return FileName_out;
        }

        #endregion

    }
}
