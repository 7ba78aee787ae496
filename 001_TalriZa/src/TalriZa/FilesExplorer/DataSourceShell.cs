/*
 * Wraps one Windows shell namespace item (the desktop, a folder, a file or a library) as a
 * DataSourceBase, building each child from its parent's ID list and IShellFolder. The
 * parameterless constructor must run first. It fetches the desktop folder into static state that
 * every instance shares, and the sub-item constructors throw until it has run. GetSubItems opens
 * an enumerator over the children and hands off to GetPage, which walks that enumerator one page
 * at a time. GetPage hides certain special folders by comparing each child's ID list with a static
 * list that the static constructor fills once. Each instance owns its combined ID list and its
 * enumerator, and frees them in Dispose or in the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

using System.Diagnostics;

using TalriZa.WindowsAPI;
using static TalriZa.WindowsAPI.ShellAPI;

namespace TalriZa.FilesExplorer
{
    /// <summary>
    /// Items marked as libraries (blibrary) list their locations through the shell item API instead
    /// of the IShellFolder enumerator.
    /// </summary>
    internal class DataSourceShell : DataSourceBase, IDisposable
    {
        /// <summary>
        /// Pairs an absolute ID list with the kind of folder it identifies; CheckSpecialFolderType
        /// matches children against these pairs.
        /// </summary>
        public struct SPECIAL_FOLDER
        {
            public IntPtr PIDL { get; set; }
            public SpecialFolderType FolderType { get; set; }
        }
        /// <summary>
        /// Set by the root constructor after shellRoot is assigned; the other constructors check it
        /// and throw while it is false.
        /// </summary>
        static bool haveRootShell = false;
        /// <summary>
        /// Filled by GetSpecialFolders in the static constructor; each root construction appends
        /// one more DesktopControlPanel entry when parsing succeeds.
        /// </summary>
        static List<SPECIAL_FOLDER> listSpecialFolders = new List<SPECIAL_FOLDER>();
        /// <summary>
        /// Desktop IShellFolder shared by all instances; CheckSpecialFolderType uses it to compare
        /// ID lists.
        /// </summary>
        static IShellFolder shellRoot = null;

        bool isRoot;
        IShellFolder shellFolder = null;
        /// <summary>
        /// Enumerator opened by GetSubItems and advanced by GetPage; each GetSubItems call replaces
        /// it, and Dispose releases it.
        /// </summary>
        IEnumIDList pEnum = null;
        /// <summary>
        /// Look-ahead child: an ID list already fetched by Next but not yet turned into an item,
        /// relative to this folder.
        /// </summary>
        IntPtr pIDLChild = IntPtr.Zero;
        /// <summary>
        /// Count returned by the last Next call: 1 while pIDLChild holds a fetched child, 0 once
        /// enumeration is exhausted.
        /// </summary>
        int iGotChild = 0;
        /// <summary>
        /// Zero-based index of the page last returned, -1 before any page; GetPage moves it only
        /// when the page is non-empty.
        /// </summary>
        int pageNo = -1;
        /// <summary>
        /// Absolute ID list of this item, owned by the instance and freed in Dispose.
        /// </summary>
        IntPtr ptrIDL = IntPtr.Zero;//the IDitem or folder object
        /// <summary>
        /// Kept from GetSubItems so that later GetPage calls for paging know whether non-folders
        /// are wanted.
        /// </summary>
        bool _getfolders = false;
        bool isFolder = false;
        bool hasSubFolder = false;
        bool isFileSystem = false;

        string shellItemPath = string.Empty;

        SpecialFolderType _specialFolderType = SpecialFolderType.None;

        /// <summary>
        /// Highest page whose files have been added to filesCount, so revisiting a page does not
        /// count its files again.
        /// </summary>
        int filecountedTillPageNo = -1;


        #region Static constructor
        static DataSourceShell()
        {
            // Runs once, before the first instance, so the special-folder list is ready for
            // GetPage.
            GetSpecialFolders();
        }
        #endregion Static constructor

        #region Constructors

        /// <summary>
        /// Root desktop constructor
        /// </summary>
        public DataSourceShell()
        {
            //Get the root desktop object
            int hr;
            // The desktop folder is fetched only once per process; later root constructions reuse
            // shellRoot.
            if (!haveRootShell)
            {
                hr = ShellAPI.SHGetDesktopFolder(ref shellRoot);
                if (hr != 0)
                {
                    // A failing HRESULT becomes an exception, so no root instance exists without
                    // the desktop folder.
                    Marshal.ThrowExceptionForHR(hr);
                }
            }

            //Return PIDL for special folders, e.g. Desktop
            hr = ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, CSIDL.CSIDL_DESKTOP, ref ptrIDL);
            // ptrIDL now holds the desktop's own ID list, which Dispose frees; on failure the
            // constructor throws before any flag is set.
            if (hr != 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }

            isRoot = true;
            isFolder = true;
            hasSubFolder = true;
            // GetPath reads ptrIDL, so it can only run after the ID list above is obtained.
            shellItemPath = GetPath();
            // The root's folder is the desktop folder itself, so children bind through it like any
            // parent.
            shellFolder = RootShellFolder;
            haveRootShell = true;
            LoadFileInfo(ptrIDL);
            LoadExtraFileInfo(shellItemPath);

            //Adding Desktop Controlpanel folder
            string DESKTOPCONTROLPANEL = ShellAPI.ControlPanelGUID;
            uint chEaten = 0;
            uint dwAttributes = 0;
            IntPtr pDesktopControlPanelIDL = IntPtr.Zero;
            // Parsing the control panel GUID string through the desktop folder yields its ID list
            // relative to the desktop; chEaten and dwAttributes are not read afterwards.
            hr = (int)shellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, DESKTOPCONTROLPANEL, out chEaten, out pDesktopControlPanelIDL, ref dwAttributes);
            if (hr == 0)
            {
                var specialFolder2 = new SPECIAL_FOLDER()
                {
                    FolderType = SpecialFolderType.DesktopControlPanel,
                    PIDL = pDesktopControlPanelIDL
                };
                // Registered so that GetPage can recognise and hide the desktop's control panel
                // child; it is added only when parsing returns 0.
                listSpecialFolders.Add(specialFolder2);
            }
        }

        /// <summary>
        /// Constructor for sub-items of the desktop
        /// </summary>
        public DataSourceShell(IShellFolder shellDesktop, IntPtr pIDL, DataSourceShell shellParent, bool hasOnlyFolders, SpecialFolderType folderType)
        {
            // Stored first so SpecialFolderType reports it even if a later step fails.
            _specialFolderType = folderType;
            //Make sure the root shell folder is created
            if (!haveRootShell)
            {
                // Children are resolved through a parent's shellFolder and compared through
                // shellRoot, so both must exist.
                throw new Exception("The root shell item must be created before creating a sub-item");
            }
            // pIDL is relative to the parent; ILCombine yields an absolute ID list owned by this
            // instance, while pIDL stays with the caller (GetPage frees it right after
            // construction).
            ptrIDL = ShellAPI.ILCombine(shellParent.PIDL, pIDL);
            shellItemPath = GetPath();

            // SFGAOF is in-out: on input it names the attributes to ask for, and on output it
            // holds those that apply to the item.
            SFGAOF SFGAOF = SFGAOF.SFGAO_LINK |
                            SFGAOF.SFGAO_HIDDEN |
                            SFGAOF.SFGAO_FOLDER |
                            SFGAOF.SFGAO_FILESYSTEM |
                            SFGAOF.SFGAO_REMOVABLE |
                            SFGAOF.SFGAO_BROWSABLE |
                            SFGAOF.SFGAO_CANMONIKER;

            // Attributes are asked of the parent folder, so the relative pIDL is passed, with a
            // count of 1.
            uint hr = shellParent.shellFolder.GetAttributesOf(1, ref pIDL, ref SFGAOF);

            // Each flag is isolated by masking; Convert.ToBoolean on the masked enum is true for
            // any nonzero value.
            isFolder = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_FOLDER);
            hasSubFolder = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_HASSUBFOLDER);
            IsBrowsable = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_BROWSABLE);
            IsStream = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_CANMONIKER);
            IsLink = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_LINK);
            isFileSystem = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_FILESYSTEM);
            IsHidden = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_HIDDEN);
            IsRemovable = Convert.ToBoolean(SFGAOF & SFGAOF.SFGAO_REMOVABLE);


            IShellItem shellItem2 = null;
            // A shell item built from the absolute ID list tests whether the item is a library; a
            // 0 result sets blibrary, and GetSubItems then lists its locations.
            if (ShellAPI.SHCreateShellItem(IntPtr.Zero, null, PIDL, out shellItem2) == 0)
            {
                int style = 0;
                if (ShellAPI.Win7SHLoadLibraryFromItem(shellItem2, ref style) == 0)
                {
                    blibrary = true;
                }
            }
            LoadFileInfo(ptrIDL);
            // Items that are both folders and streams are treated as files: clearing isFolder here
            // makes LoadExtraFileInfo read file size and time, and skips binding an IShellFolder.
            if (IsStream && isFolder)
            {
                isFolder = false;
            }
            LoadExtraFileInfo(shellItemPath);

            // A failed bind is swallowed, leaving shellFolder null while the constructor still
            // completes.
            try
            {
                if (IsFolder)
                {
                    //We can get at subfolders now via parent.BindToObject
                    hr = shellParent.shellFolder.BindToObject(pIDL, IntPtr.Zero, ref ShellAPI.IID_IShellFolder, out shellFolder);
                    if (hr != 0)
                    {
                        Marshal.ThrowExceptionForHR((int)hr);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Builds an item for one library location from an IShellItem, since there is no parent
        /// folder or relative ID list to combine.
        /// </summary>
        public DataSourceShell(IShellItem psiDirectory)
        {
            if (!haveRootShell)
            {
                throw new Exception("The root shell item must be created before creating a sub-item");
            }
            SFGAO Attributes;
            // If the attribute query fails, nothing below runs and the instance keeps its default
            // fields; on success the item is always marked as a folder.
            if (psiDirectory.GetAttributes(SFGAO.SFGAO_FILESYSTEM, out Attributes) == 0)
            {
                IntPtr pDisplayStr = IntPtr.Zero;
                if (psiDirectory.GetDisplayName(SIGDN.SIGDN_NORMALDISPLAY, out pDisplayStr) == 0)
                {
                    if (pDisplayStr != IntPtr.Zero)
                    {
                        // The display name serves as the path for the first LoadFileInfo and
                        // LoadExtraFileInfo calls because no ID list exists yet.
                        string parsingName = Marshal.PtrToStringAuto(pDisplayStr);
                        this.DisplayName = parsingName;
                    }
                }
                isFolder = true;
                hasSubFolder = Convert.ToBoolean(Attributes & SFGAO.SFGAO_HASSUBFOLDER);
                IsBrowsable = Convert.ToBoolean(Attributes & SFGAO.SFGAO_BROWSABLE);
                IsStream = Convert.ToBoolean(Attributes & SFGAO.SFGAO_CANMONIKER);
                IsLink = Convert.ToBoolean(Attributes & SFGAO.SFGAO_LINK);
                isFileSystem = Convert.ToBoolean(Attributes & SFGAO.SFGAO_FILESYSTEM);
                IsHidden = Convert.ToBoolean(Attributes & SFGAO.SFGAO_HIDDEN);
                IsRemovable = Convert.ToBoolean(Attributes & SFGAO.SFGAO_REMOVABLE);
                LoadFileInfo(DisplayName, default(System.IO.FileAttributes));
                LoadExtraFileInfo(DisplayName);

                int hr = 0;
                try
                {
                    // Binding to an IShellFolder lets this location be enumerated like an ordinary
                    // folder by GetSubItems.
                    hr = ShellAPI.Win7ItemBindToHandler(psiDirectory, out shellFolder);

                    if (hr != 0)
                    {
                        Marshal.ThrowExceptionForHR((int)hr);
                    }
                    IntPtr pidl = IntPtr.Zero;
                    // When an ID list is obtained, ptrIDL, the path and the file info are reloaded
                    // from it; otherwise shellItemPath stays empty.
                    if (ShellAPI.Win7ILCreateFromPath(psiDirectory, out pidl) == 0)
                    {
                        this.ptrIDL = pidl;
                        shellItemPath = GetPath();
                        LoadFileInfo(ptrIDL);
                        LoadExtraFileInfo(this.DisplayName);
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Fills size (files only) and modified from the file system for the given path; an empty
        /// or blank path leaves both untouched.
        /// </summary>
        private void LoadExtraFileInfo(string path)
        {
            if (!string.IsNullOrEmpty(path.Trim()))
            {
                // MinValue marks "not found" and is turned into null at the end, so Modified
                // reports no date.
                this.modified = DateTime.MinValue;
                try
                {
                    if (this.IsFolder)
                    {
                        if (System.IO.Directory.Exists(path))
                        {
                            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path);
                            modified = di.LastWriteTime;
                        }
                    }
                    else
                        if (System.IO.File.Exists(path))
                        {
                            System.IO.FileInfo fi = new System.IO.FileInfo(path);
                            this.size = fi.Length;
                            modified = fi.LastWriteTime;
                        }
                }
                catch (NotSupportedException)
                {
                    // Returning early skips the null conversion below, so after any of these
                    // exceptions modified stays DateTime.MinValue.
                    return;
                }
                catch (System.Security.SecurityException)
                {
                    return;
                }
                catch (UnauthorizedAccessException)
                {
                    return;
                }
                catch (System.IO.PathTooLongException)
                {
                    return;
                }
                catch (ArithmeticException)
                {
                    return;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return;
                }
                // Reached when the path exists as neither directory nor file, for example a
                // virtual shell item.
                if (modified == DateTime.MinValue)
                {
                    modified = null;
                }
            }
        }
        /// <summary>
        /// Frees the enumerator and ID list if Dispose was never called.
        /// </summary>
        ~DataSourceShell()
        {
            Dispose(false);
        }
        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Converts ptrIDL to a file system path in a 512-character buffer; the API's return value
        /// is not checked, so the result is whatever the buffer holds afterwards.
        /// </summary>
        public string GetPath()
        {
            StringBuilder sb = new StringBuilder(512);
            ShellAPI.SHGetPathFromIDList(ptrIDL, sb);
            return sb.ToString();
        }


        /// <summary>
        /// Starts a fresh enumeration of this item's children and returns the first page; for
        /// libraries it returns every location at once.
        /// </summary>
        public override List<DataSourceBase> GetSubItems(bool getfolders)
        {
            Trace.WriteLine("Enter - " + Path + " " + getfolders);
            _getfolders = getfolders;
            // Libraries are listed by location through shell items rather than through the
            // IShellFolder enumerator.
            if (blibrary)
            {
                List<DataSourceBase> list = new List<DataSourceBase>();

                IShellItem psi = null;
                if (ShellAPI.SHCreateShellItem(IntPtr.Zero, null, this.PIDL, out psi) == 0)
                {
                    int count = 0;
                    if (ShellAPI.Win7SHLoadLibraryFromItem(psi, ref count) == 0)
                    {
                        // Each index whose Win7SHGetShellItemsAt call returns 0 becomes a
                        // DataSourceShell built from that location's shell item; other indices are
                        // skipped.
                        for (int i = 0; i <= count; i++)
                        {
                            IShellItem psi2 = null;
                            if (ShellAPI.Win7SHGetShellItemsAt(psi, i, out psi2) == 0)
                            {
                                DataSourceShell dataSource = new DataSourceShell(psi2);
                                list.Add(dataSource);
                            }
                        }
                        return list;
                    }
                }
                return list;
            }
            else
            {
                // Only non-library items reach this point, and a non-folder has no folder to
                // enumerate.
                if (!this.IsFolder)
                    throw new Exception("Unable to retrieve sub-folders for a non-folder.");
                // Hidden items are always included; folder-only requests ask for folders, other
                // requests ask for both, and GetPage filters further.
                SHCONTF flags = SHCONTF.SHCONTF_INCLUDEHIDDEN;
                if (getfolders)
                {
                    flags |= SHCONTF.SHCONTF_FOLDERS;
                }
                else
                {
                    flags |= SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS;
                }
                // Each call restarts enumeration from the first child, so the previous enumerator
                // is released first.
                if (pEnum != null)
                {
                    Marshal.ReleaseComObject(pEnum);
                }
                uint hr = ShellFolder.EnumObjects(IntPtr.Zero, flags, out pEnum);
                if (hr == 0)
                {
                    // Clears the look-ahead; when files are wanted, page and file counters restart
                    // so the next page returned becomes page 0 and files are counted anew.
                    pIDLChild = IntPtr.Zero;
                    iGotChild = 0;
                    if (!getfolders)
                    {
                        filesCount = 0;
                        filecountedTillPageNo = -1;
                        pageNo = -1;
                    }
                    // Primes the look-ahead, since GetPage expects pIDLChild to hold the first
                    // unconsumed child.
                    pEnum.Next(1, out pIDLChild, out iGotChild);
                    // Folder requests take every child in one page (Int32.MaxValue); file requests
                    // take PAGE_SIZE items.
                    return GetPage(true, getfolders? Int32.MaxValue:PAGE_SIZE);
                }
                // Any nonzero HRESULT from EnumObjects yields an empty list.
                return new List<DataSourceBase>();
            }
        }

        /// <summary>
        /// Gets a list of sub-items.
        /// </summary>
        /// <param name="getNextPage">true if we are moving ahead to next page, otherwise false</param>
        /// <param name="pageSize">page size e.g. 50</param>
        /// <returns>List of sub-items</returns>
        protected override List<DataSourceBase> GetPage(bool getNextPage, int pageSize)
        {
            // Going back cannot resume the enumerator, so it is reset and skipped forward. If
            // PAGE_SIZE were 50 and pageNo were 2, the loop runs 51 times and leaves index 50 in
            // pIDLChild, the first child of page 1. The first free releases the look-ahead left by
            // forward paging.
            if (getNextPage == false)
            {
                if (pageNo <= 0)
                    return null;
                pEnum.Reset();
                //Skip PAGESIZE * (pagenumber - 2) number of items
                for (int i = 0; i <= ((pageNo - 1) * PAGE_SIZE); i++)
                {
                    Marshal.FreeCoTaskMem(pIDLChild);
                    pIDLChild = IntPtr.Zero;
                    iGotChild = 0;
                    pEnum.Next(1, out pIDLChild, out iGotChild);
                }
            }
            // Tracks whether this page added files to filesCount, so filecountedTillPageNo moves
            // only once, after the loop.
            bool pageChange = false;

            List<DataSourceBase> items = new List<DataSourceBase>();
            // Stops at the end of enumeration or when the page is full; a child that does not fit
            // stays in pIDLChild as the look-ahead for the next page.
            while (!pIDLChild.Equals(IntPtr.Zero) && (iGotChild == 1 && items.Count < pageSize))
            {
                // The comparison uses this folder's absolute ID list joined with the child's
                // relative one.
                SpecialFolderType specialFolder = CheckSpecialFolderType(shellFolder, ptrIDL, pIDLChild);
                // Internet, Recycle Bin and both control panel entries are never listed.
                if (specialFolder != SpecialFolderType.Internet && specialFolder != SpecialFolderType.RecycleBin && specialFolder != SpecialFolderType.MyComputerControlPanel && specialFolder != SpecialFolderType.DesktopControlPanel)
                {
                    // Inside My Computer, My Documents and Shared Documents are hidden as well.
                    if (SpecialFolderType != SpecialFolderType.MyComputer || (specialFolder != SpecialFolderType.MyDocuments && specialFolder != SpecialFolderType.SharedDocuments))
                    {
                        DataSourceShell shell = new DataSourceShell(shellRoot, pIDLChild, this, false, specialFolder);

                        // Folders that are not streams are always added; files are added only when
                        // non-folders were requested, and stream folders count as files because
                        // their isFolder was cleared.
                        if (shell.IsFolder && !shell.IsStream)
                        {
                            items.Add(shell);
                        }
                        else if (!_getfolders && !shell.IsFolder)
                        {
                            items.Add(shell);
                            // Files are counted only on the frontier page while moving forward. On
                            // the first page both counters are -1, so files count; afterwards both
                            // become 0, and the next forward page counts again. Revisiting page 0
                            // later finds pageNo 0 and filecountedTillPageNo 1, so nothing is
                            // counted.
                            if (this.pageNo == this.filecountedTillPageNo)
                            {
                                // Getting next page
                                if (getNextPage)
                                {
                                    filesCount++;
                                    pageChange = true; //we cann not change filecountedTillPageNo right now as subsequent/ filter can break this logic of FileCount
                                }
                            }
                        }
                    }
                }
                // The relative child ID list was copied into the new item by ILCombine, so it is
                // freed before fetching the next one.
                Marshal.FreeCoTaskMem(pIDLChild);
                pIDLChild = IntPtr.Zero;
                iGotChild = 0;
                pEnum.Next(1, out pIDLChild, out iGotChild);
            }
            // The frontier advances once per page, and only if this page counted at least one
            // file.
            if (pageChange)
            {
                // Getting next page
                if (getNextPage)
                {
                    filecountedTillPageNo += 1;
                }
            }

            Trace.WriteLine("Exit - " + Path + " " + _getfolders);
            if (items.Count > 0)
            {
                // An empty page leaves pageNo unchanged, so paging cannot drift past the end.
                pageNo += getNextPage ? 1 : -1;
            }
            // Folder lists, except within My Computer, are sorted by name; at the root, listed
            // special folders are pulled out first and reinserted at the top in the order found.
            if (_getfolders && this.SpecialFolderType != SpecialFolderType.MyComputer)
            {
                //Bring back certain special folders to the top
                List<DataSourceBase> topItems = new List<DataSourceBase>();
                IComparer<DataSourceBase> dsComparer = new SortAscending();
                // The isRoot test in the loop condition means that, for non-root folders, nothing
                // is pulled out and the list is only sorted.
                for (int i = 0; isRoot && i < items.Count; i++)
                {
                    if (items[i].SpecialFolderType == SpecialFolderType.MyComputer ||
                        items[i].SpecialFolderType == SpecialFolderType.DesktopControlPanel ||
                        items[i].SpecialFolderType == SpecialFolderType.Network ||
                        items[i].SpecialFolderType == SpecialFolderType.MyDocuments ||
                        items[i].SpecialFolderType == SpecialFolderType.SharedDocuments ||
                        items[i].SpecialFolderType == SpecialFolderType.CurrentUserProfile)
                    {
                        topItems.Add(items[i]);
                        // Decrementing i keeps the element that slid into index i from being
                        // skipped.
                        items.RemoveAt(i);
                        i--;
                    }
                }
                items.Sort(dsComparer);
                for (int i = 0; isRoot && i < topItems.Count; i++)
                {
                    // Inserting at index i keeps the pulled items ahead of the sorted ones, in
                    // their original order.
                    items.Insert(i, topItems[i]);
                }
            }
            return items;
        }

        /// <summary>
        /// Stores absolute ID lists for the folders GetPage hides or moves to the top; they remain
        /// in the static list for the life of the process. CSIDL_CONTROLS is the control panel
        /// reached under My Computer; the desktop's is added by the root constructor.
        /// </summary>
        private static void GetSpecialFolders()
        {
            //Get the system internet, trash can (bitbucket), system folder, 
            //network folder Pidl for comparison while traversing all sub-nodes
            IntPtr specialFolderPidl = IntPtr.Zero;

            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_INTERNET, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.Internet, PIDL = specialFolderPidl });

            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_BITBUCKET, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.RecycleBin, PIDL = specialFolderPidl });

            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_DRIVES, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.MyComputer, PIDL = specialFolderPidl });

            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_NETWORK, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.Network, PIDL = specialFolderPidl });

            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_COMMON_DOCUMENTS, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.SharedDocuments, PIDL = specialFolderPidl });

            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_PERSONAL, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.MyDocuments, PIDL = specialFolderPidl });

            //MyComputer System folders
            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_CONTROLS, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.MyComputerControlPanel, PIDL = specialFolderPidl });

            specialFolderPidl = IntPtr.Zero;
            ShellAPI.SHGetSpecialFolderLocation(IntPtr.Zero, ShellAPI.CSIDL.CSIDL_PROFILE, ref specialFolderPidl);
            listSpecialFolders.Add(new SPECIAL_FOLDER() { FolderType = SpecialFolderType.CurrentUserProfile, PIDL = specialFolderPidl });
        }
        /// <summary>
        /// Combines the ID lists because the stored ones are absolute, and compares each with the
        /// desktop folder's CompareIDs, where 0 means the same item. The first match wins, and the
        /// combined list is freed in finally even on early return.
        /// </summary>
        private SpecialFolderType CheckSpecialFolderType(IShellFolder parent, IntPtr parentPIDL, IntPtr pidl)
        {
            IntPtr pNewPidl = ShellAPI.ILCombine(parentPIDL, pidl);
            try
            {
                for (int i = 0; i < listSpecialFolders.Count; i++)
                {
                    if (shellRoot.CompareIDs(0, listSpecialFolders[i].PIDL, pNewPidl) == 0)
                    {
                        return listSpecialFolders[i].FolderType;
                    }
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(pNewPidl);
            }
            return SpecialFolderType.None;
        }

        /// <summary>
        /// Resolves a CSIDL to a path in a 260-character buffer; the CSIDL goes through uint to
        /// int, and the call's result is not checked.
        /// </summary>
        public static string GetShellFolderPath(TalriZa.WindowsAPI.ShellAPI.CSIDL folderFlags)
        {
            StringBuilder folderPath = new StringBuilder(260);
            TalriZa.WindowsAPI.ShellAPI.SHGetFolderPath(IntPtr.Zero, (int)(uint)folderFlags, IntPtr.Zero, 0, folderPath);
            return folderPath.ToString();
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Orders items by DisplayName without regard to case, using the current culture's rules.
        /// </summary>
        private class SortAscending : IComparer<DataSourceBase>
        {
            public int Compare(DataSourceBase x, DataSourceBase y)
            {
                return string.Compare(x.DisplayName, y.DisplayName, true);
            }
        }

        #endregion Private methods

        public IShellFolder RootShellFolder
        {
            get
            {
                return shellRoot;
            }
        }
        public IShellFolder ShellFolder
        {
            get { return shellFolder; }
        }
        public IntPtr PIDL
        {
            get
            {
                return ptrIDL;
            }
        }
        public override bool IsFolder
        {
            get
            {
                return isFolder;
            }
        }
        public override System.Windows.Visibility IsVisible
        {
            get
            {
                return System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns true for every item, whatever the hasSubFolder field holds.
        /// </summary>
        public override bool HasSubFolder
        {
            get
            {
                return true;
            }
        }

        public bool IsStream { get; private set; }

        public bool IsBrowsable { get; private set; }

        public bool IsLink { get; private set; }

        public override bool IsFileSystem
        {
            get
            {
                return isFileSystem;
            }
        }

        public bool IsHidden { get; private set; }

        public bool IsRemovable { get; private set; }

        public override SpecialFolderType SpecialFolderType
        {
            get
            {
                return _specialFolderType;
            }
        }
        public override string Path
        {
            get
            {
                return shellItemPath;
            }
        }

        long size;
        public override long Size
        {
            get
            {
                return this.size;
            }
        }
        DateTime? modified = null;
        public override DateTime? Modified
        {
            get
            {
                return this.modified;
            }
        }

        /// <summary>
        /// Reads the look-ahead: a waiting child means another page can be fetched.
        /// </summary>
        public override bool NextPageExists
        {
            get
            {
                return (iGotChild == 0) ? false : true;
            }
        }
        /// <summary>
        /// Pages before the current one exist once pageNo has moved past 0.
        /// </summary>
        public override bool PrevPageExists
        {
            get
            {
                return (this.pageNo > 0) ? true : false;
            }
        }
        /// <summary>
        /// Running total of files seen on pages counted so far; GetSubItems resets it when a file
        /// listing starts.
        /// </summary>
        int filesCount = 0;
        public override int FilesCount
        {
            get
            {
                // Adds 1 while unread children remain past the counted pages, to show that more
                // may follow. If PAGE_SIZE were 50 and the first page held 50 files with more
                // left, filesCount is 50 and this returns 51.
                int nextPgCnt = (NextPageExists && (pageNo >= this.filecountedTillPageNo)) ? 1: 0;
                return this.filesCount + nextPgCnt;
            }
        }
        /// <summary>
        /// Returns 0 for every item; folders are not counted.
        /// </summary>
        public override int FoldersCount
        {
            get
            {
                return 0;
            }
        }
        #region Common Members

        public override bool IsItemSelected { get; set; }

        #endregion Common Members
        public override bool IsTemporaryNode { get; set; }

        /// <summary>
        /// Adds the paths of this folder's non-folder children to pathsList, skipping those whose
        /// display name is in excludeList and paths already present. A separate local enumerator is
        /// used, so the paging state is untouched.
        /// </summary>
        public override void FillFilePaths(System.Collections.ObjectModel.Collection<string> pathsList, System.Collections.ObjectModel.Collection<string> excludeList)
        {
            SHCONTF flags = SHCONTF.SHCONTF_NONFOLDERS | SHCONTF.SHCONTF_INCLUDEHIDDEN;
            IEnumIDList eid = null;
            uint hr = ShellFolder.EnumObjects(IntPtr.Zero, flags, out eid);

            if (hr == 0)
            {
                IntPtr pIDLChild = IntPtr.Zero;
                int iGotchild = 0;

                eid.Next(1, out pIDLChild, out iGotchild);//Fetch the next item

                // Reject invalid ID list --
                while (!pIDLChild.Equals(IntPtr.Zero) && iGotchild == 1)
                {
                    // Built only to read DisplayName and Path; the combined ID list is what gives
                    // the child its absolute path.
                    DataSourceShell shell = new DataSourceShell(shellRoot, pIDLChild, this, false, SpecialFolderType.None);

                    #region Compile List of Files
                    bool ignore = false;
                    // The match is exact and case-sensitive against the display name, not the
                    // path.
                    for (int i = 0; i < excludeList.Count; i++)
                    {
                        if (excludeList[i] == shell.DisplayName)
                        {
                            ignore = true;
                        }
                    }
                    if (!ignore)
                    {
                        bool exists = false;
                        for (int i = 0; i < pathsList.Count; i++)
                        {
                            if (pathsList[i] == shell.Path)
                            {
                                exists = true;
                            }
                        }
                        if (!exists)
                        {
                            pathsList.Add(shell.Path);
                        }
                    }
                    #endregion Compile List of Files
                    // Each relative child ID list is freed before the next Next call.
                    Marshal.FreeCoTaskMem(pIDLChild);
                    pIDLChild = IntPtr.Zero;
                    iGotchild = 0;
                    eid.Next(1, out pIDLChild, out iGotchild);
                }
            }
            // Released even when enumeration did not start, as long as EnumObjects returned an
            // object.
            if (eid != null)
            {
                Marshal.ReleaseComObject(eid);
            }
            return;

        }

        #region IDisposable Members

        /// <summary>
        /// Releases the enumerator and frees ptrIDL; nulling and zeroing them makes a repeat call,
        /// such as from the finalizer after Dispose, a no-op.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (pEnum != null)
            {
                Marshal.ReleaseComObject(pEnum);
                pEnum = null;
            }
            if (!ptrIDL.Equals(IntPtr.Zero))//make sure its not called multiple times when called as a part of destructor
            {
                Marshal.FreeCoTaskMem(ptrIDL);
                ptrIDL = IntPtr.Zero;
            }
        }
        /// <summary>
        /// After explicit disposal the finalizer has nothing left to free, so it is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
