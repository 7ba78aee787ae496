using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Utilities.Service
{
    /// <summary>
    /// Start-menu shortcuts. Windows shows toast notifications, and routes clicks on them back, only
    /// for an application whose shortcut carries its AppUserModelID and toast activator.
    /// </summary>
    public static class ShortcutManager
    {
        private static readonly Guid AppUserModelFormatId = new Guid("9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3");
        private const uint PID_AppUserModel_ID = 5;
        private const uint PID_AppUserModel_ToastActivatorCLSID = 26;
        private const ushort VT_LPWSTR = 31;
        private const ushort VT_CLSID = 72;

        /// <summary>
        /// Writes the shortcut at shortcutPath to targetPath (with the icon and the arguments given, a
        /// null meaning none), tagged with the AppUserModelID and the toast activator's CLSID.
        /// </summary>
        public static void RegisterAppForNotifications(string shortcutPath, string targetPath, string iconPath, string arguments, string appUserModelId, string toastActivatorId)
        {
            IShellLinkW shellLink = (IShellLinkW)new CShellLink();
            try
            {
                shellLink.SetPath(targetPath);
                if (!string.IsNullOrEmpty(arguments))
                {
                    shellLink.SetArguments(arguments);
                }

                if (!string.IsNullOrEmpty(iconPath))
                {
                    shellLink.SetIconLocation(iconPath, 0);
                }

                IPropertyStore propertyStore = (IPropertyStore)shellLink;
                SetProperty(propertyStore, PID_AppUserModel_ID, PropVariant.FromString(appUserModelId));
                if (!string.IsNullOrEmpty(toastActivatorId))
                {
                    SetProperty(propertyStore, PID_AppUserModel_ToastActivatorCLSID, PropVariant.FromGuid(new Guid(toastActivatorId)));
                }

                propertyStore.Commit();
                ((IPersistFile)shellLink).Save(shortcutPath, true);
            }
            finally
            {
                Marshal.ReleaseComObject(shellLink);
            }
        }

        private static void SetProperty(IPropertyStore propertyStore, uint propertyId, PropVariant value)
        {
            try
            {
                PropertyKey key = new PropertyKey { FormatId = AppUserModelFormatId, PropertyId = propertyId };
                propertyStore.SetValue(ref key, ref value);
            }
            finally
            {
                Marshal.FreeCoTaskMem(value.Pointer);
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct PropertyKey
        {
            public Guid FormatId;
            public uint PropertyId;
        }

        /// <summary>
        /// The two kinds of PROPVARIANT written here: a string and a CLSID, each held in memory
        /// allocated with CoTaskMemAlloc.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PropVariant
        {
            public ushort VariantType;
            public ushort Reserved1;
            public ushort Reserved2;
            public ushort Reserved3;
            public IntPtr Pointer;
            public IntPtr Padding;

            public static PropVariant FromString(string value)
            {
                return new PropVariant { VariantType = VT_LPWSTR, Pointer = Marshal.StringToCoTaskMemUni(value) };
            }

            public static PropVariant FromGuid(Guid value)
            {
                IntPtr pointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));
                Marshal.StructureToPtr(value, pointer, false);
                return new PropVariant { VariantType = VT_CLSID, Pointer = pointer };
            }
        }

        [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
        private class CShellLink
        {
        }

        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F9-0000-0000-C000-000000000046")]
        private interface IShellLinkW
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder file, int maxPath, IntPtr findData, uint flags);
            void GetIDList(out IntPtr idList);
            void SetIDList(IntPtr idList);
            void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder name, int maxName);
            void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string name);
            void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder directory, int maxPath);
            void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string directory);
            void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder arguments, int maxPath);
            void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string arguments);
            void GetHotkey(out short hotkey);
            void SetHotkey(short hotkey);
            void GetShowCmd(out int showCommand);
            void SetShowCmd(int showCommand);
            void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder iconPath, int maxIconPath, out int iconIndex);
            void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string iconPath, int iconIndex);
            void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string relativePath, uint reserved);
            void Resolve(IntPtr window, uint flags);
            void SetPath([MarshalAs(UnmanagedType.LPWStr)] string file);
        }

        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("886D8EEB-8CF2-4446-8D02-CDBA1DBDCF99")]
        private interface IPropertyStore
        {
            void GetCount(out uint count);
            void GetAt(uint index, out PropertyKey key);
            void GetValue(ref PropertyKey key, out PropVariant value);
            void SetValue(ref PropertyKey key, ref PropVariant value);
            void Commit();
        }
    }
}
