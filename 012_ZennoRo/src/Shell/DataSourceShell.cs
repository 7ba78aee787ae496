using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace ZennoRo.Shell
{
    /// <summary>
    /// An item of the shell namespace the explorer shows, read from the file system: the desktop,
    /// its Computer, Libraries and Network nodes (named by their parsing names "::{...}"), the
    /// drives, the libraries with their folders, and plain folders. ParsingName names the item,
    /// Path is its file system path and stays empty for items that have none.
    /// </summary>
    public class DataSourceShell : IDisposable
    {
        internal const string ComputerParsingName = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
        internal const string LibrariesParsingName = "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}";
        internal const string NetworkParsingName = "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}";

        /// <summary>
        /// Each library and the user folder it holds.
        /// </summary>
        private static readonly Dictionary<string, Environment.SpecialFolder> Libraries = new Dictionary<string, Environment.SpecialFolder>
        {
            { "Documents", Environment.SpecialFolder.Personal },
            { "Music", Environment.SpecialFolder.MyMusic },
            { "Pictures", Environment.SpecialFolder.MyPictures },
            { "Videos", Environment.SpecialFolder.MyVideos }
        };

        private readonly bool _isDesktop;

        /// <summary>
        /// The folders of a library; null for every other item.
        /// </summary>
        private readonly string[] _libraryLocations;

        /// <summary>
        /// Root desktop constructor
        /// </summary>
        public DataSourceShell()
        {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            ParsingName = desktopPath;
            Path = desktopPath;
            DisplayName = System.IO.Path.GetFileName(desktopPath);
            _isDesktop = true;
        }

        private DataSourceShell(string parsingName, string path, string displayName, string[] libraryLocations = null)
        {
            ParsingName = parsingName;
            Path = path;
            DisplayName = displayName;
            _libraryLocations = libraryLocations;
        }

        public string ParsingName { get; private set; }

        public string Path { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// The kind of item as the shell names it, e.g. "File folder".
        /// </summary>
        public string TypeName
        {
            get
            {
                string typeName;
                CommonProvider.LoadFileInfo(IconPath, FileAttributes.Directory, out typeName);
                return typeName;
            }
        }

        public ImageSource Icon
        {
            get
            {
                return CommonProvider.LoadFileInfo(IconPath, FileAttributes.Directory);
            }
        }

        private string IconPath
        {
            get { return string.IsNullOrEmpty(Path) ? ParsingName : Path; }
        }

        /// <summary>
        /// The child items. The desktop holds the user's folder, Computer, Libraries, Network and
        /// its own folders; Computer holds the drives; Libraries the libraries; a library its
        /// folders; a folder its subfolders. Network places cannot be read from the file system,
        /// so Network has none.
        /// </summary>
        public List<DataSourceShell> GetSubItems()
        {
            var items = new List<DataSourceShell>();
            if (ParsingName == ComputerParsingName)
            {
                foreach (var drive in DriveInfo.GetDrives())
                {
                    items.Add(new DataSourceShell(drive.Name, drive.Name, GetDriveDisplayName(drive)));
                }
                return items;
            }
            if (ParsingName == LibrariesParsingName)
            {
                foreach (var library in Libraries)
                {
                    string location = Environment.GetFolderPath(library.Value);
                    if (!string.IsNullOrEmpty(location))
                    {
                        items.Add(new DataSourceShell(LibrariesParsingName + "\\" + library.Key + ".library-ms", string.Empty, library.Key, new[] { location }));
                    }
                }
                return items;
            }
            if (ParsingName == NetworkParsingName)
            {
                return items;
            }
            if (_libraryLocations != null)
            {
                items.AddRange(_libraryLocations.Where(o => System.IO.Directory.Exists(o)).Select(o => CreateFolder(o)));
                return items;
            }
            if (_isDesktop)
            {
                string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (!string.IsNullOrEmpty(userProfile))
                {
                    items.Add(CreateFolder(userProfile));
                }
                items.Add(new DataSourceShell(ComputerParsingName, string.Empty, "Computer"));
                items.Add(new DataSourceShell(LibrariesParsingName, string.Empty, "Libraries"));
                items.Add(new DataSourceShell(NetworkParsingName, string.Empty, "Network"));
            }
            if (!string.IsNullOrEmpty(Path) && System.IO.Directory.Exists(Path))
            {
                items.AddRange(System.IO.Directory.EnumerateDirectories(Path)
                    .Where(o => CommonProvider.CheckFileAttributes(o))
                    .Select(o => CreateFolder(o)));
            }
            return items;
        }

        /// <summary>
        /// One page of the child items; the end page is any page shorter than pageSize.
        /// </summary>
        public List<DataSourceShell> GetFolderByPage(int pageSize, int pageIndex, out bool isEndPage)
        {
            var page = GetSubItems().Skip(pageSize * pageIndex).Take(pageSize).ToList();
            isEndPage = page.Count < pageSize;
            return page;
        }

        /// <summary>
        /// Holds no handle over the file system, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            return string.Format("DataSourceShell:{0}", ParsingName);
        }

        private static DataSourceShell CreateFolder(string path)
        {
            return new DataSourceShell(path, path, System.IO.Path.GetFileName(path.TrimEnd('\\', '/')));
        }

        /// <summary>
        /// "Label (C:)" as the shell shows a drive; the drive name alone when the label cannot be
        /// read.
        /// </summary>
        private static string GetDriveDisplayName(DriveInfo drive)
        {
            string name = drive.Name.TrimEnd('\\');
            try
            {
                if (drive.IsReady && !string.IsNullOrEmpty(drive.VolumeLabel))
                {
                    return string.Format("{0} ({1})", drive.VolumeLabel, name);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            return name;
        }
    }
}
