/*
 * Supplies the root node for the restore-drive explorer and keeps the static state its nodes
 * share: every INBDirectory handed out, released in Dispose, and a dictionary of folder listings
 * parsed from a JSON index file. InitDefaultDataSource stops pending TaskOrder work, resets the
 * index flag, publishes the index path to RestoreDriveExplorerData.JsonFilePath and returns one
 * root node; InitSearchIndex then parses the index on the first filtered enumeration. The file is
 * read as a header line, a skipped line, then JSON blocks separated by blank lines. Each block
 * names one folder and an array of entries carrying Attr, LastW and Size.
 */
using TalriZa.Common;
using LitJson;
using NBEngineLib;
using ZennoRo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace TalriZa.FileExplorerDatas
{
    public class RestoreDriveExplorerDataFactory : IFileExplorerDataSource, IDisposable
    {
        const string tagHeader = "<Header>";
        const string tagCopyright = "<Copyright_Descriptor>";
        const string tagAttr = "Attr";
        const string tagLastWriteTime = "LastW";
        const string tagSize = "Size";

        /// <summary>
        /// Static, so shared by every factory instance; it grows with each walk step until Dispose
        /// releases and clears it.
        /// </summary>
        private static List<INBDirectory> allNBDirectories = new List<INBDirectory>();


        private static Dictionary<string, FolderInfo> allFolders = new Dictionary<string, FolderInfo>();
        /// <summary>
        /// Three states: false means not loaded, null means a load is under way, and true means a
        /// load finished, even one that failed part-way.
        /// </summary>
        private static bool? isSearchIndexLoaded = false;

        private bool isCancel = false;

        public System.Collections.Generic.List<FileExplorerData> InitDefaultDataSource(object source = null, bool IsShowCheckBox = true)
        {
            // Resetting the flag makes the next filtered enumeration reparse the index, which may
            // belong to a different source.
            isCancel = false;
            isSearchIndexLoaded = false;

            LogHelper.Log("InitDefaultDataSource ");

            // Stops tasks started for the previous source before the new root is set up.
            TaskOrder.Instance.StopAll();

            var ViewModelLoader = source as RestoreDriveInfo;
            if (ViewModelLoader == null) return null;
         
            var rootNode = ViewModelLoader.RootDirectory;

            AddNBDirectory(rootNode);

            // Every node, including ones created earlier, now reads this index path.
            RestoreDriveExplorerData.JsonFilePath = ViewModelLoader.JsonFilePath;

            if (rootNode == null) return null;

            var comNode = rootNode as INBDirectory;
            // This is the only point where a CancelInit call takes effect.
            if (isCancel)
                return null;

            var ret = new List<FileExplorerData>();

            //tip: the item must be added into ret list, or the tree view will be null
            var rootFolderNode = new RestoreDriveExplorerData();
            rootFolderNode.IsFolder = true;
            rootFolderNode.UserData = comNode;
            rootFolderNode.IsShowCheckBox = true;
            rootFolderNode.IsExpandWhenInit = true;

            RestoreDriveExplorerData.SetProperty(rootFolderNode);
            rootFolderNode.Icon = CommonProvider.LoadFileInfo(rootFolderNode.FullPath, System.IO.FileAttributes.Directory);

            rootFolderNode.ChildNodes = new List<FileExplorerData>() { };

            LogHelper.Log("InitDefaultDataSource RootNode");

            ret.Add(rootFolderNode);

            LogHelper.Log("InitDefaultDataSource end");

            return ret;
        }

        public void CancelInit()
        {
            isCancel = true;

            LogHelper.Log("CancelInit ");
        }



        /// <summary>
        /// Returns the backup paths of rootNode's direct children, skipping empty paths and paths
        /// matching FilterKeywords; null is returned unless checkedPaths is non-null with a
        /// non-null first element and rootNode is non-null.
        /// </summary>
        public Collection<string> FilterKeywordsInCheckedPath(Collection<string> checkedPaths, INBDirectory rootNode)
        {
            if (checkedPaths == null)
                return null;
            if (checkedPaths.FirstOrDefault() == null)
                return null;
            if (rootNode == null)
                return null;

            var ret = new Collection<string>();

            var item = RestoreDriveExplorerData.getFristChild(rootNode);
            while (item != null)
            {
                var itemPath = RestoreDriveExplorerData.getBackupPath(item);
                if (CommonProvider.IsNullOrEmpty(itemPath))
                {
                    item = RestoreDriveExplorerData.getBrotherNode(item);
                    continue;
                }
                if (RestoreDriveExplorerData.FilterKeywords.Any(o => CommonProvider.IsContains(itemPath, o)))
                {
                    item = RestoreDriveExplorerData.getBrotherNode(item);
                    continue;
                }

                ret.Add(itemPath);

                item = RestoreDriveExplorerData.getBrotherNode(item);
            }

            return ret;
        }


        public void Dispose()
        {
            // Pending tasks are stopped first, then each registered directory is passed to
            // DisposeCOMObject and the list is emptied.
            TaskOrder.Instance.StopAll();

            if (allNBDirectories.FirstOrDefault() != null)
            {
                for (int i = 0; i < allNBDirectories.Count; i++)
                {
                    UtilityFunctions.DisposeCOMObject(allNBDirectories[i]);
                }
            }
            allNBDirectories.Clear();
        }

        internal static void AddNBDirectory(INBDirectory dir)
        {
            // Called for the root and for every directory returned by GetChild or GetNext.
            allNBDirectories.Add(dir);
        }

        internal static void InitSearchIndex(string jsonPath)
        {
            if (!File.Exists(jsonPath))
                return;

            // Returns early only after a finished load; the null state set below does not stop a
            // second caller.
            if (isSearchIndexLoaded == true && isSearchIndexLoaded != null)
                return;
            // The dictionary is cleared before parsing, so the index from an earlier source is
            // discarded.
            isSearchIndexLoaded = null;

            allFolders.Clear();

            FolderInfo folder = null;
            var rootPath = string.Empty;
            double version = 0;
            JsonHeader jsonHeader = null;

            var sb = new StringBuilder();

            try
            {
                using (var sr = new StreamReader(new FileStream(jsonPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    var headerTag = sr.ReadLine();

                    // If the header cannot be mapped, jsonHeader is null and the next line throws;
                    // the catch logs it, the index stays empty, and the flag still becomes true.
                    jsonHeader = ParseHeader(headerTag);

                    rootPath = jsonHeader.RootPath;

                    double.TryParse(jsonHeader.Header.Minor, out version);

                    sr.ReadLine();

                    while (!sr.EndOfStream)
                    {
                        var content = sr.ReadLine();

                        if (string.IsNullOrEmpty(content))
                        {
                            var jsonStr = sb.ToString();
                            if (jsonStr.Contains(tagCopyright))
                            {
                                sb.Clear();
                                continue;
                            }

                            folder = GetFolderInfo(jsonStr);
                            // Names are prefixed with the header's RootPath and given a trailing
                            // separator; for example RootPath "D:" and name "\Docs" give key
                            // "d:\docs\".
                            folder.Name = rootPath + folder.Name;
                            if (!folder.Name.EndsWith(Path.DirectorySeparatorChar.ToString()))
                                folder.Name += Path.DirectorySeparatorChar;
                        
                            // A repeated folder name makes Add throw, which the outer catch turns
                            // into the end of parsing for the remaining blocks.
                            allFolders.Add(folder.Name.ToLower(), folder);
                            sb.Clear();
                            continue;
                        }

                        sb.Append(content);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }

            isSearchIndexLoaded = true;
        }

        /// <summary>
        /// Turns one block into a FolderInfo: the opening brace creates it, the property name
        /// becomes Name, and the following array becomes FileSystemInfos.
        /// </summary>
        internal static FolderInfo GetFolderInfo(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;

            LitJson.JsonReader jsonReader = GetJsonReader(content);

            if (jsonReader == null)
                return null;

            FolderInfo ret = null;

            try
            {
                while (jsonReader.Read())
                {
                    if (jsonReader.Token == JsonToken.ObjectStart)//{
                    {
                        ret = new FolderInfo();
                    }
                    else if (jsonReader.Value != null) //key
                    {
                        // Any token carrying a value sets Name, which in a block means the
                        // folder's property name; the array entries themselves are consumed by
                        // GetFileSystemInfosFromJsonReader and never reach this loop.
                        if (jsonReader.Value != null)
                        {
                            ret.Name = jsonReader.Value.ToString();
                        }
                    }
                    else if (jsonReader.Token == JsonToken.ArrayStart)//[
                    {
                        var infos = GetFileSystemInfosFromJsonReader(jsonReader);
                        if (infos == null) continue;

                        ret.FileSystemInfos = infos;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }

            // The reader is closed even after a parse error, and a partly filled FolderInfo is
            // still returned.
            jsonReader.Close();

            return ret;

        }

        internal static LitJson.JsonReader GetJsonReader(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;

            LitJson.JsonReader jsonReader = null;
            try
            {
                jsonReader = new LitJson.JsonReader(new StringReader(content));
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }

            return jsonReader;
        }

        internal static List<FileSystemInfo> GetFileSystemInfosFromJsonReader(LitJson.JsonReader jsonReader)
        {
            if (jsonReader == null) 
                return null;

            var ret = new List<FileSystemInfo>();

            // Reads until the array closes, handing each entry object to GetFileSystemInfo and
            // skipping every other token.
            while (jsonReader.Token != JsonToken.ArrayEnd)
            {
                jsonReader.Read();
                if (jsonReader.Token == JsonToken.ObjectStart)
                {
                    var info = GetFileSystemInfo(jsonReader);
                    if (info != null)
                    {
                        ret.Add(info);
                    }
                }
            }

            return ret;

        }

        /// <summary>
        /// Reads an entry shaped as a file name key whose value is an object of Attr, LastW and
        /// Size, and stops at that inner object's closing brace.
        /// </summary>
        internal static FileSystemInfo GetFileSystemInfo(LitJson.JsonReader jsonReader)
        {
            if (jsonReader == null) 
                return null;

            var ret = new FileSystemInfo();
            var token = string.Empty;
            jsonReader.Read();

            // begin READ文件名
            string fileName = jsonReader.Value.ToString();
            if (jsonReader.Token == JsonToken.PropertyName)//key
            {
                ret.Name = fileName;

                // begin READ KEY-Value 属性集
                jsonReader.Read();
                while (jsonReader.Token != JsonToken.ObjectEnd)
                {
                    jsonReader.Read();
                    if (jsonReader.Token == JsonToken.PropertyName)
                    {
                        token = jsonReader.Value.ToString();
                    }
                    else
                    {
                        // Each value is assigned to the field named by the last property name, and
                        // token is then reset so a stray value is ignored.
                        if (token == tagAttr)
                        {
                            ret.Attr = (int)jsonReader.Value;
                            token = string.Empty;
                        }
                        else if (token == tagLastWriteTime)
                        {
                            ret.LastW = ConvertToDatetime(jsonReader.Value);
                            token = string.Empty;
                        }
                        else if (token == tagSize)
                        {
                            long size = 0;
                            if (jsonReader.Value != null)
                            {
                                var strSize = jsonReader.Value.ToString();
                                // Going through ToString accepts both numeric and string sizes; an
                                // unparseable value leaves Size at 0.
                                long.TryParse(strSize, out size);
                            }
                            
                            ret.Size = size;
                            token = string.Empty;
                        }
                    }
                }
            }
        
            return ret;
        }

        internal static FolderInfo GetFolderInfoFromData(string path)
        {
            // The backslash and lowercasing match the keys built in InitSearchIndex, so "D:\Docs"
            // finds "d:\docs\".
            if (!path.EndsWith("\\"))
                path = path + "\\";
            
            if (allFolders.Keys.Contains(path.ToLower()))
                return allFolders[path.ToLower()];

            return null;
        }

        internal static bool IsSearchDataNull
        {
            get
            {
                if (allFolders == null)
                    return true;
                // True when no folder has been loaded, whether the index was never parsed or
                // parsing failed.
                if (allFolders.Keys.Count == 0)
                    return true;

                return false;
            }
        }

        internal static DateTime ConvertToDatetime(object jsonValue)
        {
            if (jsonValue == null)
                return DateTime.MinValue;

            DateTime ret = DateTime.MinValue;
            // Parsed with the current culture; a null or unparseable value gives
            // DateTime.MinValue.
            DateTime.TryParse(jsonValue.ToString(), out ret);

            return ret;

        }

        internal static JsonHeader ParseHeader(string line)
        {
            JsonHeader jsonHeader = null;

            // The tagged key is renamed so it maps onto JsonHeader's Header member; a mapping
            // failure is logged and null is returned.
            line = line.Replace(tagHeader, "Header");

            try
            {
                jsonHeader= JsonMapper.ToObject<JsonHeader>(line);
            }
            catch (Exception ex)
            {
                LogHelper.Log("read head fail,{0}", ex);
            }

            return jsonHeader;
        }
    }
}
