// Stand-in for the Revit API (RevitAPI.dll, namespaces Autodesk.Revit.DB, .DB.Architecture and
// .UI.Selection): rooms, their boundary geometry, copying between documents and picking a box.
// Only the members the project's Revit add-ins call. The host's solid modelling is not played:
// a boolean operation or a cut refuses with InvalidOperationException, as the host does when
// a result is no solid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum BooleanOperationsType { Union, Difference, Intersect }
    public enum FaceIntersectionFaceResult { NonIntersecting, Intersecting }

    public class CurveLoop : IEnumerable<Curve>
    {
        readonly List<Curve> items = new List<Curve>();
        public void Append(Curve curve) => items.Add(curve);
        public IEnumerator<Curve> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public static class GeometryCreationUtilities
    {
        /// <summary>The host's extrusion: the stand-in keeps no faces for it.</summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist) => new Solid();
    }

    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; }
        public override string ToString() => TypeId;
        public bool Empty() => string.IsNullOrEmpty(TypeId);
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Length { get; } = new ForgeTypeId("autodesk.spec.aec:length-2.0.0");
        public static ForgeTypeId Number { get; } = new ForgeTypeId("autodesk.spec.aec:number-2.0.0");
        public static ForgeTypeId Moment { get; } = new ForgeTypeId("autodesk.spec.aec.structural:moment-2.0.0");
        public static ForgeTypeId AreaForce { get; } = new ForgeTypeId("autodesk.spec.aec.structural:areaForce-2.0.0");
        public static ForgeTypeId LinearForce { get; } = new ForgeTypeId("autodesk.spec.aec.structural:linearForce-2.0.0");
        public static ForgeTypeId Force { get; } = new ForgeTypeId("autodesk.spec.aec.structural:force-2.0.0");
        public static ForgeTypeId Angle { get; } = new ForgeTypeId("autodesk.spec.aec:angle-2.0.0");
        public static ForgeTypeId Volume { get; } = new ForgeTypeId("autodesk.spec.aec:volume-2.0.0");
        public static ForgeTypeId Area { get; } = new ForgeTypeId("autodesk.spec.aec:area-2.0.0");
        public static ForgeTypeId Slope { get; } = new ForgeTypeId("autodesk.spec.aec:slope-2.0.0");

        public static class Boolean
        {
            public static ForgeTypeId YesNo { get; } = new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }

        public static class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
            public static ForgeTypeId Url { get; } = new ForgeTypeId("autodesk.spec.string:url-2.0.0");
        }

        public static class Int
        {
            public static ForgeTypeId Integer { get; } = new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
        }

        public static class Reference
        {
            public static ForgeTypeId Material { get; } = new ForgeTypeId("autodesk.spec.reference:material-1.0.0");
        }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Feet { get; } = new ForgeTypeId("autodesk.unit.unit:feet-1.0.1");
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1");
    }

    /// <summary>
    /// Conversion from the host's internal length unit, feet.
    /// </summary>
    public static class UnitUtils
    {
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            if (unitTypeId == UnitTypeId.Millimeters)
                return value * 304.8;
            if (unitTypeId == UnitTypeId.Feet)
                return value;
            throw new ArgumentException("Unit not supported: " + unitTypeId);
        }
    }

    public class FormatOptions
    {
        public ForgeTypeId UnitTypeId { get; set; } = Autodesk.Revit.DB.UnitTypeId.Feet;
        public double Accuracy { get; set; } = 0.00260416666666667;
        public ForgeTypeId GetUnitTypeId() => UnitTypeId;
    }

    public class Units
    {
        public FormatOptions LengthOptions { get; set; } = new FormatOptions();
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) => LengthOptions;
    }
    public enum DuplicateTypeAction { Abort, UseDestinationTypes }
    public enum FailureProcessingResult { Continue, ProceedWithRollBack, ProceedWithCommit, WaitForUserInput }

    public class Edge : GeometryObject
    {
        public Curve Curve { get; set; }
        public XYZ Evaluate(double param) => Curve.Evaluate(param, true);
        public Curve AsCurve() => Curve;
    }

    public class EdgeArray : IEnumerable
    {
        readonly List<Edge> items = new List<Edge>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Edge this[int index] => items[index];
        public void Append(Edge e) => items.Add(e);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class EdgeArrayArray : IEnumerable
    {
        readonly List<EdgeArray> items = new List<EdgeArray>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public EdgeArray this[int index] => items[index];
        public void Append(EdgeArray e) => items.Add(e);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Plane
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ Normal { get; set; } = XYZ.BasisZ;
    }

    public class SketchPlane : Element
    {
        public Plane Plane { get; set; } = new Plane();
        public Plane GetPlane() => Plane;
    }

    public class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; }
        public bool StoreFreeBoundaryFaces { get; set; }
    }

    public class SpatialElement : Element
    {
        public double Area { get; set; }
        public Level Level { get; set; }
        public Solid Geometry3D { get; set; }
    }

    public class SpatialElementGeometryResults
    {
        readonly Solid solid;
        internal SpatialElementGeometryResults(Solid solid) { this.solid = solid; }
        public Solid GetGeometry() => solid;
    }

    public class SpatialElementGeometryCalculator : IDisposable
    {
        public void Dispose() { }
        public SpatialElementGeometryCalculator(Document document, SpatialElementBoundaryOptions options) { }
        public SpatialElementGeometryResults CalculateSpatialElementGeometry(SpatialElement element) => new SpatialElementGeometryResults(element.Geometry3D ?? new Solid());
    }

    public static class BooleanOperationsUtils
    {
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("Failed to perform the Boolean operation for the two solids.");
        }

        public static Solid CutWithHalfSpace(Solid solid, Plane plane)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("Failed to cut the solid.");
        }
    }

    public class AreaVolumeSettings : Element
    {
        public SpatialElementBoundaryLocation RoomBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
        public static AreaVolumeSettings GetAreaVolumeSettings(Document document) => document.AreaVolumeSettings;
        public SpatialElementBoundaryLocation GetSpatialElementBoundaryLocation(SpatialElementType spatialElementType) => RoomBoundaryLocation;
    }

    public partial class Document
    {
        public AreaVolumeSettings AreaVolumeSettings { get; } = new AreaVolumeSettings();
    }

    public class DuplicateTypeNamesHandlerArgs { }

    public interface IDuplicateTypeNamesHandler
    {
        DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args);
    }

    public class CopyPasteOptions
    {
        public IDuplicateTypeNamesHandler Handler { get; private set; }
        public void SetDuplicateTypeNamesHandler(IDuplicateTypeNamesHandler handler) { Handler = handler; }
    }

    public static class ElementTransformUtils
    {
        /// <summary>Copies the elements of one document into another under new ids.</summary>
        public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument, Transform transform, CopyPasteOptions options)
        {
            var ids = new List<ElementId>();
            foreach (ElementId id in elementsToCopy)
            {
                Element e = sourceDocument.GetElement(id);
                if (e == null)
                    continue;
                var copy = (Element)Activator.CreateInstance(e.GetType());
                copy.Name = e.Name;
                copy.Category = e.Category;
                copy.Document = destinationDocument;
                copy.Id = new ElementId(destinationDocument.NextElementId());
                destinationDocument.Elements[copy.Id.IntegerValue] = copy;
                ids.Add(copy.Id);
            }
            return ids;
        }
    }

    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }

    public class FailureMessageAccessor
    {
        public FailureSeverity Severity { get; set; } = FailureSeverity.Warning;
        public FailureSeverity GetSeverity() => Severity;
    }

    public class FailuresAccessor
    {
        public List<FailureMessageAccessor> Messages { get; } = new List<FailureMessageAccessor>();
        public IList<FailureMessageAccessor> GetFailureMessages() => Messages;
        public void DeleteWarning(FailureMessageAccessor failure) => Messages.Remove(failure);
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class FailuresProcessingEventArgs : RevitAPIEventArgs
    {
        readonly FailuresAccessor accessor = new FailuresAccessor();
        public FailureProcessingResult ProcessingResult { get; private set; }
        public FailuresAccessor GetFailuresAccessor() => accessor;
        public void SetProcessingResult(FailureProcessingResult result) { ProcessingResult = result; }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : Autodesk.Revit.DB.SpatialElement { }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum PickBoxStyle { Crossing, Enclosing, Directional }

    public class PickedBox
    {
        public Autodesk.Revit.DB.XYZ Min { get; set; }
        public Autodesk.Revit.DB.XYZ Max { get; set; }
    }

    /// <summary>The user's selection in the host: a pick returns the box the host was given.</summary>
    public class Selection
    {
        public PickedBox NextPickedBox { get; set; }
        public PickedBox PickBox(PickBoxStyle style, string statusPrompt)
        {
            if (NextPickedBox == null)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick.");
            return NextPickedBox;
        }
    }
}
