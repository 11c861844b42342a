/*
 * Defines string constants that name licensed features and tells whether a given string is one of
 * their values. On its first call IsEntitlementKey uses reflection to gather every public const
 * string in the class into an ordinal set, and later calls are answered from that set. The
 * headings and the grouping of the constants play no part in this.
 * AEntitlementService.IsFeatureEntitled uses the set as a gate: values found here are checked
 * against the feature flags, and any other string is treated as entitled.
 */
namespace Mirilix.Core.Entitlement
{
    /// <summary>
    /// Callers pass the values, not the names, and IsFeatureEnabled looks those values up in the
    /// feature flags. Adding a public const string here makes its value gated. Removing one makes
    /// IsFeatureEntitled report that feature as always entitled.
    /// </summary>
    public class EntitlementKeys
    {
        // Content Management
        public const string AcroForms = "Acroforms";
        public const string ExcelLiveLink = "ExcelLiveLink";
        public const string Ocr = "Ocr";
        /// <summary>
        /// Only the value matters to the lookup; it is matched exactly like every other constant
        /// here.
        /// </summary>
        public const string Q = "Q";
        public const string Redaction = "Redaction";
        /// <summary>
        /// From here on, values carry an area prefix and a dot. The prefix is part of the key, so
        /// "HeadersFooters" on its own would not be recognised.
        /// </summary>
        public const string ContentManagementHeadersFooters = "ContentManagement.HeadersFooters";
        public const string ContentManagementCreateBookmarks = "ContentManagement.CreateBookmarks";
        public const string ContentManagementExportBookmarks = "ContentManagement.ExportBookmarks";
        public const string ContentManagementCreatePageLabels = "ContentManagement.CreatePageLabels";
        public const string ContentManagementFileAttachements = "ContentManagement.FileAttachments";
        public const string ContentManagementSnapshotCutErase = "ContentManagement.SnapshotCutErase";
        public const string ContentManagementInsertExtractDeleteRotate = "ContentManagement.InsertExtractDeleteRotate";
        public const string ContentManagementCompare = "ContentManagement.Compare";
        /// <summary>
        /// Name and value keep this spelling as written. Lookups compare the value ordinally, so
        /// editing the value changes which flag governs the feature.
        /// </summary>
        public const string ContentManagmenetColorProcessing = "ContentManagmenet.ColorProcessing";
        public const string ContentManagementStamps = "ContentManagement.Stamps";

        // Markup
        public const string MarkupCopyAnyType = "Markup.CopyAnyType";
        public const string MarkupTypewriter = "Markup.Typewriter";
        public const string MarkupNote = "Markup.Note";
        public const string MarkupHighlight = "Markup.Highlight";
        public const string MarkupPen = "Markup.Pen";
        public const string MarkupArc = "Markup.Arc";
        public const string MarkupPolyline = "Markup.Polyline";
        public const string MarkupRectangle = "Markup.Rectangle";
        public const string MarkupEllipse = "Markup.Ellipse";
        public const string MarkupPolygon = "Markup.Polygon";
        public const string MarkupCloudPlus = "Markup.CloudPlus";
        public const string MarkupImage = "Markup.Image";
        public const string MarkupStamp = "Markup.Stamp";
        public const string MarkupEraser = "Markup.Eraser";
        /// <summary>
        /// A value may hold more than one dot; it is still one whole key that nothing splits.
        /// </summary>
        public const string MarkupCalloutAddLeader = "Markup.Callout.AddLeader";
        public const string MarkupCalloutDeleteLeader = "Markup.Callout.DeleteLeader";
        public const string MarkupReviewText = "Markup.ReviewText";
        public const string MarkupStrikethrough = "Markup.Strikethrough";
        public const string MarkupSquiggly = "Markup.Squiggly";
        public const string MarkupUnderline = "Markup.Underline";

        // Specialty Markup
        public const string SpecialtyMarkupManageToolSets = "SpecialtyMarkup.ManageToolSets";
        public const string SpecialtyMarkupCalibrateToolSets = "SpecialtyMarkup.CalibrateToolSets";
        public const string SpecialtyMarkupCreateLegends = "SpecialtyMarkup.CreateLegends";
        public const string SpecialtyMarkupCaptureImage = "SpecialtyMarkup.CaptureImage";
        public const string SpecialtyMarkupCapture360 = "SpecialtyMarkup.Capture360";
        public const string SpecialtyMarkupCaptureVideo = "SpecialtyMarkup.CaptureVideo";
        public const string SpecialtyMarkupManageHatchPatterns = "SpecialtyMarkup.ManageHatchPatterns";
        public const string SpecialtyMarkupApplyCustomHatchPatterns = "SpecialtyMarkup.ApplyCustomHatchPatterns";
        public const string SpecialtyMarkupCreateSketchToScale = "SpecialtyMarkup.CreateSketchToScale";
        public const string SpecialtyMarkupPunch = "SpecialtyMarkup.Punch";
        public const string SpecialtyMarkupManageLineStyles = "SpecialtyMarkup.ManageLineStyles";
        public const string SpecialtyMarkupApplyCustomLineStyles = "SpecialtyMarkup.ApplyCustomLineStyles";

        // Personalization
        public const string PersonalizationCustomizeToolbars = "Personalization.CustomizeToolbars";

        // Specialty Content
        public const string SpecialtyContentCreateAndEdit3dContent = "SpecialtyContent.CreateAndEdit3dContent";
        /// <summary>
        /// Each constant is collected on its own; sharing a prefix with another creates no link
        /// between their flags.
        /// </summary>
        public const string SpecialtyContentMarkup3dViews = "SpecialtyContent.Markup3dViews";

        // Navigation
        public const string NavigationVisualSearch = "Navigation.VisualSearch";
        public const string NavigationManageSets = "Navigation.ManageSets";

        // Measurement
        public const string MeasurementAdvancedTools = "Measurement.AdvancedTools";
        public const string MeasurementArea = "Measurement.Area";
        public const string MeasurementLast = "Measurement.Last";
        public const string MeasurementLength = "Measurement.Length";
        /// <summary>
        /// Like the rest, this value is only compared as a whole string, never parsed.
        /// </summary>
        public const string MeasurementNext = "Measurement.Next";

        // Pdf Conversion
        public const string PdfConversionExportMicrosoft = "PdfConversion.ExportMicrosoft";

        // Markup Tracking
        public const string MarkupTrackingCreateCustomStatuses = "MarkupTracking.CreateCustomStatuses";

        // Advanced Measurement
        public const string AdvancedMeasurementViewportSetScale = "AdvancedMeasurement.ViewportSetScale21.0.20";
        /// <summary>
        /// Values need not share the heading's wording; the heading is for readers only.
        /// </summary>
        public const string AdvancedMeasurementFormulas = "AdvancedMeasurement.Formulas";
        public const string AdvancedMeasurementDynamicFill = "AdvancedMeasurement.DynamicFill";
        /// <summary>
        /// This constant sits under this heading but its value has the Measurement prefix. That is
        /// harmless, since IsEntitlementKey collects every string constant wherever it sits.
        /// </summary>
        public const string MeasurementSetScale = "Measurement.SetScale";

        // Automation
        public const string AutomationBatchSignAndSeal = "Automation.BatchSignAndSeal";
        public const string AutomationMultipageSetScale = "Automation.MultipageSetScale";
        public const string AutomationBatchLink = "Automation.BatchLink";
        public const string AutomationScripting = "Automation.Scripting";
        public const string AutomationBatchSlipSheet = "Automation.BatchSlipSheet";
        public const string AutomationBatchCompare = "Automation.BatchCompare";

        // Collaboration
        public const string CollaborationStudioAccess = "Collaboration.StudioAccess";
        public const string CollaborationStudioCreator = "Collaboration.StudioCreator";
        public const string CollaborationShareMarkups = "Collaboration.ShareMarkups";
        public const string CollaborationMarkupProperties = "Collaboration.MarkupProperties";
        public const string CollaborationCheckInCheckOut = "Collaboration.CheckInCheckOut";
        public const string CollaborationRevokeCheckOut = "Collaboration.RevokeCheckOut";
        public const string CollaborationCreateProjectsSessions = "Collaboration.CreateProjectsSessions";
        public const string CollaborationProjectSessionSettings = "Collaboration.ProjectSessionSettings";
        public const string CollaborationFinishSession = "Collaboration.FinishSession";
        public const string CollaborationAddSessionFiles = "Collaboration.AddSessionFiles";
        public const string CollaborationAddProjectFiles = "Collaboration.AddProjectFiles";
        public const string CollaborationUpdateServerCopy = "Collaboration.UpdateServerCopy";
        public const string CollaborationSaveSessionFiles = "Collaboration.SaveSessionFiles";
        public const string CollaborationSaveProjectFiles = "Collaboration.SaveProjectFiles";
        public const string CollaborationSessionAttendeeAccess = "Collaboration.SessionAttendeeAccess";
        /// <summary>
        /// Collaboration values are gated the same way as the rest, through IsFeatureEntitled.
        /// </summary>
        public const string CollaborationSessionReport = "Collaboration.SessionReport";

        // Export
        public const string ExportGenerateSummary = "Export.GenerateSummary";

        // Reporting
        public const string ReportingSummaryFilterAndSort = "Reporting.SummaryFilterAndSort";

        // Application
        public const string ApplicationMarkupMode = "Application.MarkupMode";

        // Plugins
        public const string PluginsWordAddIn = "Plugins.WordAddIn";
        public const string PluginsExcelAddIn = "Plugins.ExcelAddIn";
        public const string PluginsPowerPointAddIn = "Plugins.PowerPointAddIn";
        public const string PluginsOutlookAddIn = "Plugins.OutlookAddIn";
        public const string PluginsRevitAddIn = "Plugins.RevitAddIn";
        public const string PluginsNavisworksAddIn = "Plugins.NavisworksAddIn";
        public const string PluginsAutoCadAddIn = "Plugins.AutoCadAddIn";
        public const string PluginsSolidWorksAddIn = "Plugins.SolidWorksAddIn";
        public const string PluginsExcelLinkAddIn = "Plugins.ExcelLinkAddIn";
        /// <summary>
        /// Every constant up to here is collected by IsEntitlementKey. A field that is not a const
        /// string would be skipped by its filter.
        /// </summary>
        public const string PluginsStapler = "Plugins.Stapler";

        /// <summary>
        /// Built lazily on the first IsEntitlementKey call and never rebuilt, since constants
        /// cannot change at run time; null means not built yet.
        /// </summary>
        private static System.Collections.Generic.HashSet<string> _keys;

        /// <summary>
        /// True when pKey is the value of one of the keys above, that is when an entitlement
        /// feature flag governs it. The comparison is exact, as IsFeatureEnabled looks keys up.
        /// </summary>
        public static bool IsEntitlementKey(string pKey)
        {
            // Null is never an entitlement key, so it is answered before the set is touched.
            if (pKey == null)
            {
                return false;
            }

            // The set is filled in a local and published only when complete, so no caller sees a
            // half-built set. Two threads on their first call may each build one, and the results
            // are identical.
            if (_keys == null)
            {
                // Ordinal comparison makes case matter: "Markup.Pen" is a key, "markup.pen" is
                // not.
                var keys = new System.Collections.Generic.HashSet<string>(System.StringComparer.Ordinal);
                // Const fields count as static, so public and static together cover every public
                // constant; private and instance fields are left out.
                foreach (var field in typeof(EntitlementKeys).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                {
                    // IsLiteral keeps only const fields, so a public static readonly string would
                    // not count as a key even if added to the class.
                    if (field.IsLiteral && field.FieldType == typeof(string))
                    {
                        // GetRawConstantValue reads the compile-time value, e.g. "Markup.Pen" for
                        // MarkupPen; Add ignores a repeated value, so two constants with one value
                        // give one entry.
                        keys.Add((string)field.GetRawConstantValue());
                    }
                }
                _keys = keys;
            }
            // Example: "Markup.Pen" yields true, "MarkupPen" yields false, because values are
            // compared, not names.
            return _keys.Contains(pKey);
        }
    }
}
