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
    }
}
