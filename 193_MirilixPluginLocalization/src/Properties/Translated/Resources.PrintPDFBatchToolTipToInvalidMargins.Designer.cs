namespace Mirilix.Plugin.Localization.Properties.Translated
{
    public partial class Resources
    {
#region Properties

        /// <summary>
        ///   Looks up a localized string similar to Print as Single PDF. Create a single PDF of multiple separate documents. Separate files will become embedded PDFs..
        /// </summary>
        public static string ToolBarButtonPrintPDFBatchToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonPrintPDFBatchToolTipText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save List.
        /// </summary>
        public static string ToolBarButtonSaveList {
            get {
                return ResourceManager.GetString("ToolBarButtonSaveList", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save the List of Drawings.
        /// </summary>
        public static string ToolBarButtonSaveListToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonSaveListToolTipText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reorders the selected Document File. All drawings in the selected document file move up by one..
        /// </summary>
        public static string ToolBarButtonSortToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonSortToolTipText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reorders the selected Document File. All sheets in the selected document file move up by one..
        /// </summary>
        public static string ToolBarButtonUpToolTipText_FormCustomizeFileProperties {
            get {
                return ResourceManager.GetString("ToolBarButtonUpToolTipText_FormCustomizeFileProperties", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string ToolbarChangeSettings {
            get {
                return ResourceManager.GetString("ToolbarChangeSettings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string ToolbarChangeSettingsToolTip {
            get {
                return ResourceManager.GetString("ToolbarChangeSettingsToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create PDFs.
        /// </summary>
        public static string ToolbarCreatePDF {
            get {
                return ResourceManager.GetString("ToolbarCreatePDF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create PDF sets based on the documents in the list above.
        /// </summary>
        public static string ToolbarCreatePDFToolTip {
            get {
                return ResourceManager.GetString("ToolbarCreatePDFToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select Folders.
        /// </summary>
        public static string ToolbarSelectFolders {
            get {
                return ResourceManager.GetString("ToolbarSelectFolders", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Share PDF.
        /// </summary>
        public static string ToolbarSharePDF {
            get {
                return ResourceManager.GetString("ToolbarSharePDF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Make Unique.
        /// </summary>
        public static string ToolStripButton3 {
            get {
                return ResourceManager.GetString("ToolStripButton3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Find All Matching Drawings and Add them to Print Job.
        /// </summary>
        public static string ToolStripButton3ToolTipText {
            get {
                return ResourceManager.GetString("ToolStripButton3ToolTipText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Online Help.
        /// </summary>
        public static string ToolStripButton5 {
            get {
                return ResourceManager.GetString("ToolStripButton5", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Access Online Help.
        /// </summary>
        public static string ToolStripButton5ToolTipText {
            get {
                return ResourceManager.GetString("ToolStripButton5ToolTipText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add Manually.
        /// </summary>
        public static string ToolStripButtonAddFile {
            get {
                return ResourceManager.GetString("ToolStripButtonAddFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string ToolStripButtonDelete {
            get {
                return ResourceManager.GetString("ToolStripButtonDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Clear List and Start over.
        /// </summary>
        public static string ToolStripButtonNewJob {
            get {
                return ResourceManager.GetString("ToolStripButtonNewJob", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open Saved List.
        /// </summary>
        public static string ToolStripButtonOpenJob {
            get {
                return ResourceManager.GetString("ToolStripButtonOpenJob", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save List.
        /// </summary>
        public static string ToolStripButtonSaveJob {
            get {
                return ResourceManager.GetString("ToolStripButtonSaveJob", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add Manually.
        /// </summary>
        public static string ToolStripButtonStaple {
            get {
                return ResourceManager.GetString("ToolStripButtonStaple", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Clear Status.
        /// </summary>
        public static string ToolStripMenuItemClearStatus {
            get {
                return ResourceManager.GetString("ToolStripMenuItemClearStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Field.
        /// </summary>
        public static string ToolTipField {
            get {
                return ResourceManager.GetString("ToolTipField", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot overwrite the original file. You can choose a different file name.
        /// </summary>
        public static string UnableToOverwrite {
            get {
                return ResourceManager.GetString("UnableToOverwrite", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Move the page up one position.
        /// </summary>
        public static string UnitHandlingUpDownTop {
            get {
                return ResourceManager.GetString("UnitHandlingUpDownTop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error occurred while converting the following drawings into PDFs:.
        /// </summary>
        public static string UnknownConversionError {
            get {
                return ResourceManager.GetString("UnknownConversionError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error post-processing the following document for PDF &apos;{0}&apos;:.
        /// </summary>
        public static string UnknownPostprocessingError {
            get {
                return ResourceManager.GetString("UnknownPostprocessingError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to unsupported functionality.
        /// </summary>
        public static string UnsupportedFunctionality {
            get {
                return ResourceManager.GetString("UnsupportedFunctionality", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inches.
        /// </summary>
        public static string UtilMsgUnitsInches {
            get {
                return ResourceManager.GetString("UtilMsgUnitsInches", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Millimeters.
        /// </summary>
        public static string UtilMsgUnitsMM {
            get {
                return ResourceManager.GetString("UtilMsgUnitsMM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pixels.
        /// </summary>
        public static string UtilMsgUnitsPixels {
            get {
                return ResourceManager.GetString("UtilMsgUnitsPixels", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open in File Explorer.
        /// </summary>
        public static string ViewLogFolderToolStripMenuItem {
            get {
                return ResourceManager.GetString("ViewLogFolderToolStripMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open in Text Viewer.
        /// </summary>
        public static string ViewLogToolStripMenuItem {
            get {
                return ResourceManager.GetString("ViewLogToolStripMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to View Log.
        /// </summary>
        public static string ViewTheLogQuery {
            get {
                return ResourceManager.GetString("ViewTheLogQuery", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Area Plan.
        /// </summary>
        public static string VtAreaPlan {
            get {
                return ResourceManager.GetString("VtAreaPlan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ceiling Plan.
        /// </summary>
        public static string VtCeilingPlan {
            get {
                return ResourceManager.GetString("VtCeilingPlan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Column Schedule.
        /// </summary>
        public static string VtColumnSchedule {
            get {
                return ResourceManager.GetString("VtColumnSchedule", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cost Report.
        /// </summary>
        public static string VtCostReport {
            get {
                return ResourceManager.GetString("VtCostReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detail.
        /// </summary>
        public static string VtDetail {
            get {
                return ResourceManager.GetString("VtDetail", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Drafting View.
        /// </summary>
        public static string VtDraftingView {
            get {
                return ResourceManager.GetString("VtDraftingView", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Drawing Sheet.
        /// </summary>
        public static string VtDrawingSheet {
            get {
                return ResourceManager.GetString("VtDrawingSheet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Elevation.
        /// </summary>
        public static string VtElevation {
            get {
                return ResourceManager.GetString("VtElevation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Engineering Plan.
        /// </summary>
        public static string VtEngineeringPlan {
            get {
                return ResourceManager.GetString("VtEngineeringPlan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Floor Plan.
        /// </summary>
        public static string VtFloorPlan {
            get {
                return ResourceManager.GetString("VtFloorPlan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Legend.
        /// </summary>
        public static string VtLegend {
            get {
                return ResourceManager.GetString("VtLegend", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loads Report.
        /// </summary>
        public static string VtLoadsReport {
            get {
                return ResourceManager.GetString("VtLoadsReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Panel Schedule.
        /// </summary>
        public static string VtPanelSchedule {
            get {
                return ResourceManager.GetString("VtPanelSchedule", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pressure Loss Report.
        /// </summary>
        public static string VtPresureLossReport {
            get {
                return ResourceManager.GetString("VtPresureLossReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rendering.
        /// </summary>
        public static string VtRendering {
            get {
                return ResourceManager.GetString("VtRendering", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        public static string VtReport {
            get {
                return ResourceManager.GetString("VtReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string VtSchedule {
            get {
                return ResourceManager.GetString("VtSchedule", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section.
        /// </summary>
        public static string VtSection {
            get {
                return ResourceManager.GetString("VtSection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 3D View.
        /// </summary>
        public static string VtThreeD {
            get {
                return ResourceManager.GetString("VtThreeD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Walkthrough.
        /// </summary>
        public static string VtWalkthrough {
            get {
                return ResourceManager.GetString("VtWalkthrough", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Width.
        /// </summary>
        public static string Width {
            get {
                return ResourceManager.GetString("Width", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Wizard.
        /// </summary>
        public static string WizardToolStripMenuItem {
            get {
                return ResourceManager.GetString("WizardToolStripMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Selected margins are not valid..
        /// </summary>
        public static string WORD_PAGE_SETUP_INVALID_MARGINS {
            get {
                return ResourceManager.GetString("WORD_PAGE_SETUP_INVALID_MARGINS", resourceCulture);
            }
        }

#endregion
    }
}
