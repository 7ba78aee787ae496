using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Terminal-services queries (wtsapi32) on this machine's sessions: which session is active and who
/// is logged on to it. A service runs in session 0, so this is how it learns of the desktop user.
/// </summary>
public static class TSControl
{
    /// <summary>
    /// WTS_CURRENT_SERVER_HANDLE: the machine this process runs on.
    /// </summary>
    private static readonly IntPtr CurrentServer = IntPtr.Zero;

    public enum WTS_CONNECTSTATE_CLASS
    {
        WTSActive = 0,
    }

    public enum WTSInfoClass
    {
        WTSUserName = 5,
        WTSDomainName = 7,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WTS_SESSION_INFO
    {
        public int SessionID;

        [MarshalAs(UnmanagedType.LPStr)]
        public string pWinStationName;

        public WTS_CONNECTSTATE_CLASS state;
    }

    [DllImport("wtsapi32.dll", SetLastError = true)]
    private static extern int WTSEnumerateSessions(IntPtr hServer, int Reserved, int Version, ref IntPtr ppSessionInfo, ref int pCount);

    [DllImport("wtsapi32.dll")]
    private static extern void WTSFreeMemory(IntPtr pMemory);

    [DllImport("wtsapi32.dll", SetLastError = true)]
    public static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTSInfoClass wtsInfoClass, out StringBuilder ppBuffer, out int pBytesReturned);

    /// <summary>
    /// The sessions of this machine. Where the session list cannot be had (no wtsapi32), there are
    /// none, so no user counts as logged on.
    /// </summary>
    public static WTS_SESSION_INFO[] SessionEnumeration()
    {
        List<WTS_SESSION_INFO> sessions = new List<WTS_SESSION_INFO>();
        try
        {
            IntPtr pSessionInfo = IntPtr.Zero;
            int count = 0;
            if (WTSEnumerateSessions(CurrentServer, 0, 1, ref pSessionInfo, ref count) != 0)
            {
                int size = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                for (int i = 0; i < count; i++)
                {
                    sessions.Add((WTS_SESSION_INFO)Marshal.PtrToStructure(new IntPtr(pSessionInfo.ToInt64() + i * size), typeof(WTS_SESSION_INFO)));
                }
                WTSFreeMemory(pSessionInfo);
            }
        }
        catch (DllNotFoundException)
        {
        }
        catch (EntryPointNotFoundException)
        {
        }
        return sessions.ToArray();
    }

    /// <summary>
    /// The name of the user logged on to the active session, or an empty string when no user is
    /// logged on (the logon screen's session has no user name).
    /// </summary>
    public static string GetLoginUserName()
    {
        foreach (WTS_SESSION_INFO session in SessionEnumeration())
        {
            if (session.state != WTS_CONNECTSTATE_CLASS.WTSActive)
            {
                continue;
            }

            StringBuilder userName;
            int bytesReturned;
            if (WTSQuerySessionInformation(CurrentServer, session.SessionID, WTSInfoClass.WTSUserName, out userName, out bytesReturned)
                && userName != null && userName.Length > 0)
            {
                return userName.ToString();
            }
        }
        return string.Empty;
    }

    public static bool IsWindowsUserLogin()
    {
        return !string.IsNullOrEmpty(GetLoginUserName());
    }
}
