/*
 * Declares the native entry points of SiiMpa4Api.dll; MpOpenW fills a session id that every other
 * call takes, so it must come first, and MpClose ends the session.
 */
using System.Runtime.InteropServices;

namespace CommunicationUtility
{
    class DllLoad
    {
        /// <summary>
        /// CharSet.Unicode passes pszName as a UTF-16 string.
        /// </summary>
        [DllImport("SiiMpa4Api.dll", CharSet = CharSet.Unicode)]
        public static extern int MpOpenW(string pszName, ref uint pdwSessionId);
        [DllImport("SiiMpa4Api.dll")]
        public static extern int MpClose(uint dwSessionId);
        [DllImport("SiiMpa4Api.dll")]
        public static extern int MpSetResponseTimeout(uint dwSessionId, uint dwTimeout);
        [DllImport("SiiMpa4Api.dll")]
        public static extern int MpRead(uint dwSessionId, System.IntPtr pData, uint cbData, ref uint pcbNeeded);
        /// <summary>
        /// The caller supplies unmanaged buffers and their byte sizes; the bool flags marshal as
        /// 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("SiiMpa4Api.dll")]
        public static extern int MpWriteAndWaitResponse(uint dwSessionId, System.IntPtr pCmd, uint cbCmd, System.IntPtr pData, uint cbData, ref uint pcbNeeded, bool bReadFlag, bool bIncASBData);
        [DllImport("SiiMpa4Api.dll")]
        public static extern int MpGetStatus(uint dwSessionId, ref uint pdwStatus);
    }
}
