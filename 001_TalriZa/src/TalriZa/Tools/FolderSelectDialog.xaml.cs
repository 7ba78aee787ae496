/*
 * Shows a modal folder picker. On load it builds the default tree data, fills the explorer control
 * and preselects whatever SelectedPath the caller set. After that, SelectedPath and the path box
 * follow the user's selection whenever it is an existing directory. OK and Cancel only set
 * DialogResult, so the caller reads SelectedPath and SelectedDriveType after ShowDialog returns.
 */
using System.IO;
using System.Windows;
using ZennoRo;

namespace TalriZa.Tools
{
	/// <summary>
	/// Interaction logic for FolderSelectDialog.xaml
	/// </summary>
    public partial class FolderSelectDialog : Window
	{
        #region "Properties"
        private string _selectedPath = string.Empty;
        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                if (_selectedPath != value)
                {
                    _selectedPath = value;
                }
            }
        }
        #endregion

		public FolderSelectDialog()
		{
			this.InitializeComponent();

            this.btnOK.Click += new RoutedEventHandler( btnOK_Click );
            this.btnCancel.Click += new RoutedEventHandler( btnCancel_Click );
            // Tree setup waits for Loaded, so a SelectedPath assigned between construction and
            // ShowDialog is used for the preselection.
            this.Loaded += new RoutedEventHandler( FolderSelectDialog_Loaded );
		}

        private void btnCancel_Click( object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog; false tells the caller
            // to ignore SelectedPath.
            this.DialogResult = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void FolderSelectDialog_Loaded( object sender, RoutedEventArgs e )
        {
            FolderSelectDataFactory factory = new FolderSelectDataFactory();
            var dataList = factory.InitDefaultDataSource(null, true);
            this.FilesExplorer.InitTree( dataList );
            this.FilesExplorer.SetSelectPath( this.SelectedPath );
            // The handler is attached only after SetSelectPath, so any change event raised by the
            // preselection itself is not handled here.
            this.FilesExplorer.SelectedPathChange += new SelectedPathChangeEventHandle( FilesExplorer_SelectedPathChange );

            this.Title = Common.UtilityFunctions.LoadString(NBEngineLib.NBRES_RESID.NBRES_IDS_EMPTY_FILENAME_MSG);
        }

        // handle selected change event
        void FilesExplorer_SelectedPathChange( FileExplorerData SelectedData )
        {
            // Selections whose FullPath is not an existing directory are ignored, so SelectedPath
            // and the text box keep the last valid folder.
            if (Directory.Exists(SelectedData.FullPath))
            {
                SelectedPath = SelectedData.FullPath;
                this.tbPath.Text = SelectedPath;
            }
        }

        public DriveType SelectedDriveType
        {
            get
            {
                // Any exception while getting the root or the drive, for example from an empty
                // SelectedPath, ends in DriveType.Unknown.
                try
                {
                    string pathRoot = Path.GetPathRoot(SelectedPath);
                    DriveInfo drive = new DriveInfo(pathRoot);
                    return drive.DriveType;
                }
                catch { }

                return DriveType.Unknown;
            }
        }
    }
}
