// Stands in for the Windows API Code Pack's shell items (Microsoft.WindowsAPICodePack.Shell.ShellObject,
// ShellContainer, ShellFileSystemFolder): only the members the application calls.
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// An item of the shell namespace, known by its parsing name (a file-system path, or "::{class
    /// id}" for a virtual folder such as This PC).
    /// </summary>
    public class ShellObject
    {
        internal ShellObject(string parsingName)
        {
            this.ParsingName = parsingName;
        }

        public string ParsingName { get; private set; }

        /// <summary>
        /// A folder gives a ShellFileSystemFolder, a virtual folder a ShellContainer, a file a
        /// ShellObject; a name that is none of these throws FileNotFoundException.
        /// </summary>
        public static ShellObject FromParsingName(string parsingName)
        {
            if (string.IsNullOrEmpty(parsingName))
            {
                throw new ArgumentNullException("parsingName");
            }

            if (parsingName.StartsWith("::", StringComparison.Ordinal))
            {
                return new ShellContainer(parsingName);
            }

            if (Directory.Exists(parsingName))
            {
                return new ShellFileSystemFolder(System.IO.Path.GetFullPath(parsingName));
            }

            if (File.Exists(parsingName))
            {
                return new ShellObject(System.IO.Path.GetFullPath(parsingName));
            }

            throw new FileNotFoundException("No shell item has this parsing name.", parsingName);
        }
    }

    /// <summary>
    /// A shell item that holds other items.
    /// </summary>
    public class ShellContainer : ShellObject
    {
        internal ShellContainer(string parsingName)
            : base(parsingName)
        {
        }
    }

    /// <summary>
    /// A folder of the file system.
    /// </summary>
    public class ShellFileSystemFolder : ShellContainer
    {
        internal ShellFileSystemFolder(string path)
            : base(path)
        {
        }

        public string Path
        {
            get { return this.ParsingName; }
        }
    }
}
