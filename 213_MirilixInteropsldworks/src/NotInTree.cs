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
    }

    /// <summary>The host application's coclass interface (its events come with it in the host).</summary>
    public interface SldWorks : ISldWorks { }

    public interface IModelDoc2 { }
    public interface ModelDoc2 : IModelDoc2 { }
    public interface IModelView { }
    public interface ModelView : IModelView { }
    public interface IMathTransform { }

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
    public interface MathTransform { }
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
    public interface Sheet { }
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
