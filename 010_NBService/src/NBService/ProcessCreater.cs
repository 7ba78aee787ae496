/*
 * Starts executables inside users' logon sessions from the service by borrowing a token.
 * CreateProcessWithTokenAsProcess reads the token of an existing process, duplicates it as a
 * primary token, builds that user's environment block, and calls CreateProcessAsUser.
 * CreateProcessesForAllLoggedUsers repeats that for every running explorer process.
 * CreateProcessInActiveSession follows the same path but starts from the current Windows
 * identity's token. Both creators return a Process looked up by id, or null after tracing the
 * error. Their finally blocks close the native process, thread and duplicated-token handles.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ComponentModel;

namespace NBService
{
    public class ProcessCreater
    {
        public static Process CreateProcessWithTokenAsProcess(Process runningProcess, string fileName, string args)
        {
            IntPtr userToken = IntPtr.Zero;
            // The access mask is only enough to duplicate and query the token. If opening fails,
            // the method returns null at once without raising or tracing anything.
            if (!NativeMethods.NativeMethod.OpenProcessToken(runningProcess.Handle,
                                               (uint)0x000E, // TOKEN_DUPLICATE | TOKEN_IMPERSONATE | TOKEN_QUERY
                                               out userToken))
            {
                return null;
            }
            IntPtr processToken = IntPtr.Zero;
            NativeMethods.PROCESS_INFORMATION processInformation = new NativeMethods.PROCESS_INFORMATION();
            NativeMethods.SECURITY_ATTRIBUTES securityAttributes = new NativeMethods.SECURITY_ATTRIBUTES();
            // Win32 reads the structure's size from this field, so it must match the marshalled
            // size before the struct is passed by reference.
            securityAttributes.Length = Marshal.SizeOf(securityAttributes);
            try
            {
                // CreateProcessAsUser needs a primary token, so the borrowed token is duplicated
                // as TokenPrimary rather than used directly.
                if (!NativeMethods.NativeMethod.DuplicateTokenEx(userToken,
                                                   0x10000000, // GENERIC_ALL
                                                   ref securityAttributes,
                                                   (int)NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                                                   (int)NativeMethods.TOKEN_TYPE.TokenPrimary,
                                                   ref processToken))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                NativeMethods.STARTUPINFO startupInfo = new NativeMethods.STARTUPINFO();
                startupInfo.cb = Marshal.SizeOf(startupInfo);
                startupInfo.lpDesktop = "";

                IntPtr environment = IntPtr.Zero;
                // Passing false builds the block only from the token user's profile variables,
                // without inheriting the service's own environment. The block is Unicode, which is
                // why CREATE_UNICODE_ENVIRONMENT is passed below.
                if (!NativeMethods.NativeMethod.CreateEnvironmentBlock(out environment,
                                                         processToken,
                                                         false
                    ))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                // The absolute path serves as the application name, and its folder becomes the new
                // process's working directory.
                string fullFileNamePath = Path.GetFullPath(fileName);
                string directoryName = Path.GetDirectoryName(fullFileNamePath);

                // Impersonating IntPtr.Zero reverts the thread to the process identity for the
                // duration of the using block. The earlier identity is restored on dispose.
                using (WindowsIdentity.Impersonate(IntPtr.Zero)) //Windows is having hard time if we start users shell under local system.
                if (!NativeMethods.NativeMethod.CreateProcessAsUser(processToken,
                                                   fullFileNamePath,
                                                   string.Format("\"{0}\" {1}", fileName.Replace("\"", "\"\""), args),
                                                   ref securityAttributes,
                                                   ref securityAttributes,
                                                   false,
                                                   0x00000400, // CREATE_UNICODE_ENVIRONMENT
                                                   environment,
                                                   directoryName,
                                                   ref startupInfo,
                                                   out processInformation))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }   
                // If the new process has already exited, GetProcessById throws ArgumentException.
                // That is a SystemException, so the second catch returns null.
                return Process.GetProcessById(processInformation.dwProcessID);
            }
            catch (Win32Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                return null;
            }
            catch (SystemException se)
            {
                System.Diagnostics.Trace.WriteLine(se);
                return null;
            }
            finally
            {
                // The raw handles are released whether creation succeeded or failed. The returned
                // Process was looked up by id and does not use them.
                if (processInformation.hProcess != IntPtr.Zero)
                {
                    NativeMethods.NativeMethod.CloseHandle(processInformation.hProcess);
                }
                if (processInformation.hThread != IntPtr.Zero)
                {
                    NativeMethods.NativeMethod.CloseHandle(processInformation.hThread);
                }
                if (processToken != IntPtr.Zero)
                {
                    NativeMethods.NativeMethod.CloseHandle(processToken);
                }
                if (userToken != IntPtr.Zero)
                {
                    NativeMethods.NativeMethod.CloseHandle(userToken);
                }
            }
        }

        public static void CreateProcessesForAllLoggedUsers(string filename, string processName, string args)
        {
            try
            {
                Process[] explorer = Process.GetProcessesByName("explorer");
                Process[] targetApplcations = Process.GetProcessesByName(processName);

                // When the number of explorer processes equals the number of processes named
                // processName, every session is taken to be covered. For example, 2 explorers and
                // 2 targets launch nothing, while 2 explorers and 1 target launch one copy per
                // explorer.
                if (explorer.Length == targetApplcations.Length || explorer.Length == 0 )
                {
                    return;
                }

                foreach (Process p in explorer)
                {
                    // The result is ignored; a failure in one session is traced inside the call
                    // and the loop moves on to the next explorer.
                    CreateProcessWithTokenAsProcess(p, filename, args);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        public static Process CreateProcessInActiveSession(string filename, string args)
        {
            // The token comes from the identity the code currently runs under, so the new process
            // gets that account rather than another user's.
            IntPtr userToken = WindowsIdentity.GetCurrent().Token;
            // Only the duplicated token is closed in the finally block; userToken is not closed
            // here.
            IntPtr processToken = IntPtr.Zero;
            NativeMethods.PROCESS_INFORMATION processInformation = new NativeMethods.PROCESS_INFORMATION();
            NativeMethods.SECURITY_ATTRIBUTES securityAttributes = new NativeMethods.SECURITY_ATTRIBUTES();
            securityAttributes.Length = Marshal.SizeOf(securityAttributes);
            try
            {

                if (!NativeMethods.NativeMethod.DuplicateTokenEx(userToken,
                                                   0x10000000, // GENERIC_ALL
                                                   ref securityAttributes,
                                                   (int)NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                                                   (int)NativeMethods.TOKEN_TYPE.TokenPrimary,
                                                   ref processToken))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                IntPtr environment = IntPtr.Zero;
                if (!NativeMethods.NativeMethod.CreateEnvironmentBlock(out environment,
                                                         processToken,
                                                         false
                    ))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }


                NativeMethods.STARTUPINFO startupInfo = new NativeMethods.STARTUPINFO();
                startupInfo.cb = Marshal.SizeOf(startupInfo);
                startupInfo.lpDesktop = "";
                string fullFileNamePath = Path.GetFullPath(filename);
                string directoryName = Path.GetDirectoryName(fullFileNamePath);

                // Unlike the other creator, empty or null args produce just the quoted path, so
                // C:\x.exe becomes "C:\x.exe" with no trailing space.
                string commandLine = string.IsNullOrEmpty(args)? string.Format("\"{0}\"", filename.Replace("\"", "\"\"")):
                                                             string.Format("\"{0}\" {1}", filename.Replace("\"", "\"\""), args);
                using (WindowsIdentity.Impersonate(IntPtr.Zero)) //Windows is having hard time if we start users shell under local system.
                if (!NativeMethods.NativeMethod.CreateProcessAsUser(processToken,
                                                   fullFileNamePath,
                                                   commandLine,
                                                   ref securityAttributes,
                                                   ref securityAttributes,
                                                   false,
                                                   0x00000400, // CREATE_UNICODE_ENVIRONMENT
                                                   environment,
                                                  directoryName,
                                                   ref startupInfo,
                                                   out processInformation))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                return Process.GetProcessById(processInformation.dwProcessID);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                return null;
            }
            finally
            {
                if (processInformation.hProcess != IntPtr.Zero)
                {
                    NativeMethods.NativeMethod.CloseHandle(processInformation.hProcess);
                }
                if (processInformation.hThread != IntPtr.Zero)
                {
                    NativeMethods.NativeMethod.CloseHandle(processInformation.hThread);
                }
                if (processToken != IntPtr.Zero)
                {
                    NativeMethods.NativeMethod.CloseHandle(processToken);
                }
            }
        }

        /// <summary>
        /// Returns the current identity's token handle as is, without duplicating it.
        /// </summary>
        private static IntPtr LogonUser()
        {
            IntPtr token = System.Security.Principal.WindowsIdentity.GetCurrent().Token;
            return token;
        }
    }
}
