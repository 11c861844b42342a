// Names of the SolidWorks type library that the product's SolidWorks add-in uses (079's
// PushbuttonPlusBase, the class the host loads; 014/052/210 name the document and view types too).
// The host implements them. No Guid or COM attribute is given to any of them: the library's own
// declarations keep theirs. Enum members are listed in the host's order, so their implicit values
// are the host's; flag enums name their bits.
using System;

namespace Mirilix.Interop.sldworks
{
    /// <summary>The host application: its frame, menus, Save As entries, toolbars and command manager.</summary>
    public interface ISldWorks
    {
        object Frame();
        bool SetAddinCallbackInfo(int ModuleHandle, object AddinCallbacks, int Cookie);
        string RevisionNumber();
        int AddMenu(int DocType, string Menu, int Position);
        int AddMenuItem2(int DocumentType, int Cookie, string MenuItem, int Position, string MenuCallback, string MenuEnableMethod, string HintString);
        bool RemoveMenu(int DocType, string MenuItemString, string CallbackFcnAndModule);
        bool AddFileSaveAsItem2(int Cookie, string MethodName, string Description, string Extension, int DocType);
        bool RemoveFileSaveAsItem2(int Cookie, string MethodName, string Description, string Extension, int DocType);
        ICommandManager GetCommandManager(int Cookie);
        int AddToolbar4(int Cookie, string Title, string SmallBitmapFile, string LargeBitmapFile, int MenuPosForToolbar, int DocTemplateTypeForToolbar);
        bool AddToolbarCommand2(int Cookie, int ToolbarId, int ToolbarIndex, string ButtonCallback, string ButtonEnableMethod, string ToolTip, string HintString);
        bool RemoveToolbar2(int Cookie, int ToolbarId);
        object GetFirstDocument();
        ModelDoc2 OpenDoc6(string FileName, int Type, int Options, string Configuration, ref int Errors, ref int Warnings);
        bool CloseDoc(string Name);
        void QuitDoc(string Name);
        bool SetCurrentWorkingDirectory(string CurrentWorkingDirectory);
        bool GetUserPreferenceToggle(int UserPreferenceValue);
        void SetUserPreferenceToggle(int UserPreferenceValue, bool OnFlag);
        double GetUserPreferenceDoubleValue(int UserPreferenceValue);
        bool SetUserPreferenceDoubleValue(int UserPreferenceValue, double Value);
        int GetUserPreferenceIntegerValue(int UserPreferenceValue);
        bool SetUserPreferenceIntegerValue(int UserPreferenceValue, int Value);
        object ActiveDoc { get; }
        object ActivateDoc2(string Name, bool Silent, ref int Errors);
        int GetProcessID();
        void ExitApp();
    }

    /// <summary>The host application's coclass interface (its events come with it in the host).</summary>
    public interface SldWorks : ISldWorks
    {
        event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
        event DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler ActiveModelDocChangeNotify;
        event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
        event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;
    }

    public delegate int DSldWorksEvents_ActiveDocChangeNotifyEventHandler();
    public delegate int DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler();
    public delegate int DSldWorksEvents_DocumentLoadNotify2EventHandler(string docTitle, string docPath);
    public delegate int DSldWorksEvents_FileNewNotify2EventHandler(object NewDoc, int DocType, string TemplateName);

    /// <summary>An open document: its names, summary and custom properties, configurations,
    /// add-in storage, views, page setup and printing.</summary>
    public interface IModelDoc2
    {
        string GetPathName();
        string GetTitle();
        new int GetType();
        object GetNext();
        string get_SummaryInfo(int FieldId);
        int GetCustomInfoCount2(string Configuration);
        object GetCustomInfoNames2(string Configuration);
        string get_CustomInfo2(string Configuration, string FieldName);
        void set_CustomInfo2(string Configuration, string FieldName, string Value);
        bool AddCustomInfo3(string Configuration, string FieldName, int FieldType, string FieldValue);
        string GetCustomInfoValue(string Configuration, string FieldName);
        object GetActiveConfiguration();
        bool ShowConfiguration2(string ConfigurationName);
        object GetConfigurationNames();
        object GetDependencies2(bool Traverseflag, bool Searchflag, bool AddReadOnlyInfo);
        object IGet3rdPartyStorage(string StreamName, bool IsStoring);
        bool IRelease3rdPartyStorage(string StreamName);
        void SetSaveFlag();
        bool GetSaveFlag();
        object GetUnits();
        bool Visible { get; set; }
        bool Save3(int Options, ref int Errors, ref int Warnings);
        bool SaveAs4(string NewName, int SaveAsVersion, int Options, ref int Errors, ref int Warnings);
        object GetFirstModelView();
        object ActiveView { get; }
        ModelDocExtension Extension { get; }
        PageSetup PageSetup { get; }
        string Printer { get; set; }
        void PrintOut2(int FromPage, int ToPage, int NumCopies, bool Collate, string Printer, double Scale, bool PrintToFile, string PrintFileName);
    }
    /// <summary>The document's coclass interface with the events every document type raises.</summary>
    public interface ModelDoc2 : IModelDoc2
    {
        event DModelDocEvents_DestroyNotifyEventHandler DestroyNotify;
        event DModelDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;
        event DModelDocEvents_FileSaveNotifyEventHandler FileSaveNotify;
        event DModelDocEvents_LoadFromStorageNotifyEventHandler LoadFromStorageNotify;
        event DModelDocEvents_SaveToStorageNotifyEventHandler SaveToStorageNotify;
        event DModelDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;
    }

    public delegate int DModelDocEvents_DestroyNotifyEventHandler();
    public delegate int DModelDocEvents_NewSelectionNotifyEventHandler();
    public delegate int DModelDocEvents_FileSaveNotifyEventHandler(string FileName);
    public delegate int DModelDocEvents_LoadFromStorageNotifyEventHandler();
    public delegate int DModelDocEvents_SaveToStorageNotifyEventHandler();
    public delegate int DModelDocEvents_ViewNewNotify2EventHandler(object viewBeingAdded);

    public interface ModelDocExtension
    {
        int UsePageSetup { get; set; }
        PageSetup AppPageSetup { get; }
    }

    /// <summary>The print settings of a document or of the application.</summary>
    public interface PageSetup
    {
        int Orientation { get; set; }
        bool ScaleToFit { get; set; }
        double Scale2 { get; set; }
        bool UsePageSetupOnSheets { get; set; }
        int PrinterPaperSize { get; set; }
        int PrinterPaperLength { get; set; }
        int PrinterPaperWidth { get; set; }
        int DrawingColor { get; set; }
    }

    /// <summary>A drawing's sheets.</summary>
    public interface DrawingDoc
    {
        int GetSheetCount();
        object GetSheetNames();
        object GetCurrentSheet();
        bool ActivateSheet(string Name);
    }

    public interface Configuration
    {
        string Name { get; set; }
    }

    public delegate int DModelViewEvents_DestroyNotify2EventHandler(int DestroyType);

    /// <summary>A window on a document: its handle, its model-to-screen transform and its closing.</summary>
    public interface IModelView
    {
        int GetViewHWnd();
        object GetNext();
        MathTransform Transform { get; }
    }
    public interface ModelView : IModelView
    {
        event DModelViewEvents_DestroyNotify2EventHandler DestroyNotify2;
    }
    public interface IMathTransform
    {
        object ArrayData { get; set; }
    }

    /// <summary>The host's main window.</summary>
    public interface IFrame
    {
        int GetHWnd();
    }

    /// <summary>The host's command manager (2008 Rev16 and later): command groups and ribbon tabs.</summary>
    public interface ICommandManager
    {
        ICommandGroup CreateCommandGroup(int UserID, string Title, string ToolTip, string Hint, int Position);
        bool RemoveCommandGroup(int UserID);
        ICommandTab GetCommandTab(int DocumentType, string Name);
        ICommandTab AddCommandTab(int DocumentType, string Name);
    }

    public interface ICommandGroup
    {
        string LargeIconList { get; set; }
        string SmallIconList { get; set; }
        bool HasToolbar { get; set; }
        bool HasMenu { get; set; }
        int AddCommandItem2(string Name, int Position, string HintString, string ToolTip, int ImageListIndex, string CallbackFunction, string EnableMethod, int UserID, int MenuTBOption);
        bool Activate();
        int get_CommandID(int Index);
    }

    public interface ICommandTab
    {
        CommandTabBox AddCommandTabBox();
    }

    public interface CommandTabBox
    {
        bool AddCommands(object CommandIDs, object TextType);
    }

    public enum swSummInfoField_e
    {
        swSumInfoTitle,
        swSumInfoSubject,
        swSumInfoAuthor,
        swSumInfoKeywords,
        swSumInfoComment,
        swSumInfoSavedBy,
        swSumInfoCreateDate,
        swSumInfoSaveDate,
        swSumInfoCreateDate2,
        swSumInfoSaveDate2
    }

    [Flags]
    public enum swOpenDocOptions_e
    {
        swOpenDocOptions_Silent = 1,
        swOpenDocOptions_ReadOnly = 2,
        swOpenDocOptions_ViewOnly = 4,
        swOpenDocOptions_RapidDraft = 8,
        swOpenDocOptions_LoadModel = 16
    }

    [Flags]
    public enum swSaveAsOptions_e
    {
        swSaveAsOptions_Silent = 1,
        swSaveAsOptions_Copy = 2
    }

    public enum swLengthUnit_e
    {
        swMM,
        swCM,
        swMETER,
        swINCHES,
        swFEET,
        swFEETINCHES
    }

    public enum swSaveAsVersion_e
    {
        swSaveAsCurrentVersion
    }

    public enum swUsePageSetup_e
    {
        swUseSystemSetting,
        swUseModelSetting,
        swUseAppPageSetup
    }

    public enum swPageOrientation_e
    {
        swVertical = 1,
        swLandscape = 2
    }

    public enum swDevmodPaperSize_e
    {
        swDevmodPaperUser = 256
    }

    public enum swDocumentTypes_e
    {
        swDocNONE,
        swDocPART,
        swDocASSEMBLY,
        swDocDRAWING
    }

    [Flags]
    public enum swDocTemplateTypes_e
    {
        swDocTemplateTypeNONE = 0,
        swDocTemplateTypePART = 1,
        swDocTemplateTypeASSEMBLY = 2,
        swDocTemplateTypeDRAWING = 4
    }

    [Flags]
    public enum swCommandItemType_e
    {
        swMenuItem = 1,
        swToolbarItem = 2
    }

    public enum swCommandTabButtonTextDisplayStyle_e
    {
        swCommandTabButton_NoText,
        swCommandTabButton_TextHorizontal,
        swCommandTabButton_TextBelow
    }

    // Names the library's own fragment files (its coclasses, sinks and interfaces) implement, take or
    // return; nothing in the tree calls a member through them, so they are plain names. The two sink
    // delegates' forms are those the sink helpers invoke.
    public interface Animation { }
    public interface Annotation { }
    public interface AnnotationView { }
    public interface AttributeDef { }
    public interface Body { }
    public interface Body2 { }
    public interface Callout { }
    public interface CenterLine { }
    public interface CoEdge { }
    public interface Component { }
    public interface Component2 { }
    public interface Curve { }
    public interface CustomBendAllowance { }
    public interface DFeatMgrViewEvents { }
    public delegate int DFeatMgrViewEvents_ActivateNotifyEventHandler(ref object a);
    public delegate int DFeatMgrViewEvents_DeactivateNotifyEventHandler(ref object a);
    public delegate int DFeatMgrViewEvents_DestroyNotifyEventHandler(ref object a);
    public interface DTaskpaneViewEvents { }
    public delegate int DTaskpaneViewEvents_TaskPaneActivateNotifyEventHandler();
    public delegate int DTaskpaneViewEvents_TaskPaneDeactivateNotifyEventHandler();
    public delegate int DTaskpaneViewEvents_TaskPaneDestroyNotifyEventHandler();
    public delegate int DTaskpaneViewEvents_TaskPaneToolbarButtonClickedEventHandler(int buttonIndex);
    public interface DisplayDimension { }
    public interface DrSection { }
    public interface DrawingComponent { }
    public interface Edge { }
    public interface Entity { }
    public interface EnumBodies { }
    public interface EnumBodies2 { }
    public interface EnumCoEdges { }
    public interface EnumComponents { }
    public interface EnumComponents2 { }
    public interface EnumCurves { }
    public interface EnumDisplayDimensions { }
    public interface EnumDocuments { }
    public interface EnumDocuments2 { }
    public interface EnumDrSections { }
    public interface EnumEdges { }
    public interface EnumFaces { }
    public interface EnumFaces2 { }
    public interface EnumLoops { }
    public interface Face { }
    public interface Face2 { }
    public interface Feature { }
    public interface FeatureFolder { }
    public interface GussetFeatureData { }
    public interface HealEdgesFeatureData { }
    public interface HelixFeatureData { }
    public interface HemFeatureData { }
    public interface HoleDataTable { }
    public interface HoleSeriesFeatureData { }
    public interface HoleSeriesFeatureData2 { }
    public interface HoleStandardsData { }
    public interface HoleTableAnnotation { }
    public interface IAnnotationView { }
    public interface ICenterLine { }
    public interface IGussetFeatureData { }
    public interface IHealEdgesFeatureData { }
    public interface IHelixFeatureData { }
    public interface IHemFeatureData { }
    public interface IHoleDataTable { }
    public interface IHoleSeriesFeatureData { }
    public interface IHoleSeriesFeatureData2 { }
    public interface IHoleStandardsData { }
    public interface IHoleTableAnnotation { }
    public interface IInstanceToVaryOptions { }
    public interface IInterference { }
    public interface IInterferenceDetectionMgr { }
    public interface IIntersectFeatureData { }
    public interface IJogFeatureData { }
    public interface IJoinFeatureData { }
    public interface IPtnrPMPage { }
    public interface IPunchTable { }
    public interface IRayTraceRenderer { }
    public interface IRayTraceRendererOptions { }
    public interface IRefAxis { }
    public interface IRefAxisFeatureData { }
    public interface IRefPlane { }
    public interface IRefPlaneFeatureData { }
    public interface IRefPoint { }
    public interface IRefPointFeatureData { }
    public interface IReferenceCurve { }
    public interface IReferencePointCurveFeatureData { }
    public interface IRenamedDocumentReferences { }
    public interface IRenderMaterial { }
    public interface IReplaceFaceFeatureData { }
    public interface IRevisionCloud { }
    public interface IRevisionTableAnnotation { }
    public interface IRevisionTableFeature { }
    public interface ISlicingData { }
    public interface ISmartComponentFeatureData { }
    public interface ISnapShot { }
    public interface ISplineHandle { }
    public interface ISplineParamData { }
    public interface ISplitBodyFeatureData { }
    public interface ISplitLineFeatureData { }
    public interface ISpring { }
    public interface IStructuralMemberFeatureData { }
    public interface IStructuralMemberGroup { }
    public interface ISurfaceCutFeatureData { }
    public interface ISurfaceExtendFeatureData { }
    public interface ISurfaceFlattenFeatureData { }
    public interface ISurfaceKnitFeatureData { }
    public interface ISurfaceOffsetFeatureData { }
    public interface ISurfacePlanarFeatureData { }
    public interface ISurfaceRadiateFeatureData { }
    public interface ISurfaceTrimFeatureData { }
    public interface ISwOLEObject { }
    public interface ISwPEClassFactory { }
    public interface ISweepFeatureData { }
    public interface ISweptFlangeFeatureData { }
    public interface ITabAndSlotFeatureData { }
    public interface ITableAnchor { }
    public interface IThickenFeatureData { }
    public interface IThreadFeatureData { }
    public interface ITitleBlock { }
    public interface ITitleBlockTableFeature { }
    public interface IToolingSplitFeatureData { }
    public interface ITreeControlItem { }
    public interface ITriadManipulator { }
    public interface IUserProgressBar { }
    public interface IUserUnit { }
    public interface InstanceToVaryOptions { }
    public interface Interference { }
    public interface InterferenceDetectionMgr { }
    public interface IntersectFeatureData { }
    public interface JogFeatureData { }
    public interface JoinFeatureData { }
    public interface Loop { }
    public interface MathPoint { }
    public interface MathTransform : IMathTransform { }
    public interface ModelDoc { }
    public interface Note { }
    public interface PtnrPMPage { }
    public interface PunchTable { }
    public interface PunchTableAnnotation { }
    public interface RayTraceRenderer { }
    public interface RayTraceRendererOptions { }
    public interface RefAxis { }
    public interface RefAxisFeatureData { }
    public interface RefPlane { }
    public interface RefPlaneFeatureData { }
    public interface RefPoint { }
    public interface RefPointFeatureData { }
    public interface ReferenceCurve { }
    public interface ReferencePointCurveFeatureData { }
    public interface RenamedDocumentReferences { }
    public interface RenderMaterial { }
    public interface ReplaceFaceFeatureData { }
    public interface RevisionCloud { }
    public interface RevisionTableAnnotation { }
    public interface RevisionTableFeature { }
    public interface SelectData { }
    public interface Sheet
    {
        string GetName();
    }
    public interface SketchPoint { }
    public interface SketchSegment { }
    public interface SurfaceExtendFeatureData { }
    public interface SurfaceFlattenFeatureData { }
    public interface SurfaceKnitFeatureData { }
    public interface SurfaceOffsetFeatureData { }
    public interface SurfacePlanarFeatureData { }
    public interface SurfaceRadiateFeatureData { }
    public interface SurfaceTrimFeatureData { }
    public interface SwOLEObject { }
    public interface SwPEClassFactory { }
    public interface SweepFeatureData { }
    public interface SweptFlangeFeatureData { }
    public interface TabAndSlotFeatureData { }
    public interface TableAnchor { }
    public interface ThickenFeatureData { }
    public interface ThreadFeatureData { }
    public interface TitleBlock { }
    public interface TitleBlockTableAnnotation { }
    public interface TitleBlockTableFeature { }
    public interface ToolingSplitFeatureData { }
    public interface TreeControlItem { }
    public interface TriadManipulator { }
    public interface UserProgressBar { }
    public interface UserUnit { }
    public interface View { }
}
