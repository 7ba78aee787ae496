/*
 * Declares the managed side of a COM engine library: two dispinterface event delegates and
 * signatures, numeric enums passed to and from the engine, and coclass wrappers whose members the
 * runtime forwards to native objects. A caller creates a wrapper class, which activates the COM
 * object registered under its Guid. It then reads and writes values through GetProperty or
 * SetProperty, keyed by one of the property enums. Values cross as VARIANTs boxed in object, or as
 * IUnknown pointers that the caller casts further. Every explicit number here must match the
 * native type library, so renumbering breaks the binding silently.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    /// <summary>
    /// Carries no arguments, so a handler gets no device data through the call itself.
    /// ComVisible(false) keeps this delegate type from being exported to COM.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INBEngineEvents_UPnPDeviceFoundEventHandler();

    /// <summary>
    /// The values 0, 1 and 2 are distinct bits and could be OR-ed together. Because the enum lacks
    /// [Flags], though, a combined value of 3 prints as "3" rather than as two names.
    /// </summary>
    public enum __MIDL___MIDL_itf_NBEngine_0001_0064_0005
    {
        eNBImageFileFlagNone = 0,
        eNBImageFileFlagDetailedInfo = 1,
        eNBImageFileFlagIgnoreDirty = 2,
    }
    
    /// <summary>
    /// Zero is the only success value and every failure is negative, so a caller can test for less
    /// than zero instead of listing each error case.
    /// </summary>
    public enum __MIDL___MIDL_itf_NBEngine_0001_0064_0006
    {
        eResultSuccess = 0,
        eResultError = -1,
        eResultDirtyVolume = -2,
        eResultImageNotFound = -3,
    }
    
    /// <summary>
    /// Ordinal keys from 0 to 5 select one property of a key/value item. Any reordering would make
    /// the engine answer with a different property.
    /// </summary>
    public enum NB_NBKEYVALUEITEM_PROPERTY_TYPE : int
    {
        NB_NBKEYVALUEITEM_PROPERTY_DRIVENAME = 0,
        NB_NBKEYVALUEITEM_PROPERTY_RECOMMENDED = 1,
        NB_NBKEYVALUEITEM_PROPERTY_DRIVETYPE = 2,
        NB_NBKEYVALUEITEM_PROPERTY_DRIVELABEL = 3,
        NB_NBKEYVALUEITEM_PROPERTY_FREESIZE = 4,
        NB_NBKEYVALUEITEM_PROPERTY_TOTALSIZE = 5,
    }
    
    /// <summary>
    /// UnKnown is -1, outside the 0 to 6 range of real categories. A default(PATHLIST_TYPE), which
    /// is 0, is therefore Custom, not UnKnown.
    /// </summary>
    public enum PATHLIST_TYPE : int
    {
        UnKnown = -1,
        Custom = 0,
        Personal = 1,
        Documents = 2,
        Music = 3,
        Images = 4,
        Videos = 5,
        AllLocalFiles = 6,
    }
    
    /// <summary>
    /// The only member is 1, so default(NB_HISTORY_LIST_PROPERTY_TYPE), which is 0, matches no
    /// name.
    /// </summary>
    public enum NB_HISTORY_LIST_PROPERTY_TYPE : int
    {
        NB_HISTORY_LIST_PROPERTY_DEFAULTJOBNAME = 1,
    }
    
    /// <summary>
    /// The values 1 and 2 are separate bits, so both can be set in one int. Test them with a
    /// bitwise AND rather than with equality.
    /// </summary>
    public enum NB_IMAGEREADE_RESTORE_FLAG : int
    {
        NBIR_RESOTRE_FLAG_NEED_RESTORE = 1,
        NBIR_RESTORE_FLAG_MANUAL_SET = 2,
    }
    
    /// <summary>
    /// Used as the key for PathItemClass.GetProperty and SetProperty.
    /// </summary>
    public enum NB_PATH_ITEM_PROPERTY : int
    {
        /// <summary>
        /// BEGIN (0) and END (7) bracket the named properties 1 to 6. A loop from BEGIN + 1 while
        /// below END visits each one; adding a property means moving END up.
        /// </summary>
        NB_PATH_ITEM_PROPERTY_BEGIN = 0,
        NB_PATH_ITEM_PROPERTY_NAME = 1,
        NB_PATH_ITEM_PROPERTY_DEVICE_UID = 2,
        NB_PATH_ITEM_PROPERTY_PATH = 3,
        NB_PATH_ITEM_PROPERTY_VOLUME_SERIAL_NUMBER = 4,
        NB_PATH_ITEM_PROPERTY_SYMBOLIC_LINK = 5,
        NB_PATH_ITEM_PROPERTY_MEDIUM_TYPE = 6,
        NB_PATH_ITEM_PROPERTY_END = 7,
    }
    
    /// <summary>
    /// PATHS, at 0, is the only collection key GetCollection and SetCollection can name.
    /// </summary>
    public enum NB_PATHLIST_ITEM_COLLECTION : int
    {
        NB_PATHLIST_ITEM_COLLECTION_PATHS = 0,
    }
    
    /// <summary>
    /// Keys PathListItemClass.GetProperty and SetProperty. The real properties are 1 to 4,
    /// bracketed by BEGIN (0) and END (5).
    /// </summary>
    public enum NB_PATHLIST_ITEM_PROPERTY : int
    {
        NB_PATHLIST_ITEM_PROPERTY_BEGIN = 0,
        NB_PATHLIST_ITEM_PROPERTY_TYPE = 1,
        NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT = 2,
        NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED = 3,
        NB_PATHLIST_ITEM_PROPERTY_FILTER_NAME = 4,
        NB_PATHLIST_ITEM_PROPERTY_END = 5,
        /// <summary>
        /// Aliases IS_EXCLUDED, so both names mean 3. Which of the two names Enum.ToString returns
        /// for 3 is not defined, so code should not compare formatted names.
        /// </summary>
        NB_PATHLIST_ITEM_PROPERTY_EXCLUDE = NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED,
    }

    /// <summary>
    /// As an IDispatch-only interface, its methods are reached through IDispatch::Invoke by the
    /// DispId numbers, not by vtable order. The numbers, rather than the declaration order, must
    /// match the source of the events.
    /// </summary>
    [ComImport, Guid("58858998-DDF4-4FF2-A94F-30EF5300258E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IHistoryListEvents
    {
        /// <summary>
        /// Takes no arguments; DispId 1 is the identifier the dispatch call uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void PreLoadBackups();

        /// <summary>
        /// Passes the outcome as an NB_ERROR_CODE, so a listener learns success or failure only
        /// from this argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void PostLoadBackups(NB_ERROR_CODE eResult);
    }

    /// <summary>
    /// Has the same parameter as PostLoadBackups, so a handler of this type can receive that
    /// event's result directly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IHistoryListEvents_PostLoadBackupsEventHandler(NB_ERROR_CODE eResult);

    /// <summary>
    /// Parameterless, matching PreLoadBackups.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IHistoryListEvents_PreLoadBackupsEventHandler();

    /// <summary>
    /// Creating this class with new activates the COM object registered under the Guid.
    /// ClassInterfaceType.None means no class interface is generated, so its members are reached
    /// through the interfaces it lists.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("672ADEC9-A4E4-4B3D-AEA0-272D23172B17")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class PathItemClass : IPathItem, PathItem
    {
        /// <summary>
        /// The result is a VARIANT unpacked into object. An empty VARIANT arrives as null, so
        /// callers must check for null and the boxed type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([In] NB_PATH_ITEM_PROPERTY eType);

        /// <summary>
        /// vValue is marshalled as a VARIANT. The boxed .NET type decides the VARIANT type the
        /// engine receives, so passing an int where the engine expects a string changes what it
        /// sees.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void SetProperty([In] NB_PATH_ITEM_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// Built the same way as PathItemClass, but under its own Guid. It adds a collection channel
    /// beside the property channel.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("D840AA4E-9DD8-44F6-A9F7-12B3DF90DB5C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class PathListItemClass : IPathListItem, PathListItem
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([In] NB_PATHLIST_ITEM_PROPERTY eType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void SetProperty([In] NB_PATHLIST_ITEM_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);

        /// <summary>
        /// Returns a raw IUnknown as object. The caller must cast it to whatever interface the
        /// engine's collection supports; the signature does not name one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NB_PATHLIST_ITEM_COLLECTION eType);

        /// <summary>
        /// The collection goes in as an IUnknown pointer, so any COM-visible object can be passed.
        /// The engine alone decides whether it accepts it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void SetCollection([In] NB_PATHLIST_ITEM_COLLECTION eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
    }

    /// <summary>
    /// A wrapper for a network device that only reads: it has no setters, and its three getters are
    /// dispatched as DispIds 1 to 3.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("90B923EA-6BC1-4D81-891B-3735CE946F3C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class UPnPDeviceClass : IUPnPDevice, UPnPDevice
    {
        /// <summary>
        /// The name comes back as a VARIANT in object. Treat it as possibly null rather than assume
        /// a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetFriendlyName();

        /// <summary>
        /// Returns an IUnknown the caller must cast to reach the share list. The element type is
        /// not fixed by this signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetSharePaths();

        /// <summary>
        /// Like GetFriendlyName, the address is a VARIANT whose boxed type the caller must check
        /// before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetIP();
    }

    /// <summary>
    /// Values are implicit and sequential from 0. eWorkFileNormalBackup is 0, eWorkDriveBackup
    /// works out to 4, and eNoWorkType to 22. Inserting a member anywhere but the end shifts every
    /// later value.
    /// </summary>
    public enum WorkType : int
    {
        eWorkFileNormalBackup = 0,
        eWorkFileIncrementalBackup,
        eWorkFileUpdateBackup,
        eWorkFileDifferentialBackup,
        /// <summary>
        /// This is the fifth member, so its value is 4.
        /// </summary>
        eWorkDriveBackup,
        eWorkDriveIncrementalBackup,
        eWorkOnlineBackup,
        eWorkLocalBackup,
        eWorkOnlineDelete,
        eWorkDriveRestore,
        eWorkDriveVerify,
        eWorkDriveMerge,
        eWorkFileVerify,
        eWorkFileRestore,
        eWorkOnlineRestore,
        eWorkLocalRestore,
        eWorkCreateFiles,
        eWorkCreateBootDisc,
        eWorkCreateSyncClient,
        eWorkOnlineSynchronize,
        eWorkSync,
        eWorkDeleteFiles,
        /// <summary>
        /// As the last of 23 members it is 22. Adding a member after it keeps the earlier values
        /// unchanged.
        /// </summary>
        eNoWorkType,
    }

    /// <summary>
    /// Every value is explicit and below int.MaxValue (2147483647), so the int base type holds them
    /// all. The declaration order is not numeric order, so nothing may rely on enumerating the
    /// members sorted.
    /// </summary>
    public enum WebLinkId : int
    {
        /// <summary>
        /// 0 is also default(WebLinkId), so an uninitialised field already reads as
        /// WebLink_Invalid.
        /// </summary>
        WebLink_Invalid = 0,
        WebLink_EllemexComMain = 111000003,
        WebLink_Privacy = 111000066,
        WebLink_Ellemex_TrialN12 = 111000154,
        WebLink_Ellemex_EULA = 111000197,
        WebLink_Ellemex_TrialN12BuyButton = 111000244,
        WebLink_Ellemex_TrialN12Running = 111000354,
        WebLink_Ellemex_TrialN12Expired = 111000454,
        WebLink_DellUpdate = 111000548,
        WebLink_DellUpdateHidden = 111000549,
        WebLink_DellManuals = 111000555,
        WebLink_DellInstallerUpgradeAccount = 111000564,
        WebLink_NBR_NE_XP_LUA = 111000565,
        WebLink_PelteVelUpdate = 111000648,
        WebLink_PelteVelUpdateHidden = 111000649,
        WebLink_PelteVelManuals = 111000655,
        WebLink_PelteVelInstallerUpgradeAccount = 111000664,
        WebLink_FirstStartWAP = 111000665,
        WebLink_FirstStartGSA = 111000666,
        WebLink_SharpUpdate = 111000748,
        WebLink_SharpUpdateHidden = 111000749,
        WebLink_SharpManuals = 111000755,
        WebLink_SharpInstallerUpgradeAccount = 111000764,
        WebLink_BIU_Tutorials = 111003063,
        WebLink_SleepingDialog = 111003076,
        WebLink_GPL = 111003089,
        WebLink_ImageTool = 111003111,
        WebLink_NR_Manuals = 111012001,
        WebLink_NR_Tutorials = 111012002,
        WebLink_NR_EllemexComMain = 111012003,
        WebLink_MicrosoftKB825116 = 111016056,
        WebLink_NV_Tutorials = 111016198,
        WebLink_NV_Help = 111016616,
        WebLink_NV_EditingClipArt = 111016674,
        WebLink_NV_AuthoringMenuTemplate = 111016675,
        WebLink_NV_EditingMovieTheme = 111016676,
        WebLink_NV_More_PIP_Templates = 111016677,
        WebLink_OnlineShop = 111061006,
        WebLink_Download = 111061007,
        WebLink_Support = 111061016,
        WebLink_TemplatePackage = 111061057,
        WebLink_Shop_LIC_UCBA01 = 111061101,
        WebLink_Shop_LIC_UCBA02 = 111061102,
        WebLink_Shop_LIC_UCBA03 = 111061103,
        WebLink_Shop_LIC_UCBA04 = 111061104,
        WebLink_Shop_LIC_UCBA05 = 111061105,
        WebLink_Shop_LIC_UCBA06 = 111061106,
        WebLink_Shop_LIC_UCBA07 = 111061107,
        WebLink_Shop_LIC_UCBA08 = 111061108,
        WebLink_Shop_LIC_UCBA09 = 111061109,
        WebLink_Shop_LIC_UCBA10 = 111061110,
        WebLink_Shop_LIC_UCBA11 = 111061111,
        WebLink_Shop_LIC_UCBA12 = 111061112,
        WebLink_Shop_LIC_UCBA13 = 111061113,
        WebLink_Shop_LIC_UCBA14 = 111061114,
        WebLink_Shop_LIC_UCBA15 = 111061115,
        WebLink_Shop_LIC_UCBA16 = 111061116,
        WebLink_Shop_LIC_UCBA17 = 111061117,
        WebLink_Shop_LIC_UCBA18 = 111061118,
        WebLink_Shop_LIC_UCBA19 = 111061119,
        WebLink_Shop_LIC_UCBA20 = 111061120,
        WebLink_FAProductRequired = 111061150,
        WebLink_FADownloadRequired = 111061151,
        WebLink_FATrial = 111061152,
        WebLink_FATrialExpired = 111061153,
        WebLink_Trial = 111061154,
        WebLink_TrialExpired = 111061155,
        WebLink_Trial2OEMSwitch = 111061156,
        WebLink_NotStartable = 111061157,
        WebLink_NonLicensedUsageOffer = 111061158,
        WebLink_NoSerialsFound = 111061159,
        WebLink_FAMP3ProLimited = 111061161,
        WebLink_SpecialOffer_Shortcut = 111061162,
        WebLink_SpecialOffer_NSS_Launcher = 111061163,
        WebLink_SpecialOffer_NSS_Balloon = 111061164,
        WebLink_ModifiedLicense = 111061165,
        WebLink_RetailPatentActivationFAQ = 111061500,
        WebLink_PAFailedOnce = 111061502,
        WebLink_PAFailedMax = 111061503,
        WebLink_PAFailedPirate = 111061504,
        Weblink_GenericOffer = 111061619,
        Weblink_LIC_N11SleepingDialog = 111061620,
        WebLink_Shop_NCC_N11_Upgrade = 111063002,
        WebLink_NKM_MoreThemes = 111087673,
        WebLink_NKM_Tutorials = 111087682,
        WebLink_NKM_Manuals = 111087683,
        WebLink_Shop_NKM_NMITAdvDialogBuy = 111087711,
        WebLink_Shop_NKM_NMITAdvDialogLearnmore = 111087712,
        WebLink_NKM_AboutPlugins = 111087713,
        WebLink_Shop_NKM_DataBurningUpgradeButton = 111087722,
        WebLink_Shop_NKM_DiscCopyUpgradeButton = 111087723,
        WebLink_Shop_NKM_DataBurningAdGraphic = 111087724,
        WebLink_Shop_NKM_DiscCopyAdGraphic = 111087725,
        WebLink_Shop_NKM_AdDialog = 111087726,
        WebLink_NKM_Photobook_Start = 111087740,
        WebLink_NKM_Photobook_Help = 111087741,
        WebLink_NKM_Kwick_Registration = 111087742,
        WebLink_NKM_Kwick_Terms = 111087743,
        /// <summary>
        /// These values belong between the 1110007xx and 1110010xx entries numerically, yet appear
        /// here. This shows again that declaration order does not follow value.
        /// </summary>
        WebLink_EllemexMobileSyncUpdate = 111000848,
        WebLink_EllemexMobileSyncUpdateHidden = 111000849,
        WebLink_EllemexMobileSyncManuals = 111000855,
        WebLink_EllemexMobileSyncInstallerUpgradeAccount = 111000864,
        Weblink_LIC_N11SleepingDialogOnlineCheck = 111061621,
        WebLink_GSA_BIU = 111124001,
        WebLink_GSA_NBR = 111124002,
        WebLink_GSA_NKM = 111124003,
        WebLink_GSA_NRE = 111124004,
        WebLink_GSA_NV = 111124005,
        WebLink_GSA_Manuals = 111124006,
        WebLink_GSA_Contact = 111124007,
        WebLink_WAP_Contact = 111124008,
        WebLink_GSA_MyEllemex = 111124009,
        WebLink_GSA_EllemexForums = 111124010,
        WebLink_WAP = 111124011,
        WebLink_GSA = 111124012,
        WebLink_WAP_FreeTools = 111124013,
        WebLink_GSA_Online_Check = 121000001,
        WebLink_GSA_Index = 121000002,
        WebLink_WAP_Online_Check = 121000003,
        WebLink_WAP_Index = 121000004,
        WebLink_NBR12_NE12_Download_Free_Tools = 121000005,
        WebLink_Shop_BIU_N12ImageTool = 121003112,
        WebLink_Shop_NCC_Upgrade = 121063002,
        WebLink_NKM_Missing_BD_Player = 121087801,
        WebLink_NBLPL_NoBDPlayback = 121099001,
        WebLink_NBLPL_CannotPlayMedia = 121099002,
        WebLink_NV12_Sample_Image_Pack_Download = 121130001,
        WebLink_NV12_Sample_Video_Pack_Download = 121130002,
        WebLink_NV12_Effect_Template_Pack_Download = 121130003,
        WebLink_NV12_Transition_Template_Pack_Download = 121130004,
        WebLink_NV12_Transition_Template_Pack2_Download = 121130005,
        WebLink_NV12_Transition_Template_Pack3_Download = 121130006,
        WebLink_NV12_Clipart_Template_Pack_Download = 121130007,
        WebLink_NV12_PiP_Template_Pack_Download = 121130008,
        WebLink_NV12_PiP_Template_Pack2_Download = 121130009,
        WebLink_NV12_PiP_Template_Pack3_Download = 121130010,
        WebLink_NV12_Movie_Theme_Template_Pack_Download = 121130011,
        WebLink_NV12_Movie_Theme_Template_Pack2_Download = 121130012,
        WebLink_NV12_Movie_Theme_Template_Pack3_Download = 121130013,
        WebLink_NV12_Movie_Theme_Template_Pack4b_Download = 121130014,
        WebLink_NV12_Movie_Theme_Template_Pack5_Download = 121130015,
        WebLink_NV12_Movie_Theme_Template_Pack6_Download = 121130016,
        WebLink_NV12_Menu_Template_Pack_Download = 121130017,
        WebLink_NV12_Menu_Template_Pack2_Download = 121130018,
        WebLink_NV12_Menu_Template_Pack3_Download = 121130019,
        WebLink_NV12_Whole_Content_Package_Download = 121130020,
        WebLink_WTN_DownloadContentPacks = 151149002,
        WebLink_WTN_DownloadNCD = 151149011,
        WebLink_WTN_DownloadNWE = 151149012,
        WebLink_WTN_DownloadNSTX = 151149013,
        WebLink_Shop_WTN_SpecialOffer_NKMH = 151149087,
        WebLink_Shop_WTN_SpecialOffer_NBLPL = 151149099,
        WebLink_Shop_WTN_SpecialOffer_News = 151149101,
        WebLink_Shop_WTN_SpecialOffer_NBR = 151149145,
        WebLink_Shop_WTN_SpecialOffer_NE = 151149146,
        WebLink_Shop_WTN_SpecialOffer_NV = 151149147,
        WebLink_Shop_WTN_SpecialOffer_NBIU = 151149148,
        WebLink_Shop_WTN_SpecialOffer_NTRA = 151149153,
        WebLink_Shop_WTN_SpecialOffer_NR = 151149154,
        WebLink_Shop_WTN_SpecialOffer_NDD = 151149155,
        WebLink_Shop_WTN_SpecialOffer_NMB = 151149619,
        WebLink_NR_AdvDiscToDevice = 151154001,
        WebLink_WTN_TutorialsXML = 153149001,
        WebLink_WTN_NewsImage1024 = 153149021,
        WebLink_WTN_NewsImage1366 = 153149022,
        WebLink_WTN_NewsImage1600 = 153149023,
        WebLink_WTN_NewsImage1920 = 153149024,
        WebLink_NPI_InstallN11Win8 = 111998001,
        WebLink_SystemUpdate = 111998015,
        WebLink_WER_Response_Ellemex3 = 111998021,
        WebLink_WER_Response_Ellemex4 = 111998022,
        WebLink_WER_Response_Ellemex5 = 111998023,
        WebLink_WER_Response_Ellemex55 = 111998024,
        WebLink_ManualsAndHelpFiles = 111998025,
        WebLink_WER_Response_Ellemex6 = 111998032,
        WebLink_TheFreeImageProject = 111998045,
        WebLink_CxImage = 111998046,
        WebLink_Comctl32RedistDownload = 111998048,
        WebLink_LightScribe = 111998049,
        WebLink_DCOM95Redistributables = 111998050,
        WebLink_DirectXHome = 111998051,
        WebLink_IEDownloads = 111998052,
        WebLink_WindowsMediaPlayer = 111998053,
        WebLink_SoftPhoneDXDownload = 111998054,
        WebLink_GeneralCleanTool = 111998055,
        WebLink_DriveRestore = 111998088,
        WebLink_PRQStarter = 111998099,
        WebLink_UNDEF_TVWizardFrequencyUpdate = 111998531,
        WebLink_Windows8 = 111998532,
        WebLink_Photo_Crayon_EULA = 111998533,
        WebLink_NPI_InstallTracking = 153998094,
        WebLink_NPI_UninstallTracking = 153998413,
        WebLink_NPI_UpdateTracking = 153998794,
        WebLink_Shop_NCOM_ActiveXSerialcheck = 111999614,
        WebLink_Shop_NCOM_SerialfinderSerialcheck = 111999701,
        WebLink_Shop_NCOM_NewsletterSerialcheck = 111999714,
        /// <summary>
        /// This is one above the largest other value, 153998794, so a range check of value below
        /// WebLink_Max admits every listed id. It also admits unlisted numbers in between, so use
        /// Enum.IsDefined when only named ids should pass.
        /// </summary>
        WebLink_Max = 153998795,
    }

}
