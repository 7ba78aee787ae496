// Stands in for the Windows API Code Pack's Microsoft.WindowsAPICodePack.Shell.ShellLibrary and KnownFolders: only
// the members the application calls. A library is read from its description file (.library-ms), whose locations
// are folder paths or known-folder ids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// The user's standard libraries.
    /// </summary>
    public enum KnownFolders
    {
        DocumentsLibrary,
        MusicLibrary,
        PicturesLibrary,
        VideosLibrary
    }

    /// <summary>
    /// A library: the folders it gathers, in the order the library lists them.
    /// </summary>
    public class ShellLibrary : ShellContainer, IEnumerable<ShellFileSystemFolder>, IDisposable
    {
        private static readonly XNamespace LibraryNamespace = "http://schemas.microsoft.com/windows/2009/library";

        private const string KnownFolderPrefix = "knownfolder:";

        private readonly List<ShellFileSystemFolder> folders;

        private ShellLibrary(string libraryFilePath, List<ShellFileSystemFolder> folders)
            : base(libraryFilePath)
        {
            this.folders = folders;
        }

        /// <summary>
        /// Reads the library of the current user. The library is only read here, so isReadOnly
        /// changes nothing. A location that no longer resolves to a folder is left out; a missing
        /// library file throws FileNotFoundException.
        /// </summary>
        public static ShellLibrary Load(KnownFolders library, bool isReadOnly)
        {
            string libraryName = library.ToString().Substring(0, library.ToString().Length - "Library".Length);
            string libraryFilePath = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                @"Microsoft\Windows\Libraries",
                libraryName + ".library-ms");

            XDocument description = XDocument.Load(libraryFilePath);
            List<ShellFileSystemFolder> folders = new List<ShellFileSystemFolder>();
            foreach (XElement url in description.Descendants(LibraryNamespace + "simpleLocation").Elements(LibraryNamespace + "url"))
            {
                string folderPath = ResolveLocation(url.Value.Trim());
                if (!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                {
                    folders.Add(new ShellFileSystemFolder(folderPath));
                }
            }

            return new ShellLibrary(libraryFilePath, folders);
        }

        public IEnumerator<ShellFileSystemFolder> GetEnumerator()
        {
            return this.folders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Dispose()
        {
            this.folders.Clear();
        }

        /// <summary>
        /// "knownfolder:{id}" is resolved through the shell; anything else is a path, with
        /// environment variables expanded.
        /// </summary>
        private static string ResolveLocation(string location)
        {
            if (!location.StartsWith(KnownFolderPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return Environment.ExpandEnvironmentVariables(location);
            }

            Guid folderId;
            if (!Guid.TryParse(location.Substring(KnownFolderPrefix.Length), out folderId))
            {
                return null;
            }

            IntPtr pathPointer;
            if (SHGetKnownFolderPath(ref folderId, 0, IntPtr.Zero, out pathPointer) != 0)
            {
                return null;
            }

            try
            {
                return Marshal.PtrToStringUni(pathPointer);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pathPointer);
            }
        }

        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath(ref Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);
    }
}
