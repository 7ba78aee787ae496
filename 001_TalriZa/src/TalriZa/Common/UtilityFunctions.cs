using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using NBBridgeLib;
using NBEngineLib;
using TalriZa.AutoBackup;
using TalriZa.Common.Extensions;
using TalriZa.GlobalOptions;
using TalriZa.Wizard;
using TalriZa.WindowsAPI;
using TalriZa.Wrapper.NBBridge;
using AutoBackupType = TalriZa.Wizard.AutoBackupType;

namespace TalriZa.Common
{
    /// <summary>
    /// Helpers shared by the application's pages: strings and images, dialogs, input checks, paths
    /// and drives, and the scheduled tasks of the jobs.
    /// </summary>
    public static class UtilityFunctions
    {
        #region Constants and types

        /// <summary>
        /// The window has moved (winuser.h).
        /// </summary>
        public const int WM_MOVE = 0x0003;

        /// <summary>
        /// The file kinds of the open and save dialogs.
        /// </summary>
        public enum FILE_FIlTER_TYPE
        {
            All_FILES_FILTER,
            LOG_FILE_FILTER,
            Job_File_Filter,
            Restore_File_Backup_Filter,
            Restore_Drive_Backup_Filter,
            Restore_File_Drive_Backup_Filter
        }

        /// <summary>
        /// A network share to connect (NETRESOURCE, winnetwk.h).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetAddConnection3(IntPtr hwndOwner, NetResource lpNetResource, string lpPassword, string lpUserName, int dwFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation(string lpRootPathName, StringBuilder lpVolumeNameBuffer, int nVolumeNameSize,
            out uint lpVolumeSerialNumber, out uint lpMaximumComponentLength, out uint lpFileSystemFlags,
            StringBuilder lpFileSystemNameBuffer, int nFileSystemNameSize);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref ShellAPI.SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr pv);

        private const uint SHGFI_PIDL = 0x000000008;

        private const long OneKB = 1024;

        #endregion

        #region Strings and resources

        /// <summary>
        /// The string with this key: from the application's string resources, else from the
        /// engine's string table (an IDS_* key is the engine's NBRES_IDS_* string). A key found
        /// nowhere is returned as it is, so the missing string shows its id.
        /// </summary>
        public static string LoadString(string resourceKey)
        {
            if (string.IsNullOrEmpty(resourceKey))
            {
                return string.Empty;
            }

            string text = Utilities.UtilityFunctions.LoadString(resourceKey);
            if (text != resourceKey)
            {
                return text;
            }

            NBRES_RESID resourceId;
            if (App.NBEngine != null && Enum.TryParse("NBRES_" + resourceKey, out resourceId))
            {
                string engineText = App.NBEngine.LoadString(resourceId);
                if (!string.IsNullOrEmpty(engineText))
                {
                    return engineText;
                }
            }

            return resourceKey;
        }

        /// <summary>
        /// The engine's string with this id; empty without an engine.
        /// </summary>
        public static string LoadString(NBRES_RESID resourceId)
        {
            return App.NBEngine == null ? string.Empty : App.NBEngine.LoadString(resourceId);
        }

        /// <summary>
        /// The application resource with this key (image, brush, ...); null when there is none.
        /// </summary>
        public static object LoadResource(string resourceKey)
        {
            if (string.IsNullOrEmpty(resourceKey) || Application.Current == null)
            {
                return null;
            }

            return Application.Current.TryFindResource(resourceKey);
        }

        public static ImageSource LoadImageSource(string resourceKey)
        {
            return LoadResource(resourceKey) as ImageSource;
        }

        /// <summary>
        /// A tooltip with the data's text. It is shown only while the user's "show tooltips"
        /// preference is on.
        /// </summary>
        public static ToolTip CreateTooltip(ToolTipData toolTipData)
        {
            ToolTip toolTip = new ToolTip();
            toolTip.Content = toolTipData == null ? string.Empty : toolTipData.Text;

            if (App.LocalPreferences != null)
            {
                Binding binding = new Binding("IsToolTipsEnabled");
                binding.Source = App.LocalPreferences;
                binding.Converter = new BooleanToVisibilityConverter();
                toolTip.SetBinding(UIElement.VisibilityProperty, binding);
            }

            return toolTip;
        }

        #endregion

        #region Numbers and sizes

        /// <summary>
        /// The size in the highest unit that holds at least one whole unit (TB/GB/MB/KB/B), e.g.
        /// 1536 gives "1.5 KB" and 512 gives "512 B".
        /// </summary>
        public static string GetStringForSizeInHighestUnit(long size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            while (Math.Abs(value) >= OneKB && unit < units.Length - 1)
            {
                value /= OneKB;
                unit++;
            }

            return value.ToString("0.##") + " " + units[unit];
        }

        /// <summary>
        /// The number with the current culture's group separators, e.g. "1,234,567".
        /// </summary>
        public static string GetStringForNumber(long number)
        {
            return number.ToString("N0");
        }

        /// <summary>
        /// True for a non-empty text of the digits 0-9 only.
        /// </summary>
        public static bool IsNumber(string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(c => c >= '0' && c <= '9');
        }

        public static bool IsGuid(string text)
        {
            Guid guid;
            return !string.IsNullOrEmpty(text) && Guid.TryParse(text, out guid);
        }

        /// <summary>
        /// False for the engine's "no date" values: the empty COM date (30 Dec 1899) and earlier,
        /// and DateTime.MaxValue.
        /// </summary>
        public static bool IsAvailableDateTime(DateTime dateTime)
        {
            return dateTime > new DateTime(1899, 12, 30) && dateTime < DateTime.MaxValue;
        }

        /// <summary>
        /// The week of the month the date falls in, from 0: days 1-7 are week 0, days 8-14 week 1.
        /// </summary>
        public static int GetWeekOfMonth(DateTime date)
        {
            return (date.Day - 1) / 7;
        }

        public static bool IsWindowsVistaLater()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
        }

        #endregion

        #region Text checks and input

        public static bool IsValidEmailAddress(string emailAddress)
        {
            return !string.IsNullOrEmpty(emailAddress)
                && Regex.IsMatch(emailAddress.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// The characters a Windows file name cannot hold.
        /// </summary>
        private static readonly char[] InvalidFileNameChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// True when a job name holds a character it may not hold: one a file name cannot hold, or
        /// $ or . (the job pages name these in their message).
        /// </summary>
        public static bool ContainsInvalidCharacters(string name)
        {
            return !string.IsNullOrEmpty(name)
                && (name.IndexOfAny(InvalidFileNameChars) >= 0 || name.IndexOfAny(new[] { '$', '.' }) >= 0);
        }

        /// <summary>
        /// True when the text holds a character outside space to tilde, the characters a password
        /// may hold.
        /// </summary>
        public static bool ContainsNonANSICharacters(string text)
        {
            return !string.IsNullOrEmpty(text) && text.Any(c => c < ' ' || c > '~');
        }

        /// <summary>
        /// True when the text holds a character a file name (and so its extension) cannot hold.
        /// </summary>
        public static bool ContainsInvalidFileExtensionChars(string text)
        {
            return !string.IsNullOrEmpty(text) && text.IndexOfAny(InvalidFileNameChars) >= 0;
        }

        /// <summary>
        /// True for a text box, password box or combo box without text (blanks count as none).
        /// </summary>
        public static bool IsUIControlEmpty(Control control)
        {
            string text = null;
            if (control is TextBox)
            {
                text = ((TextBox)control).Text;
            }
            else if (control is PasswordBox)
            {
                text = ((PasswordBox)control).Password;
            }
            else if (control is ComboBox)
            {
                text = ((ComboBox)control).Text;
            }

            return string.IsNullOrEmpty(text) || text.Trim().Length == 0;
        }

        /// <summary>
        /// Lets only digits into the box.
        /// </summary>
        public static void NumericInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsNumber(e.Text);
        }

        /// <summary>
        /// Keeps characters a file name cannot hold out of a name box, and the dot, so no file
        /// extension is typed into the name.
        /// </summary>
        public static void FileNameInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = ContainsInvalidCharacters(e.Text) || e.Text.Contains('.');
        }

        /// <summary>
        /// Escape closes the dialog the key was pressed in.
        /// </summary>
        public static void SystemKeyDownEventHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Window window = sender as Window ?? Window.GetWindow(sender as DependencyObject);
                if (window != null)
                {
                    e.Handled = true;
                    window.Close();
                }
            }
        }

        /// <summary>
        /// Typing letters or digits in a list selects the next item whose text starts with what was
        /// typed (CommonFuctions.SelectItemOnKeyPress).
        /// </summary>
        public static void SelectItemOnKeyPress(object sender, KeyEventArgs e)
        {
            Selector selector = sender as Selector;
            if (selector == null || e == null)
            {
                return;
            }

            string key;
            if (e.Key >= Key.A && e.Key <= Key.Z)
            {
                key = e.Key.ToString();
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                key = (e.Key - Key.D0).ToString();
            }
            else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                key = (e.Key - Key.NumPad0).ToString();
            }
            else
            {
                return;
            }

            int selectedIndex = selector.SelectedIndex;
            CommonFuctions.SelectItemOnKeyPress(selector.Items, e.Timestamp, key, ref selectedIndex);
            if (selectedIndex != selector.SelectedIndex)
            {
                selector.SelectedIndex = selectedIndex;
                ListBox listBox = selector as ListBox;
                if (listBox != null)
                {
                    listBox.ScrollIntoView(listBox.SelectedItem);
                }
            }

            e.Handled = true;
        }

        #endregion

        #region Paths and drives

        /// <summary>
        /// True for a UNC path or a path on a mapped network drive.
        /// </summary>
        public static bool IsNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (path.StartsWith(@"\\") || path.StartsWith("//"))
            {
                return true;
            }

            try
            {
                string root = Path.GetPathRoot(path);
                return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Network;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public static bool IsFTPPath(string path)
        {
            return !string.IsNullOrEmpty(path) && path.Trim().StartsWith("ftp://", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the second path is the first one or lies inside it, ignoring case and a
        /// trailing separator: "C:\Data" includes "C:\Data\Photos" but not "C:\Database".
        /// </summary>
        public static bool IsPathIncluded(string parentPath, string path)
        {
            if (string.IsNullOrEmpty(parentPath) || string.IsNullOrEmpty(path))
            {
                return false;
            }

            string parent = parentPath.TrimEnd('\\', '/');
            string child = path.TrimEnd('\\', '/');
            if (string.Equals(parent, child, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return child.StartsWith(parent + "\\", StringComparison.OrdinalIgnoreCase)
                || child.StartsWith(parent + "/", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A job file name unique by its time, e.g. "Restore_20240131_235959.nji".
        /// </summary>
        public static string CreateUniqueFileName(string name, DateTime time, string extension)
        {
            return name + "_" + time.ToString("yyyyMMdd_HHmmss") + extension;
        }

        /// <summary>
        /// The name of a job or task of the current user: the user name before the name, so each
        /// user of the computer has his own auto backup jobs and tasks.
        /// </summary>
        public static string GetUserNameWithJob(string jobName)
        {
            return Environment.UserName + "_" + jobName;
        }

        /// <summary>
        /// The first name of the form base + number that no scheduled job uses yet, e.g. "Anna1",
        /// then "Anna2" when "Anna1" exists.
        /// </summary>
        public static string SetJobName(string baseName)
        {
            using (NBTaskSchedulerWrapper taskScheduler = new NBTaskSchedulerWrapper())
            {
                bool hasScheduler = App.NBEngine != null && taskScheduler.CreateInstanceAndAttach(false);
                for (int number = 1; ; number++)
                {
                    string jobName = baseName + number;
                    if (!hasScheduler || !taskScheduler.IsTaskExist(jobName))
                    {
                        return jobName;
                    }
                }
            }
        }

        /// <summary>
        /// The serial number of the volume that holds the path; 0 when it cannot be read.
        /// </summary>
        public static long GetVolumeSerialNumber(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return 0;
            }

            string root = Path.GetPathRoot(path);
            if (string.IsNullOrEmpty(root))
            {
                return 0;
            }

            uint serialNumber;
            uint maximumComponentLength;
            uint fileSystemFlags;
            if (!GetVolumeInformation(root.EndsWith("\\") ? root : root + "\\", null, 0, out serialNumber,
                out maximumComponentLength, out fileSystemFlags, null, 0))
            {
                return 0;
            }

            return serialNumber;
        }

        /// <summary>
        /// The engine's medium type of the drive that holds the path.
        /// </summary>
        public static Medium_Type GetTypeForDrive(string path)
        {
            return (Medium_Type)App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_MEDIA_TYPE, path);
        }

        /// <summary>
        /// The parent item of a tree item (Extension.GetParentNode).
        /// </summary>
        public static TreeViewItem GetParentNode(TreeViewItem item)
        {
            return item.GetParentNode();
        }

        /// <summary>
        /// Shows the folder browser; the chosen folder, or an empty string when the user cancels.
        /// </summary>
        public static string BrowseFolder(string title, string selectedPath)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = title;
                if (!string.IsNullOrEmpty(selectedPath) && Directory.Exists(selectedPath))
                {
                    dialog.SelectedPath = selectedPath;
                }

                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : string.Empty;
            }
        }

        /// <summary>
        /// The filter string of an open or save dialog for the file kind: the kind's file patterns,
        /// then all files.
        /// </summary>
        public static string GetFileFilters(FILE_FIlTER_TYPE filterType)
        {
            string allFiles = LoadString("IDS_ALL_FILES") + " (*.*)|*.*";
            string patterns;
            switch (filterType)
            {
                case FILE_FIlTER_TYPE.LOG_FILE_FILTER:
                    patterns = "*.log";
                    break;
                case FILE_FIlTER_TYPE.Job_File_Filter:
                    patterns = "*.nji";
                    break;
                case FILE_FIlTER_TYPE.Restore_File_Backup_Filter:
                    patterns = "*.nbi;*.nba";
                    break;
                case FILE_FIlTER_TYPE.Restore_Drive_Backup_Filter:
                    patterns = "*.nbi;*.nda";
                    break;
                case FILE_FIlTER_TYPE.Restore_File_Drive_Backup_Filter:
                    patterns = "*.nbi;*.nba;*.nda";
                    break;
                default:
                    return allFiles;
            }

            return patterns + "|" + patterns + "|" + allFiles;
        }

        /// <summary>
        /// The name of an FTP server type, as the engine words it.
        /// </summary>
        public static string GetFTPType(SERVER_TYPE serverType)
        {
            switch (serverType)
            {
                case SERVER_TYPE.eTypeImplicitSSL:
                    return LoadString(NBRES_RESID.NBRES_IDS_FTP_SSL_TLS_IMPLIICIT_ENCRYPT);
                case SERVER_TYPE.eTypeExplicitSSL:
                    return LoadString(NBRES_RESID.NBRES_IDS_FTP_SSL_EXPLICIT_ENCRYPT);
                case SERVER_TYPE.eTypeExplicitTLS:
                    return LoadString(NBRES_RESID.NBRES_IDS_FTP_TLS_EXPLICIT_ENCRYPT);
                case SERVER_TYPE.eTypeSSH:
                    return LoadString(NBRES_RESID.NBRES_IDS_FTP_SFTP_SSH2);
                default:
                    return LoadString(NBRES_RESID.NBRES_IDS_FTP);
            }
        }

        /// <summary>
        /// True when the computer has a working network connection that is not a loopback.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            try
            {
                return NetworkInterface.GetIsNetworkAvailable()
                    && NetworkInterface.GetAllNetworkInterfaces().Any(networkInterface =>
                        networkInterface.OperationalStatus == OperationalStatus.Up
                        && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback
                        && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Tunnel);
            }
            catch (NetworkInformationException)
            {
                return false;
            }
        }

        /// <summary>
        /// The affiliation id the setup wrote for the product; empty when there is none.
        /// </summary>
        public static string GetAffiliationIDFromRigister()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Ellemex\Ellemex TalriZa"))
                {
                    object value = key == null ? null : key.GetValue("AffiliationID");
                    return value == null ? string.Empty : value.ToString();
                }
            }
            catch (Exception e)
            {
                App.RaiseExceptionIgnoredEvent(e);
                return string.Empty;
            }
        }

        #endregion

        #region Icons

        /// <summary>
        /// An image of the icon; null for no icon.
        /// </summary>
        public static ImageSource GetImageSourceFromIcon(IntPtr hIcon)
        {
            if (hIcon == IntPtr.Zero)
            {
                return null;
            }

            return Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// The shell's small icon of the files with this extension (e.g. ".nbi").
        /// </summary>
        public static ImageSource LoadFileIcon(string extension)
        {
            ShellAPI.SHFILEINFO fileInfo = new ShellAPI.SHFILEINFO();
            ShellAPI.SHGetFileInfo(extension, (uint)FileAttributes.Normal, ref fileInfo, (uint)Marshal.SizeOf(fileInfo),
                ShellAPI.SHGFI.SHGFI_ICON | ShellAPI.SHGFI.SHGFI_SMALLICON | ShellAPI.SHGFI.SHGFI_USEFILEATTRIBUTES);
            try
            {
                return GetImageSourceFromIcon(fileInfo.hIcon);
            }
            finally
            {
                if (fileInfo.hIcon != IntPtr.Zero)
                {
                    DestroyIcon(fileInfo.hIcon);
                }
            }
        }

        /// <summary>
        /// The shell's small icon of a special folder (e.g. "My Computer").
        /// </summary>
        public static ImageSource LoadIconFromCLSID(ShellAPI.CSIDL folder)
        {
            IntPtr pidl = IntPtr.Zero;
            if (ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, folder, ref pidl) != 0 || pidl == IntPtr.Zero)
            {
                return null;
            }

            ShellAPI.SHFILEINFO fileInfo = new ShellAPI.SHFILEINFO();
            try
            {
                SHGetFileInfo(pidl, 0, ref fileInfo, (uint)Marshal.SizeOf(fileInfo),
                    SHGFI_PIDL | (uint)(ShellAPI.SHGFI.SHGFI_ICON | ShellAPI.SHGFI.SHGFI_SMALLICON));
                return GetImageSourceFromIcon(fileInfo.hIcon);
            }
            finally
            {
                if (fileInfo.hIcon != IntPtr.Zero)
                {
                    DestroyIcon(fileInfo.hIcon);
                }

                CoTaskMemFree(pidl);
            }
        }

        #endregion

        #region Windows and dialogs

        /// <summary>
        /// Releases the engine object now rather than at the next garbage collection. Objects that
        /// are not COM objects are left alone. Callers also use it as collection.DisposeCOMObject().
        /// </summary>
        public static void DisposeCOMObject(this object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }

        /// <summary>
        /// Enables or disables the OK button of the options window that shows the page.
        /// </summary>
        public static void EnableWindowGlobalOptionsOkButton(bool isEnabled, object page)
        {
            WindowGlobalOptions window = Window.GetWindow(page as DependencyObject) as WindowGlobalOptions;
            if (window != null)
            {
                window.buttonOK.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Lets a dialog drawn by the tool window template be moved by its title bar and closed by
        /// its close button.
        /// </summary>
        public static void HookDragAndCloseEventsToDialog(Window dialog, MouseButtonEventHandler dragHandler, RoutedEventHandler closeHandler)
        {
            if (dialog == null || dialog.Template == null)
            {
                return;
            }

            UIElement titleBar = dialog.Template.FindName("PART_TitleBar", dialog) as UIElement;
            if (titleBar != null && dragHandler != null)
            {
                titleBar.MouseLeftButtonDown += dragHandler;
            }

            ButtonBase closeButton = dialog.Template.FindName("PART_TitleCloseButton", dialog) as ButtonBase;
            if (closeButton != null && closeHandler != null)
            {
                closeButton.Click += closeHandler;
            }
        }

        /// <summary>
        /// Gives the scroll bars inside the control the pages' scroll bar style.
        /// </summary>
        public static void TweakGridViewScrollViewerStyle(DependencyObject control)
        {
            FrameworkElement element = control as FrameworkElement;
            if (element == null)
            {
                return;
            }

            Style scrollBarStyle = element.TryFindResource("PageScrollBarStyle") as Style;
            if (scrollBarStyle != null)
            {
                element.Resources[typeof(ScrollBar)] = scrollBarStyle;
            }
        }

        /// <summary>
        /// Shows the task dialog with up to three buttons: the first answers true, the second
        /// false, and the third (or closing the dialog) null. An empty text leaves its button out.
        /// </summary>
        public static bool? ShowTaskDialog(string heading, string description, string yesText, string noText, string cancelText)
        {
            WindowTaskDialog taskDialog = CreateWindowTaskDialog(heading, description, yesText, noText, cancelText, 1);
            return taskDialog.ShowDialog();
        }

        /// <summary>
        /// The same dialog; isHandleCloseButton is set to true when the dialog was closed without a
        /// button.
        /// </summary>
        public static bool? ShowTaskDialog(string heading, string description, string yesText, string noText, string cancelText, ref bool? isHandleCloseButton)
        {
            WindowTaskDialog taskDialog = CreateWindowTaskDialog(heading, description, yesText, noText, cancelText, 1);
            return taskDialog.ShowDialogHandleCloseButton(ref isHandleCloseButton);
        }

        /// <summary>
        /// The same dialog with the default button given by number (1 is the first) and, when
        /// asked, the "never show again" check box, whose state comes back in isNeverShowAgain.
        /// </summary>
        public static bool? ShowTaskDialog(string heading, string description, string yesText, string noText, string cancelText,
            int defaultButton, bool isNeverShowAgainVisible, out bool isNeverShowAgain)
        {
            WindowTaskDialog taskDialog = CreateWindowTaskDialog(heading, description, yesText, noText, cancelText, defaultButton);
            SetNeverShowAgainCheckBox(taskDialog, isNeverShowAgainVisible);

            bool? result = taskDialog.ShowDialog();
            isNeverShowAgain = isNeverShowAgainVisible && taskDialog.CheckBox.IsChecked;
            return result;
        }

        /// <summary>
        /// A dialog with Yes (described by yesDescription) and Cancel; the button pressed.
        /// </summary>
        public static TaskDialogButton ShowTaskDlg(string heading, string description, string yesDescription, string yesText, string cancelText)
        {
            WindowTaskDialog taskDialog = CreateWindowTaskDialog(heading, description, null, null, null, 0);
            taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskYesButton, yesText, yesDescription, null, true));
            if (!string.IsNullOrEmpty(cancelText))
            {
                taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskCancelButton, cancelText, string.Empty, null, false));
            }

            taskDialog.ShowDialog();
            return taskDialog.PressedButtonId;
        }

        /// <summary>
        /// A dialog with Yes, No and Cancel and, when asked, the "never show again" check box; the
        /// button pressed.
        /// </summary>
        public static TaskDialogButton CreateTaskDialog(string heading, string description, string yesText, string noText, string cancelText,
            bool isVerificationVisible, out bool isVerificationChecked)
        {
            WindowTaskDialog taskDialog = CreateWindowTaskDialog(heading, description, yesText, noText, cancelText, 1);
            SetNeverShowAgainCheckBox(taskDialog, isVerificationVisible);

            taskDialog.ShowDialog();
            isVerificationChecked = isVerificationVisible && taskDialog.CheckBox.IsChecked;
            return taskDialog.PressedButtonId;
        }

        /// <summary>
        /// Asks whether to delete the job. When the job has backups, the "keep backups" box is
        /// shown; deleteFilesWithJob is false (delete them) when the user unticked it. True only for Yes.
        /// </summary>
        public static bool? ShowDeleteJobTaskDialog(Window owner, bool isKeepBackupsVisible, bool isKeepBackupsChecked, out bool deleteFilesWithJob)
        {
            WindowTaskDialog taskDialog = CreateWindowTaskDialog(LoadString("IDS_DELETEJOB_HEADING"), LoadString("IDS_DELETEJOB_DESCRIPTION"),
                LoadString("IDS_DELETEJOB_YES"), LoadString("IDS_DELETEJOB_NO"), null, 2);
            if (owner != null && owner.IsVisible)
            {
                taskDialog.Owner = owner;
            }

            taskDialog.KeepBackupsCheckBox.CheckBoxVisibility = isKeepBackupsVisible ? Visibility.Visible : Visibility.Collapsed;
            taskDialog.KeepBackupsCheckBox.IsChecked = isKeepBackupsChecked;

            bool? result = taskDialog.ShowDialog();
            deleteFilesWithJob = taskDialog.KeepBackupsCheckBox.IsChecked;
            return result;
        }

        /// <summary>
        /// Tells the user that the target has too little free space. With onlyMarginShort the data
        /// fits but leaves too little room, and the user may use the drive anyway (No).
        /// </summary>
        public static TaskDialogButton GetDialogInformation(bool onlyMarginShort, DriveInfo targetDrive, string targetPath)
        {
            string description = LoadString("IDS_DRIVE_FOUND_NOT_SUFFICIENT");
            string driveName = targetPath;
            if (!string.IsNullOrEmpty(driveName))
            {
                // "E:\" with the label "Backup" is shown as 'E: (Backup)'.
                string label = targetDrive != null && targetDrive.IsReady && !string.IsNullOrEmpty(targetDrive.VolumeLabel)
                    ? "(" + targetDrive.VolumeLabel + ")" : string.Empty;
                description = string.Format(description, "'" + driveName.Replace("\\", " ") + label + "'");
            }

            WindowTaskDialog taskDialog = CreateWindowTaskDialog(LoadString(NBRES_RESID.NBRES_IDS_TASK_SELECT_TARGET_HEADING), description,
                LoadString("IDS_TASK_SELECT_ANOTHER"), onlyMarginShort ? LoadString("IDS_USE_TARGET") : null,
                LoadString(NBRES_RESID.NBRES_IDS_TASK_CANCEL_ELLEMEX_SMARTBACKUP), 1);
            taskDialog.ShowDialog();
            return taskDialog.PressedButtonId;
        }

        private static WindowTaskDialog CreateWindowTaskDialog(string heading, string description, string yesText, string noText, string cancelText, int defaultButton)
        {
            WindowTaskDialog taskDialog = new WindowTaskDialog();
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                taskDialog.Owner = Application.Current.MainWindow;
            }

            taskDialog.Title = App.AppTitle;
            taskDialog.Heading = heading;
            taskDialog.Description = description;
            taskDialog.MainImageSource = LoadImageSource("imgBackup.png");

            if (!string.IsNullOrEmpty(yesText))
            {
                taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskYesButton, yesText, string.Empty, null, defaultButton == 1));
            }

            if (!string.IsNullOrEmpty(noText))
            {
                taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskNoButton, noText, string.Empty, null, defaultButton == 2));
            }

            if (!string.IsNullOrEmpty(cancelText))
            {
                taskDialog.Buttons.Add(new WindowTaskDialog.ButtonInfo(TaskDialogButton.TaskCancelButton, cancelText, string.Empty, null, defaultButton == 3));
            }

            return taskDialog;
        }

        private static void SetNeverShowAgainCheckBox(WindowTaskDialog taskDialog, bool isVisible)
        {
            if (isVisible)
            {
                taskDialog.CheckBox.CheckBoxText = LoadString(NBRES_RESID.NBRES_IDS_NEVER_SHOW_AGAIN);
                taskDialog.CheckBox.CheckBoxVisibility = Visibility.Visible;
                taskDialog.CheckBox.IsChecked = false;
            }
        }

        /// <summary>
        /// The engine's message for an error of opening a backup.
        /// </summary>
        public static NBRES_RESID GetErrorDescription(NB_ERROR_CODE errorCode)
        {
            switch (errorCode)
            {
                case NB_ERROR_CODE.EC_VERSION_DISMATCH:
                    return NBRES_RESID.NBRES_IDS_CANNOT_RESTORE_WITH_OLDER_VERSION;
                case NB_ERROR_CODE.EC_FAILED:
                    return NBRES_RESID.NBRES_IDS_BACKUP_FILE_OPEN_FAILED;
                default:
                    return NBRES_RESID.NBRES_IDS_BACKUP_UNKNOWN_ERROR;
            }
        }

        #endregion

        #region Licence

        /// <summary>
        /// True when the licence restricts the feature (the engine's restriction check).
        /// </summary>
        public static bool IsLicenseLimited(NB_LICENSE_LIMITATION_TYPE limitation)
        {
            return App.NBEngine.IsFeatureAllowed(limitation, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);
        }

        /// <summary>
        /// Drive backups need the engine's backup drivers. False, after telling the user, when they
        /// are missing or wait for a restart.
        /// </summary>
        public static bool CheckAndInstallBackupDriver()
        {
            bool isInstalled = Convert.ToBoolean(App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_IS_DRIVERS_INSTALLED, null));
            bool isUsable = isInstalled && Convert.ToBoolean(App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_IS_DRIVERS_USABLE, null));
            if (!isUsable)
            {
                CustomMessageBox.Show(LoadString(NBRES_RESID.NBRES_IDS_REBOOT_DESC), App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            return isUsable;
        }

        #endregion

        #region Jobs and auto backup

        /// <summary>
        /// Stops the job's task when it runs. Drive backups run in the elevated scheduler. False
        /// when the task does not run or cannot be stopped; unless silent, a failure is reported.
        /// </summary>
        public static bool StopRunningJob(string jobName, NBBackupType backupType, bool isSilent)
        {
            bool isElevated = backupType == NBBackupType.eDriveNormalBackup || backupType == NBBackupType.eDriveIncrementalBackup;
            using (NBTaskSchedulerWrapper taskScheduler = new NBTaskSchedulerWrapper())
            {
                if (string.IsNullOrEmpty(jobName) || !taskScheduler.CreateInstanceAndAttach(isElevated))
                {
                    return false;
                }

                if (!taskScheduler.IsTaskExist(jobName) || !taskScheduler.IsTaskRunning(jobName))
                {
                    return false;
                }

                bool isStopped = taskScheduler.StopTask(jobName);
                if (!isStopped && !isSilent)
                {
                    taskScheduler.ReportError(taskScheduler.GetLastError());
                }

                return isStopped;
            }
        }

        /// <summary>
        /// Turns the auto backup off: its task is stopped when it runs and disabled. True when
        /// there is no task or it was disabled.
        /// </summary>
        public static bool TurnOffAutoBackup(INBTaskScheduler taskScheduler, AutoBackupType autoBackupType)
        {
            string jobFileName = GetAutoBackupJobFileName(autoBackupType);
            if (taskScheduler == null || string.IsNullOrEmpty(jobFileName))
            {
                return false;
            }

            if (!taskScheduler.IsTaskExist(jobFileName))
            {
                return true;
            }

            if (taskScheduler.IsTaskRunning(jobFileName))
            {
                taskScheduler.StopTask(jobFileName);
            }

            return taskScheduler.EnableTask(jobFileName, false);
        }

        /// <summary>
        /// Turns off the auto backup whose type has this number (1 is the local auto backup) with
        /// the user's own scheduler.
        /// </summary>
        public static void ShutAutoBackData(int autoBackupType)
        {
            using (NBTaskSchedulerWrapper taskScheduler = new NBTaskSchedulerWrapper())
            {
                if (taskScheduler.CreateInstanceAndAttach(false))
                {
                    INBTaskScheduler scheduler = taskScheduler.Dettach();
                    try
                    {
                        TurnOffAutoBackup(scheduler, (AutoBackupType)autoBackupType);
                    }
                    finally
                    {
                        DisposeCOMObject(scheduler);
                    }
                }
            }
        }

        private static string GetAutoBackupJobFileName(AutoBackupType autoBackupType)
        {
            switch (autoBackupType)
            {
                case AutoBackupType.LocalBackup:
                case AutoBackupType.ConfigLocalBackup:
                    return VersionControl.LocalAutobackupJobFileName;
                case AutoBackupType.OnlineBackup:
                    return VersionControl.OnlineAutobackupJobFileName;
                case AutoBackupType.OnlineRestore:
                    return VersionControl.OnlineAutoRestoreJobFileName;
                case AutoBackupType.OnlineDelete:
                    return VersionControl.OnlineAutoDeleteJobFileName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True when the job has its job file in the engine's job folder.
        /// </summary>
        public static bool DecideIfJobValid(string jobName)
        {
            if (string.IsNullOrEmpty(jobName) || App.NBPreferences == null)
            {
                return false;
            }

            string jobFolder = App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
            if (string.IsNullOrEmpty(jobFolder))
            {
                return false;
            }

            string jobFile = jobName.EndsWith(".nji", StringComparison.OrdinalIgnoreCase) ? jobName : jobName + ".nji";
            return File.Exists(Path.Combine(jobFolder, jobFile));
        }

        /// <summary>
        /// The size of the files in the job's source folders, in whole GB (2^30 bytes).
        /// Unreadable folders count as empty.
        /// </summary>
        public static long GetLocalAutoBackupSourceFileSize(Collection<string> targetPathList, IJobData jobData)
        {
            INBCollection sourcePaths = jobData == null ? null : jobData.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH) as INBCollection;
            if (sourcePaths == null)
            {
                return 0;
            }

            long size = 0;
            try
            {
                for (ulong i = 0; i < sourcePaths.GetCount(); ++i)
                {
                    string sourcePath = sourcePaths.At(i) as string;
                    if (!string.IsNullOrEmpty(sourcePath))
                    {
                        size += GetFolderSize(new DirectoryInfo(sourcePath));
                    }
                }
            }
            finally
            {
                DisposeCOMObject(sourcePaths);
            }

            return size / (OneKB * OneKB * OneKB);
        }

        private static long GetFolderSize(DirectoryInfo folder)
        {
            long size = 0;
            try
            {
                if (!folder.Exists)
                {
                    return 0;
                }

                foreach (FileInfo file in folder.GetFiles())
                {
                    size += file.Length;
                }

                foreach (DirectoryInfo subFolder in folder.GetDirectories())
                {
                    // Junctions are skipped, so a link back up the tree is not counted twice.
                    if ((subFolder.Attributes & FileAttributes.ReparsePoint) == 0)
                    {
                        size += GetFolderSize(subFolder);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }

            return size;
        }

        /// <summary>
        /// Checks the chosen local auto backup target: false, after telling the user, when no
        /// target is chosen or it cannot be found; otherwise null with the target's drive.
        /// </summary>
        public static bool? ValidateLocalAutoBackupTargetSelection(string targetPath, ObservableCollection<DriveInformation> driveList, out DriveInfo targetDrive)
        {
            targetDrive = null;
            if (string.IsNullOrEmpty(targetPath) || driveList == null
                || !driveList.Any(drive => drive.RootPath != null
                    && string.Equals(drive.RootPath.TrimEnd('\\'), targetPath.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)))
            {
                CustomMessageBox.Show(LoadString(NBRES_RESID.NBRES_IDS_SELECT_TARGET), App.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            targetDrive = new DriveInfo(targetPath);
            return IsTargetDriveExist(targetDrive) ? null : false;
        }

        /// <summary>
        /// True when the drive is ready; otherwise the user is told that the target was not found.
        /// </summary>
        public static bool IsTargetDriveExist(DriveInfo targetDrive)
        {
            if (targetDrive != null && targetDrive.IsReady && Directory.Exists(targetDrive.RootDirectory.FullName))
            {
                return true;
            }

            string message = LoadString("IDS_TASK_TARGET_NOT_FOUND");
            CustomMessageBox.Show(string.Format(message, targetDrive == null ? string.Empty : targetDrive.Name), App.AppTitle,
                MessageBoxButton.OK, MessageBoxImage.Information);
            return false;
        }

        /// <summary>
        /// The local auto backup needs an NTFS drive: the host converts the drive.
        /// </summary>
        public static bool HandleconvertingDrive(IWizardHost wizardHost, DriveInfo targetDrive, string targetPath)
        {
            return wizardHost != null && wizardHost.ConvertSelectedDrive(targetDrive, targetPath);
        }

        /// <summary>
        /// Formats the drive after the user agreed that its data is lost, showing the wait window
        /// while the engine formats. True when the drive was formatted.
        /// </summary>
        public static bool HandleformattingDriveEx(PageWizardHost wizardHost, DriveInfo targetDrive, string driveLetter)
        {
            if (wizardHost == null || targetDrive == null || string.IsNullOrEmpty(driveLetter))
            {
                return false;
            }

            string driveLabel = targetDrive.IsReady && !string.IsNullOrEmpty(targetDrive.VolumeLabel) ? targetDrive.VolumeLabel : driveLetter;
            TaskDialogButton answer = ShowTaskDlg(LoadString(NBRES_RESID.NBRES_IDS_TARGET_DRIVE_CAN_USED_FORMAT), string.Empty,
                string.Empty, string.Format(LoadString("IDS_TASK_YES_DATA_LOST"), driveLabel), LoadString("IDS_CANCEL"));
            if (answer != TaskDialogButton.TaskYesButton)
            {
                return false;
            }

            LoadDrivesInfoResult result = wizardHost.RunDriveQuery(QUERY_TYPE.QUERY_START_FORMATTING, QUERY_TYPE.QUERY_STOP_FORMATTING, driveLetter);
            wizardHost.FormatDriveCompleted = result == LoadDrivesInfoResult.eLoadDrivesInfoSucceed;
            return wizardHost.FormatDriveCompleted;
        }

        #endregion
    }
}
