namespace Mirilix.FeatureFlags.Core
{
    /// <summary>
    /// Member names are the keys stored in the XML file and matched against cloud flag names.
    /// Renaming a member orphans its stored value.
    /// </summary>
    public enum FeatureFlagDefinition
    {
        Testing,
        Testing2,

        Analytics,

        CompareDocumentsClassic,
        RevuCreateSessionWpf,
        RevuMarkupCaptureImage,

        ToolChestUseNew,
        ToolChestShowBoth,

        RevuFeaturePopover,
        RevuSignInWebView,
        RevuUseFixedWebView,
        RevuWebViewWebTab,
        RevuStitching,
        RevuSelectionCycle,
        RevuCloudToolSets,

        RevuStudioThreatDetection,

        IETClickTracking,

        CacheIssues,

        ToolbarManagerRefactor,
        ToolSetHasImages,
        ToolChestMigration,

        // The main program reads these: the tool chest's flags (number keys go to the tool set view model, the tool
        // chest's properties mode, its selected tool set item, the tool set multi-select interactions) and the menu's
        // classic compare item, shown beside the intelligent compare.
        ToolChestEnabled,
        OpenNewToolChest,
        ToolSetUpdate,
        ToolSetMultiSelect,
        IntelligentCompare,

        // The markup legend wizard reads it: on, it watches the tool set model's tool sets, off, the classic tool chest's.
        ToolsetsOnDesktopClient,

        // The project file descriptions of the collaboration client read it: on, they keep the server's threat scan result.
        ThreatManagement,

        // Stamp editing reads it: on, a locked manual stitching snapshot stamp moves only along the stitching line.
        stitching_zone_hints,

        // The collaboration project view reads it: on, a download copy warns first when a file in it is infected or suspicious.
        UploadDownloadSuspiciousFileScan,

        // The wheel device's tool chest function reads it: on, it drives the unified tool chest (the tool set view
        // model), off, the classic tool chest's tab.
        RevuUnifiedToolChest,
    }
}
