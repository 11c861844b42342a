// Plain stand-in for Autodesk Inventor's API (namespace Inventor): the application, its user interface
// (ribbons, panels, command bars, button definitions and their events) and the model objects (documents,
// occurrences, surface bodies, faces, render styles, camera) that the add-in reads. Properties are plain
// settable values that a host (or an example playing the host) fills in; the tessellation calls hand back
// the facets a body or face was given.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Inventor
{
    public enum CommandTypesEnum { kShapeEditCmdType = 1, kQueryOnlyCmdType = 2, kFilePropertyEditCmdType = 4, kUpdateWithReferencesCmdType = 8, kNonShapeEditCmdType = 16, kEditMaskCmdType = 31 }
    public enum ButtonDisplayEnum { kNoTextWithIcon = 0, kAlwaysDisplayText = 1, kDisplayTextInLearningMode = 2 }
    public enum DocumentTypeEnum { kUnknownDocumentObject = 0, kPartDocumentObject = 12290, kAssemblyDocumentObject = 12291, kDrawingDocumentObject = 12292 }
    public enum ObjectTypeEnum { kPartComponentDefinitionObject = 83886592, kAssemblyComponentDefinitionObject = 100675072 }
    public enum StyleSourceTypeEnum { kPartStyleSource = 0, kComponentOccurrenceStyleSource = 1, kOverrideRenderStyle = 2 }

    public interface ApplicationAddInServer
    {
        void Activate(ApplicationAddInSite AddInSiteObject, bool FirstTime);
        void Deactivate();
        void ExecuteCommand(int CommandID);
        object Automation { get; }
    }

    public class ApplicationAddInSite
    {
        public Application Application { get; set; }
    }

    public class Application
    {
        public UserInterfaceManager UserInterfaceManager { get; } = new UserInterfaceManager();
        public CommandManager CommandManager { get; } = new CommandManager();
        public TransientObjects TransientObjects { get; } = new TransientObjects();
        public Document ActiveDocument { get; set; }
        public DocumentTypeEnum ActiveDocumentType { get { return ActiveDocument == null ? DocumentTypeEnum.kUnknownDocumentObject : ActiveDocument.DocumentType; } }
        public View ActiveView { get; set; } = new View();
    }

    public class NameValueMap { }

    public class ObjectsEnumerator
    {
        private readonly List<object> m_items = new List<object>();
        public int Count { get { return m_items.Count; } }
        public object this[int index] { get { return m_items[index - 1]; } }
        public void Add(object item) { m_items.Add(item); }
    }

    public class ObjectCollection : IEnumerable
    {
        private readonly List<object> m_items = new List<object>();
        public int Count { get { return m_items.Count; } }
        public void Add(object item) { m_items.Add(item); }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class TransientObjects
    {
        public ObjectCollection CreateObjectCollection(object Collection) { return new ObjectCollection(); }
    }

    // User interface
    public delegate void UserInterfaceEventsSink_OnResetCommandBarsEventHandler(ObjectsEnumerator CommandBars, NameValueMap Context);
    public delegate void UserInterfaceEventsSink_OnResetEnvironmentsEventHandler(ObjectsEnumerator Environments, NameValueMap Context);
    public delegate void UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler(NameValueMap Context);
    public delegate void ButtonDefinitionSink_OnExecuteEventHandler(NameValueMap Context);

    public class UserInterfaceEvents
    {
        public event UserInterfaceEventsSink_OnResetCommandBarsEventHandler OnResetCommandBars;
        public event UserInterfaceEventsSink_OnResetEnvironmentsEventHandler OnResetEnvironments;
        public event UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler OnResetRibbonInterface;

        public void ResetCommandBars(ObjectsEnumerator commandBars) { OnResetCommandBars?.Invoke(commandBars, new NameValueMap()); }
        public void ResetEnvironments(ObjectsEnumerator environments) { OnResetEnvironments?.Invoke(environments, new NameValueMap()); }
        public void ResetRibbonInterface() { OnResetRibbonInterface?.Invoke(new NameValueMap()); }
    }

    public class UserInterfaceManager
    {
        public UserInterfaceEvents UserInterfaceEvents { get; } = new UserInterfaceEvents();
        public Ribbons Ribbons { get; } = new Ribbons();
        public CommandBars CommandBars { get; } = new CommandBars();
    }

    public class Ribbons
    {
        private readonly Dictionary<string, Ribbon> m_items = new Dictionary<string, Ribbon>();
        public Ribbon this[string name] { get { if (!m_items.TryGetValue(name, out Ribbon r)) m_items[name] = r = new Ribbon(); return r; } }
    }

    public class Ribbon
    {
        public RibbonTabs RibbonTabs { get; } = new RibbonTabs();
    }

    public class RibbonTabs
    {
        private readonly Dictionary<string, RibbonTab> m_items = new Dictionary<string, RibbonTab>();
        public RibbonTab this[string internalName] { get { if (!m_items.TryGetValue(internalName, out RibbonTab t)) m_items[internalName] = t = new RibbonTab(); return t; } }
    }

    public class RibbonTab
    {
        public RibbonPanels RibbonPanels { get; } = new RibbonPanels();
    }

    public class RibbonPanels : IEnumerable
    {
        private readonly List<RibbonPanel> m_items = new List<RibbonPanel>();
        public int Count { get { return m_items.Count; } }
        public RibbonPanel Add(string DisplayName, string InternalName, string ClientId, string TargetPanelInternalName, bool InsertBeforeTargetPanel)
        {
            var panel = new RibbonPanel(this) { DisplayName = DisplayName, InternalName = InternalName };
            m_items.Add(panel);
            return panel;
        }
        internal void Remove(RibbonPanel panel) { m_items.Remove(panel); }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class RibbonPanel
    {
        private readonly RibbonPanels m_owner;
        internal RibbonPanel(RibbonPanels owner) { m_owner = owner; }
        public string DisplayName { get; set; }
        public string InternalName { get; set; }
        public CommandControls CommandControls { get; } = new CommandControls();
        public CommandControls SlideoutControls { get; } = new CommandControls();
        public void Delete() { m_owner.Remove(this); }
    }

    public class CommandControl
    {
        public ControlDefinition ControlDefinition { get; set; }
        public ObjectCollection ButtonDefinitions { get; set; }
    }

    public class CommandControls : IEnumerable
    {
        private readonly List<CommandControl> m_items = new List<CommandControl>();
        public int Count { get { return m_items.Count; } }
        public CommandControl AddButton(ButtonDefinition ButtonDefinition, bool UseLargeIcon, bool ShowText, string TargetControlInternalName, bool InsertBeforeTargetControl)
        {
            var control = new CommandControl { ControlDefinition = ButtonDefinition };
            m_items.Add(control);
            return control;
        }
        public CommandControl AddSplitButtonMRU(ObjectCollection ButtonDefinitions, bool UseLargeIcon, bool ShowText, string TargetControlInternalName, bool InsertBeforeTargetControl)
        {
            var control = new CommandControl { ButtonDefinitions = ButtonDefinitions };
            m_items.Add(control);
            return control;
        }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class CommandBar
    {
        public string InternalName { get; set; }
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public class CommandBarControls
    {
        public List<ControlDefinition> Items { get; } = new List<ControlDefinition>();
        public void AddButton(ButtonDefinition ButtonDefinition, int Before) { Items.Add(ButtonDefinition); }
    }

    public class CommandBars
    {
        private readonly Dictionary<string, CommandBar> m_items = new Dictionary<string, CommandBar>();
        public CommandBar this[string internalName] { get { if (!m_items.TryGetValue(internalName, out CommandBar b)) m_items[internalName] = b = new CommandBar { InternalName = internalName }; return b; } }
    }

    public class CommandBarList
    {
        public List<CommandBar> Items { get; } = new List<CommandBar>();
        public void Add(CommandBar CommandBar) { Items.Add(CommandBar); }
    }

    public class PanelBar
    {
        public CommandBarList CommandBarList { get; } = new CommandBarList();
    }

    public class Environment
    {
        public string InternalName { get; set; }
        public PanelBar PanelBar { get; } = new PanelBar();
    }

    public class CommandManager
    {
        public ControlDefinitions ControlDefinitions { get; } = new ControlDefinitions();
    }

    public class ControlDefinition
    {
        public string DisplayName { get; set; }
        public string InternalName { get; set; }
        public bool Enabled { get; set; }
    }

    public class ButtonDefinition : ControlDefinition
    {
        public event ButtonDefinitionSink_OnExecuteEventHandler OnExecute;

        /// <summary>What Inventor does when the user clicks the button.</summary>
        public void Execute() { OnExecute?.Invoke(new NameValueMap()); }
    }

    public class ControlDefinitions : IEnumerable
    {
        private readonly Dictionary<string, ControlDefinition> m_items = new Dictionary<string, ControlDefinition>();
        public ControlDefinition this[string internalName] { get { return m_items[internalName]; } }
        public ButtonDefinition AddButtonDefinition(string DisplayName, string InternalName, CommandTypesEnum Classification, object ClientId,
            string DescriptionText, string ToolTipText, object StandardIcon, object LargeIcon, ButtonDisplayEnum ButtonDisplay)
        {
            var button = new ButtonDefinition { DisplayName = DisplayName, InternalName = InternalName };
            m_items[InternalName] = button;
            return button;
        }
        public IEnumerator GetEnumerator() { return m_items.Values.GetEnumerator(); }
    }

    // Model
    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public class UnitVector
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public class Camera
    {
        public Point Eye { get; set; } = new Point();
        public Point Target { get; set; } = new Point();
        public UnitVector UpVector { get; set; } = new UnitVector { Y = 1 };
        public bool Perspective { get; set; }
        public double PerspectiveAngle { get; set; }
        public double Width { get; set; } = 1;
        public double Height { get; set; } = 1;
        public void GetExtents(out double Width, out double Height) { Width = this.Width; Height = this.Height; }
    }

    public class View
    {
        public Camera Camera { get; set; } = new Camera();
    }

    /// <summary>A 4x4 transformation; Cell is 1-based (row, column).</summary>
    public class Matrix
    {
        private readonly double[,] m_cells = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };
        public double get_Cell(int Row, int Column) { return m_cells[Row - 1, Column - 1]; }
        public void set_Cell(int Row, int Column, double value) { m_cells[Row - 1, Column - 1] = value; }
    }

    public class RenderStyle
    {
        public string Name { get; set; }
        public string TextureFilename { get; set; } = "";
        public double TextureScale { get; set; } = 1;
        public double Opacity { get; set; } = 1;
        public byte Red { get; set; } = 255;
        public byte Green { get; set; } = 255;
        public byte Blue { get; set; } = 255;
        public void GetDiffuseColor(out byte Red, out byte Green, out byte Blue) { Red = this.Red; Green = this.Green; Blue = this.Blue; }
    }

    public class Material
    {
        public string Name { get; set; }
    }

    public class PartFeature
    {
        public string Name { get; set; }
    }

    /// <summary>A face with the facets the host has tessellated it into.</summary>
    public class Face
    {
        public RenderStyle RenderStyle { get; set; } = new RenderStyle();
        public double[] VertexCoordinates { get; set; } = new double[0];
        public double[] NormalVectors { get; set; } = new double[0];
        public int[] VertexIndices { get; set; } = new int[0];
        public double[] TextureCoordinates { get; set; } = new double[0];
        public double[] FacetTolerances { get; set; } = new double[0];

        public RenderStyle GetRenderStyle(out StyleSourceTypeEnum StyleSourceType) { StyleSourceType = StyleSourceTypeEnum.kPartStyleSource; return RenderStyle; }
        public void GetExistingFacetTolerances(out int ToleranceCount, out double[] ExistingTolerances) { ExistingTolerances = FacetTolerances; ToleranceCount = FacetTolerances.Length; }
        public void CalculateFacets(double Tolerance, out int VertexCount, out int FacetCount, out double[] VertexCoordinates, out double[] NormalVectors, out int[] VertexIndices)
        {
            VertexCoordinates = this.VertexCoordinates; NormalVectors = this.NormalVectors; VertexIndices = this.VertexIndices;
            VertexCount = VertexCoordinates.Length / 3; FacetCount = VertexIndices.Length / 3;
        }
        public void CalculateFacetsAndTextureMap(double Tolerance, out int VertexCount, out int FacetCount, out double[] VertexCoordinates, out double[] NormalVectors, out int[] VertexIndices, out double[] TextureCoordinates)
        {
            CalculateFacets(Tolerance, out VertexCount, out FacetCount, out VertexCoordinates, out NormalVectors, out VertexIndices);
            TextureCoordinates = this.TextureCoordinates;
        }
    }

    public class Faces : List<Face> { }

    public class SurfaceBody : Face
    {
        public bool Visible { get; set; } = true;
        public PartFeature CreatedByFeature { get; set; } = new PartFeature();
        public Faces Faces { get; } = new Faces();
    }

    public class SurfaceBodies : List<SurfaceBody> { }

    public class WorkSurface
    {
        public SurfaceBodies SurfaceBodies { get; } = new SurfaceBodies();
    }

    public class WorkSurfaces : List<WorkSurface> { }

    public class ComponentDefinition
    {
        public virtual ObjectTypeEnum Type { get { return ObjectTypeEnum.kPartComponentDefinitionObject; } }
        public SurfaceBodies SurfaceBodies { get; } = new SurfaceBodies();
    }

    public class PartComponentDefinition : ComponentDefinition
    {
        public Material Material { get; set; } = new Material { Name = "Default" };
        public WorkSurfaces WorkSurfaces { get; } = new WorkSurfaces();
    }

    public class AssemblyComponentDefinition : ComponentDefinition
    {
        public override ObjectTypeEnum Type { get { return ObjectTypeEnum.kAssemblyComponentDefinitionObject; } }
        public ComponentOccurrences Occurrences { get; } = new ComponentOccurrences();
    }

    public class ComponentOccurrence
    {
        public string Name { get; set; }
        public bool Suppressed { get; set; }
        public bool Visible { get; set; } = true;
        public Matrix Transformation { get; set; } = new Matrix();
        public ComponentDefinition Definition { get; set; } = new PartComponentDefinition();
        public ComponentOccurrences SubOccurrences { get; } = new ComponentOccurrences();
    }

    public class ComponentOccurrences : List<ComponentOccurrence> { }

    public abstract class Document
    {
        public string FullFileName { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public abstract DocumentTypeEnum DocumentType { get; }
    }

    public class PartDocument : Document
    {
        public override DocumentTypeEnum DocumentType { get { return DocumentTypeEnum.kPartDocumentObject; } }
        public PartComponentDefinition ComponentDefinition { get; } = new PartComponentDefinition();
    }

    public class AssemblyDocument : Document
    {
        public override DocumentTypeEnum DocumentType { get { return DocumentTypeEnum.kAssemblyDocumentObject; } }
        public AssemblyComponentDefinition ComponentDefinition { get; } = new AssemblyComponentDefinition();
    }
}
