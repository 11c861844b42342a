// Stand-in for the Revit API (RevitAPI.dll): the custom export interface (IExportContext and
// its nodes) that the host drives while walking a 3D view. Only members the add-ins call.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum RenderNodeAction { Proceed, Skip }

    public abstract class RenderNode
    {
        public string NodeName { get; set; }
    }

    public class ViewNode : RenderNode
    {
        public ElementId ViewId { get; set; }
        public int LevelOfDetail { get; set; }
        public CameraInfo GetCameraInfo() => CameraInfo;
        public CameraInfo CameraInfo { get; set; }
    }

    public class CameraInfo
    {
        public bool IsPerspective { get; set; }
        public double HorizontalExtent { get; set; }
        public double VerticalExtent { get; set; }
        public double TargetDistance { get; set; }
    }

    public class FaceNode : RenderNode
    {
        public Face Face { get; set; }
        public Face GetFace() => Face;
    }

    public class InstanceNode : RenderNode
    {
        public Transform Transform { get; set; } = Transform.Identity;
        public Transform GetTransform() => Transform;
        public ElementId SymbolId { get; set; }
        public ElementId GetSymbolId() => SymbolId;
    }

    public class LinkNode : RenderNode
    {
        public Transform Transform { get; set; } = Transform.Identity;
        public Transform GetTransform() => Transform;
        public Document Document { get; set; }
        public Document GetDocument() => Document;
        public ElementId SymbolId { get; set; }
        public ElementId GetSymbolId() => SymbolId;
    }

    public class LightNode : RenderNode
    {
        public Transform Transform { get; set; } = Transform.Identity;
        public Transform GetTransform() => Transform;
    }

    public class RPCNode : RenderNode { }

    public class MaterialNode : RenderNode
    {
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public Color Color { get; set; }
        public double Transparency { get; set; }
        public int Glossiness { get; set; }
        public int Smoothness { get; set; }
        public bool HasOverriddenAppearance { get; set; }
    }

    public class PolymeshFacet
    {
        public PolymeshFacet(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; }
        public int V1 { get; }
        public int V2 { get; }
        public int V3 { get; }
    }

    public enum DistributionOfNormals { AtEachPoint, OnEachFacet, OnePerFace }

    public class PolymeshTopology
    {
        public List<XYZ> Points { get; } = new List<XYZ>();
        public List<XYZ> Normals { get; } = new List<XYZ>();
        public List<PolymeshFacet> Facets { get; } = new List<PolymeshFacet>();
        public List<UV> UVs { get; } = new List<UV>();
        public int NumberOfPoints => Points.Count;
        public int NumberOfFacets => Facets.Count;
        public int NumberOfNormals => Normals.Count;
        public int NumberOfUVs => UVs.Count;
        public DistributionOfNormals DistributionOfNormals { get; set; }
        public IList<XYZ> GetPoints() => Points;
        public IList<XYZ> GetNormals() => Normals;
        public IList<PolymeshFacet> GetFacets() => Facets;
        public IList<UV> GetUVs() => UVs;
        public XYZ GetPoint(int i) => Points[i];
        public XYZ GetNormal(int i) => Normals[i];
        public PolymeshFacet GetFacet(int i) => Facets[i];
        public UV GetUV(int i) => UVs[i];
    }

    public interface IExportContext
    {
        bool Start();
        void Finish();
        bool IsCanceled();
        RenderNodeAction OnViewBegin(ViewNode node);
        void OnViewEnd(ElementId elementId);
        RenderNodeAction OnElementBegin(ElementId elementId);
        void OnElementEnd(ElementId elementId);
        RenderNodeAction OnInstanceBegin(InstanceNode node);
        void OnInstanceEnd(InstanceNode node);
        RenderNodeAction OnLinkBegin(LinkNode node);
        void OnLinkEnd(LinkNode node);
        RenderNodeAction OnFaceBegin(FaceNode node);
        void OnFaceEnd(FaceNode node);
        void OnRPC(RPCNode node);
        void OnLight(LightNode node);
        void OnMaterial(MaterialNode node);
        void OnPolymesh(PolymeshTopology node);
    }

    public class CustomExporter : IDisposable
    {
        public CustomExporter(Document document, IExportContext context) { Document = document; Context = context; }
        public Document Document { get; }
        public IExportContext Context { get; }
        public bool IncludeGeometricObjects { get; set; }
        public bool ShouldStopOnError { get; set; }
        public void Export(View3D view) { }
        public void Dispose() { }
    }
}
