using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows;
using ZennoRo.Shell;

namespace ZennoRo
{
    /// <summary>
    /// The File and Folder Root Data.
    /// </summary>
    public abstract class FileExplorerData:IDisposable
    {
        protected FileExplorerData()
        {
        }

        private string _fullPath = string.Empty;
        /// <summary>
        /// File or Folder full path, if null should return string.Empty.
        /// </summary>
        public string FullPath
        {
            // Starts as an empty string, not null, but the setter accepts null.
            get { return _fullPath; }
            set
            {
                if (_fullPath != value)
                    _fullPath = value;
            }
        }

        /// <summary>
        /// System file icon will be full filled during runtime.
        /// </summary>
        public ImageSource Icon
        {
            get;
            set;
        }

        /// <summary>
        /// File or Folder DisplayName, if null,will cause exception when bind.
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// For a name with a colon, the sort key is the one character before the first colon, so
        /// "Local Disk (D:)" sorts as "D". A name starting with a colon makes Substring throw and
        /// the whole name is used instead.
        /// </summary>
        public string SortName
        {
            get
            {
                string sortName;
                // Throws when DisplayName is null.
                if (DisplayName.Contains(":"))
                {
                    //case:"新加卷 (D:)", "14.第一部分系列动物探索地球(3).mp4"
                    try
                    {
                        sortName = DisplayName.Substring(DisplayName.IndexOf(':') - 1, 1);
                    }
                    catch
                    {
                        sortName = DisplayName;
                    }
                }
                else
                {
                    //case:"The Early Americans (2012) Complete Collection", "04.Pioneers_ The Journey West-Thirteen Colonies of America.mp4"
                    sortName = DisplayName;
                }
                return sortName;
            }
        }

        /// <summary>
        /// Defaults to true, so every node shows a checkbox unless this is turned off.
        /// </summary>
        private bool _isShowCheckBox = true;
        /// <summary>
        /// Whether File or Folder can be shown  the CheckBox.
        /// </summary>
        public bool IsShowCheckBox
        {
            get { return _isShowCheckBox; }
            set
            {
                if (_isShowCheckBox != value)
                    _isShowCheckBox = value;
            }
        }

        /// <summary>
        /// File or Folder Full Path
        /// </summary>
        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// Use for reserved field,not be used by ManageData.
        /// </summary>
        public Int64 Size
        {
            get;
            set;
        }

        /// <summary>
        /// Use for reserved field,not be used by ManageData.
        /// </summary>
        public DateTime? LastModifyTime
        {
            get;
            set;
        }

        /// <summary>
        /// Not be used by ManageData.
        /// </summary>
        public bool IsFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Whether expand the root node.
        /// </summary>
        public bool IsExpandWhenInit
        {
            get;
            set;
        }

        /// <summary>
        /// Whether Computer node.
        /// </summary>
        public bool IsComputerNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false, so children are expected to be loaded on a later event unless this is
        /// set.
        /// </summary>
        private bool _isLoadedWhenInit;
        /// <summary>
        /// Whether system file info loaded data when initialize,or need to receve event to initialize.
        /// </summary>
        public bool IsLoadedWhenInit
        {
            get { return _isLoadedWhenInit; }
            set
            {
                if (_isLoadedWhenInit != value)
                    _isLoadedWhenInit = value;
            }
        }

        /// <summary>
        /// Shell object
        /// </summary>
        public object ShellObject
        {
            get;
            set;
        }
        
        /// <summary>
        /// Parent FileExplorerData
        /// </summary>
        public FileExplorerData ParentNode
        {
            get;
            set;
        }

        /// <summary>
        /// Child FileExplorerData
        /// </summary>
        public abstract List<FileExplorerData> ChildNodes { get; set; }

        /// <summary>
        /// When expanded root item enumerate the children,such as System Drives,I/O Libraries
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex">start from 0</param>
        /// <param name="isEndPage"></param>
        /// <returns></returns>
        public abstract List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage);

        /// <summary>
        /// Support for Last Update Time sorting and returns all actually inherit delivered and files. 
        /// </summary>
        /// <param name="bExcludeWithDefaultFilters"></param>
        /// <returns></returns>
        public abstract IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false);

        /// <summary>
        /// Enumerate files add enable path filter
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<FileExplorerData> EnumerateFiles(string filter);

        /// <summary>
        /// Enumerate dircetory add enable path filter
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<FileExplorerData> EnumerateDirectories(string filter);
        

        /// <summary>
        /// When initialze all files or some files,load there full filled icon instead of default icon from system.
        /// </summary>
        public abstract void LoadIcon();

        /// <summary>
        /// When inherit FileDataSystem do not to initialize all files for memory,can invoke it load the FileExplorerData object which from path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public abstract FileExplorerData InsertFromPath(string path);

        /// <summary>
        /// When inherit FileDataShell do not to initialize all shells for memory,can invoke it load the FileExplorerData object which from shell.
        /// </summary>
        /// <param name="shell"></param>
        /// <returns></returns>
        public abstract FileExplorerData InsertFromShell(DataSourceShell shell);

        public List<string> AllFiles
        {
            get;
            set;
        }

        /// <summary>
        /// FileExplorerData extend UserData can be used
        /// </summary>
        public object UserData
        {
            get;
            set;
        }


        /// <summary>
        /// File Type
        /// </summary>
        public string FileType
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _isDefaultNull;
        public bool IsDefaultNull 
        {
            get { return _isDefaultNull; }
            set
            {
                if (_isDefaultNull != value)
                    _isDefaultNull = value;
            }
        }

        public abstract void Dispose();
    }
}
