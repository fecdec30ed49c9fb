/*
 * Maps named help topics to relative .htm file names through public string constants grouped by
 * screen or topic family. Callers read them statically, so there is no shared state and no call
 * order. Several topics resolve to the same file, so a name identifies a topic rather than a
 * distinct page.
 */
namespace Velnelix.Mivoza.Util {
  /// <summary>
  /// Lists relative URLs of the help topics.
  /// </summary>
  public class HelpTopics {
    /// <summary>
    /// Every member is a const and needs no instance, so this constructor does nothing.
    /// </summary>
    public HelpTopics() { }

    #region Process MainTab Help page
    /// <summary>
    /// Each value is a bare file name with no directory or anchor, so the caller must join it to
    /// the location of the help files. Const values are copied into referencing assemblies at
    /// compile time, so a changed value takes effect only after those callers are rebuilt.
    /// </summary>
    public const string GettingStartedPage = @"intro.htm";
    public const string IdentificationPage = @"identpack.htm";
    /// <summary>
    /// Sections are separate files, not anchors inside the page file: the general section of the
    /// identification page opens properties.htm, not identpack.htm.
    /// </summary>
    public const string IdentificationGeneralSection = @"properties.htm";
    public const string IdentificationTitleSection = @"title.htm";
    public const string IdentificationSummarySection = @"summary.htm";
    public const string IdentificationDetectVersionSection = @"detver.htm";
    public const string IdentificationTargetAppSection = @"targetapps.htm";
    public const string DetectInstallPage = @"detinstall.htm";
    public const string DependenciesPage = @"defdepend.htm";
    public const string SeverityPage = @"assignsev.htm";
    public const string InstallPage = @"instsetup.htm";
    public const string InstallInstallSection = @"instdetails.htm";
    public const string InstallUninstallSection = @"undetails.htm";
    public const string InstallManualSection = @"mandetails.htm";
    /// <summary>
    /// Plain and verbatim literals give identical values here, since none of these strings holds a
    /// backslash or quote.
    /// </summary>
    public const string FilesPage = "deffiles.htm";
    public const string FilesInstallSection = @"installer.htm";
    public const string FilesExternalSection = @"external.htm";
    public const string FilesReadmeSection = @"readme1.htm";
    public const string FilesLicenseSection = @"license1.htm";
    public const string XmlViewDialogPage = "xmldesc.htm";

    #endregion

    #region Predefined CAR Help pages

    /// <summary>
    /// These file names start with an underscore, while the And, Or and Not topics below do not.
    /// </summary>
    public const string AddRemoveProgramsPage = @"_AddRem.htm";
    public const string BiosPage = @"_Bios.htm";
    public const string BiosDatePage = @"_BiosDate.htm";
    public const string CoreqPage = @"_Coreq.htm";
    public const string DriverPage = @"_Driver.htm";
    public const string EmbeddedControllerVersionPage = @"_EmbedCon.htm";
    public const string ExternalDetectionPage = @"_ExternDet.htm";
    public const string FileExistsPage = @"_FileExists.htm";
    public const string FileDatePage = @"_FileDate.htm";
    public const string FileVersionPage = @"_FileVer.htm";
    public const string FreeSpacePage = @"_FreeSpace.htm";
    public const string HDDPage = @"_HDD.htm";
    public const string IoctlPage = @"_Ioctl.htm";
    public const string MemDetectPage = @"_MemDetect.htm";
    public const string OpticalDriveDetectionPage = @"_OpticalDriveDetection.htm";
    public const string OSPage = @"_OS.htm";
    public const string OSLangPage = @"_OSLang.htm";
    public const string OSNLangPage = @"_OSNLang.htm";
    public const string PnPIDPage = @"_PnPID.htm";
    public const string RegistryKeyPage = "_RegKey.htm";
    public const string RegistryKeyValuePage = @"_RegKeyV.htm";
    public const string SupportedSystemPage = @"_SupSys.htm";
    public const string SystemVendorPage = @"_SysVend.htm";
    public const string AndPage = @"And.htm";
    public const string OrPage = @"Or.htm";
    public const string NotPage = @"Not.htm";

    #endregion

    #region Boot medium settings and main application help files

    public const string SettingsDialogPage = @"settings.htm";
    public const string GeneralInfoPage = @"working.htm";
    /// <summary>
    /// Shares working.htm with GeneralInfoPage, so both topics open the same page.
    /// </summary>
    public const string CommandMenuSection = @"working.htm";

    #endregion

    #region Main tab help

    public const string CPUPage = @"_CPUArch.htm";

    #endregion

    #region URLs for SSMC Extras Help

    /// <summary>
    /// The page and its overview both resolve to defurl.htm, while the sub-sections get their own
    /// files.
    /// </summary>
    public const string ExtrasUrlPage = @"defurl.htm";
    public const string ExtrasUrlPageOverView = @"defurl.htm";
    public const string ExtrasUrlPageSubSection = @"url.htm";
    public const string ExtrasUrlPageImageSection = @"image.htm";

    #endregion

    #region DetectInstall Paragraph SSMC Extras Help

    /// <summary>
    /// All three topics here resolve to the same file as DetectInstallPage. The dependence and
    /// files groups below likewise reuse the DependenciesPage and FilesPage values.
    /// </summary>
    public const string ExtrasDetectInstallPage = @"detinstall.htm";
    public const string ExtrasDetectInstallPageOverview = @"detinstall.htm";
    public const string ExtrasDetectInstallPageGeneral = @"detinstall.htm";

    #endregion

    #region Dependence Page SSMC Extras Help

    public const string ExtrasDependencePage = @"defdepend.htm";
    public const string ExtrasDependencePageOverview = @"defdepend.htm";
    public const string ExtrasDependencePageGeneral = @"defdepend.htm";

    #endregion

    #region Files Tab SSMC Extras Help

    /// <summary>
    /// The external sub-section opens deffiles.htm, unlike FilesExternalSection, which opens
    /// external.htm.
    /// </summary>
    public const string ExtrasFilesPage = @"deffiles.htm";
    public const string ExtrasFilesPageOverview = @"deffiles.htm";
    public const string ExtrasFilesPageExternalSubSection = @"deffiles.htm";

    #endregion

    #region Main Help page for SSMC Extras

    /// <summary>
    /// Every topic here opens working.htm, the same file as GeneralInfoPage.
    /// </summary>
    public const string ExtrasPage = @"working.htm";
    public const string ExtrasPageOverview = @"working.htm";
    public const string ExtrasPageMenu = @"working.htm";
    public const string ExtrasPageNavigation = @"working.htm";

    #endregion

    #region SSMC Extras Identification Tab Help

    /// <summary>
    /// Matches the identification constants above file for file, except that the overview reuses
    /// the page file. There is no counterpart of the detect-version section.
    /// </summary>
    public const string ExtrasIdentificationPage = @"identpack.htm";
    public const string ExtrasIdentificationOverview = @"identpack.htm";
    public const string ExtrasIdentificationGeneralSection = @"properties.htm";
    public const string ExtrasIdentificationTitleSection = @"title.htm";
    public const string ExtrasIdentificationSummarySection = @"summary.htm";
    public const string ExtrasIdentificationTargetAppSection = @"targetapps.htm";

    #endregion
  }
}
