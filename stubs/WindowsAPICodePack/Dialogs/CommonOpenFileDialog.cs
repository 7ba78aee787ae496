// Stands in for the Windows API Code Pack's Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog and
// CommonFileDialogResult: only the members the application calls. Folders are picked with the Windows Forms folder
// browser, files with WPF's open-file dialog.
using System.IO;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// How an open dialog ended. The application compares it with Ok or reads Canceled.
    /// </summary>
    public sealed class CommonFileDialogResult
    {
        public static readonly CommonFileDialogResult Ok = new CommonFileDialogResult(false);

        public static readonly CommonFileDialogResult Cancel = new CommonFileDialogResult(true);

        private CommonFileDialogResult(bool canceled)
        {
            this.Canceled = canceled;
        }

        public bool Canceled { get; private set; }
    }

    /// <summary>
    /// Lets the user pick one file, or one folder when IsFolderPicker is set.
    /// </summary>
    public class CommonOpenFileDialog
    {
        /// <summary>
        /// Parsing name of This PC; a dialog started there shows the drives.
        /// </summary>
        private const string ComputerFolder = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";

        public string Title { get; set; }

        public bool IsFolderPicker { get; set; }

        /// <summary>
        /// The older name of IsFolderPicker.
        /// </summary>
        public bool FoldersOnly
        {
            get { return this.IsFolderPicker; }
            set { this.IsFolderPicker = value; }
        }

        public string InitialDirectory { get; set; }

        /// <summary>
        /// Used when InitialDirectory is not an existing folder.
        /// </summary>
        public ShellContainer InitialDirectoryShellContainer { get; set; }

        /// <summary>
        /// The picked item after ShowDialog returned Ok.
        /// </summary>
        public ShellObject FileAsShellObject { get; private set; }

        /// <summary>
        /// The older name of FileAsShellObject.
        /// </summary>
        public ShellObject Item
        {
            get { return this.FileAsShellObject; }
        }

        public CommonFileDialogResult ShowDialog()
        {
            string picked = this.IsFolderPicker ? this.PickFolder() : this.PickFile();
            if (picked == null)
            {
                return CommonFileDialogResult.Cancel;
            }

            this.FileAsShellObject = ShellObject.FromParsingName(picked);
            return CommonFileDialogResult.Ok;
        }

        private string PickFolder()
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = this.Title ?? string.Empty;
                dialog.ShowNewFolderButton = true;
                string startFolder = this.StartFolder();
                if (startFolder != null)
                {
                    dialog.SelectedPath = startFolder;
                }
                else if (this.InitialDirectoryShellContainer != null && this.InitialDirectoryShellContainer.ParsingName == ComputerFolder)
                {
                    dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
                }

                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        private string PickFile()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Title = this.Title ?? string.Empty;
            string startFolder = this.StartFolder();
            if (startFolder != null)
            {
                dialog.InitialDirectory = startFolder;
            }

            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private string StartFolder()
        {
            if (!string.IsNullOrEmpty(this.InitialDirectory) && Directory.Exists(this.InitialDirectory))
            {
                return this.InitialDirectory;
            }

            if (this.InitialDirectoryShellContainer != null && Directory.Exists(this.InitialDirectoryShellContainer.ParsingName))
            {
                return this.InitialDirectoryShellContainer.ParsingName;
            }

            return null;
        }
    }
}
