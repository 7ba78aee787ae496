namespace TalriZa.WindowsAPI
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// shell32 api declarations, and the Windows 7 library helpers built on the shell's
    /// IShellLibrary.
    /// </summary>
    public static class ShellAPI
    {
        /// <summary>
        /// Parsing name of the Control Panel item of the desktop.
        /// </summary>
        public const string ControlPanelGUID = "::{26EE0668-A00A-44D7-9371-BEB064C98683}";

        /// <summary>
        /// A field, so it can be passed by ref to IShellFolder.BindToObject.
        /// </summary>
        public static Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");

        private static readonly Guid IID_IShellItemArray = new Guid("B63EA76D-1F85-456F-A19C-48159EFA858B");

        private static readonly Guid CLSID_ShellLibrary = new Guid("D9B3211D-E57F-4426-AAEF-30A806ADD397");

        private static readonly Guid BHID_SFObject = new Guid("3981E224-F559-11D3-8E3A-00C04F6837D5");

        private const uint STGM_READ = 0x00000000;

        private const int LFF_ALLITEMS = 3;

        /// <summary>
        /// Special folders (CSIDL_*, shlobj.h).
        /// </summary>
        public enum CSIDL : uint
        {
            CSIDL_DESKTOP = 0x0000,
            CSIDL_INTERNET = 0x0001,
            CSIDL_CONTROLS = 0x0003,
            CSIDL_PERSONAL = 0x0005,
            CSIDL_BITBUCKET = 0x000A,
            CSIDL_DRIVES = 0x0011,
            CSIDL_NETWORK = 0x0012,
            CSIDL_PROFILE = 0x0028,
            CSIDL_COMMON_DOCUMENTS = 0x002E
        }

        /// <summary>
        /// What SHGetFileInfo returns (SHGFI_*, shellapi.h).
        /// </summary>
        [Flags]
        public enum SHGFI : uint
        {
            SHGFI_SMALLICON = 0x000000001,
            SHGFI_USEFILEATTRIBUTES = 0x000000010,
            SHGFI_ICON = 0x000000100,
            SHGFI_DISPLAYNAME = 0x000000200,
            SHGFI_TYPENAME = 0x000000400
        }

        /// <summary>
        /// How ShellExecute shows the window it opens (SW_*, winuser.h).
        /// </summary>
        public enum ShowCommands : int
        {
            SW_SHOWNORMAL = 1
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll")]
        public static extern int SHGetDesktopFolder([MarshalAs(UnmanagedType.Interface)] ref IShellFolder ppshf);

        /// <summary>
        /// ppidl receives an absolute item id that the caller frees with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, CSIDL nFolder, ref IntPtr ppidl);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder pszPath);

        [DllImport("shell32.dll")]
        public static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        [DllImport("shell32.dll")]
        public static extern int SHCreateShellItem(IntPtr pidlParent, [MarshalAs(UnmanagedType.Interface)] IShellFolder psfParent, IntPtr pidl, [MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);

        [DllImport("shell32.dll")]
        private static extern int SHGetIDListFromObject([MarshalAs(UnmanagedType.IUnknown)] object punk, out IntPtr ppidl);

        /// <summary>
        /// Loads the library behind the item and gives the number of its folders. Returns 0 on
        /// success, otherwise the failure's HRESULT (for an item that is no library, or before
        /// Windows 7).
        /// </summary>
        public static int Win7SHLoadLibraryFromItem(IShellItem psiLibrary, ref int folderCount)
        {
            IShellItemArray folders;
            int hr = GetLibraryFolders(psiLibrary, out folders);
            if (hr != 0)
            {
                return hr;
            }

            try
            {
                uint count;
                hr = folders.GetCount(out count);
                if (hr == 0)
                {
                    folderCount = (int)count;
                }

                return hr;
            }
            finally
            {
                Marshal.ReleaseComObject(folders);
            }
        }

        /// <summary>
        /// Gives the library's folder at index. Returns 0 on success, otherwise an HRESULT (also for
        /// an index past the last folder).
        /// </summary>
        public static int Win7SHGetShellItemsAt(IShellItem psiLibrary, int index, out IShellItem psiFolder)
        {
            psiFolder = null;
            IShellItemArray folders;
            int hr = GetLibraryFolders(psiLibrary, out folders);
            if (hr != 0)
            {
                return hr;
            }

            try
            {
                return folders.GetItemAt((uint)index, out psiFolder);
            }
            finally
            {
                Marshal.ReleaseComObject(folders);
            }
        }

        /// <summary>
        /// Binds the item to the shell folder that lists its contents. Returns 0 on success.
        /// </summary>
        public static int Win7ItemBindToHandler(IShellItem psi, out IShellFolder ppsf)
        {
            ppsf = null;
            Guid bhid = BHID_SFObject;
            Guid iid = IID_IShellFolder;
            IntPtr folderPointer;
            int hr = psi.BindToHandler(IntPtr.Zero, ref bhid, ref iid, out folderPointer);
            if (hr != 0)
            {
                return hr;
            }

            try
            {
                ppsf = (IShellFolder)Marshal.GetObjectForIUnknown(folderPointer);
            }
            finally
            {
                Marshal.Release(folderPointer);
            }

            return 0;
        }

        /// <summary>
        /// Gives the item's absolute item id, which the caller frees with CoTaskMemFree. Returns 0
        /// on success.
        /// </summary>
        public static int Win7ILCreateFromPath(IShellItem psi, out IntPtr pidl)
        {
            return SHGetIDListFromObject(psi, out pidl);
        }

        private static int GetLibraryFolders(IShellItem psiLibrary, out IShellItemArray folders)
        {
            folders = null;
            IShellLibrary library;
            try
            {
                library = (IShellLibrary)Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_ShellLibrary, true));
            }
            catch (COMException ex)
            {
                return ex.ErrorCode;
            }

            try
            {
                int hr = library.LoadLibraryFromItem(psiLibrary, STGM_READ);
                if (hr != 0)
                {
                    return hr;
                }

                Guid iid = IID_IShellItemArray;
                return library.GetFolders(LFF_ALLITEMS, ref iid, out folders);
            }
            finally
            {
                Marshal.ReleaseComObject(library);
            }
        }

        /// <summary>
        /// Array of shell items (shobjidl.h), declared up to the last method used here.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("B63EA76D-1F85-456F-A19C-48159EFA858B")]
        private interface IShellItemArray
        {
            [PreserveSig]
            int BindToHandler(IntPtr pbc, [In] ref Guid bhid, [In] ref Guid riid, out IntPtr ppvOut);

            [PreserveSig]
            int GetPropertyStore(int flags, [In] ref Guid riid, out IntPtr ppv);

            [PreserveSig]
            int GetPropertyDescriptionList(IntPtr keyType, [In] ref Guid riid, out IntPtr ppv);

            [PreserveSig]
            int GetAttributes(int attribFlags, uint sfgaoMask, out uint psfgaoAttribs);

            [PreserveSig]
            int GetCount(out uint pdwNumItems);

            [PreserveSig]
            int GetItemAt(uint dwIndex, out IShellItem ppsi);
        }

        /// <summary>
        /// Windows 7 library (shobjidl.h), declared up to the last method used here.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("11A66EFA-382E-451A-9234-1E0E12EF3085")]
        private interface IShellLibrary
        {
            [PreserveSig]
            int LoadLibraryFromItem(IShellItem psiLibrary, uint grfMode);

            [PreserveSig]
            int LoadLibraryFromKnownFolder([In] ref Guid kfidLibrary, uint grfMode);

            [PreserveSig]
            int AddFolder(IShellItem psiLocation);

            [PreserveSig]
            int RemoveFolder(IShellItem psiLocation);

            [PreserveSig]
            int GetFolders(int lff, [In] ref Guid riid, out IShellItemArray ppv);
        }
    }
}
