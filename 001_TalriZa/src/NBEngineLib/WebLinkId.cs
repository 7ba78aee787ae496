/*
 * Lists web link identifiers as an int-backed enum. Its TypeIdentifier scope GUID and name let the
 * runtime treat it as the same type as any other type carrying that pair, so each number must stay
 * exactly as declared for values exchanged through that equivalent type to keep their meaning.
 * Members are declared in ascending numeric order with gaps between blocks. WebLink_Invalid at
 * zero and WebLink_Max, one above the largest identifier, bracket them.
 */
#region Usings
using System.Runtime.InteropServices;
#endregion

namespace NBEngineLib
{
    /// <summary>
    /// Identifiers of the web links known to the backup engine.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.WebLinkId")]
    public enum WebLinkId : int
    {
        /// <summary>
        /// Zero is default(WebLinkId), so an unassigned field, a new array slot or the result of a
        /// failed Enum.TryParse reads as this member instead of a real link.
        /// </summary>
        WebLink_Invalid = 0,
        /// <summary>
        /// Every real identifier has nine digits, from 111000003 up to 121130020, far below the int
        /// limit of 2147483647, so the int backing holds them all without overflow.
        /// </summary>
        WebLink_EllemexComMain = 111000003,
        WebLink_Privacy = 111000066,
        WebLink_Ellemex_EULA = 111000197,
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
        /// <summary>
        /// Neighbouring members need not be consecutive: 111003063 follows 111000764, and the
        /// numbers in such gaps are not declared.
        /// </summary>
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
        /// <summary>
        /// UCBA01 through UCBA20 take 111061101 through 111061120, so the two-digit suffix equals
        /// the value minus 111061100; for example 111061107 is WebLink_Shop_LIC_UCBA07. Only 1 to
        /// 20 map this way, since 111061121 is not declared.
        /// </summary>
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
        /// <summary>
        /// WebLink_FAProductRequired through WebLink_NoSerialsFound fill 111061150 to 111061159
        /// without gaps.
        /// </summary>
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
        /// <summary>
        /// 111061160 is skipped, so (WebLinkId)111061160 still compiles and runs, but
        /// Enum.IsDefined returns false for it and ToString gives the digits rather than a name.
        /// </summary>
        WebLink_FAMP3ProLimited = 111061161,
        WebLink_SpecialOffer_Shortcut = 111061162,
        WebLink_SpecialOffer_NSS_Launcher = 111061163,
        WebLink_SpecialOffer_NSS_Balloon = 111061164,
        WebLink_ModifiedLicense = 111061165,
        WebLink_RetailPatentActivationFAQ = 111061500,
        /// <summary>
        /// 111061501 is likewise skipped between WebLink_RetailPatentActivationFAQ and
        /// WebLink_PAFailedOnce.
        /// </summary>
        WebLink_PAFailedOnce = 111061502,
        WebLink_PAFailedMax = 111061503,
        WebLink_PAFailedPirate = 111061504,
        /// <summary>
        /// This name is spelled Weblink with a lower-case l, unlike its neighbours, so a
        /// case-sensitive Enum.Parse finds it only as Weblink_GenericOffer.
        /// </summary>
        Weblink_GenericOffer = 111061619,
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
        /// The thirteen members from WebLink_GSA_BIU to WebLink_WAP_FreeTools occupy 111124001 to
        /// 111124013 in steps of one.
        /// </summary>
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
        WebLink_Shop_NCOM_ActiveXSerialcheck = 111999614,
        WebLink_Shop_NCOM_SerialfinderSerialcheck = 111999701,
        WebLink_Shop_NCOM_NewsletterSerialcheck = 111999714,
        /// <summary>
        /// The leading digits change from 111 to 121 here, yet declaration order still matches
        /// numeric order, so Enum.GetValues, which sorts by value, lists the members in the order
        /// written.
        /// </summary>
        WebLink_Shop_BIU_N12ImageTool = 121003112,
        WebLink_NKM_Missing_BD_Player = 121087801,
        /// <summary>
        /// The twenty download members take 121130001 to 121130020 consecutively; adding n to
        /// 121130000 gives the nth of them for n from 1 to 20.
        /// </summary>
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
        /// <summary>
        /// WebLink_Max is 121130020 plus one, one above
        /// WebLink_NV12_Whole_Content_Package_Download, the largest other value; a member added at
        /// 121130021 or higher would no longer fall below it.
        /// </summary>
        WebLink_Max = 121130021,
    }
}
