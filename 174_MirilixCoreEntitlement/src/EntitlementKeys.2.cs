/*
 * Holds the text identifiers for licensed features as public string constants, grouped under
 * summary headings by tool area. Callers read a constant instead of typing the literal, so a key
 * is checked with one agreed spelling. Because the members are const, the compiler copies each
 * value into every assembly that uses it, so changing a value needs those callers rebuilt before
 * they see the new text. Apart from the control fields, the values follow a Group.Feature pattern
 * with a dot, and most constant names are that value with the dot removed.
 */
using System;

namespace Mirilix.Core.Entitlement
{
    /// <summary>
    /// All the entitlement keys for features listed in TTL.  This are more feature specific/explicit.
    /// </summary>
    public class EntitlementKeys
    {
        /// <summary>
        /// Control fields
        /// </summary>
        public const String AcroForms = "Acroforms";
        /// <summary>
        /// The control fields carry no group prefix, so ExcelLiveLink is a different string from
        /// Plugins.ExcelLinkAddIn further down, and granting one does not by its text match the
        /// other.
        /// </summary>
        public const String ExcelLiveLink = "ExcelLiveLink";
        public const String Ocr = "Ocr";
        public const String Q = "Q";
        public const String Redaction = "Redaction";


        /// <summary>
        /// PDF Tools - Content Management
        /// </summary>
        public const String ContentManagementHeadersFooters = "ContentManagement.HeadersFooters";
        /// <summary>
        /// Each value here is the ContentManagement group plus a dot and the feature, while the
        /// constant name joins the same words without the dot; new keys in a group can follow that
        /// mapping.
        /// </summary>
        public const String ContentManagementCreateBookmarks = "ContentManagement.CreateBookmarks";
        public const String ContentManagementExportBookmarks = "ContentManagement.ExportBookmarks";
        public const String ContentManagementCreatePageLabels = "ContentManagement.CreatePageLabels";
        public const String ContentManagementFileAttachements = "ContentManagement.FileAttachments";
        /// <summary>
        /// The value is wrapped onto the next line only for width, and the literal itself has no
        /// spaces or line breaks, so the key is still one unbroken token.
        /// </summary>
        public const String ContentManagementSnapshotCutErase =
            "ContentManagement.SnapshotCutErase";
        public const String ContentManagementInsertExtractDeleteRotate =
            "ContentManagement.InsertExtractDeleteRotate";
        public const String ContentManagementCompare = "ContentManagement.Compare";
        public const String ContentManagmenetColorProcessing =
            "ContentManagmenet.ColorProcessing";
        public const String ContentManagementStamps = "ContentManagement.Stamps";

        /// <summary>
        /// PDF Tools - Markup
        /// </summary>
        public const String MarkupCopyAnyType = "Markup.CopyAnyType";
        /// <summary>
        /// Markup keys name single annotation tools, each checked on its own, so enabling Highlight
        /// says nothing about Underline or Strikethrough.
        /// </summary>
        public const String MarkupTypewriter = "Markup.Typewriter";
        public const String MarkupNote = "Markup.Note";
        public const String MarkupHighlight = "Markup.Highlight";
        public const String MarkupPen = "Markup.Pen";
        public const String MarkupArc = "Markup.Arc";
        public const String MarkupPolyline = "Markup.Polyline";
        public const String MarkupRectangle = "Markup.Rectangle";
        public const String MarkupEllipse = "Markup.Ellipse";
        public const String MarkupPolygon = "Markup.Polygon";
        public const String MarkupCloudPlus = "Markup.CloudPlus";
        public const String MarkupImage = "Markup.Image";
        public const String MarkupStamp = "Markup.Stamp";
        public const String MarkupEraser = "Markup.Eraser";
        /// <summary>
        /// The Callout keys have three dot-separated segments instead of two, so code that splits a
        /// value at its first dot gets Callout.AddLeader as the feature part.
        /// </summary>
        public const String MarkupCalloutAddLeader = "Markup.Callout.AddLeader";
        public const String MarkupCalloutDeleteLeader = "Markup.Callout.DeleteLeader";
        public const String MarkupReviewText = "Markup.ReviewText";
        public const String MarkupStrikethrough = "Markup.Strikethrough";
        public const String MarkupSquiggly = "Markup.Squiggly";
        public const String MarkupUnderline = "Markup.Underline";

        /// <summary>
        /// PDF Tools - Specialty Markup
        /// </summary>
        public const String SpecialtyMarkupManageToolSets =
            "SpecialtyMarkup.ManageToolSets";
        /// <summary>
        /// Specialty markup keys come in manage and apply pairs for hatch patterns and line styles,
        /// so creating a custom style and using one are entitled by separate strings.
        /// </summary>
        public const String SpecialtyMarkupCalibrateToolSets =
            "SpecialtyMarkup.CalibrateToolSets";
        public const String SpecialtyMarkupCreateLegends =
            "SpecialtyMarkup.CreateLegends";
        public const String SpecialtyMarkupCaptureImage =
            "SpecialtyMarkup.CaptureImage";
        public const String SpecialtyMarkupCapture360 =
            "SpecialtyMarkup.Capture360";
        public const String SpecialtyMarkupCaptureVideo =
            "SpecialtyMarkup.CaptureVideo";
        public const String SpecialtyMarkupManageHatchPatterns =
            "SpecialtyMarkup.ManageHatchPatterns";
        public const String SpecialtyMarkupApplyCustomHatchPatterns =
            "SpecialtyMarkup.ApplyCustomHatchPatterns";
        public const String SpecialtyMarkupCreateSketchToScale =
            "SpecialtyMarkup.CreateSketchToScale";
        public const String SpecialtyMarkupPunch =
            "SpecialtyMarkup.Punch";
        public const String SpecialtyMarkupManageLineStyles =
            "SpecialtyMarkup.ManageLineStyles";
        public const String SpecialtyMarkupApplyCustomLineStyles =
            "SpecialtyMarkup.ApplyCustomLineStyles";

        /// <summary>
        /// PDF Tools - Personalize
        /// </summary>
        public const String PersonalizationCustomizeToolbars =
            "Personalization.CustomizeToolbars";

        /// <summary>
        /// PDF Tools - Specialty Content
        /// </summary>
        public const String SpecialtyContentCreateAndEdit3dContent =
            "SpecialtyContent.CreateAndEdit3dContent";
        /// <summary>
        /// The 3D content keys split creating and editing content from marking up 3D views, so each
        /// can be granted separately.
        /// </summary>
        public const String SpecialtyContentMarkup3dViews =
            "SpecialtyContent.Markup3dViews";

        /// <summary>
        /// PDF Tools - Navigation
        /// </summary>
        public const String NavigationVisualSearch =
            "Navigation.VisualSearch";
        public const String NavigationManageSets =
            "Navigation.ManageSets";

        /// <summary>
        /// PDF Tools - Measuremnet
        /// </summary>
        public const String MeasurementAdvancedTools =
            "Measurement.AdvancedTools";
        /// <summary>
        /// The Measurement prefix is also used by MeasurementSetScale under a later heading, so a
        /// key's group comes from its value and not from where it sits in the class.
        /// </summary>
        public const String MeasurementArea =
            "Measurement.Area";
        public const String MeasurementLast =
            "Measurement.Last";
        public const String MeasurementLength =
            "Measurement.Length";
        public const String MeasurementNext =
            "Measurement.Next";

        /// <summary>
        /// PDF Tools - PDF Conversion
        /// </summary>
        public const String PdfConversionExportMicrosoft =
            "PdfConversion.ExportMicrosoft";

        /// <summary>
        /// This key follows the PDF Conversion summary, but its value begins with MarkupTracking,
        /// so that heading does not describe it.
        /// </summary>
        public const String MarkupTrackingCreateCustomStatuses =
            "MarkupTracking.CreateCustomStatuses";

       
        /// <summary>
        /// PDF Tools - AdvancedMeasurement
        /// </summary>
        public const String AdvancedMeasurementViewportSetScale =
            "AdvancedMeasurement.ViewportSetScale21.0.20";
        
        /// <summary>
        /// Keys with the AdvancedMeasurement prefix are separate strings from the plain Measurement
        /// keys, so sharing the word Measurement does not make them match.
        /// </summary>
        public const String AdvancedMeasurementFormulas =
            "AdvancedMeasurement.Formulas";

        public const String AdvancedMeasurementDynamicFill =
            "AdvancedMeasurement.DynamicFill";

        /// <summary>
        /// PDF Tools Common
        /// </summary>
        public const String MeasurementSetScale =
            "Measurement.SetScale";
        
        
        /// <summary>
        /// PDF Tools - Batch
        /// </summary>
        public const String AutomationBatchSignAndSeal =
            "Automation.BatchSignAndSeal";
        /// <summary>
        /// MultipageSetScale sits in the Automation group and is a separate key from
        /// Measurement.SetScale, so the single-page and multipage forms are checked apart.
        /// </summary>
        public const String AutomationMultipageSetScale =
            "Automation.MultipageSetScale";
        public const String AutomationBatchLink =
            "Automation.BatchLink";
        public const String AutomationScripting =
            "Automation.Scripting";
        public const String AutomationBatchSlipSheet =
            "Automation.BatchSlipSheet";
        public const String AutomationBatchCompare =
            "Automation.BatchCompare";

        /// <summary>
        /// PDF Tools - Collaboration
        /// </summary>
        public const String CollaborationStudioAccess =
            "Collaboration.StudioAccess";
        /// <summary>
        /// The Collaboration group holds sixteen keys, the largest in the class, each naming one
        /// studio, session or project action.
        /// </summary>
        public const String CollaborationStudioCreator =
            "Collaboration.StudioCreator";
        public const String CollaborationShareMarkups =
            "Collaboration.ShareMarkups";
        public const String CollaborationMarkupProperties =
            "Collaboration.MarkupProperties";
        /// <summary>
        /// Checking a file in or out and revoking another user's checkout are separate keys, so the
        /// second can be granted without the first.
        /// </summary>
        public const String CollaborationCheckInCheckOut =
            "Collaboration.CheckInCheckOut";
        public const String CollaborationRevokeCheckOut =
            "Collaboration.RevokeCheckOut";
        public const String CollaborationCreateProjectsSessions =
            "Collaboration.CreateProjectsSessions";
        public const String CollaborationProjectSessionSettings =
            "Collaboration.ProjectSessionSettings";
        public const String CollaborationFinishSession =
            "Collaboration.FinishSession";
        /// <summary>
        /// Session and project file actions come in matched pairs, add and save for each, so a
        /// caller must pick the key for the kind of workspace in use.
        /// </summary>
        public const String CollaborationAddSessionFiles =
            "Collaboration.AddSessionFiles";
        public const String CollaborationAddProjectFiles =
            "Collaboration.AddProjectFiles";
        public const String CollaborationUpdateServerCopy =
            "Collaboration.UpdateServerCopy";
        public const String CollaborationSaveSessionFiles =
            "Collaboration.SaveSessionFiles";
        public const String CollaborationSaveProjectFiles =
            "Collaboration.SaveProjectFiles";
        public const String CollaborationSessionAttendeeAccess =
            "Collaboration.SessionAttendeeAccess";
        public const String CollaborationSessionReport =
            "Collaboration.SessionReport";

        /// <summary>
        /// PDF Tools - Exporting
        /// </summary>
        public const String ExportGenerateSummary =
            "Export.GenerateSummary";



        /// <summary>
        /// PDF Tools - Revuew
        /// </summary>
        public const String ReportingSummaryFilterAndSort =
            "Reporting.SummaryFilterAndSort";

        /// <summary>
        /// PDF Tools - Administrator
        /// </summary>
        public const String ApplicationMarkupMode =
            "Application.MarkupMode";
        /// <summary>
        /// Under the Administrator heading, Application.MarkupMode is followed by ten Plugins keys,
        /// one per add-in, each checked on its own.
        /// </summary>
        public const String PluginsWordAddIn =
            "Plugins.WordAddIn";
        public const String PluginsExcelAddIn =
            "Plugins.ExcelAddIn";
        public const String PluginsPowerPointAddIn =
            "Plugins.PowerPointAddIn";
        public const String PluginsOutlookAddIn =
            "Plugins.OutlookAddIn";
        public const String PluginsRevitAddIn =
            "Plugins.RevitAddIn";
        public const String PluginsNavisworksAddIn =
            "Plugins.NavisworksAddIn";
        public const String PluginsAutoCadAddIn =
            "Plugins.AutoCadAddIn";
        public const String PluginsSolidWorksAddIn =
            "Plugins.SolidWorksAddIn";
        /// <summary>
        /// ExcelLinkAddIn is distinct from both ExcelAddIn above and the ExcelLiveLink control
        /// field, giving three separate strings that all mention Excel.
        /// </summary>
        public const String PluginsExcelLinkAddIn =
            "Plugins.ExcelLinkAddIn";
        /// <summary>
        /// Stapler is the only Plugins key whose value does not end in AddIn, so matching on that
        /// suffix would leave it out.
        /// </summary>
        public const String PluginsStapler =
            "Plugins.Stapler";
    }
}
