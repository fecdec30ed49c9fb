using System;

namespace Velnelix.Gui
{
    /// <summary>
    /// The screens the GUI controller can show in the main frame. Each IScreen reports one of
    /// these values, and the navigation items carry the value of the screen they open.
    /// </summary>
    public enum GuiScreen
    {
        Welcome,
        SelectSystemsToSearch,
        SelectPackages,
        DownloadPackages,
        DownloadSummary,
        NoPackagesFoundForCriteria,
        ShowPackages,
        CreateReport,
        ImportPackages,
        ImportReview,
        ImportDownload,
        ExportUpdates,
        ExportView,
        ExportProgress,
        ScheduleUpdates,
        RestoreHidden,
        ModifySettings,
        ViewHistory
    }
}
