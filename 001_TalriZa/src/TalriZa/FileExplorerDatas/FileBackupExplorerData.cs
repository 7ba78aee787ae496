/*
 * Builds the explorer nodes used when choosing items to back up, listing children either straight
 * from disk through Directory and File calls or through an attached DataSourceShell. checkUseShell
 * decides which route each listing takes. Disk paths become nodes through GetDataFromPath or
 * GetFileSystemEntryDataFromPath, and shell items through GetDataFromShell or
 * GetDataFromShellForTree. The paged EnumerateDirectories fills the static cacheDataForPartitions
 * when it lists the ::{20D04…} item, and EnumerateFileSystemEntries later returns that cache for
 * the same item instead of asking the shell again. Icons and type names are cached per extension
 * in static dictionaries shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ZennoRo;
using ZennoRo.Shell;

namespace TalriZa.FileExplorerDatas
{
  public class FileBackupExplorerData : FileExplorerData
  {
    /// <summary>
    /// Shared by all instances for the life of the process. It is replaced only when the paged
    /// EnumerateDirectories lists the ::{20D04…} item and gets at least one entry.
    /// </summary>
    public static List<FileBackupExplorerData> cacheDataForPartitions = new List<FileBackupExplorerData>();
    private List<FileExplorerData> _childNodes;

    /// <summary>
    /// Keyed by the Extension property, with "NoExtension" for files that have none, and never
    /// cleared. The first icon loaded for an extension is reused for every later file with that
    /// extension.
    /// </summary>
    private static Dictionary<string, ImageSource> cacheIcons = new Dictionary<string, ImageSource>();
    private static Dictionary<string, string> cacheTypeNames = new Dictionary<string, string>();

    /// <summary>
    /// Used by checkUseShell, where it is the one path whose route depends on whether a shell
    /// object is attached.
    /// </summary>
    private string personalFolder=Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

    public FileBackupExplorerData()
    {
    }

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

    /// <summary>
    /// Folders get an empty string, which makes LoadIcon bypass both caches. For example,
    /// "C:\a\b.txt" gives ".txt" and "C:\a\README" gives "NoExtension".
    /// </summary>
    private string Extension
    {
      get
      {
        if (IsFolder)
        {
          return string.Empty;
        }

        var extension = Path.GetExtension(FullPath);
        if (string.IsNullOrEmpty(extension))
        {
          return "NoExtension";
        }
        return extension;
      }
    }

    /// <summary>
    /// Returns true when children should come from the shell. The user profile folder uses the
    /// shell only if ShellObject is set. Any other path uses the shell exactly when it is not an
    /// existing directory, which covers virtual "::{…}" parsing names and also paths that do not
    /// exist.
    /// </summary>
    private bool checkUseShell()
    {
      if (CommonProvider.IsPathEqual(FullPath, personalFolder))
      {
        if (ShellObject!=null)
        {
          return true;
        }
        return false;
      }
      return CommonProvider.Directory.Exists(FullPath)? false:true;
    }

    /// <summary>
    /// Returns null for anything that is not an existing directory, so file paths yield null and
    /// the paged EnumerateDirectories filters them out. If reading DirectoryInfo throws, the error
    /// is logged and the node is still returned with its path and name set but IsFolder left at its
    /// default.
    /// </summary>
    private FileBackupExplorerData GetDataFromPath(string path)
    {
      if (CommonProvider.Directory.Exists(path) == false)
      {
        return null;
      }
      FileBackupExplorerData fileSystemEntryData = null;
      try
      {
        // Size -1 marks a folder size as unknown. IsComputerNodes is copied from the parent node.
        fileSystemEntryData = new FileBackupExplorerData()
        {
          FullPath = path,
          DisplayName = System.IO.Path.GetFileName(path),
          IsComputerNodes = IsComputerNodes,
          Size = -1,
        };
        var dirinfo = new DirectoryInfo(path);
        fileSystemEntryData.LastModifyTime = dirinfo.LastWriteTime;
        fileSystemEntryData.IsFolder = true;
      }
      catch (Exception exception)
      {
        LogHelper.Log(exception);
      }
      return fileSystemEntryData;
    }

    /// <summary>
    /// Creates a node for either a file or a folder. A path that is neither still gets a node, with
    /// only FullPath and DisplayName set. Files get their real Length as Size, and folders get -1.
    /// </summary>
    private FileExplorerData GetFileSystemEntryDataFromPath(string filePath)
    {
      if (CommonProvider.IsNullOrEmpty(filePath))
      {
        return null;
      }

      FileExplorerData fileSystemEntryData = new FileBackupExplorerData()
      {
        FullPath = filePath
      };
      fileSystemEntryData.DisplayName = System.IO.Path.GetFileName(filePath);
      if (CommonProvider.File.Exists(filePath))
      {
        fileSystemEntryData.IsFolder = false;
        try
        {
          var fileinfo = new FileInfo(filePath);
          fileSystemEntryData.Size = fileinfo.Length;
          fileSystemEntryData.LastModifyTime = fileinfo.LastWriteTime;
        }
        catch (Exception ex)
        {
          System.Diagnostics.Trace.Write(ex.Message);
        }
      }

      if (CommonProvider.Directory.Exists(filePath))
      {
        fileSystemEntryData.IsFolder = true;
        try
        {
          var dirinfo = new DirectoryInfo(filePath);
          fileSystemEntryData.Size = -1;
          fileSystemEntryData.LastModifyTime = dirinfo.LastWriteTime;
        }
        catch (Exception ex)
        {
          System.Diagnostics.Trace.Write(ex.Message);
        }
      }
      return fileSystemEntryData;
    }

    /// <summary>
    /// Used for flat listings. It prefers shell.Path and falls back to ParsingName, the reverse of
    /// GetDataFromShellForTree, and it does not copy IsComputerNodes from the parent.
    /// </summary>
    private FileExplorerData GetDataFromShell(DataSourceShell shell)
    {
      FileExplorerData data = new FileBackupExplorerData();
      if (!string.IsNullOrEmpty(shell.Path))
      {
        data.FullPath = shell.Path;
      }
      else
      {
        data.FullPath = shell.ParsingName;
      }
      data.ShellObject = shell;
      data.Icon = shell.Icon;
      data.Size = -1;
      data.IsFolder = true;
      data.DisplayName = shell.DisplayName;
      data.FileType = shell.TypeName;
      return data;
    }

    /// <summary>
    /// Tree variant that prefers ParsingName, so a virtual item keeps its "::{…}" path, which
    /// checkUseShell later routes back to the shell. Children of the ::{F02C…} parent have their
    /// checkbox hidden.
    /// </summary>
    private FileBackupExplorerData GetDataFromShellForTree(DataSourceShell shellItem)
    {
      FileBackupExplorerData data = new FileBackupExplorerData()
      {
        FullPath = string.IsNullOrEmpty(shellItem.ParsingName) ? shellItem.Path : shellItem.ParsingName,
        DisplayName = shellItem.DisplayName,
        Icon = shellItem.Icon,
        Size = -1,
        ShellObject = shellItem,
        IsFolder = true,
        IsComputerNodes = IsComputerNodes,
        FileType = shellItem.TypeName
      };
      if (this.FullPath== "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
      {
        data.IsShowCheckBox = false;
      }
      return data;
    }

    /// <summary>
    /// Returns null if enumeration fails when it starts. The query is lazy, so errors raised while
    /// iterating it later are not caught here.
    /// </summary>
    private IEnumerable<string> GetDataCollectionFromDirectory()
    {
      try
      {
        return Directory.EnumerateDirectories(FullPath).Where((o) => CommonProvider.CheckFileAttributes(o));
      }
      catch  
      {
        return null;
      }
    }

    /// <summary>
    /// Returns page pageIndex of size pageSize and sets isEndPage when that page is short. Example:
    /// 25 folders, pageSize 10 and pageIndex 2 gives Skip(20).Take(10), which yields 5 items, so
    /// isEndPage is true. With exactly 20 folders, page 1 is full and reports false, and the next
    /// request returns an empty list with true.
    /// </summary>
    public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage)
    {
      // Starts as true so that every early null return tells the caller there is nothing more to
      // fetch.
      isEndPage = true;
      if (CommonProvider.IsNullOrEmpty(FullPath))
      {
        return null;
      }
      bool usingShell = checkUseShell();
      if (usingShell==false)
      {
        var datas = GetDataCollectionFromDirectory();
        if (CommonProvider.IsNotNull(datas))
        {
          // Each page request enumerates the directory again from the start and skips the earlier
          // pages.
          var fileExplorerDatas = (from o in datas select GetDataFromPath(o)).Where(o => !(o == null));
          if (CommonProvider.IsNotNull(fileExplorerDatas))
          {
            var currentPageData = fileExplorerDatas.Skip(pageSize * pageIndex).Take(pageSize);
            if (CommonProvider.IsNotNull(currentPageData))
            {
              try
              {
                // Count runs the lazy query, so I/O errors surface here or in ToList and make the
                // method return null.
                isEndPage = currentPageData.Count() < pageSize;
                return currentPageData.Select(o => (FileExplorerData) o).ToList();
              }
              catch 
              {
                return null;
              }
              
            }
          }
        }
        return null;
      }
      var shell = this.ShellObject as DataSourceShell;
      if (shell==null)
      {
        return null;
      }
      List<DataSourceShell> shellitems=null;
      bool bIsfileSystems = false;
      try
      {
        if (shell.ParsingName== "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
        {
          // Only this parsing name is paged by the shell itself. The other shell branches return
          // every item regardless of the page arguments and leave isEndPage true.
          shellitems = shell.GetFolderByPage(pageSize, pageIndex, out isEndPage);
        }
        else if(shell.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
        {
          shellitems = shell.GetSubItems();
          try
          {
            // Keeps only sub-items whose Path equals a logical drive root string such as "C:\".
            string[] fixedDrvList = System.IO.Directory.GetLogicalDrives();
            var newshellitems1 = new List<DataSourceShell>();
            foreach (var item in shellitems)
            {
              if (fixedDrvList.Contains(item.Path))
              {
                newshellitems1.Add(item);
              }
            }
            shellitems = newshellitems1;
          }
          catch 
          {
           return null;
          }
        }
        else
        {
          shellitems = shell.GetSubItems();
          // Marks an ordinary shell folder, so its results are later filtered by
          // CheckFileAttributes on each path.
          bIsfileSystems = true;
        }
      }
      catch
      {
      }
      // Any exception from the shell calls above is swallowed, which leaves shellitems null and
      // leads to a null return here.
      if(CommonProvider.IsNull(shellitems))
      {
        return null;
      }
      var shellDatas = new List<FileBackupExplorerData>();
      foreach (var item in shellitems)
      {
        var shellData = GetDataFromShellForTree(item);
        shellDatas.Add(shellData);
      }

      //copy data to cache
      if (shell.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"&& shellDatas.FirstOrDefault()!=null)
      {
        // ToList creates a new list, so the cache holds its own copy of the nodes just built.
        cacheDataForPartitions = shellDatas.ToList();
      }
      if (!bIsfileSystems)
      {
        return shellDatas.Select(o => (FileExplorerData) o).ToList();
      }
      return shellDatas.Where(o => CommonProvider.CheckFileAttributes(o.FullPath)).Select(o => (FileExplorerData) o).ToList();
    }

    /// <summary>
    /// Returns files and folders together with no paging. On the disk route the results are lazy
    /// queries, so errors during iteration escape this try block.
    /// </summary>
    public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false)
    {
      bool usingShell = checkUseShell();
      try
      {
        if (usingShell == false)
        {
          // For the desktop with a shell object, shell sub-items (minus two parsing names) are
          // combined with the desktop files. Without a shell object, plain enumeration is used.
          if (FullPath== System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop))
          {
            DataSourceShell dataSourceShell1 = this.ShellObject as DataSourceShell;
            if (dataSourceShell1!=null)
            {
              var res1 = new List<FileExplorerData>();
              var subitems =dataSourceShell1.GetSubItems();
              if (!CommonProvider.IsNull(subitems))
              {
                foreach (var item in subitems)
                {
                  if ((item.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}") 
                    || (item.ParsingName == "::{208D2C60-3AEA-1069-A2D7-08002B30309D}"))
                  {
                    continue;
                  }
                  res1.Add(GetDataFromShell(item));
                }
              }


              // Only files are read from disk here, because the desktop's folders already came
              // from the shell sub-items above.
              var filesInDesktop = Directory.EnumerateFiles(FullPath).Where((o) => CommonProvider.CheckFileAttributes(o) && (CommonProvider.CheckFilePathFilters(o, bExcludeWithDefaultFilters)));
              foreach (var item in filesInDesktop)
              {
                res1.Add(GetFileSystemEntryDataFromPath(item));
              }
              return res1;
            }


            var res = Directory.EnumerateFileSystemEntries(FullPath).Where((o) => CommonProvider.CheckFileAttributes(o) && (CommonProvider.CheckFilePathFilters(o, bExcludeWithDefaultFilters))).Select((o) => GetFileSystemEntryDataFromPath(o));
            return res;
          }
          var result = Directory.EnumerateFileSystemEntries(FullPath).Where((o) => CommonProvider.CheckFileAttributes(o) && (CommonProvider.CheckFilePathFilters(o, bExcludeWithDefaultFilters))).Select((o) => GetFileSystemEntryDataFromPath(o));
          return result;
        }
        var shell = this.ShellObject as DataSourceShell;
        if (shell == null)
        {
          return null;
        }
        // Reuses the partition nodes cached by the paged EnumerateDirectories. Until that has run
        // and found entries, the shell is queried below.
        if (shell.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" && cacheDataForPartitions.Count > 0)
        {
          return cacheDataForPartitions;
        }
        List<DataSourceShell> shellitems = null;
        try
        {
          shellitems = shell.GetSubItems();
        }
        catch (Exception e)
        {
          LogHelper.Log("shell.GetSubItems exception: {0}", e.Message);
        }
        if (CommonProvider.IsNull(shellitems))
        {
          return null;
        }
        var tempData = new List<FileExplorerData>();
        foreach (var item in shellitems)
        {
          if (shell.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}")
          {
            // Keeps only items whose Path is a logical drive root.
            string[] fixedDrvList = System.Environment.GetLogicalDrives();
            if (!CommonProvider.IsContains(fixedDrvList,item.Path))
            {
              continue;
            }
          }

          if (item.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
          {
            continue;
          }
          var tempItem= this.GetDataFromShell(item);
          // FullPath here comes from Path or, when Path is empty, from ParsingName, as set in
          // GetDataFromShell.
          if (CommonProvider.CheckFileAttributes(tempItem.FullPath))
          {
            tempData.Add(tempItem);
          }
          
        }
        return tempData;
      }
      catch (Exception ex)
      {
        LogHelper.Log(ex);
      }
      return null;
    }

    /// <summary>
    /// filter is matched through IsContains against the file name only, not the full path. A null
    /// or empty filter returns every file that passes CheckFileAttributes.
    /// </summary>
    public override IEnumerable<FileExplorerData> EnumerateFiles(string filter)
    {
      try
      {
        if (CommonProvider.IsNullOrEmpty(filter))
        {
          var res = Directory.EnumerateFiles(FullPath).Where((o) => CommonProvider.CheckFileAttributes(o)).Select((o) => GetFileSystemEntryDataFromPath(o));
          return res;
        }
        var result =
          Directory.EnumerateFiles(FullPath)
            .Where((o) => CommonProvider.CheckFileAttributes(o) && CommonProvider.IsContains(Path.GetFileName(o), filter)).
            Select((o) => GetFileSystemEntryDataFromPath(o));
        return result;
      }
      catch (Exception exception)
      {
        LogHelper.Log(exception);
      }
      return null;
    }

    /// <summary>
    /// Same matching as EnumerateFiles but for subfolders, with each result built through
    /// GetFileSystemEntryDataFromPath.
    /// </summary>
    public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter)
    {
      try
      {
        if (CommonProvider.IsNullOrEmpty(filter))
        {
          var res = Directory.EnumerateDirectories(FullPath).Where((o) => CommonProvider.CheckFileAttributes(o)).Select((o) => GetFileSystemEntryDataFromPath(o));
          return res;
        }
        var result =
          Directory.EnumerateDirectories(FullPath).Where((o) => CommonProvider.CheckFileAttributes(o) && (CommonProvider.IsContains(Path.GetFileName(o), filter)))
            .Select((o) => GetFileSystemEntryDataFromPath(o));
        return result;

      }
      catch (Exception exception)
      {
        LogHelper.Log(exception);
      }
      return null;
    }

    /// <summary>
    /// Returns at once if Icon is already set, as it is for shell nodes at creation. Files use the
    /// per-extension caches, while folders, whose Extension is empty, always call LoadFileInfo and
    /// are never cached.
    /// </summary>
    public override void LoadIcon()
    {
      try
      {
        string fileType = string.Empty;
        if (this.Icon != null)
        {
          return;
        }
        if (!string.IsNullOrEmpty(Extension))
        {
          if (cacheIcons.Keys.Contains(Extension))
          {
            this.Icon = cacheIcons[Extension];
            this.FileType = cacheTypeNames[Extension];
          }
          else
          {
            this.Icon = CommonProvider.LoadFileInfo(this.FullPath, out fileType);
            this.FileType = fileType;
            if (!string.IsNullOrEmpty(fileType))
            {
              // A type name is cached even when no icon was loaded, and an icon even when the type
              // name is empty.
              if (!cacheTypeNames.ContainsKey(Extension))
              {
                cacheTypeNames.Add(Extension, fileType);
              }
            }
            if (this.Icon!=null)
            {
              cacheIcons.Add(Extension,this.Icon);
            }

            
          }
        }
        else
        {
          this.Icon = CommonProvider.LoadFileInfo(this.FullPath, out fileType);
          this.FileType = fileType;
        }


      }
      catch (System.Exception error)
      {
        // Errors are reported through the app's ignored-exception event rather than thrown to the
        // caller.
        TalriZa.App.RaiseExceptionIgnoredEvent(error);
      }
    }

    public override string ToString()
    {
      return string.Format("FileBackupExplorerData:{0}", FullPath);
    }

    /// <summary>
    /// Returns null for any path that is not an existing directory, as GetDataFromPath does.
    /// </summary>
    public override FileExplorerData InsertFromPath(string path)
    {
      return GetDataFromPath(path);
    }

    public override FileExplorerData InsertFromShell(DataSourceShell shell)
    {

      var data = this.GetDataFromShell(shell);
      return data;
    }

    /// <summary>
    /// Disposes the shell object only when it is a DataSourceShell, then clears ShellObject in
    /// either case. Any exception is swallowed.
    /// </summary>
    public override void Dispose()
    {
      try
      {
        if (ShellObject!=null)
        {
          var shell=ShellObject as DataSourceShell;
          if (shell!=null)
          {
            shell.Dispose();
          }
          if (ShellObject!=null)
          {
            ShellObject = null;
          }
        }

      }
      catch 
      {
      }
    }
  }
}
