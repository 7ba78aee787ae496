/*
 * Reads a listing file into a static folder index and exposes it as a browsable tree. FillJsonData
 * takes the root path from the header line, then parses each blank-line-separated record into a
 * FolderInfo and stores it under its lowercase full path with a trailing backslash.
 * InitDefaultDataSource forces a reload, picks the top-level folders and returns a single root
 * node holding them, each built by GetRootData with its direct children. JsonExplorerData nodes
 * then expand on demand by looking their own FullPath up in the same static index, so every
 * factory instance and node shares that state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualBasic.FileIO;
using LitJson;
using ZennoRo;

namespace TalriZa.FileExplorerDatas
{
    public class JsonDataFactory : IFileExplorerDataSource, IDisposable
    {
        #region Const
        private const string tagHeader = "<Header>";
        private const string tagCopyright = "<Copyright_Descriptor>";
        private const string tagLastWriteTime = "LastW";
        private const string tagSize = "Size";
        private const string tagAttr = "Attr";
        private const string tagData = "Data";
        private const string tagStream = "Stream";
        #endregion

        #region Field
        /// <summary>
        /// Shared by all instances and read by JsonExplorerData through the static lookups. Keys
        /// are lowercase full paths ending in a backslash, so every lookup must normalise the same
        /// way.
        /// </summary>
        static Dictionary<string, FolderInfo> allFolders = new Dictionary<string, FolderInfo>();
        /// <summary>
        /// Holds false before loading, null while FillJsonData runs, and true once it finishes,
        /// including after a caught failure or a cancel.
        /// </summary>
        static bool? isLoaded = false;
        /// <summary>
        /// Per instance and never reset, so once CancelInit is called, later loads on the same
        /// instance stop before their first record.
        /// </summary>
        bool isCancel = false;
        #endregion

        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool isShowCheckBox = true)
        {
            // Resetting the flag makes FillJsonData re-read the file even if an earlier call
            // already loaded one. A null or missing source returns before the dictionary is
            // touched, so earlier data stays.
            isLoaded = false;
            if (source == null)
            {
                return null;
            }

            string jsonPath = source.ToString();
            if (!File.Exists(jsonPath))
            {
                return null;
            }

            LogHelper.Log("JsonDataFactory init JsonFile:{0}", jsonPath);

            FillJsonData(jsonPath);

            #region 构建顶级文件夹列表
            List<FolderInfo> topFolderDatas = new List<FolderInfo>();
            List<string> tmpTopFolderPaths = new List<string>();
            // Sorting puts a parent before its descendants, e.g. c:\a\ before c:\a\b\. A path is
            // kept as top-level only when CheckIsTopLevel is false against every path already
            // kept.
            foreach (var folderPath in allFolders.Keys.OrderBy(o => o))
            {
                if (!tmpTopFolderPaths.Any(o => CommonProvider.CheckIsTopLevel(o, folderPath)))
                {
                    tmpTopFolderPaths.Add(folderPath);
                    topFolderDatas.Add(allFolders[folderPath]);
                }
            }
            // An empty, cancelled or unreadable file leaves no folders, and the caller gets null
            // instead of a root with no children.
            if (topFolderDatas.FirstOrDefault() == null)
            {
                return null;
            }
            #endregion

            #region 构建FileExplorerData
            //根目录增加"此电脑"展示
            FileExplorerData fed = new JsonExplorerData();
            fed.IsFolder = true;
            string name = string.Empty;
            ImageSource icon = null;
            CommonProvider.LoadComputer(out name, out icon);
            fed.DisplayName = name;
            fed.Icon = icon;
            // The root node keeps its top-level folders directly in ChildNodes.
            // JsonExplorerData.EnumerateFileSystemEntries recognises this exact FullPath and
            // returns those children instead of a dictionary lookup.
            fed.FullPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
            fed.IsLoadedWhenInit = true;
            fed.IsShowCheckBox = true;
            fed.IsExpandWhenInit = true;
            fed.ChildNodes = new List<FileExplorerData>();

            foreach (var folder in topFolderDatas)
            {
                // Each top-level folder gets its direct children from its own record; deeper
                // levels are resolved later through JsonExplorerData lookups.
                FileExplorerData topF = GetRootData(folder);
                topF.Icon = CommonProvider.LoadFileInfo(topF.FullPath, FileAttributes.Directory);
                fed.ChildNodes.Add(topF);
            }
            #endregion
            return new List<FileExplorerData>() { fed };
        }

        public void CancelInit()
        {
            LogHelper.Log("Cancel Init");
            // Only stops the read loop in FillJsonData; records read so far stay in the
            // dictionary, and isLoaded still ends up true.
            isCancel = true;
        }

        public void Dispose()
        {
        }

        #region Static Methods
        internal void FillJsonData(string jsonPath)
        {
            // A direct call after a finished load returns without reading the file again.
            if (isLoaded == true)
            {
                return;
            }
            isLoaded = null;
            // Clearing before reading means a failed read leaves the index empty or partial rather
            // than holding the previous file's folders.
            allFolders.Clear();

            string root = string.Empty;
            JsonHeader header = null;
            StringBuilder sb = new StringBuilder();
            try
            {
                using (StreamReader sr = new StreamReader(new FileStream(jsonPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // The first line is the header; its root path is prefixed to every folder name
                    // below.
                    string line = sr.ReadLine();
                    header = ParseHeader(line);
                    root = header.RootPath;

                    double version = 0;
                    double.TryParse(header.Header.Minor, out version);
                    // The second line is skipped without being examined.
                    sr.ReadLine();

                    while (!sr.EndOfStream)
                    {
                        if (isCancel)
                        {
                            break;
                        }

                        string content = sr.ReadLine();
                        // A blank line ends a record: the lines gathered since the previous blank
                        // line are parsed together as one folder. Text still buffered when the
                        // file ends is never parsed, so the last record needs a blank line after
                        // it.
                        if (string.IsNullOrEmpty(content))
                        {
                            string str = sb.ToString();
                            if (str.Contains(tagCopyright))
                            {
                                sb.Clear();
                                continue;
                            }

                            FolderInfo f = GetFolderInfo(str);
                            f.Name = root + f.Name;
                            if (!f.Name.EndsWith(@"\"))
                            {
                                f.Name = f.Name + @"\";
                            }
                            // Dictionary.Add throws on a repeated key, and the catch below then
                            // ends the whole load, keeping only the folders added before it.
                            allFolders.Add(f.Name.ToLower(), f);
                            sb.Clear();
                        }
                        else
                        {
                            sb.Append(content);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends reading. Folders added before it stay, and isLoaded is still
                // set to true.
                LogHelper.Log(ex);
            }
            isLoaded = true;
            return;
        }

        internal static FolderInfo GetFolderInfoFromData(string path)
        {
            if (!path.EndsWith(@"\"))
            {
                path += @"\";
            }
            if (allFolders.Keys.Contains(path.ToLower()))
            {
                return allFolders[path.ToLower()];
            }
            return null;
        }

        /// <summary>
        /// True before any load, or after a load that added no folders.
        /// </summary>
        internal static bool IsDataNull
        {
            get
            {
                if (allFolders == null)
                {
                    return true;
                }
                if (allFolders.Keys.Count == 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 解析FolderInfo的Name和内部FileSystemInfo
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static FolderInfo GetFolderInfo(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            var jsonReader = GetJsonReader(content);
            if (jsonReader == null)
            {
                return null;
            }

            FolderInfo folder = null;
            try
            {
                // The expected record is one object whose property name is the folder path and
                // whose value is an array of entries. The property-name token carries the value
                // that becomes Name. The array start hands the reader to
                // GetFileSystemInfosFromJsonReader, which consumes tokens up to the matching array
                // end.
                while (jsonReader.Read())
                {
                    if (jsonReader.Token == JsonToken.ObjectStart)
                    {
                        #region 创建FolderInfo
                        folder = new FolderInfo();
                        #endregion
                    }

                    else if (jsonReader.Value != null)
                    {
                        #region 获取FolderName
                        if (jsonReader.Value != null)
                        {
                            folder.Name = jsonReader.Value.ToString();
                        }
                        #endregion
                    }

                    else if (jsonReader.Token == JsonToken.ArrayStart)
                    {
                        #region 添加FileSystemInfo
                        var fs = GetFileSystemInfosFromJsonReader(jsonReader);
                        if (fs != null)
                        {
                            folder.FileSystemInfos = fs;
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            // Reached both on success and after a caught parse error, so a partly filled
            // FolderInfo can be returned.
            jsonReader.Close();
            return folder;
        }

        /// <summary>
        /// 获取JsonReader
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        internal static JsonReader GetJsonReader(string content)
        {
            // Empty content gives null, and callers treat that as nothing to parse.
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            JsonReader jsonReader = null;
            try
            {
                jsonReader = new JsonReader(new StringReader(content));
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            return jsonReader;
        }

        /// <summary>
        /// 获取FileSystemInfos
        /// </summary>
        /// <param name="jsonReader"></param>
        /// <returns></returns>
        internal static List<FileSystemInfo> GetFileSystemInfosFromJsonReader(JsonReader jsonReader)
        {
            if (jsonReader == null)
            {
                return null;
            }

            List<FileSystemInfo> datas = new List<FileSystemInfo>();
            // Runs until the reader sits on an ArrayEnd. Each ObjectStart is handed to
            // GetFileSystemInfo, which also consumes the entry's nested Data and Stream arrays, so
            // the ArrayEnd seen here belongs to the entries array itself.
            while (jsonReader.Token != JsonToken.ArrayEnd)
            {
                jsonReader.Read();
                if (jsonReader.Token == JsonToken.ObjectStart)
                {
                    #region 添加FileSystemInfo
                    var f = GetFileSystemInfo(jsonReader);
                    if (f != null)
                    {
                        datas.Add(f);
                    }
                    #endregion
                }
            }
            return datas;
        }

        /// <summary>
        /// 获取FileSystemInfo
        /// </summary>
        /// <param name="jsonReader"></param>
        /// <returns></returns>
        internal static FileSystemInfo GetFileSystemInfo(JsonReader jsonReader)
        {
            if (jsonReader == null)
            {
                return null;
            }
            // Entered with the reader on an entry's ObjectStart. The first property name becomes
            // the entry name; the loop then pairs each later property name with the value after it
            // and stops at the first ObjectEnd. For example, {"a.txt":{"Size":"12","Attr":"32"}}
            // gives Name a.txt, Size 12 and Attr 32.
            FileSystemInfo fs = new FileSystemInfo();
            string lastName = string.Empty;
            jsonReader.Read();
            string name = jsonReader.Value.ToString();
            // Only an entry that opens with a property name is filled; otherwise the
            // FileSystemInfo comes back with none of its fields set.
            if (jsonReader.Token == JsonToken.PropertyName)
            {
                fs.Name = name;
                jsonReader.Read();
                while (jsonReader.Token != JsonToken.ObjectEnd)
                {
                    jsonReader.Read();

                    if (jsonReader.Token == JsonToken.PropertyName)
                    {
                        lastName = jsonReader.Value.ToString();
                        continue;
                    }

                    if (lastName == tagLastWriteTime)
                    {
                        // A missing or unparsable time becomes DateTime.MinValue through
                        // ConvertToDatetime.
                        fs.LastW = ConvertToDatetime(jsonReader.Value);
                        lastName = string.Empty;
                        continue;
                    }

                    if (lastName == tagSize)
                    {
                        // A missing or unparsable size becomes 0; the same holds for Attr below.
                        long size = 0l;
                        if (jsonReader.Value != null)
                        {
                            string str_size = jsonReader.Value.ToString();
                            long.TryParse(str_size, out size);
                        }
                        fs.Size = size;
                        lastName = string.Empty;
                        continue;
                    }

                    if (lastName == tagAttr)
                    {
                        int attr = 0;
                        if (jsonReader.Value != null)
                        {
                            string str_attr = jsonReader.Value.ToString();
                            int.TryParse(str_attr, out attr);
                        }
                        fs.Attr = attr;
                        lastName = string.Empty;
                        continue;
                    }

                    // Data and Stream arrays are consumed without being stored, so their inner
                    // tokens are not read as properties of this entry.
                    if (lastName == tagData)
                    {
                        skipArray(jsonReader);
                    }
                    if (lastName == tagStream)
                    {
                        skipArray(jsonReader);
                    }
                }
            }
            return fs;
        }

        internal static DateTime ConvertToDatetime(object jsonValue)
        {
            if (jsonValue == null)
            {
                return DateTime.MinValue;
            }
            DateTime resultTime = DateTime.MinValue;
            // TryParse uses the current culture's formats and leaves MinValue on failure.
            DateTime.TryParse(jsonValue.ToString(), out resultTime);
            return resultTime;
        }


        internal static JsonHeader ParseHeader(string line)
        {
            JsonHeader header = null;
            // The tag is renamed so JsonMapper can map it onto JsonHeader's Header member. A
            // mapping failure is logged, and null is returned.
            line = line.Replace(tagHeader, "Header");
            try
            {
                header = JsonMapper.ToObject<JsonHeader>(line);
            }
            catch (Exception ex)
            {
                LogHelper.Log("read head fail,{0}", ex);
            }
            return header;
        }

        internal static List<FileSystemInfo> GetFileSystemInfosFromString(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            var jsonReader = GetJsonReader(content);
            if (jsonReader == null)
            {
                return null;
            }

            try
            {
                // Returns the entries of the first array found. An empty array gives an empty
                // list, while no array or a parse error gives null.
                while (jsonReader.Read())
                {
                    if (jsonReader.Token == JsonToken.ArrayStart)
                    {
                        //添加FileSystemInfo
                        var fs = GetFileSystemInfosFromJsonReader(jsonReader);
                        return fs;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            jsonReader.Close();
            return null;
        }

        internal static string GetFolderPath(string content)
        {
            string path = string.Empty;
            try
            {
                var jsonReader = new JsonReader(new StringReader(content));
                // Takes the first token carrying a value, normally the record's property name.
                // When CommonProvider.IsContains finds "<" in it, the result is empty. It is also
                // empty when there is no valued token or when parsing throws, for example on null
                // content.
                while (jsonReader.Read())
                {
                    if (jsonReader.Value != null)
                    {
                        path = jsonReader.Value.ToString();
                        if (CommonProvider.IsContains(path, "<"))//header else skip
                        {
                            path = String.Empty;
                        }
                        break;
                    }
                }
                jsonReader.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
            return path;
        }

        internal static List<FileExplorerData> GetDatas(List<FileSystemInfo> files, string fullPath)
        {
            if (files == null)
            {
                return null;
            }

            List<FileExplorerData> fileExplorerDatas = new List<FileExplorerData>();
            foreach (var f in files)
            {
                FileExplorerData fed = new JsonExplorerData();
                fed.IsFolder = f.IsFolder;
                fed.IsShowCheckBox = true;
                fed.LastModifyTime = f.LastW;
                if (!fullPath.EndsWith(@"\"))
                {
                    fullPath += @"\";
                }
                fed.FullPath = fullPath + f.Name;
                fed.Size = f.Size;
                fed.ToolTip = fed.FullPath;
                fed.DisplayName = System.IO.Path.GetFileName(fed.FullPath);
                fileExplorerDatas.Add(fed);
            }
            return fileExplorerDatas;
        }

        internal static FileExplorerData GetRootData(FolderInfo folder)
        {
            if (folder == null)
            {
                return null;
            }
            FileExplorerData fed = new JsonExplorerData();
            fed.IsFolder = true;
            fed.IsShowCheckBox = true;
            fed.FullPath = folder.Name;
            // A top-level node shows its full path as its display name and uses Size -1 as the
            // folder marker, like the sub-folder nodes below.
            fed.Size = -1;
            fed.ToolTip = fed.FullPath;
            fed.LastModifyTime = DateTime.MinValue;
            fed.DisplayName = fed.FullPath;

            if (folder.FileSystemInfos != null && folder.FileSystemInfos.FirstOrDefault() != null)
            {
                List<string> files = new List<string>();
                List<FileExplorerData> childNodes = new List<FileExplorerData>();
                string editPath = fed.FullPath;
                if (!editPath.EndsWith(@"\"))
                {
                    editPath += @"\";
                }
                // Entries are split into file paths, collected in AllFiles, and folder nodes,
                // added as children. Those child folders get no entries here; they expand later
                // through EnumerateFileSystemEntries. A folder with no entries leaves both lists
                // unset.
                foreach (var f in folder.FileSystemInfos)
                {
                    if (f.IsFolder == false)
                    {
                        files.Add(editPath + f.Name);
                    }
                    else
                    {
                        FileExplorerData fedSub = new JsonExplorerData();
                        fedSub.IsFolder = true;
                        fedSub.IsShowCheckBox = true;
                        fedSub.FullPath = editPath + f.Name;
                        fedSub.Size = -1;
                        fedSub.ToolTip = fedSub.FullPath;
                        fedSub.DisplayName = fedSub.FullPath;
                        childNodes.Add(fedSub);
                    }
                }
                fed.AllFiles = files;
                fed.ChildNodes = childNodes;
            }
            return fed;
        }
        #endregion


        /// <summary>
        /// skipArray and skipObject call each other: each consumes tokens up to its own closing
        /// token and hands nested objects or arrays to the other, so an inner closer does not end
        /// the outer skip. Each acts only when the reader already sits on its opening token, and it
        /// leaves the reader on its closing token.
        /// </summary>
        private static void skipArray(JsonReader reader)
        {
            if (reader.Token == JsonToken.ArrayStart)
            {
                while (reader.Read())
                {
                    skipObject(reader);
                    if (reader.Token == JsonToken.ArrayEnd)
                    {
                        break;
                    }
                }
            }
        }
        private static void skipObject(JsonReader reader)
        {
            if (reader.Token == JsonToken.ObjectStart)
            {
                while (reader.Read())
                {
                    skipArray(reader);
                    if (reader.Token == JsonToken.ObjectEnd)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 负责与FileExploerView绑定的具体文件结构实现
    /// </summary>
    public class JsonExplorerData : FileExplorerData
    {
        #region Fields
        private List<FileExplorerData> _childNodes;
        #endregion
        #region Properties
        public override List<FileExplorerData> ChildNodes
        {
            get { return _childNodes; }
            set
            {
                if (_childNodes != value)
                {
                    _childNodes = value;
                }
            }
        }

        private string Extension
        {
            get
            {
                // Folders give an empty string, and files without an extension give the fixed key
                // NoExtension, so every file goes through the cached branch of LoadIcon.
                if (this.IsFolder)
                {
                    return string.Empty;
                }

                string extension = System.IO.Path.GetExtension(this.FullPath);
                if (string.IsNullOrEmpty(extension))
                {
                    return "NoExtension";
                }
                return extension;
            }
        }
        #endregion
        public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
        {
            // The paging arguments are not used: every folder is returned at once, and isEndPage
            // is always true. When there are none, the result is null, not an empty list.
            isEndPage = true;
            var data = EnumerateFileSystemEntries(false);
            if (data == null || data.FirstOrDefault() == null)
            {
                return null;
            }

            var datas = data.Where(o => o.IsFolder);
            if (datas == null || datas.FirstOrDefault() == null)
            {
                return null;
            }

            return datas.ToList();
        }

        public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
        {
            // Children come from the shared index, not from disk. The root node returns its
            // prebuilt ChildNodes, while every other node looks up its own FullPath record and
            // gets fresh nodes on each call. The result is null when nothing is loaded, the path
            // has no record, or the record has no entries.
            if (JsonDataFactory.IsDataNull)
            {
                return null;
            }
            //创建电脑节点
            if (this.FullPath == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
            {
                return ChildNodes;
            }

            var f = JsonDataFactory.GetFolderInfoFromData(this.FullPath);
            if (f == null)
            {
                return null;
            }
            if (f.FileSystemInfos == null)
            {
                return null;
            }
            return JsonDataFactory.GetDatas(f.FileSystemInfos, this.FullPath);
        }

        public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
        {
            var data = EnumerateFileSystemEntries(false);
            if (data == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(filter))
            {
                return data.Where(o => !o.IsFolder);
            }
            else
            {
                // The filter is tested against DisplayName only; an empty filter keeps all files.
                return data.Where(o => !o.IsFolder && CommonProvider.IsContains(o.DisplayName, filter));
            }
        }

        public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
        {
            var data = EnumerateFileSystemEntries(false);
            if (data == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(filter))
            {
                return data.Where(o => o.IsFolder);
            }
            else
            {
                return data.Where(o => o.IsFolder && CommonProvider.IsContains(o.DisplayName, filter));
            }
        }

        /// <summary>
        /// Shared by every node and keyed by the exact text Path.GetExtension returns, so .TXT and
        /// .txt are cached separately. An icon and a type name are looked up once per key.
        /// </summary>
        static Dictionary<string, ImageSource> cacheIcons = new Dictionary<string, ImageSource>();
        static Dictionary<string, string> cacheTypeNames = new Dictionary<string, string>();
        public override void LoadIcon()
        {
            try
            {
                if (String.IsNullOrEmpty(this.FullPath))
                {
                    return;
                }

                string typeName = String.Empty;
                // A drive root, whose path equals its own root (e.g. C:\), gets a directory icon
                // and no FileType.
                if (CommonProvider.IsPathEqual(this.FullPath, Path.GetPathRoot(this.FullPath)))
                {
                    this.Icon = CommonProvider.LoadFileInfo(this.FullPath, FileAttributes.Directory);
                }
                else
                {
                    if (!String.IsNullOrEmpty(this.Extension))
                    {
                        if (cacheIcons.Keys.Contains(this.Extension))
                        {
                            this.Icon = cacheIcons[this.Extension];
                            this.FileType = cacheTypeNames[this.Extension];
                        }
                        else
                        {
                            this.Icon = CommonProvider.LoadFileInfo(this.FullPath, FileAttributes.Normal, out typeName);
                            this.FileType = typeName;
                            // The type name is cached only when it is non-empty and the icon only
                            // when it is non-null, so an extension whose lookup gave no icon is
                            // looked up again next time.
                            if (!String.IsNullOrEmpty(typeName) && !cacheTypeNames.ContainsKey(this.Extension))
                            {
                                cacheTypeNames.Add(this.Extension, typeName);
                            }
                            if (this.Icon != null)
                            {
                                cacheIcons.Add(this.Extension, this.Icon);
                            }
                        }
                    }
                    else
                    {
                        // Folders have an empty Extension, so they are never cached and always
                        // load a directory icon.
                        this.Icon = CommonProvider.LoadFileInfo(this.FullPath, FileAttributes.Directory, out typeName);
                        this.FileType = typeName;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures go to the app's ignored-exception event, and the node keeps whatever
                // Icon and FileType were set before the failure.
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }

        public override string ToString()
        {
            return string.Format("JsonExplorerData:{0}", FullPath);
        }

        #region Nouse Members
        public override FileExplorerData InsertFromPath(string path)
        {
            // Nodes come only from the loaded file; inserting by path or by shell item throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public override void Dispose()
        {
        }

        public override FileExplorerData InsertFromShell(ZennoRo.Shell.DataSourceShell shell)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
