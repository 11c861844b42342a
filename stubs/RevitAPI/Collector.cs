// Stand-in for the Revit API (RevitAPI.dll, namespaces Autodesk.Revit.DB and Autodesk.Revit.Creation):
// element collectors, curves, links, MEP types, sun settings and the home camera. Only the members
// the project's Revit add-ins call; the host fills them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        public void Dispose() { }

        IEnumerable<Element> items;

        public FilteredElementCollector(Document document)
        {
            items = document.Elements.Values;
        }

        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            items = elementIds.Select(document.GetElement).Where(e => e != null).ToList();
        }

        public FilteredElementCollector OfClass(Type type)
        {
            items = items.Where(e => type.IsInstanceOfType(e)).ToList();
            return this;
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            items = items.Where(e => e.Category?.Id?.IntegerValue == (int)category).ToList();
            return this;
        }

        public FilteredElementCollector OwnedByView(ElementId viewId)
        {
            items = items.Where(e => e.OwnerViewId == viewId).ToList();
            return this;
        }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            items = items.Where(filter.PassesFilter).ToList();
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            items = items.Where(e => !(e is ElementType)).ToList();
            return this;
        }

        public IList<Element> ToElements() => items.ToList();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(items.ToList());
        public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FilteredElementIterator
    {
        readonly IList<Element> items;
        int index = -1;

        public FilteredElementIterator(IList<Element> elements) { items = elements; }
        public void Reset() { index = -1; }
        public bool MoveNext() => ++index < items.Count;
        public Element Current => index >= 0 && index < items.Count ? items[index] : null;
    }

    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
        {
            EyePosition = eyePosition;
            UpDirection = upDirection;
            ForwardDirection = forwardDirection;
        }

        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    public abstract class Curve : GeometryObject
    {
        public XYZ GetEndPoint(int index) => Evaluate(index == 0 ? 0 : 1, true);
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract IList<XYZ> Tessellate();
    }

    public class Line : Curve
    {
        public XYZ Start { get; private set; }
        public XYZ End { get; private set; }
        public static Line CreateBound(XYZ start, XYZ end) => new Line { Start = start, End = end };
        public override XYZ Evaluate(double parameter, bool normalized) => Start + (End - Start) * parameter;
        public override IList<XYZ> Tessellate() => new List<XYZ> { Start, End };
    }

    public class DetailCurve : Element
    {
        public Curve GeometryCurve { get; set; }
    }

    public class ElementType : Element
    {
        public string FamilyName { get; set; }
    }

    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; set; } = Color.InvalidColorValue;
    }

    public class ConnectorManager
    {
        public Element Owner { get; set; }
    }

    public class MEPSystem : Element
    {
        public ConnectorManager ConnectorManager { get; set; } = new ConnectorManager();
    }

    public class MEPCurve : Element
    {
        public MEPSystem MEPSystem { get; set; }
    }

    public class MEPSystemType : ElementType
    {
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public Color LineColor { get; set; } = Color.InvalidColorValue;
    }

    public class RevitLinkInstance : Element
    {
        public Transform Transform { get; set; } = Transform.Identity;
        public Transform GetTransform() => Transform;
        public Document LinkDocument { get; set; }
        public Document GetLinkDocument() => LinkDocument;
    }

    public class RevitLinkType : ElementType
    {
    }

    public static class ModelPathUtils
    {
        public static ModelPath ConvertUserVisiblePathToModelPath(string path) => new ModelPath(path);
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path?.UserVisiblePath;
    }

    public class TransmissionData
    {
        public Dictionary<int, ExternalFileReference> References { get; } = new Dictionary<int, ExternalFileReference>();

        /// <summary>The host keeps a document's transmission data; none is kept here.</summary>
        public static TransmissionData ReadTransmissionData(ModelPath path) => null;

        public ICollection<ElementId> GetAllExternalFileReferenceIds() => References.Keys.Select(k => new ElementId(k)).ToList();
        public ExternalFileReference GetLastSavedReferenceData(ElementId id) => References.TryGetValue(id.IntegerValue, out var r) ? r : null;
    }

    public enum SunAndShadowType { StillImage, OneDayStudy, MultiDayStudy, Lighting }

    public class SunAndShadowSettings : Element
    {
        public SunAndShadowType SunAndShadowType { get; set; } = SunAndShadowType.StillImage;
        public bool RelativeToView { get; set; }
        public double Altitude { get; set; } = Math.PI / 4;
        public double Azimuth { get; set; } = Math.PI * 5 / 4;
        public int ActiveFrame { get; set; } = 1;
        public double GetFrameAltitude(int frame) => Altitude;
        public double GetFrameAzimuth(int frame) => Azimuth;
    }

    public class HomeCamera
    {
        public XYZ EyePosition { get; set; }
        public XYZ Center { get; set; }
        public XYZ UpDirection { get; set; }
    }

    public class ViewNavigationToolSettings : Element
    {
        public HomeCamera HomeCamera { get; set; }
        public HomeCamera GetHomeCamera() => HomeCamera;

        public static ViewNavigationToolSettings GetViewNavigationToolSettings(Document document) => document.NavigationToolSettings;
    }

    public partial class Document
    {
        public Autodesk.Revit.Creation.Document Create { get; } = new Autodesk.Revit.Creation.Document();
        public ViewNavigationToolSettings NavigationToolSettings { get; set; } = new ViewNavigationToolSettings();
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        public List<DetailCurve> DetailCurves { get; } = new List<DetailCurve>();

        public DetailCurve NewDetailCurve(View view, Curve curve)
        {
            var detailCurve = new DetailCurve { GeometryCurve = curve };
            DetailCurves.Add(detailCurve);
            return detailCurve;
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public Autodesk.Revit.DB.DocumentSet Documents { get; } = new Autodesk.Revit.DB.DocumentSet();
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public Autodesk.Revit.DB.Options NewGeometryOptions() => new Autodesk.Revit.DB.Options();
    }
}

namespace Autodesk.Revit.DB
{
    public class DocumentSet : IEnumerable
    {
        readonly List<Document> items = new List<Document>();
        public int Size => items.Count;
        public void Insert(Document d) => items.Add(d);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
