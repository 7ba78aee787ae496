using System;
using System.Runtime.InteropServices;//for DLLImport, HandleRef, IntPtr.Zero
using Microsoft.Win32.SafeHandles;//for SafeFileHandle


namespace NBFileWatcher
{
    /// <summary>
    /// The Kernel32API class wrappers the Win32 API (IOCTL_STORAGE_GET_HOTPLUG_INFO)
    /// of Kernel32.dll, which provides methods in the Windows operating system. 
    /// 
    /// For example, to determine whether a drive is disk.
    /// </summary>
    public static class Kernel32API
    {
        #region Win32 Storage

        // Macros is as a way to define symbolic constants in C++
        //#define FILE_DEVICE_MASS_STORAGE         0x0000002d
        //#define IOCTL_STORAGE_BASE              FILE_DEVICE_MASS_STORAGE
        //define CTL_CODE( DeviceType, Function, Method, Access ) (                 \
        //       ((DeviceType) << 16) | ((Access) << 14) | ((Function) << 2) | (Method) )
        //#define IOCTL_STORAGE_GET_MEDIA_TYPES_EX     CTL_CODE(IOCTL_STORAGE_BASE, 0x0303, METHOD_BUFFERED, FILE_ANY_ACCESS)
        //#define IOCTL_STORAGE_GET_HOTPLUG_INFO      CTL_CODE(IOCTL_STORAGE_BASE, 0x0305, METHOD_BUFFERED, FILE_ANY_ACCESS)
        /// <summary>
        /// IOCTL_STORAGE_BASE
        /// </summary>
        public const uint IOCTL_STORAGE_BASE = 0x0000002d;

        /// <summary>
        /// METHOD_BUFFERED
        /// </summary>
        public const uint METHOD_BUFFERED = 0;

        /// <summary>
        /// FILE_ANY_ACCESS
        /// </summary>
        public const uint FILE_ANY_ACCESS = 0;

        /// <summary>
        /// IOCTL_STORAGE_GET_HOTPLUG_INFO, Retrieves device information about a storage device that supports removability.
        /// </summary>
        public static readonly uint STORAGE_GET_HOTPLUG_INFO = CTL_CODE(IOCTL_STORAGE_BASE, 0x0305, METHOD_BUFFERED, FILE_ANY_ACCESS);

        /// <summary>
        /// GENERIC_READ
        /// </summary>
        public const uint GENERIC_READ = 0x80000000;

        /// <summary>
        /// FILE_SHARE_WRITE
        /// </summary>
        public const uint FILE_SHARE_WRITE = 0x00000002;

        /// <summary>
        /// FILE_SHARE_READ
        /// </summary>
        public const uint FILE_SHARE_READ = 0x00000001;

        /// <summary>
        /// OPEN_EXISTING
        /// </summary>
        public const uint OPEN_EXISTING = 3;

        #endregion

        #region Win32 Declarations

        /// <summary>
        /// Creates or opens a file or I/O device.
        /// </summary>
        /// <param name="lpFileName">A null-terminated string that specifies the name of the object (file or I/O device) to be create or open.</param>
        /// <param name="dwDesiredAccess">
        /// The access to the object, which can be summarized as read, write, both or neither zero.
        /// </param>
        /// <param name="dwShareMode">
        /// The sharing mode of an object, which can be read, write, both, delete, all of these, or none (refer to the following table).
        /// It is not possible to open a file for sharing write or delete access unless all open handles to the file specify write or delete access.
        /// </param>
        /// <param name="lpSecurityAttributes">A pointer to a SECURITY_ATTRIBUTES structure that contains two separate but related data members: an optional security descriptor,
        /// and a Boolean value that determines whether the returned handle can be inherited by child processes.</param>
        /// <param name="dwCreationDisposition">An action to take on a file or device that exists or does not exist.</param>
        /// <param name="dwFlagsAndAttributes">The file attributes and flags.</param>
        /// <param name="hTemplateFile">A valid handle to a template file with the GENERIC_READ access right.</param>
        /// <returns>
        /// If the function succeeds, the return value is an open handle to the specified file, device, named pipe, or mail slot.
        /// If the function fails, the return value is INVALID_HANDLE_VALUE.
        /// </returns>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true)]
        internal static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess,
            uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);


        /// <summary>
        /// Sends a control code directly to a specified device driver, causing the corresponding device
        /// to perform the corresponding operation.
        /// </summary>
        /// <param name="hDevice">A handle to the device on which the operation is to be performed.</param>
        /// <param name="dwIoControlCode">
        /// The control code for the operation.
        /// This value identifies the specific operation to be performed and the type of device on which to perform it.
        /// </param>
        /// <param name="lpInBuffer">
        /// A pointer to the input buffer that contains the data required to perform the operation.
        /// The format of this data depends on the value of the dwIoControlCode parameter.
        /// </param>
        /// <param name="nInBufferSize">The size of the input buffer, in bytes.</param>
        /// <param name="lpOutBuffer">
        /// A pointer to the output buffer that is to receive the data returned by the operation.
        /// The format of this data depends on the value of the dwIoControlCode parameter.
        /// </param>
        /// <param name="nOutBufferSize">
        /// The size of the output buffer, in bytes
        /// </param>
        /// <param name="lpBytesReturned">A pointer to a variable that receives the size, in bytes, of the data stored into the output buffer.</param>
        /// <param name="lpOverlapped">
        /// A pointer to an OVERLAPPED structure.
        /// <para>If hDevice was opened without specifying FILE_FLAG_OVERLAPPED, lpOverlapped is ignored.</para>
        /// </param>
        /// <returns>
        /// If the operation completes successfully, the return value is nonzero.
        /// If the operation fails or is pending, the return value is zero. To get extended error information, call GetLastError.
        /// </returns>
        [DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        internal static extern uint DeviceIoControl(
            SafeFileHandle hDevice,
            uint dwIoControlCode,
            IntPtr lpInBuffer,
            uint nInBufferSize,
            IntPtr lpOutBuffer,
            int nOutBufferSize,
            ref uint lpBytesReturned,
            IntPtr lpOverlapped);


        /// <summary>
        /// Closes an open object handle.
        /// </summary>
        /// <param name="handle">A valid handle to an open object.</param>
        /// <returns>
        /// If the function succeeds, the return value is nonzero.
        /// If the function fails, the return value is zero. To get extended error information, call GetLastError.
        /// </returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool CloseHandle(SafeFileHandle handle);


        /// <summary>
        /// This mirrors the CTL_CODE macro above. The device type goes in bits 16 and up, access in
        /// bits 14–15, the function in bits 2–13 and the transfer method in bits 0–1.
        /// </summary>
        private static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            // For the hotplug code: (0x2D << 16) | (0 << 14) | (0x305 << 2) | 0 = 0x2D0000 | 0xC14
            // = 0x2D0C14.
            return ((DeviceType) << 16) | ((Access) << 14) | ((Function) << 2) | (Method);
        }

        #endregion

    } // class Kernel32API

    /// <summary>
    /// These helpers provide a device query for removable drives and trace logging for exceptions
    /// that callers swallow.
    /// </summary>
    internal class Utility
    {
        /// <summary>
        /// The result defaults to true, so the drive counts as fixed unless the device answers the
        /// hotplug query with DeviceHotplug set. A failed open, a failed IOCTL or an exception all
        /// leave the result true.
        /// </summary>
        public static bool IsFixedDrive(string driveLetter)
        {
            bool isFixedDrive = true;
            SafeFileHandle hDevice = null;

            try
            {
                string sDrive = driveLetter;

                // "E:\" becomes "E:" and then "\\.\E:", so the name refers to the volume device
                // rather than a directory.
                sDrive = sDrive.TrimEnd('\\');
                sDrive = @"\\.\" + sDrive;

                // Access 0 asks for no read or write rights, because the handle is used only for
                // the query. Both share flags leave the volume open to other users of the drive.
                hDevice = Kernel32API.CreateFile(sDrive, 0, Kernel32API.FILE_SHARE_READ | Kernel32API.FILE_SHARE_WRITE,
                   IntPtr.Zero, Kernel32API.OPEN_EXISTING, 0, IntPtr.Zero);

                if (hDevice != null && !hDevice.IsInvalid)
                {
                    // The buffer is sized to the managed STORAGE_HOTPLUG_INFO layout. That layout
                    // has to match the native structure for PtrToStructure to read the right
                    // fields.
                    int dataLength = Marshal.SizeOf(typeof(STORAGE_HOTPLUG_INFO));
                    IntPtr addrMemForData = Marshal.AllocHGlobal(dataLength);
                    uint bytesReturned = 0;

                    // A nonzero return means the query succeeded. On zero the buffer is never
                    // read, and the drive stays fixed.
                    if (Kernel32API.DeviceIoControl(hDevice, Kernel32API.STORAGE_GET_HOTPLUG_INFO, IntPtr.Zero, 0, addrMemForData,
                        dataLength, ref bytesReturned, IntPtr.Zero) != 0)
                    {
                        STORAGE_HOTPLUG_INFO sHotPlug = (STORAGE_HOTPLUG_INFO)Marshal.PtrToStructure(addrMemForData, typeof(STORAGE_HOTPLUG_INFO));

                        // Any nonzero DeviceHotplug value counts as removable.
                        if (sHotPlug.DeviceHotplug != 0)
                        {
                            isFixedDrive = false;
                        }
                    }

                    Marshal.FreeHGlobal(addrMemForData);
                    // Disposing the SafeFileHandle closes the device handle.
                    hDevice.Dispose();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);

                // hDevice is still null when the failure came before CreateFile returned, for
                // example with a null driveLetter.
                if (hDevice != null)
                {
                    hDevice.Dispose();
                }
            }

            return isFixedDrive;
        }

        /// <summary>
        /// This writes one warning block to the trace listeners and rethrows nothing. A null
        /// exception writes nothing, and a null frame drops only the location line.
        /// </summary>
        public static void RaiseExceptionIgnoredEvent(Exception ex, System.Diagnostics.StackFrame callStack)
        {
            if (ex == null)
            {
                return;
            }

            System.Diagnostics.Trace.TraceWarning("Contoso Backup ignored an exception.");

            if (callStack != null)
            {
                // Placeholder {3} puts the method ahead of file, line and column. Without debug
                // symbols the file name is null, and line and column are 0.
                System.Diagnostics.Trace.TraceWarning("At Method {3} File {0} Line {1} Col {2}.",
                    callStack.GetFileName(), callStack.GetFileLineNumber(), callStack.GetFileColumnNumber(), callStack.GetMethod());
            }

            System.Diagnostics.Trace.TraceWarning("-------------------Begin of exception -------------------");
            System.Diagnostics.Trace.TraceWarning("Message:" + ex.Message);
            System.Diagnostics.Trace.TraceWarning("Source:" + ex.Source);
            System.Diagnostics.Trace.TraceWarning("StackTrace:" + ex.StackTrace);
            System.Diagnostics.Trace.TraceWarning("-------------------End of exception -------------------");
        }

        /// <summary>
        /// This writes the same block without a location. Every handler in FSWatcher reports
        /// through this overload.
        /// </summary>
        public static void RaiseExceptionIgnoredEvent(Exception ex)
        {
            if (ex == null)
            {
                return;
            }

            System.Diagnostics.Trace.TraceWarning("Contoso Backup ignored an exception.");
            System.Diagnostics.Trace.TraceWarning("-------------------Begin of exception -------------------");
            System.Diagnostics.Trace.TraceWarning("Message:" + ex.Message);
            System.Diagnostics.Trace.TraceWarning("Source:" + ex.Source);
            System.Diagnostics.Trace.TraceWarning("StackTrace:" + ex.StackTrace);
            System.Diagnostics.Trace.TraceWarning("-------------------End of exception -------------------");
        }
    }
}
