namespace Mirilix.Plugin.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string ToolbarCreatePDF {
            get {
                return ResourceManager.GetString("ToolbarCreatePDF", resourceCulture);
            }
        }
        
        public static string ToolbarCreatePDFToolTip {
            get {
                return ResourceManager.GetString("ToolbarCreatePDFToolTip", resourceCulture);
            }
        }
        
        public static string ToolbarSelectFolders {
            get {
                return ResourceManager.GetString("ToolbarSelectFolders", resourceCulture);
            }
        }
        
        public static string ToolbarSharePDF {
            get {
                return ResourceManager.GetString("ToolbarSharePDF", resourceCulture);
            }
        }
        
        public static string ToolStripButton3 {
            get {
                return ResourceManager.GetString("ToolStripButton3", resourceCulture);
            }
        }
        
        public static string ToolStripButton3ToolTipText {
            get {
                return ResourceManager.GetString("ToolStripButton3ToolTipText", resourceCulture);
            }
        }
        
        public static string ToolStripButton5 {
            get {
                return ResourceManager.GetString("ToolStripButton5", resourceCulture);
            }
        }
        
        public static string ToolStripButton5ToolTipText {
            get {
                return ResourceManager.GetString("ToolStripButton5ToolTipText", resourceCulture);
            }
        }
        
        public static string ToolStripButtonAddFile {
            get {
                return ResourceManager.GetString("ToolStripButtonAddFile", resourceCulture);
            }
        }
        
        public static string ToolStripButtonDelete {
            get {
                return ResourceManager.GetString("ToolStripButtonDelete", resourceCulture);
            }
        }
        
        public static string ToolStripButtonNewJob {
            get {
                return ResourceManager.GetString("ToolStripButtonNewJob", resourceCulture);
            }
        }
        
        public static string ToolStripButtonOpenJob {
            get {
                return ResourceManager.GetString("ToolStripButtonOpenJob", resourceCulture);
            }
        }
        
        public static string ToolStripButtonSaveJob {
            get {
                return ResourceManager.GetString("ToolStripButtonSaveJob", resourceCulture);
            }
        }
        
        public static string ToolStripButtonStaple {
            get {
                return ResourceManager.GetString("ToolStripButtonStaple", resourceCulture);
            }
        }
        
        public static string ToolStripMenuItemClearStatus {
            get {
                return ResourceManager.GetString("ToolStripMenuItemClearStatus", resourceCulture);
            }
        }
        
        public static string ToolTipField {
            get {
                return ResourceManager.GetString("ToolTipField", resourceCulture);
            }
        }
        
        public static string UnableToOverwrite {
            get {
                return ResourceManager.GetString("UnableToOverwrite", resourceCulture);
            }
        }
        
        public static string UnitHandlingUpDownTop {
            get {
                return ResourceManager.GetString("UnitHandlingUpDownTop", resourceCulture);
            }
        }
        
        public static string UnknownConversionError {
            get {
                return ResourceManager.GetString("UnknownConversionError", resourceCulture);
            }
        }
        
        public static string UnknownPostprocessingError {
            get {
                return ResourceManager.GetString("UnknownPostprocessingError", resourceCulture);
            }
        }
        
        public static string UnsupportedFunctionality {
            get {
                return ResourceManager.GetString("UnsupportedFunctionality", resourceCulture);
            }
        }
        
        public static string UtilMsgUnitsInches {
            get {
                return ResourceManager.GetString("UtilMsgUnitsInches", resourceCulture);
            }
        }
        
        public static string UtilMsgUnitsMM {
            get {
                return ResourceManager.GetString("UtilMsgUnitsMM", resourceCulture);
            }
        }
        
        public static string UtilMsgUnitsPixels {
            get {
                return ResourceManager.GetString("UtilMsgUnitsPixels", resourceCulture);
            }
        }
        
        public static string ViewLogFolderToolStripMenuItem {
            get {
                return ResourceManager.GetString("ViewLogFolderToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string ViewLogToolStripMenuItem {
            get {
                return ResourceManager.GetString("ViewLogToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string ViewTheLogQuery {
            get {
                return ResourceManager.GetString("ViewTheLogQuery", resourceCulture);
            }
        }
        
        public static string VtAreaPlan {
            get {
                return ResourceManager.GetString("VtAreaPlan", resourceCulture);
            }
        }
        
        public static string VtCeilingPlan {
            get {
                return ResourceManager.GetString("VtCeilingPlan", resourceCulture);
            }
        }
        
        public static string VtColumnSchedule {
            get {
                return ResourceManager.GetString("VtColumnSchedule", resourceCulture);
            }
        }
        
        public static string VtCostReport {
            get {
                return ResourceManager.GetString("VtCostReport", resourceCulture);
            }
        }
        
        public static string VtDetail {
            get {
                return ResourceManager.GetString("VtDetail", resourceCulture);
            }
        }
        
        public static string VtDraftingView {
            get {
                return ResourceManager.GetString("VtDraftingView", resourceCulture);
            }
        }
        
        public static string VtDrawingSheet {
            get {
                return ResourceManager.GetString("VtDrawingSheet", resourceCulture);
            }
        }
        
        public static string VtElevation {
            get {
                return ResourceManager.GetString("VtElevation", resourceCulture);
            }
        }
        
        public static string VtEngineeringPlan {
            get {
                return ResourceManager.GetString("VtEngineeringPlan", resourceCulture);
            }
        }
        
        public static string VtFloorPlan {
            get {
                return ResourceManager.GetString("VtFloorPlan", resourceCulture);
            }
        }
        
        public static string VtLegend {
            get {
                return ResourceManager.GetString("VtLegend", resourceCulture);
            }
        }
        
        public static string VtLoadsReport {
            get {
                return ResourceManager.GetString("VtLoadsReport", resourceCulture);
            }
        }
        
        public static string VtPanelSchedule {
            get {
                return ResourceManager.GetString("VtPanelSchedule", resourceCulture);
            }
        }
        
        public static string VtPresureLossReport {
            get {
                return ResourceManager.GetString("VtPresureLossReport", resourceCulture);
            }
        }
        
        public static string VtRendering {
            get {
                return ResourceManager.GetString("VtRendering", resourceCulture);
            }
        }
        
        public static string VtReport {
            get {
                return ResourceManager.GetString("VtReport", resourceCulture);
            }
        }
        
        public static string VtSchedule {
            get {
                return ResourceManager.GetString("VtSchedule", resourceCulture);
            }
        }
        
        public static string VtSection {
            get {
                return ResourceManager.GetString("VtSection", resourceCulture);
            }
        }
        
        public static string VtThreeD {
            get {
                return ResourceManager.GetString("VtThreeD", resourceCulture);
            }
        }
        
        public static string VtWalkthrough {
            get {
                return ResourceManager.GetString("VtWalkthrough", resourceCulture);
            }
        }
        
        public static string Width {
            get {
                return ResourceManager.GetString("Width", resourceCulture);
            }
        }
        
        public static string WizardToolStripMenuItem {
            get {
                return ResourceManager.GetString("WizardToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string WORD_PAGE_SETUP_INVALID_MARGINS {
            get {
                return ResourceManager.GetString("WORD_PAGE_SETUP_INVALID_MARGINS", resourceCulture);
            }
        }
    }
}
