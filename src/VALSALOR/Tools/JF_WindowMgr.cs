using System;
using System.Runtime.InteropServices;

namespace VALSALOR.Tools
{
    /// <summary>
    /// Window functions of the Windows API.
    /// </summary>
    public static class JF_WindowMgr
    {
        public static class Win32Api
        {
            [DllImport("user32.dll")]
            public static extern bool SetForegroundWindow(IntPtr hWnd);
        }
    }
}
