using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using Microsoft.VisualBasic;
using My = VALSALOR.MailEngine.My;

namespace VALSALOR.Tools
{
    public sealed class JF_Tools_OS
    {

        #region "Sub/Funcs for PATH environment variable"
        /// <summary>
        /// Function to add a path to the end of the current (Process-only) PATH enironment variable.
        /// Returns the final PATH var content.
        /// </summary>
        /// <param name="PathInsert_p">This path will be inserted into the PATH variable.</param>
        /// <param name="InsertEnd_p">True: string will be added at the end (After the last ";" sep in the PATH members). False: string will be added at the beginning.</param>
        public static string JF_PathInsertPathPart(string PathInsert_p, bool InsertEnd_p)
        {
            // A null or empty argument is handed straight back, not the PATH contents, so callers
            // get null or "" in that case.
            if (string.IsNullOrEmpty(PathInsert_p))
                return PathInsert_p;

            string CurPathEnvVar;

            //add dir to current PATH
            CurPathEnvVar = Environment.GetEnvironmentVariable("PATH");
            // The test compares whole PATH entries, case-insensitively, so inserting C:\Tools when
            // PATH holds only C:\Tools\bin adds it. An unset PATH makes Split throw
            // NullReferenceException, which is not caught.
            if (CurPathEnvVar.Split(System.IO.Path.PathSeparator).Any(PathPart => string.Equals(PathPart, PathInsert_p, StringComparison.OrdinalIgnoreCase)) == false)
            {
                //'Clean up current PATH env var - remove any head or ending extra ";" sep's:
                CurPathEnvVar = CurPathEnvVar.Trim(System.IO.Path.PathSeparator);
                // Trimming separators from both ends beforehand keeps this join from producing an
                // empty entry such as ";;".
                if (InsertEnd_p == true)
                    CurPathEnvVar = CurPathEnvVar + System.IO.Path.PathSeparator + PathInsert_p;
                else
                    CurPathEnvVar = PathInsert_p + System.IO.Path.PathSeparator + CurPathEnvVar;
                // Only this process and children it starts later see the change; the user and
                // machine PATH stay as they were.
                Environment.SetEnvironmentVariable("PATH", CurPathEnvVar, EnvironmentVariableTarget.Process);
            }
            return CurPathEnvVar;

        }
        #endregion


#region "Show a file or dir with Explorer"
        /// <returns>0=Error: explorer was not started, 
        /// *ProcessId=explorer window started. No guarantee the window is visible.</returns>
        /// <remarks>
        /// Src: http://stackoverflow.com/questions/13680415/foldername-containing-while-opening-with-explorer visited 12/30/2014
        /// Will "Sometimes fail".
        /// </remarks>
        public static int FileShowSelectedWithExplorer(string FileToShowWithExplorer_DPNE_p)
        {
            int retInt = default(int);
            try
            {
                // Quotes are removed so the path cannot close the quoted argument early; a null
                // path becomes empty.
                string safeFilePath = (FileToShowWithExplorer_DPNE_p ?? "").Replace("\"", "");
                // /select opens Explorer with the item highlighted, and /n asks for a new window.
                ProcessStartInfo ExplorerStartInfo = new ProcessStartInfo("explorer.exe", $"/n, /select, \"{safeFilePath}\"");
                using (var pe = new Process())
                {
                    pe.StartInfo = ExplorerStartInfo;
                    pe.Start();
                    retInt = pe.Id;
                    try
                    {
                        // If WaitForInputIdle or anything after it throws, the inner catch
                        // swallows it; the Id read above is still returned, as Explorer was
                        // started.
                        pe.WaitForInputIdle(); //This works around very rare Process.Handle error.
                        JF_WindowMgr.Win32Api.SetForegroundWindow(pe.MainWindowHandle); //This line works around sometimes-explorer-window-starts-LOSTs-focus issue on Win7.
                    }
                    catch (Exception)
                    {
                        //keep going..
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure before or during Start is shown to the user and mapped to the 0
                // return.
                JF_ErrHandler_cls.MyAppl_ExceptionMsgbox_Show("Error trying to show file:\r\n" + FileToShowWithExplorer_DPNE_p + "\r\nwith Explorer", ex,
                                                     JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0001_NotSpec);
                retInt = 0;
            }
            return retInt;
        }
        /// <returns>0 = Error: explorer was not started, 
        /// *other*=explorer window started. No guarantee the window is visible.</returns>
        /// <remarks>
        /// Since we assume only one explorer window is in the pipeline..? Returns the number of the Explorer process id.
        /// If the value returned is 0, the function failed.
        /// </remarks>
        public static int DirShowWithExplorer(string DirShowWithExplorer_DP_p)
        {
            int retInt = default(int);
            try
            {
                // With Wait false, Shell returns at once with the started process's id without
                // waiting for it; the quotes around the path keep spaces from splitting it.
                retInt = Interaction.Shell("explorer.exe \"" + (DirShowWithExplorer_DP_p ?? "").Replace("\"", "") + "\"", AppWinStyle.NormalFocus, false, 0);
            }
            catch (Exception ex)
            {
                JF_ErrHandler_cls.MyAppl_ExceptionMsgbox_Show("Error trying to show directory:\r\n" + DirShowWithExplorer_DP_p + "\r\nwith Explorer", ex,
                                                     JF_ErrHandler_cls.Appl_ErrMsg_Enum.err0001_NotSpec);
                retInt = 0;
            }
            return retInt;
        }
        #endregion
        /// <summary>
        /// Get the login user alias for the Windows OS..
        /// In a big domain, results will be like "DOMAIN\user"
        /// </summary>
        /// <returns>Returns the user alias, minus the domain prefix (when not running under Mono)..</returns>
        public static string UserNameGet()
        {
            //THe whole issue here is double-barrelled::
            //First of all, the user might be running it in a small "Corp".. in which case, Env var works..
            //Second of all, now with MONO - you CANT use the My..
            string tmpUserName = "";
            if (JF_Tools.IsRunningInMono() == false)
            {
                //NOT under MONO...
                if (My.MyProject.User.CurrentPrincipal is System.Security.Principal.WindowsPrincipal)
                    tmpUserName = Strings.Split(My.MyProject.User.Name, @"\", -1, CompareMethod.Text)[1];
                //Since this should be something like "DOMAIN\user", strip off the domain prefix.
                else
                    tmpUserName = My.MyProject.User.Name;
                // An empty name from My.User falls back to the username environment variable.
                if (tmpUserName == "")
                    tmpUserName = Environment.GetEnvironmentVariable("username");
            }
            else
            {
                //Under MONO..
                System.Security.Principal.WindowsIdentity WI = System.Security.Principal.WindowsIdentity.GetCurrent();
                // Under Mono the name is returned as WindowsIdentity gives it, with no prefix
                // stripped.
                tmpUserName = WI.Name;
            }
            return tmpUserName;
        }

        /// <summary>
        /// Returns the IPv4 addresses of this host.
        /// Can actually return SEVERAL, if this host has several network interfaces.
        /// </summary>
        /// <returns>The IPv4 addresses ... returns "0.0.0.0" on exception or if none is found</returns>
        public static string[] GetLocalIPs()
        {
            System.Net.IPAddress[] localIPs;
            string[] retIPv4sAsStrings;

            try
            {
                // Resolves the machine's own host name through DNS; a lookup failure is caught
                // below and ends in the placeholder result.
                localIPs = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList;
                if (localIPs.Length > 0)
                {
                    // Sized for every address first, since the number of IPv4 entries is not known
                    // until the loop has run.
                    retIPv4sAsStrings = new string[localIPs.Length];
                    int tmpstrAryInd = 0;
                    for (int tmpInd = 0; tmpInd <= localIPs.Length - 1; tmpInd++)
                    {
                        System.Net.IPAddress curIP = localIPs[tmpInd];
                        // IPv6 and other families are skipped, so tmpstrAryInd counts only the
                        // IPv4 entries written, packed from index 0.
                        if (curIP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            retIPv4sAsStrings[tmpstrAryInd] = curIP.ToString();
                            tmpstrAryInd++;
                        }
                    }
                    // CopyArray keeps the first tmpstrAryInd entries and drops the unused tail.
                    // Example: three addresses of which two are IPv4 give a two-element array.
                    if (tmpstrAryInd > 0)
                    {
                        //Need the array to be exactly as big as the number of IPv4s, so define a second array that size, then copy into that arry..
                        retIPv4sAsStrings = (string[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(retIPv4sAsStrings, new string[tmpstrAryInd]);
                        return retIPv4sAsStrings;
                    }
                }
            }
            catch (Exception)
            {
                //do nothing
            }
            // Reached when the lookup throws or no IPv4 address exists, so callers always get at
            // least one element.
            retIPv4sAsStrings = new string[1];
            retIPv4sAsStrings[0] = "0.0.0.0";
            return retIPv4sAsStrings;
        }
        public static string GetLocalIP()
        {
            string retIPv4 = "";
            try
            {
                string[] IPs = GetLocalIPs();
                foreach (var IPEnumVal in IPs)
                {
                    // Skips the placeholder from GetLocalIPs so only a real address is returned;
                    // the first IPv4 in DNS order wins.
                    if (IPEnumVal != "0.0.0.0")
                    {
                        retIPv4 = IPEnumVal;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                //do nothing
            }
            return retIPv4; //empty string is returned if none found.
        }

    }
}
