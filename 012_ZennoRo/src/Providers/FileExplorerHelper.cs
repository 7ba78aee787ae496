using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZennoRo.Providers
{
    /// <summary>
    /// Collects the files under the checked paths whose extension is in the include filter. The
    /// files are read while the result is enumerated, so StopCollectPathAsync ends a collection in
    /// progress.
    /// </summary>
    public class FileExplorerHelper
    {
        private readonly List<string> _paths;

        private readonly List<string> _extensionFilter;

        private bool _isStopCollectPath;

        /// <summary>
        /// A null or empty filter takes files of every extension.
        /// </summary>
        public FileExplorerHelper(List<string> paths, List<string> extensionFilter)
        {
            _paths = paths ?? new List<string>();
            _extensionFilter = extensionFilter;
        }

        /// <summary>
        /// A checked file is taken as it is; a checked folder gives the files below it, hidden and
        /// system entries left out.
        /// </summary>
        public IEnumerable<string> CollectPathFilePaths()
        {
            _isStopCollectPath = false;
            foreach (string path in _paths)
            {
                if (CommonProvider.File.Exists(path))
                {
                    if (IsFit(path))
                    {
                        yield return path;
                    }
                    continue;
                }
                var folders = new Stack<string>();
                if (CommonProvider.Directory.Exists(path))
                {
                    folders.Push(path);
                }
                while (folders.Count > 0)
                {
                    if (_isStopCollectPath)
                    {
                        yield break;
                    }
                    string folder = folders.Pop();
                    string[] files;
                    string[] subFolders;
                    try
                    {
                        files = Directory.GetFiles(folder);
                        subFolders = Directory.GetDirectories(folder);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(ex);
                        continue;
                    }
                    foreach (string file in files.Where(o => CommonProvider.CheckFileAttributes(o) && IsFit(o)))
                    {
                        if (_isStopCollectPath)
                        {
                            yield break;
                        }
                        yield return file;
                    }
                    foreach (string subFolder in subFolders.Where(o => CommonProvider.CheckFileAttributes(o)).Reverse())
                    {
                        folders.Push(subFolder);
                    }
                }
            }
        }

        public void StopCollectPathAsync()
        {
            _isStopCollectPath = true;
        }

        private bool IsFit(string filePath)
        {
            return CommonProvider.IsNull(_extensionFilter) || _extensionFilter.IsContains(Path.GetExtension(filePath));
        }
    }
}
