/*
 * Turns IFC geometry items into triangle meshes held as GeometryElement trees of vertex lists,
 * triangle index lists, colour and a placement matrix. Control enters through GetGeometry on a
 * representation, which walks its items and dispatches each one by concrete IFC type to a builder.
 * Faceted and surface models triangulate their polygon loops. Extruded solids build a 2D profile
 * loop and extrude it. Mapped items rebuild another representation and transform it, and boolean
 * results build both operands and subtract the second from the first. Static switches shared by
 * all calls decide whether booleans run, whether transforms are baked into vertices, and whether
 * face sets come out as oriented single-sided polyhedra.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.IFC.Base;
using Mirilix.Core.NORTEVEX.BooleanOps;
using Mirilix.IFC.U3D.Geometry.Builder;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.IFC.U3D.Geometry
{
    /// <summary>
    /// A mesh node. Vertices hold positions, and VertexIndices hold three indices per triangle into
    /// that same list. Children lets a node group other nodes, with or without vertices of its own.
    /// </summary>
    public class GeometryElement
    {
        /// <summary>
        /// Usually points to IfcPolyLoop. This is used for 2d ifc Objects
        /// </summary>
        public List<BBVector3> ProfileVertices { get; set; }
        
        /// <summary>
        /// Positions of the mesh. They stay in local coordinates when transforms are kept in
        /// TransformationMatrix instead of being baked in.
        /// </summary>
        public List<BBVector3> Vertices { get; set; }
        /// <summary>
        /// Read in groups of three as triangles. Each value indexes Vertices of the same element,
        /// so any merge must shift them by the number of vertices already present.
        /// </summary>
        public List<int> VertexIndices { get; set; }
        /// <summary>
        /// Starts as identity. TransformGeometry multiplies onto it when SetMatrixOnTransformation
        /// is set, and Vertices are then left untouched.
        /// </summary>
        public BBMatrix44 TransformationMatrix { get; set; }       
        /// <summary>
        /// Child meshes. GetGeometryList lists a parent's own mesh first and then its children's.
        /// </summary>
        public List<GeometryElement> Children { get; set; }
        /// <summary>
        /// Global switch read by the boolean branch. When false, the model and clipping meshes are
        /// both returned unchanged instead of being subtracted.
        /// </summary>
        public static bool ApplyBooleanOperation = true;
        /// <summary>
        /// Chooses how TransformGeometry applies a matrix: true composes it into
        /// TransformationMatrix, false rewrites every vertex.
        /// </summary>
        public static bool SetMatrixOnTransformation = true;
        public IfcColourRgb RGB { get; set; }
        /// <summary>
        /// Filled from the same first representation style as RGB; 0 by default.
        /// </summary>
        public double Transparency { get; set; }
        /// <summary>
        /// Set from the source IFC item's Index when the element is built through the
        /// representation-item dispatcher; -1 means unset.
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Holds the Index of the mapped representation for meshes reached through an
        /// IfcMappedItem. -1 marks it unset, and only then is it filled in.
        /// </summary>
        public int ReferenceIndex { get; set; }
        /// <summary>
        /// Matrix entries whose magnitude is below this are snapped to zero. For example, a cosine
        /// of 6.1e-17 from a 90-degree axis becomes exactly 0.
        /// </summary>
        public static float epsilon = 0.0000001f;
        /// <summary>
        /// Passed as the extrusion depth when a polygonal bounded half-space is turned into a
        /// closed clipping body.
        /// </summary>
        public static float halfSpaceDirection = 4000f;
        /// <summary>
        /// Multiplies the translation of non-uniform mapped-item transforms; the default of 1
        /// leaves it unchanged.
        /// </summary>
        public static double LengthUnit = 1f;
        /// <summary>
        /// When true, the face-based surface model builder appends each triangle of this element a
        /// second time with reversed winding.
        /// </summary>
        public bool DoubleFace { get; set; }
        /// <summary>
        /// Process-wide flag raised while both operands of a boolean are built. The face-set
        /// builders read it to emit oriented polyhedra and to clear DoubleFace. Because it is
        /// static, every builder called in between sees it.
        /// </summary>
        public static bool ApplyingBooleanOperations = false;

        public GeometryElement()
        {
            Init();
        }

        /// <summary>
        /// Resets to an empty, untransformed, uncoloured mesh. Both index fields use -1 as the
        /// unset marker that GetGeometry(IfcMappedItem) tests for.
        /// </summary>
        protected void Init()
        {
            TransformationMatrix = BBMatrix44.Identity;
            Children = new List<GeometryElement>();
            Vertices = new List<BBVector3>();
            VertexIndices = new List<int>();
            ProfileVertices = null;
            RGB = null;
            Transparency = 0;
            ReferenceIndex = -1;
            Index = -1;
            DoubleFace = false;
        }

        /// <summary>
        /// Flattens a tree into a list in pre-order: a node is listed only if it has vertices, and
        /// its children follow recursively. A grouping node from
        /// GetGeometry(IfcShapeRepresentation) has no vertices, so it is left out and only its
        /// meshes appear. Returns null only for a null argument.
        /// </summary>
        public static List<GeometryElement> GetGeometryList(GeometryElement geometry)
        {
            if (geometry == null)
            {
                return null;
            }

            List<GeometryElement> meshList = new List<GeometryElement>();

            if (geometry.Vertices != null && geometry.Vertices.Count > 0)
            {
                meshList.Add(geometry);
            }

            if (geometry.Children != null && geometry.Children.Count > 0)
            {
                foreach (var child in geometry.Children)
                {
                    List<GeometryElement> childList = GetGeometryList(child);
                    if (childList != null && childList.Count > 0)
                    {
                        meshList.AddRange(childList);
                    }
                }
            }

            return meshList;
        }

        /// <summary>
        /// The geometryList[0] is used as the main geometry element, everything else is appended to it
        /// </summary>
        public static GeometryElement GeometryList2Object(List<GeometryElement> geometryList,
            GeometryElement geometry = null)
        {
            // Appends each remaining element's vertices to the target and shifts its indices by
            // the target's vertex count at that moment. With 4 target vertices, for example, a
            // triangle {0,1,2} becomes {4,5,6}. The target is changed in place; only vertices,
            // indices and a missing colour are taken from the other elements.
            if (geometryList == null || geometryList.Count == 0)
            {
                return geometry;
            }

            int total = geometryList.Count;
            int counter = 0;
            if (geometry == null)
            {
                // Without an explicit target, the first list entry becomes the target and the loop
                // starts at the second entry.
                geometry = geometryList[counter++];
            }


            for (int index = counter; index < total; index++)
            {
                // Captured before AddRange, so the offset equals the number of vertices that
                // precede this element's vertices.
                int totalVertexIndices = geometry.Vertices.Count;
                
                geometry.Vertices.AddRange(geometryList[index].Vertices);
                foreach (int v in geometryList[index].VertexIndices)
                {
                    geometry.VertexIndices.Add(v + totalVertexIndices);
                }

                if (geometry.RGB == null)
                {
                    geometry.RGB = geometryList[index].RGB;
                }
            }
            
            return geometry;
        }

        /// <summary>
        /// Only IfcShapeRepresentation is handled; any other representation type yields null.
        /// </summary>
        public static GeometryElement GetGeometry(IfcRepresentation ifcRepresentation)
        {
            if (ifcRepresentation == null)
            {
                return null;
            }

            GeometryElement geometry = null;
            if (ifcRepresentation is IfcShapeRepresentation)
            {
                IfcShapeRepresentation sr = ifcRepresentation as IfcShapeRepresentation;
                return GetGeometry(sr);
            }

            return geometry;
        }

        /// <summary>
        /// Dispatches on the item's concrete type. A single-mesh builder returns one element, which
        /// is tagged with the item's Index and wrapped in a one-element list. A boolean result
        /// instead returns its operand lists. An unrecognised type, or a builder that returns null,
        /// gives null.
        /// </summary>
        public static List<GeometryElement> GetGeometry(IfcRepresentationItem ifcRepresentationItem)
        {
            List<GeometryElement> listGeoms = null;
            GeometryElement geometry = null;
            if (ifcRepresentationItem is IfcFaceBasedSurfaceModel)
            {
                IfcFaceBasedSurfaceModel g = ifcRepresentationItem as IfcFaceBasedSurfaceModel;
                geometry = GetGeometry(g);
            }
            else if (ifcRepresentationItem is IfcShellBasedSurfaceModel)
            {
                IfcShellBasedSurfaceModel g = ifcRepresentationItem as IfcShellBasedSurfaceModel;
                geometry = GetGeometry(g);
            }
            else if (ifcRepresentationItem is IfcMappedItem)
            {
                IfcMappedItem g = ifcRepresentationItem as IfcMappedItem;
                geometry = GetGeometry(g);
            }
            else if (ifcRepresentationItem is IfcFacetedCyraria)
            {
                IfcFacetedCyraria g = ifcRepresentationItem as IfcFacetedCyraria;
                geometry = GetGeometry(g);
            }
            else if (ifcRepresentationItem is IfcExtrudedAreaSolid)
            {
                IfcExtrudedAreaSolid g = ifcRepresentationItem as IfcExtrudedAreaSolid;
                geometry = GetGeometry(g);
            }
            else if (ifcRepresentationItem is IfcCurve)
            {
                IfcCurve g = ifcRepresentationItem as IfcCurve;
                geometry = GetGeometry(g);
            } else if (ifcRepresentationItem is IfcPolygonalBoundedHalfSpace)
            {
                // In IFC this type is a subtype of IfcHalfSpaceSolid. It must therefore be tested
                // before the plain half-space branch below, which would otherwise take it and
                // return only a plane.
                IfcPolygonalBoundedHalfSpace g = ifcRepresentationItem as IfcPolygonalBoundedHalfSpace;
                geometry = GetGeometry(g);
            } else if (ifcRepresentationItem is IfcHalfSpaceSolid)
            {
                IfcHalfSpaceSolid g = ifcRepresentationItem as IfcHalfSpaceSolid;
                geometry = GetGeometry(g);
            }
            else if (ifcRepresentationItem is IfcBooleanClippingResult ||
                ifcRepresentationItem is IfcBooleanResult)
            {
                // IfcBooleanClippingResult is an IFC subtype of IfcBooleanResult, so this one cast
                // serves both tested types.
                var ifcSolidModel = ifcRepresentationItem as IfcBooleanResult;

                // we can have two or more items, we need to subtract the second one from the first one and so on.

                // This is missing the application of Subtraction or union per se
                var element1 = ((IFCSelectType)ifcSolidModel.FirstOperand).GetValue() as IfcRepresentationItem;
                // The flag must be raised before the first operand is built and restored only after
                // the second. Both the model and the clipping meshes then come out as closed,
                // single-faced polyhedra, which the subtraction needs.
                bool previousApplyingBooleanOperations = ApplyingBooleanOperations;
                ApplyingBooleanOperations = true;
                var listGeomsModel = GetGeometry(element1);

                var element2 = ((IFCSelectType)ifcSolidModel.SecondOperand).GetValue() as IfcRepresentationItem;
                // Either operand may itself be a boolean. The nested call saves and restores the
                // flag the same way, so the flag is still raised here when that call returns.
                var listGeomsClipping = GetGeometry(element2);
                ApplyingBooleanOperations = previousApplyingBooleanOperations;

                // The flag has already been restored at this point, so the subtraction itself runs
                // with the caller's flag value.
                if (ApplyBooleanOperation)
                {
                    // The subtraction rewrites the model elements in place and drops those left
                    // without vertices. The clipping meshes are only read and are not returned.
                    ApplyBooleanOperations(listGeomsModel, listGeomsClipping, ifcSolidModel);
                    // A non-null but possibly empty list is returned here, even if the model
                    // operand produced nothing.
                    listGeoms = new List<GeometryElement>();
                    if (listGeomsModel != null)
                    {
                        listGeoms.AddRange(listGeomsModel);
                    }
                }
                else
                {
                    // With booleans switched off, both operands are simply listed, model first.
                    // The result is null only if both operands are null.
                    if (listGeomsModel != null
                        || listGeomsClipping != null)

                    {
                        listGeoms = new List<GeometryElement>();
                        if (listGeomsModel != null)
                        {
                            listGeoms.AddRange(listGeomsModel);
                        }

                        if (listGeomsClipping != null)
                        {
                            listGeoms.AddRange(listGeomsClipping);
                        }
                    }
                }
            }

            if (geometry != null)
            {
                geometry.Index = ifcRepresentationItem.Index;
                listGeoms = new List<GeometryElement>();
                listGeoms.Add(geometry);
            }

            return listGeoms;
        }

        /// <summary>
        /// Subtracts every clipping operand from each model element in turn. Clipping elements of
        /// the half-space kind contribute only their plane; all others contribute their vertex and
        /// index arrays. If either list is null, nothing happens.
        /// </summary>
        public static void ApplyBooleanOperations(List<GeometryElement> representationGeometryList1, 
            List<GeometryElement> representationGeometryList2, 
            IfcBooleanResult ifcBooleanClippingResult)
        {
            if (representationGeometryList1 == null || representationGeometryList2 == null)
            {
                return;
            }

            // Currently only the IfcBooleanOperatorEnum.DIFFERENCE is implemented. Nothing happens for union or intersection

            // Loop through representationGeomtryList1
            // then for every element in this loop we loop through all the elements in representationGeometryList2 linking their vertices
            // DO the difference operation between A(Model) and B(clipping)
            foreach (var geom1 in representationGeometryList1)
            {
                // Rebuilt for every model element, so each model mesh is cut by the full set of
                // clippers.
                List<BBVector3[]> clippingVerticesList = new List<BBVector3[]>();
                List<int[]> clippingVertexIndicesList = new List<int[]>();
                // The model mesh is copied into arrays for the call. The result lists then replace
                // the element's lists rather than editing them.
                BBVector3[] pModelVertices = geom1.Vertices.ToArray();
                int[] pModelVertexIndices = geom1.VertexIndices.ToArray();
                List<BBPlane> clippingPlaeList = new List<BBPlane>(representationGeometryList2.Count);
                foreach (var geom2 in representationGeometryList2)
                {

                    //Usual case with IfcBoundingBox
                    if (geom2 is GeometryElementHalfSpace)
                    {
                        // Plane-only clippers go into their own list and skip the mesh arrays.
                        clippingPlaeList.Add((geom2 as GeometryElementHalfSpace).Plane);
                        continue;
                    }

                    BBVector3[] ptn = geom2.Vertices.ToArray();
                    int[] ti = geom2.VertexIndices.ToArray();
                    clippingVerticesList.Add(ptn);
                    clippingVertexIndicesList.Add(ti);
                }

                // For any other operator the model mesh keeps its shape, but the cleanup below
                // still runs.
                if (ifcBooleanClippingResult.Operator.Value == IfcBooleanOperator.IfcBooleanOperatorEnum.DIFFERENCE)
                {
                    // do boolean operation on geom1
                    Context.Subtract(pModelVertices, pModelVertexIndices,
                        clippingVerticesList, clippingVertexIndicesList, clippingPlaeList,
                        out List<BBVector3> outputPtn,
                        out List<int> outputTi);

                    // The mesh is replaced only when both outputs exist. An empty result still
                    // replaces it, and the cleanup then removes the element.
                    if (outputPtn != null && outputTi != null)
                    {
                        geom1.VertexIndices = outputTi;
                        geom1.Vertices = outputPtn;
                    }

                }
            }

            // Clean geometries that do not have Vertices
            int total = representationGeometryList1.Count;
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet;
            // removing index 3, for example, leaves 0 to 2 in place.
            for (int index = total - 1; index >= 0; index--)
            {
                if (representationGeometryList1[index].Vertices == null || representationGeometryList1[index].Vertices.Count == 0)
                {
                    representationGeometryList1.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Turns an unbounded half-space into a plane-only element with no mesh, which
        /// ApplyBooleanOperations passes to the subtraction as a plane. The plane is fixed by three
        /// points: the placement location, and that location moved along its x axis and along its y
        /// axis. A base surface other than IfcPlane gives null.
        /// </summary>
        public static GeometryElement GetGeometry(IfcHalfSpaceSolid ifcHalfSpaceSolid)
        {
            GeometryElementHalfSpace geometry = null;
            if (ifcHalfSpaceSolid.BaseSurface is IfcPlane ifcPlane)
            {
                // The first three entries of the list from P() are read here as the x, y and z
                // axes of the plane's placement.
                List<IfcDirection> ifcDirections = ifcPlane.Position.P();
                var xaxis = ifcDirections[0];
                var yaxis = ifcDirections[1];
                var zaxis = ifcDirections[2];

                IfcCartesianPoint ifcCartesianPoint = ifcPlane.Position.Location;
                BBVector3 v1 = new BBVector3(ifcCartesianPoint.X,
                                               ifcCartesianPoint.Y,
                                               ifcCartesianPoint.Z);
                // v2 and v3 are offset from v1 by two different in-plane axes, so the three points
                // span the plane as long as those axes are independent.
                BBVector3 v2 = new BBVector3(ifcCartesianPoint.X + xaxis.DirectionRatios[0],
                                               ifcCartesianPoint.Y + xaxis.DirectionRatios[1],
                                               ifcCartesianPoint.Z + xaxis.DirectionRatios[2]);
                BBVector3 v3 = new BBVector3(ifcCartesianPoint.X + yaxis.DirectionRatios[0],
                                               ifcCartesianPoint.Y + yaxis.DirectionRatios[1],
                                               ifcCartesianPoint.Z + yaxis.DirectionRatios[2]);
                BBVector3 localZAxis = new BBVector3(zaxis.DirectionRatios[0],
                                               zaxis.DirectionRatios[1],
                                               zaxis.DirectionRatios[2]);                                               
                BBPlane bbPlane = new BBPlane(v1, v2, v3);
                // A false AgreementFlag flips the plane using BBPlane's unary minus.
                if (!ifcHalfSpaceSolid.AgreementFlag)
                {
                    bbPlane = -bbPlane;
                }

                geometry = new GeometryElementHalfSpace();
                geometry.Plane = bbPlane;
            }

            return geometry;
        }

        /// <summary>
        /// Builds a closed clipping body for a half-space bounded by a polygon. The boundary is
        /// placed with Position, projected onto the base plane along the extrusion direction, and
        /// then extruded by halfSpaceDirection. The result is an ordinary mesh, so
        /// ApplyBooleanOperations treats it as a mesh clipper rather than a plane.
        /// </summary>
        public static GeometryElement GetGeometry(IfcPolygonalBoundedHalfSpace ifcPolygonalBoundedHalfSpace)
        {
            GeometryElement geometry = null;
            List<BBVector3> v = new List<BBVector3>();
            List<int> i = new List<int>();
            // Defaults to local +Z when Position carries no Axis.
            var extrudeDirection = new BBVector3(0, 0, 1);
            if (ifcPolygonalBoundedHalfSpace.Position.Axis != null)
            {
                extrudeDirection = new BBVector3(ifcPolygonalBoundedHalfSpace.Position.Axis.DirectionRatios[0],
                    ifcPolygonalBoundedHalfSpace.Position.Axis.DirectionRatios[1],
                    ifcPolygonalBoundedHalfSpace.Position.Axis.DirectionRatios[2]);
            }

            BoundFace boundFace = BoundFace.Build(ifcPolygonalBoundedHalfSpace.PolygonalBoundary);
            // Fewer than three boundary points cannot enclose an area, so no clipping body is
            // made.
            if (boundFace == null || boundFace.Vertices == null || boundFace.Vertices.Count < 3)
            {
                return null;
            }

            List<IfcDirection> directions = ifcPolygonalBoundedHalfSpace.Position.P();
            // This matrix places the 2D boundary in 3D and is applied before the projection.
            var tMatrix = GetTransformationMatrix(ifcPolygonalBoundedHalfSpace.Position.Location, directions);

            //Apply the 2D plane boundary to the closest face using the extrude direction
            // this means that we have to transform the base surface back to the polygon and then project it back to the base surface

            if (ifcPolygonalBoundedHalfSpace.BaseSurface is IfcPlane ifcPlane)
            {
                List<IfcDirection> ifcDirections = ifcPlane.Position.P();
                var xaxis = ifcDirections[0];
                var yaxis = ifcDirections[1];
                var zaxis = ifcDirections[2];
                IfcCartesianPoint ifcCartesianPoint = ifcPlane.Position.Location;
                BBVector3 v1 = new BBVector3(ifcCartesianPoint.X,
                    ifcCartesianPoint.Y,
                    ifcCartesianPoint.Z);
                BBVector3 v2 = new BBVector3(ifcCartesianPoint.X + xaxis.DirectionRatios[0],
                    ifcCartesianPoint.Y + xaxis.DirectionRatios[1],
                    ifcCartesianPoint.Z + xaxis.DirectionRatios[2]);
                BBVector3 v3 = new BBVector3(ifcCartesianPoint.X + yaxis.DirectionRatios[0],
                    ifcCartesianPoint.Y + yaxis.DirectionRatios[1],
                    ifcCartesianPoint.Z + yaxis.DirectionRatios[2]);
                BBVector3 localZAxis = new BBVector3(zaxis.DirectionRatios[0],
                    zaxis.DirectionRatios[1],
                    zaxis.DirectionRatios[2]);
                // Built from the base plane's placement in the same way as for a plain half-space.
                BBPlane bbPlane = new BBPlane(v1, v2, v3);
                if (ifcPolygonalBoundedHalfSpace.AgreementFlag)
                {
                    bbPlane = -bbPlane;
                }

                // Flips the extrusion so it never points against the plane normal. A normal of
                // (0,0,1) with direction (0,0,-1) gives a dot product of -1, so the direction
                // becomes (0,0,1).
                if(BBVector3.Dot(bbPlane.Normal, extrudeDirection) < 0)
                {
                    extrudeDirection = -extrudeDirection;
                }

                //Project the polygon on the plane
                BBVector3[] ptII = boundFace.Vertices.ToArray();

                BBVector3[] ptJ = BBVector3.TransformCoordinate(ptII.ToArray(), ref tMatrix);
                List<List<BBVector3>> polyboundVertexLists = new List<List<BBVector3>>();
                List<BBVector3> planeptn = new List<BBVector3>(boundFace.Vertices.Count);
                for (int iV = 0; iV < ptJ.Length; iV++)
                {
                    // Slides each placed point along the extrusion direction until it meets the
                    // plane, so the body starts exactly on the base surface.
                    BBVector3 projP = bbPlane.ProjectOntoPlaneAlong(ptJ[iV], extrudeDirection);

                    planeptn.Add(projP);
                }

                polyboundVertexLists.Add(planeptn);
                // Only one loop is passed, so the body has no holes.
                PlaneBuilder.TriangulateExtrudedPlane(polyboundVertexLists, extrudeDirection, halfSpaceDirection, false, out v, out i);
            }

            // If the base surface is not an IfcPlane, v and i are still the empty lists created
            // above, so an element without vertices is returned instead of null.
            if (i != null)
            {
                geometry = new GeometryElement();
                geometry.Vertices = v;
                geometry.VertexIndices = i;
            }

            return geometry;
        }

        /// <summary>
        /// Collects every item's meshes as children of one new grouping element that has no
        /// vertices of its own. Returns null if there are no items or if none of them produced
        /// geometry.
        /// </summary>
        public static GeometryElement GetGeometry(IfcShapeRepresentation ifcShapeRepresentation)
        {
            if (ifcShapeRepresentation == null)
            {
                return null;
            }

            GeometryElement geometry = null;


            List<IfcRepresentationItem> items = ifcShapeRepresentation.Items;
            if (items == null)
            {
                return null;
            }

            for (int i = 0, total = items.Count; i < total; i++)
            {
                List<GeometryElement> childListGeometry = null;

                childListGeometry = GetGeometry(items[i]);

                if (childListGeometry != null)
                {
                    if (geometry == null)
                    {
                        geometry = new GeometryElement();
                    }

                    // An item may yield several elements, such as the whole model list of a
                    // boolean, and all of them become direct children.
                    geometry.Children.AddRange(childListGeometry);
                }
            }

            return geometry;
        }

        /// <summary>
        /// Merges the meshes of all connected face sets into one element, offsetting each set's
        /// indices by the vertices already gathered. Sets without vertices or indices are skipped.
        /// </summary>
        public static GeometryElement GetGeometry(IfcFaceBasedSurfaceModel ifcFaceBasedSurfaceModel)
        {
            if (ifcFaceBasedSurfaceModel == null)
            {
                return null;
            }

            List<IfcConnectedFaceSet> cfs = ifcFaceBasedSurfaceModel.FbsmFaces;

            if (cfs == null)
            {
                return null;
            }

            List<BBVector3> overallVertices = new List<BBVector3>();
            List<int> overallIndices = new List<int>();

            foreach (var f in cfs)
            {
                GeometryElement tempGeometry = GetGeometry(f);
                if (tempGeometry != null &&
                    tempGeometry.Vertices != null && tempGeometry.Vertices.Count > 0 &&
                    tempGeometry.VertexIndices != null && tempGeometry.VertexIndices.Count > 0)
                {
                    // With 6 vertices gathered so far, for example, a set's triangle {0,1,2} is
                    // stored as {6,7,8}.
                    int total = overallVertices.Count;
                    overallVertices.AddRange(tempGeometry.Vertices);
                    foreach (var i in tempGeometry.VertexIndices)
                    {
                        overallIndices.Add(i + total);
                    }

                    // Reversing the whole index list reverses both the triangle order and each
                    // triangle's winding. {0,1,2,3,4,5} becomes {5,4,3,2,1,0}, that is triangles
                    // (5,4,3) and (2,1,0), giving a back face for every front face.
                    if (tempGeometry.DoubleFace)
                    {
                        int iTotal = tempGeometry.VertexIndices.Count;
                        for (int iTemp = iTotal - 1; iTemp >= 0; iTemp--)
                        {
                            overallIndices.Add(total + tempGeometry.VertexIndices[iTemp]);
                        }
                    }
                }
            }

            // DoubleFace stays false on the merged element, because its back faces are already
            // written into the indices.
            return new GeometryElement()
            {
                VertexIndices = overallIndices,
                Vertices = overallVertices
            };
        }

        /// <summary>
        /// Merges each shell that is a connected face set into one mesh, offsetting indices as in
        /// the face-based model. The colour comes from the first style of the last styled shell,
        /// and the model's own first style overrides it when present.
        /// </summary>
        public static GeometryElement GetGeometry(IfcShellBasedSurfaceModel ifcShellBasedSurfaceModel)
        {
            if (ifcShellBasedSurfaceModel == null)
            {
                return null;
            }

            List<IfcShell> shellList = ifcShellBasedSurfaceModel.SbsmBoundary;
            if (shellList == null)
            {
                return null;
            }

            List<BBVector3> overallVertices = new List<BBVector3>();
            List<int> overallIndices = new List<int>();
            IfcColourRgb rgb = null;
            double transparency = 0;

            foreach (var f in shellList)
            {
                // Shells are select values; any shell that is not a connected face set is skipped.
                IfcConnectedFaceSet cfs = ((IFCSelectType)f).GetValue() as IfcConnectedFaceSet;
                if (cfs != null)
                {
                    GeometryElement tempGeometry = GetGeometry(cfs);
                    if (tempGeometry != null &&
                        tempGeometry.Vertices != null && tempGeometry.Vertices.Count > 0 &&
                        tempGeometry.VertexIndices != null && tempGeometry.VertexIndices.Count > 0)
                    {
                        int total = overallVertices.Count;
                        overallVertices.AddRange(tempGeometry.Vertices);
                        foreach (var i in tempGeometry.VertexIndices)
                        {
                            overallIndices.Add(i + total);
                        }

                        IfcRepresentationItem ifcRepresentationItem = ((IFCSelectType)f).GetValue() as IfcRepresentationItem;
                        if (ifcRepresentationItem !=null && 
                            ifcRepresentationItem.RepresentationStyles != null && 
                            ifcRepresentationItem.RepresentationStyles.Count > 0)
                        {
                            rgb = IFCUtil.GetColour(ifcRepresentationItem.RepresentationStyles[0]);
                            transparency = IFCUtil.GetTransparency(ifcRepresentationItem.RepresentationStyles[0]);
                        }
                    }
                }
            }

            if (ifcShellBasedSurfaceModel.RepresentationStyles != null &&
                ifcShellBasedSurfaceModel.RepresentationStyles.Count > 0)
            {
                rgb = IFCUtil.GetColour(ifcShellBasedSurfaceModel.RepresentationStyles[0]);
                transparency = IFCUtil.GetTransparency(ifcShellBasedSurfaceModel.RepresentationStyles[0]);
            }

            // DoubleFace is set only outside booleans. Inside a boolean the mesh must stay
            // single-faced for the subtraction.
            return new GeometryElement()
            {
                VertexIndices = overallIndices,
                Vertices = overallVertices,
                RGB = rgb,
                Transparency = transparency,
                DoubleFace = !ApplyingBooleanOperations
            };
        }

        /// <summary>
        /// Colour and transparency come from the first style of the cyraria and are laid over the mesh
        /// of its outer shell.
        /// </summary>
        public static GeometryElement GetGeometry(IfcFacetedCyraria ifcFacetedCyraria)
        {
            // A missing outer face set gives null. Otherwise the mesh comes from the
            // connected-face-set builder, so inside a boolean operand it is also oriented and
            // single-faced.
            if (ifcFacetedCyraria == null || ifcFacetedCyraria.Outer == null)
            {
                return null;
            }

            IfcConnectedFaceSet cfs = ifcFacetedCyraria.Outer;
            if (cfs == null)
            {
                return null;
            }

            IfcColourRgb rgb = null;
            double transparency = 0;

            if (ifcFacetedCyraria.RepresentationStyles != null &&
                        ifcFacetedCyraria.RepresentationStyles.Count > 0)
            {
                rgb = IFCUtil.GetColour(ifcFacetedCyraria.RepresentationStyles[0]);
                transparency = IFCUtil.GetTransparency(ifcFacetedCyraria.RepresentationStyles[0]);
            }

            // Style values are written onto the mesh only if one was built.
            GeometryElement g = GetGeometry(cfs);
            if (g != null)
            {
                g.RGB = rgb;
                g.Transparency = transparency;
            }

            return g;
        }
        /// <summary>
        /// Fills a closed curve by turning it into a point loop and triangulating it directly, with
        /// no extrusion and no placement. A loop with fewer than three points gives null.
        /// </summary>
        public static GeometryElement GetGeometry(IfcCurve ifcCurve)
        {
            BoundFace boundFace = BoundFace.Build(ifcCurve);
            if (boundFace == null || boundFace.Vertices == null || boundFace.Vertices.Count < 3)
            {
                return null;
            }

            // The indices refer directly to boundFace.Vertices, which becomes the mesh's vertex
            // list.
            List<int> indices = PlaneBuilder.Triangulate(boundFace.Vertices, true, false);

            GeometryElement g = new GeometryElement();

            g.VertexIndices = indices;
            g.Vertices = boundFace.Vertices;

            return g;
        }

        /// <summary>
        /// Triangulates each face from its polygon loops and concatenates all faces into one mesh.
        /// Within a face, the loops' points are appended in the same order they were passed to the
        /// triangulator. The face's indices therefore only need the running vertex offset.
        /// </summary>
        public static GeometryElement GetGeometry(IfcConnectedFaceSet ifcConnectedFaceSet)
        {
            if (ifcConnectedFaceSet == null)
            {
                return null;
            }

            List<IfcFace> ifcFaces = ifcConnectedFaceSet.CfsFaces;

            if (ifcFaces == null)
            {
                return null;
            }

            List<BBVector3> overAllVertices = new List<BBVector3>();
            List<int> overallVertexIndices = new List<int>();

            foreach (var face in ifcFaces)
            {
                if (face == null || face.Bounds == null)
                {
                    continue;
                }

                List<List<BBVector3>> planeptnl = new List<List<BBVector3>>(face.Bounds.Count);
                foreach (var fb in face.Bounds)
                {
                    if (fb == null)
                    {
                        continue;
                    }

                    // Only polygon-loop bounds are read; any other bound type is skipped.
                    if (!(fb.Bound is IfcPolyLoop polyLoop))
                    {
                        continue;
                    }
                    // The face bound's Orientation decides whether the loop is read forwards or
                    // backwards.
                    List<BBVector3> ptn = GetVertexLoop(polyLoop, fb);

                    if (ptn == null || ptn.Count == 0)
                    {
                        continue;
                    }
                    planeptnl.Add(ptn);
                }

                List<int> ti = PlaneBuilder.Triangulate(
                    planeptnl,
                    pReverseWinding: false);

                // A face that fails to triangulate is dropped whole, vertices included, so the
                // offsets of later faces stay consistent.
                if (ti == null || ti.Count == 0)
                {
                    continue;
                }

                // Taken before this face's points are appended. After a 4-point square face, for
                // example, the next face's index 0 becomes 4.
                int total = overAllVertices.Count;

                foreach (var ptn in planeptnl)
                {
                    overAllVertices.AddRange(ptn);
                }

                foreach (var i in ti)
                {
                    overallVertexIndices.Add(i + total);
                }
            }

            // Inside a boolean operand, the mesh is handed to Context, and each of its Polyhedra
            // is oriented and re-triangulated. Their outputs are concatenated with running offsets
            // and replace the mesh.
            if (ApplyingBooleanOperations)
            {
                List<BBVector3> tempVertices = new List<BBVector3>();
                List<int> tempIndices = new List<int>();
                Context poly = new Context(overAllVertices, overallVertexIndices);
                foreach (Polyhedron p in poly.Polyhedra)
                {
                    List<BBVector3> ptn = new List<BBVector3>();
                    List<int> ti = new List<int>();
                    p.OrientFaces();
                    p.Triangulate(out ptn, out ti);
                    int total = tempVertices.Count;
                    tempVertices.AddRange(ptn);
                    foreach (var i in ti)
                    {
                        tempIndices.Add(i + total);
                    }
                }

                overAllVertices = tempVertices;
                overallVertexIndices = tempIndices;
            }
            
            return new GeometryElement()
            {
                VertexIndices = overallVertexIndices,
                Vertices = overAllVertices,
                DoubleFace = !ApplyingBooleanOperations
            };
        }

        /// <summary>
        /// Instantiates a shared representation by building its geometry anew and recording which
        /// representation it came from. It then applies the mapping origin followed by the target
        /// operator. The combined transform is applied only when it is not the identity, either as
        /// a matrix or baked into the vertices, as TransformGeometry decides.
        /// </summary>
        public static GeometryElement GetGeometry(IfcMappedItem ifcMappedItem)
        {
            if (ifcMappedItem == null || ifcMappedItem.MappingSource == null)
            {
                return null;
            }

            IfcRepresentation mappedRepresentation = ifcMappedItem.MappingSource.MappedRepresentation;
            if (mappedRepresentation == null)
            {
                return null;
            }

            GeometryElement geometry = GetGeometry(mappedRepresentation);
            // Only an unset (-1) reference is filled in.
            if (geometry != null && geometry.ReferenceIndex == -1)
            {
                geometry.ReferenceIndex = mappedRepresentation.Index;
            }

            BBMatrix44 transformationMatrix = BBMatrix44.Identity;

            if (ifcMappedItem.MappingSource.MappingOrigin != null)
            {
                IfcAxis2Placement3D ifcAxis2Placement3D = ((IFCSelectType)ifcMappedItem.MappingSource.MappingOrigin).GetValue() as IfcAxis2Placement3D;
                // The origin placement's axes and location form the first factor; the target
                // operator is multiplied on after it.
                transformationMatrix *= GetTransformationMatrix(ifcAxis2Placement3D.Location, ifcAxis2Placement3D.P());
            }


            // In IFC the non-uniform operator is a subtype of
            // IfcCartesianTransformationOperator3D, so it has to be tested first.
            if (ifcMappedItem.MappingTarget is IfcCartesianTransformationOperator3DnonUniform ccto)
            {
                // this requires 3 axis one for each ITEM in the scale values
                // which also requires a vertice element filtered by item value
                // a mesh divided by the types in the representation
                double scale = ccto.Scale;
                double scale2 = ccto.Scale2;
                double scale3 = ccto.Scale3;
                if (scale == 0)
                {
                    // According to IFC spec, scale should be one if not assigned
                    scale = 1;
                }

                // Missing second and third scales fall back to the first. Scale 2 with Scale2 and
                // Scale3 at 0 gives (2,2,2); Scale 0 with Scale2 3 gives (1,3,1).
                if (scale2 == 0)
                {
                    scale2 = scale;
                }
                if (scale3 == 0)
                {
                    scale3 = scale;
                }
                List<IfcDirection> axis = ccto.U();
                BBMatrix44 tempMatrix = GetTransformationMatrix(ccto.LocalOrigin, axis);
                // The operator's translation row is multiplied by LengthUnit; the axis rows are
                // not.
                tempMatrix.M41 = tempMatrix.M41 * LengthUnit;
                tempMatrix.M42 = tempMatrix.M42 * LengthUnit;
                tempMatrix.M43 = tempMatrix.M43 * LengthUnit;

                transformationMatrix *= (BBMatrix44.Scaling(scale, scale2, scale3) * tempMatrix);
            }
            else if (ifcMappedItem.MappingTarget is IfcCartesianTransformationOperator3D ccto3D)
            {
                // The uniform scale is narrowed to float before use.
                float scale = (float)ccto3D.Scale;
                if (scale == 0)
                {
                    // According to IFC spec, scale should be one if not assigned
                    scale = 1;
                }

                List<IfcDirection> axis = ccto3D.U();
                BBMatrix44 tempMatrix = GetTransformationMatrix(ccto3D.LocalOrigin, axis);

                // The scale is applied before the placement, so the local origin is not scaled.
                transformationMatrix *= BBMatrix44.Scaling(scale, scale, scale) * tempMatrix;
            }

            // An identity result is skipped, so no matrix is composed and no vertex is rewritten.
            if (!transformationMatrix.IsIdentity())
            {
                TransformGeometry(geometry, transformationMatrix);
            }

            return geometry;
        }

        /// <summary>
        /// Applies a matrix to a node and, recursively, to all of its children with the same
        /// matrix. In matrix mode it is multiplied on the right of each node's existing
        /// TransformationMatrix. Otherwise each node's vertices are rewritten, and a node without
        /// vertices is left alone while its children are still visited.
        /// </summary>
        public static void TransformGeometry(GeometryElement geometry,  BBMatrix44 transformationMatrix)
        {
            if (geometry == null)
            {
                return;
            }

            if (SetMatrixOnTransformation)
            {
                geometry.TransformationMatrix = geometry.TransformationMatrix * transformationMatrix;
            }
            else if (geometry.Vertices != null && geometry.Vertices.Count > 0)
            {
                // TransformCoordinate works on arrays, so the list is converted, transformed and
                // rebuilt.
                geometry.Vertices = BBVector3.TransformCoordinate(geometry.Vertices.ToArray(), ref transformationMatrix).ToList();
            }

            if (geometry.Children == null)
            {
                return;
            }

            foreach (var childGeometry in geometry.Children)
            {
                TransformGeometry(childGeometry, transformationMatrix);
            }
        }

        /// <summary>
        /// Chooses the loop builder by the profile's concrete type and extrudes the loop using the
        /// solid's direction, depth and position. A derived profile recurses into its parent
        /// profile. Unmatched profile types give null.
        /// </summary>
        protected static GeometryElement GetGeometry(IfcProfileDef ifcProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            GeometryElement geometry = null;
            if (ifcProfileDef is IfcArbitraryClosedProfileDef)
            {
                IfcArbitraryClosedProfileDef p = ifcProfileDef as IfcArbitraryClosedProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcRectangleProfileDef)
            {
                IfcRectangleProfileDef p = ifcProfileDef as IfcRectangleProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcCircleProfileDef)
            {
                IfcCircleProfileDef p = ifcProfileDef as IfcCircleProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcIShapeProfileDef)
            {
                IfcIShapeProfileDef p = ifcProfileDef as IfcIShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcTShapeProfileDef)
            {
                IfcTShapeProfileDef p = ifcProfileDef as IfcTShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcLShapeProfileDef)
            {
                IfcLShapeProfileDef p = ifcProfileDef as IfcLShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcUShapeProfileDef)
            {
                IfcUShapeProfileDef p = ifcProfileDef as IfcUShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcZShapeProfileDef)
            {
                IfcZShapeProfileDef p = ifcProfileDef as IfcZShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcCShapeProfileDef)
            {
                IfcCShapeProfileDef p = ifcProfileDef as IfcCShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcCraneRailFShapeProfileDef)
            {
                IfcCraneRailFShapeProfileDef p = ifcProfileDef as IfcCraneRailFShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcCraneRailAShapeProfileDef)
            {
                IfcCraneRailAShapeProfileDef p = ifcProfileDef as IfcCraneRailAShapeProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcTrapeziumProfileDef)
            {
                IfcTrapeziumProfileDef p = ifcProfileDef as IfcTrapeziumProfileDef;
                geometry = GetGeometry(p, ifcExtrudedAreaSolid);
            }
            else if (ifcProfileDef is IfcEllipseProfileDef)
            {
            }
            else if (ifcProfileDef is IfcDerivedProfileDef)
            {
                IfcDerivedProfileDef p = ifcProfileDef as IfcDerivedProfileDef;
                IfcCartesianTransformationOperator2D ccto = p.Operator;
                List<IfcDirection> axis1 = ccto.U();
                var tMatrix = GetTransformationMatrix2D(ccto.LocalOrigin, axis1);

                geometry = GetGeometry(p.ParentProfile, ifcExtrudedAreaSolid);
            }
            return geometry;
        }

        /// <summary>
        /// Entry point for extruded solids. Returns null without a swept area; otherwise the colour
        /// and transparency from the solid's first style are set on the mesh that the profile
        /// builder returns.
        /// </summary>
        public static GeometryElement GetGeometry(IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcExtrudedAreaSolid == null ||
                ifcExtrudedAreaSolid.SweptArea == null)
            {
                return null;
            }

            IfcColourRgb rgb = null;
            double transparency = 0;
            if (ifcExtrudedAreaSolid.RepresentationStyles != null &&
                        ifcExtrudedAreaSolid.RepresentationStyles.Count > 0)
            {
                rgb = IFCUtil.GetColour(ifcExtrudedAreaSolid.RepresentationStyles[0]);
                transparency = IFCUtil.GetTransparency(ifcExtrudedAreaSolid.RepresentationStyles[0]);
            }

            GeometryElement geometry = null;
            geometry = GetGeometry(ifcExtrudedAreaSolid.SweptArea, ifcExtrudedAreaSolid);
            
            if (geometry != null)
            {
                geometry.RGB = rgb;
                geometry.Transparency = transparency;
            }
            return geometry;
        }

        /// <summary>
        /// Shared by all parametric profiles. The loops are triangulated and extruded in the
        /// profile's local frame along ExtrudedDirection by Depth, narrowed to float. The result is
        /// then moved by the solid's Position.
        /// </summary>
        protected static GeometryElement ExtrudeFromVertices(List<List<BBVector3>> vll, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            GeometryElement geometry = null;

            BBVector3 extrudeDirection = new BBVector3(
                    ifcExtrudedAreaSolid.ExtrudedDirection.DirectionRatios[0],
                    ifcExtrudedAreaSolid.ExtrudedDirection.DirectionRatios[1],
                    ifcExtrudedAreaSolid.ExtrudedDirection.DirectionRatios[2]
                    );
            List<BBVector3> v = new List<BBVector3>();
            List<int> i = new List<int>();
            PlaneBuilder.TriangulateExtrudedPlane(vll, extrudeDirection,
                (float)ifcExtrudedAreaSolid.Depth.Value, false, out v, out i);

            List<IfcDirection> ifcDirections = ifcExtrudedAreaSolid.Position.P();
            var tMatrix = GetTransformationMatrix(ifcExtrudedAreaSolid.Position.Location, ifcDirections);

            // This is a 3D coord transformation to bring the points into their respective locations
            v = BBVector3.TransformCoordinate(v.ToArray(), ref tMatrix).ToList();

            geometry = new GeometryElement();
            geometry.Vertices = v;
            geometry.VertexIndices = i;
            return geometry;
        }

        /// <summary>
        /// Every parametric profile below follows the same pattern: build one outline loop, wrap it
        /// as the only boundary, and extrude it through ExtrudeFromVertices.
        /// </summary>
        public static GeometryElement GetGeometry(IfcUShapeProfileDef ifcUShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcUShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcUShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);

            return geometry;
        }

        public static GeometryElement GetGeometry(IfcZShapeProfileDef ifcZShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcZShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcZShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        public static GeometryElement GetGeometry(IfcCShapeProfileDef ifcCShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcCShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcCShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        public static GeometryElement GetGeometry(IfcCraneRailFShapeProfileDef ifcCraneRailFShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcCraneRailFShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcCraneRailFShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        public static GeometryElement GetGeometry(IfcCraneRailAShapeProfileDef ifcCraneRailAShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcCraneRailAShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcCraneRailAShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        public static GeometryElement GetGeometry(IfcTrapeziumProfileDef ifcTrapeziumProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcTrapeziumProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcTrapeziumProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        public static GeometryElement GetGeometry(IfcLShapeProfileDef ifcLShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcLShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcLShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        public static GeometryElement GetGeometry(IfcTShapeProfileDef ifcTShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcTShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcTShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        /// <summary>
        /// An I-section has no voids, so its single loop is the only list passed on.
        /// </summary>
        public static GeometryElement GetGeometry(IfcIShapeProfileDef ifcIShapeProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcIShapeProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcIShapeProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        /// <summary>
        /// The circle loop is built with the default tolerance of 0.05, so it is extruded as a
        /// 20-sided prism.
        /// </summary>
        public static GeometryElement GetGeometry(IfcCircleProfileDef ifcCircleProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcCircleProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcCircleProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        /// <summary>
        /// Extruding the four-point loop yields a rectangular prism centred on the profile
        /// placement.
        /// </summary>
        public static GeometryElement GetGeometry(IfcRectangleProfileDef ifcRectangleProfileDef, IfcExtrudedAreaSolid ifcExtrudedAreaSolid)
        {
            if (ifcRectangleProfileDef == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            List<BBVector3> vfl = GetVertexLoop(ifcRectangleProfileDef);

            List<List<BBVector3>> ptnfl = new List<List<BBVector3>>();
            ptnfl.Add(vfl);
            geometry = ExtrudeFromVertices(ptnfl, ifcExtrudedAreaSolid);
            return geometry;
        }

        /// <summary>
        /// Extrudes an outline curve with optional void curves. The outer loop comes first in the
        /// list, and every void loop with at least one point follows it. Returns null when the
        /// outer curve yields fewer than three points.
        /// </summary>
        public static GeometryElement GetGeometry(IfcArbitraryClosedProfileDef acpd, IfcExtrudedAreaSolid eas)
        {
            if (acpd == null)
            {
                return null;
            }

            GeometryElement geometry = null;

            BoundFace outerFace = null;
            if (acpd.OuterCurve != null)
            {
                outerFace = BoundFace.Build(acpd.OuterCurve);
            }

            List<BoundFace> innerFaces = null;
            if (acpd is IfcArbitraryProfileDefWithVoids)
            {
                innerFaces = new List<BoundFace>();
                IfcArbitraryProfileDefWithVoids acpdwv = acpd as IfcArbitraryProfileDefWithVoids;
                // Each void curve is built separately, and one that yields no BoundFace is simply
                // not added.
                foreach (var curve in acpdwv.InnerCurves)
                {
                    BoundFace bf = BoundFace.Build(curve);
                    if (bf != null)
                    {
                        if (innerFaces == null)
                        {
                            innerFaces = new List<BoundFace>();
                        }
                        innerFaces.Add(bf);
                    }
                }
            }

            if (outerFace != null && outerFace.Vertices != null && outerFace.Vertices.Count >= 3)
            {
                List<BBVector3> lptn = new List<BBVector3>();
                lptn = outerFace.Vertices;
                BBVector3 extrudeDirection = new BBVector3(
                        eas.ExtrudedDirection.DirectionRatios[0],
                        eas.ExtrudedDirection.DirectionRatios[1],
                        eas.ExtrudedDirection.DirectionRatios[2]
                        );
                List<BBVector3> v = new List<BBVector3>();
                List<int> i = new List<int>();

                var vll = new List<List<BBVector3>>();
                vll.Add(lptn);
                if (innerFaces != null)
                {
                    foreach (var bf in innerFaces)
                    {
                        // Void loops without points are left out so they never reach the
                        // triangulator.
                        if (bf.Vertices != null && bf.Vertices.Count > 0)
                        {
                            vll.Add(bf.Vertices);
                        }
                    }
                }

                // The extrusion happens in profile space before the Position matrix below places
                // it.
                PlaneBuilder.TriangulateExtrudedPlane(
                    vll,
                    extrudeDirection, (float)eas.Depth.Value, false, out v, out i);

                List<IfcDirection> ifcDirections = eas.Position.P();
                var tMatrix = GetTransformationMatrix(eas.Position.Location, ifcDirections);

                // This is a 3D coord transformation to bring the points into their respective locations
                v = BBVector3.TransformCoordinate(v.ToArray(), ref tMatrix).ToList();

                geometry = new GeometryElement();
                geometry.Vertices = v;
                geometry.VertexIndices = i;

            }
            return geometry;
        }

        /// <summary>
        /// Converts degrees to radians; 90, for example, gives π/2.
        /// </summary>
        private static double DegreeToRadian(double angle)
        {
            return Math.PI * angle / 180.0;
        }
        /// <summary>
        /// Outlines an I-section as twelve points centred on its bounding box, then moves them with
        /// the profile's 2D placement. Depth 200, width 100, web 10 and flange 15 give sideStep 45
        /// and webDepth 170. The loop runs from (-50,-100) along the bottom flange, up the web's
        /// right side at x=5, across the top flange, and down the web's left side at x=-5.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcIShapeProfileDef ispd)
        {
            if (ispd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            double xCoord = ((IfcPlacement)ispd.Position).Location.Coordinates[0].Value;
            double yCoord = ((IfcPlacement)ispd.Position).Location.Coordinates[1].Value;

            var ifcDirections = ispd.Position.P();

            double depth = ispd.OverallDepth.Value;
            double flangeWidth = ispd.OverallWidth.Value;

            double webThickness = ispd.WebThickness.Value;
            // Clamps the web to between 0 and the depth; a negative value becomes 0.
            webThickness = Math.Max(webThickness < depth ? webThickness : depth, 0);

            // The web is centered along the flange
            double sideStep = (flangeWidth - webThickness) / 2;

            double flangeThickness = ispd.FlangeThickness.Value;
            // Each flange may take at most half the depth, so webDepth below never goes negative.
            // Depth 100 with flange 70, for example, gives a flange of 50 and webDepth 0.
            flangeThickness = Math.Max(flangeThickness < depth / 2 ? flangeThickness : depth / 2, 0);

            double webDepth = depth - (flangeThickness * 2);

            // Starting at minus half the width and minus half the depth puts the section's centre
            // at the local origin.
            xCoord = -flangeWidth / 2;
            yCoord = -depth / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)ispd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + sideStep + webThickness, yCoord + flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + sideStep + webThickness, yCoord + flangeThickness + webDepth, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + flangeThickness + webDepth, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + flangeThickness + webDepth, 0));
            lptn.Add(new BBVector3(xCoord + sideStep, yCoord + flangeThickness + webDepth, 0));
            lptn.Add(new BBVector3(xCoord + sideStep, yCoord + flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + flangeThickness, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Outlines a T-section as eight points, with the web rising from the bottom centre and the
        /// flange spanning the top. Depth 100, flange width 80, flange 10 and web 8 give sideStep
        /// 36 and webDepth 90. The web then covers x -4..4, y -50..40, and the flange covers y
        /// 40..50 across x -40..40.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcTShapeProfileDef tspd)
        {
            if (tspd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = tspd.Position.P();

            double depth = tspd.Depth.Value;
            double flangeWidth = tspd.FlangeWidth.Value;
            double flangeThickness = tspd.FlangeThickness.Value;
            // Flange thickness is clamped to 0..depth and web thickness to 0..flange width, which
            // keeps webDepth and sideStep non-negative.
            flangeThickness = Math.Max(flangeThickness < depth ? flangeThickness : depth, 0);
            double webThickness = tspd.WebThickness.Value;
            webThickness = Math.Max(webThickness < flangeWidth ? webThickness : flangeWidth, 0);
            double sideStep = (flangeWidth - webThickness) / 2;
            double webDepth = depth - flangeThickness;

            double xCoord = -flangeWidth / 2;
            double yCoord = -depth / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)tspd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord + sideStep, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + sideStep + webThickness, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + sideStep + webThickness, yCoord + webDepth, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + webDepth, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + webDepth, 0));
            lptn.Add(new BBVector3(xCoord + sideStep, yCoord + webDepth, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Outlines an L-section as six points, with one leg along the bottom and one up the left
        /// side, both Thickness thick and centred on the bounding box. A missing Width gives equal
        /// legs. Depth 100 with thickness 10 spans -50..50 in x and y, with the inner corner at
        /// (-40,-40).
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcLShapeProfileDef lspd)
        {
            if (lspd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = lspd.Position.P();

            double depth = lspd.Depth.Value;
            double webWidth = lspd.Width != null ? lspd.Width.Value : depth;
            double webThickness = lspd.Thickness.Value;

            var xCoord = -webWidth / 2;
            var yCoord = -depth / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)lspd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + webWidth, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + webWidth, yCoord + webThickness, 0));
            lptn.Add(new BBVector3(xCoord + webThickness, yCoord + webThickness, 0));
            lptn.Add(new BBVector3(xCoord + webThickness, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + depth, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Outlines the F-type crane rail as twelve points, mirror-symmetric about x=0. The right
        /// side rises through the base steps to the web, up the web through the head steps to the
        /// top, and the left side repeats this downwards. sideStep is half of the head width's
        /// excess over the web; head 60 and web 20 give 20.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcCraneRailFShapeProfileDef crfspd)
        {
            if (crfspd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = crfspd.Position.P();

            double overallHeight = crfspd.OverallHeight.Value;
            double headWidth = crfspd.HeadWidth.Value;
            double webThickness = crfspd.WebThickness.Value;

            double sideStep = (headWidth - webThickness) / 2;

            double baseDepth1 = crfspd.BaseDepth1.Value;
            double baseDepth2 = crfspd.BaseDepth2.Value;
            double headDepth2 = crfspd.HeadDepth2.Value;
            double headDepth3 = crfspd.HeadDepth3.Value;

            double xCoord = -headWidth / 2;
            double yCoord = -overallHeight / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)crfspd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + headWidth, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + headWidth, yCoord + baseDepth1, 0));
            lptn.Add(new BBVector3(xCoord + headWidth - sideStep, yCoord + baseDepth2, 0));
            lptn.Add(new BBVector3(xCoord + headWidth - sideStep, yCoord + overallHeight - headDepth2, 0));
            lptn.Add(new BBVector3(xCoord + headWidth, yCoord + overallHeight - headDepth3, 0));
            lptn.Add(new BBVector3(xCoord + headWidth, yCoord + overallHeight, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + overallHeight, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + overallHeight - headDepth3, 0));
            lptn.Add(new BBVector3(xCoord + sideStep, yCoord + overallHeight - headDepth2, 0));
            lptn.Add(new BBVector3(xCoord + sideStep, yCoord + baseDepth2, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + baseDepth1, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Builds the four corners of a trapezium. The bottom edge is centred, and the top edge
        /// starts TopXOffset to the right of the bottom-left corner. Bottom 100, top 60, offset 20
        /// and height 40 give (-50,-20), (50,-20), (30,20) and (-30,20).
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcTrapeziumProfileDef tpd)
        {
            if (tpd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = tpd.Position.P();

            double bottomXDim = tpd.BottomXDim.Value;
            double topXDim = tpd.TopXDim.Value;
            double yDim = tpd.YDim.Value;
            double topXOffset = tpd.TopXOffset.Value;

            double xCoord = -bottomXDim / 2;
            double yCoord = -yDim / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)tpd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + bottomXDim, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + topXOffset + topXDim, yCoord + yDim, 0));
            lptn.Add(new BBVector3(xCoord + topXOffset, yCoord + yDim, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Outlines the A-type crane rail as fourteen points, symmetric about x=0 and centred on
        /// base width BaseWidth2 and the overall height. Each offset is half the difference between
        /// the base width and a narrower part, measured in from the sides. Base 120 and web 20 give
        /// sideOffset 50, so the web spans x -10..10.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcCraneRailAShapeProfileDef craspd)
        {
            if (craspd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = craspd.Position.P();

            double overallHeight = craspd.OverallHeight.Value;
            double headWidth = craspd.HeadWidth.Value;
            double railWidth = craspd.BaseWidth2.Value;
            double filletWidth = craspd.BaseWidth4.Value;
            double webThickness = craspd.WebThickness.Value;
            double baseDepth1 = craspd.BaseDepth1.Value;
            double baseDepth2 = craspd.BaseDepth2.Value;
            double baseDepth3 = craspd.BaseDepth3.Value;
            double headDepth2 = craspd.HeadDepth2.Value;
            double headDepth3 = craspd.HeadDepth3.Value;

            double sideOffset = (railWidth - webThickness) / 2;
            double filletOffset = (railWidth - filletWidth) / 2;
            double headOffset = (railWidth - headWidth) / 2;


            double xCoord = -railWidth / 2;
            double yCoord = -overallHeight / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)craspd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + railWidth, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + railWidth, yCoord + baseDepth1, 0));
            lptn.Add(new BBVector3(xCoord + railWidth - filletOffset, yCoord + baseDepth3, 0));
            lptn.Add(new BBVector3(xCoord + railWidth - sideOffset, yCoord + baseDepth2, 0));
            lptn.Add(new BBVector3(xCoord + railWidth - sideOffset, yCoord + overallHeight - headDepth2, 0));
            lptn.Add(new BBVector3(xCoord + railWidth - headOffset, yCoord + overallHeight - headDepth3, 0));
            lptn.Add(new BBVector3(xCoord + railWidth - headOffset, yCoord + overallHeight, 0));
            lptn.Add(new BBVector3(xCoord + headOffset, yCoord + overallHeight, 0));
            lptn.Add(new BBVector3(xCoord + headOffset, yCoord + overallHeight - headDepth3, 0));
            lptn.Add(new BBVector3(xCoord + sideOffset, yCoord + overallHeight - headDepth2, 0));
            lptn.Add(new BBVector3(xCoord + sideOffset, yCoord + baseDepth2, 0));
            lptn.Add(new BBVector3(xCoord + filletOffset, yCoord + baseDepth3, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + baseDepth1, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Outlines a U-channel as eight points, with the web along the left edge and both flanges
        /// reaching right, centred on the bounding box. Depth 100, flange width 50, web 5 and
        /// flange 8 put the web at x -25..-20 and the flanges at y -50..-42 and 42..50.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcUShapeProfileDef uspd)
        {
            if (uspd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = uspd.Position.P();

            double depth = uspd.Depth.Value;
            double flangeWidth = uspd.FlangeWidth.Value;
            double webThickness = uspd.WebThickness.Value;
            double flangeThickness = uspd.FlangeThickness.Value;

            double xCoord = -flangeWidth / 2;
            double yCoord = -depth / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)uspd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + webThickness, yCoord + flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + webThickness, yCoord + depth - flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + depth - flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + depth, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Outlines a Z-section as eight points: the bottom flange reaches right from the web and
        /// the top flange reaches left, each FlangeWidth wide including the web. The total width is
        /// 2·FlangeWidth − WebThickness. Flange 50 with web 6, for example, gives 94, so the web
        /// spans x -3..3.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcZShapeProfileDef zspd)
        {
            if (zspd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = zspd.Position.P();

            double depth = zspd.Depth.Value;
            double flangeWidth = zspd.FlangeWidth.Value;
            double webThickness = zspd.WebThickness.Value;

            double flangeThickness = zspd.FlangeThickness.Value;
            // Each flange is clamped to half the depth, so the top and bottom flanges cannot
            // overlap.
            flangeThickness = Math.Max(flangeThickness < depth / 2 ? flangeThickness : depth / 2, 0);

            double overallWidth = (flangeWidth * 2) - webThickness;

            var xCoord = -overallWidth / 2;
            var yCoord = -depth / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)zspd.Position).Location, ifcDirections);

            lptn.Add(new BBVector3(xCoord + flangeWidth - webThickness, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + overallWidth, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + overallWidth, yCoord + flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + depth - flangeThickness, 0));
            lptn.Add(new BBVector3(xCoord + flangeWidth - webThickness, yCoord + depth - flangeThickness, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Outlines a C-section with a back along the left, flanges along the top and bottom, and
        /// lips of height Girth at the right edge. Wall thickness is clamped to half the width and
        /// half the depth, and Girth to half the depth. Width 50, depth 100 and wall 60, for
        /// example, end with a wall of 25.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcCShapeProfileDef cspd)
        {
            if (cspd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = cspd.Position.P();

            double depth = cspd.Depth.Value;
            double width = cspd.Width.Value;

            double wallThickness = cspd.WallThickness.Value;
            wallThickness = Math.Max(wallThickness < width / 2 ? wallThickness : width / 2, 0);
            wallThickness = Math.Max(wallThickness < depth / 2 ? wallThickness : depth / 2, 0);

            double girth = cspd.Girth.Value;
            girth = Math.Max(girth < depth / 2 ? girth : depth / 2, 0);

            var xCoord = -width / 2;
            var yCoord = -depth / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)cspd.Position).Location, ifcDirections);

            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + width, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + width, yCoord + girth, 0));
            lptn.Add(new BBVector3(xCoord + width - wallThickness, yCoord + girth, 0));
            lptn.Add(new BBVector3(xCoord + width - wallThickness, yCoord + wallThickness, 0));
            lptn.Add(new BBVector3(xCoord + wallThickness, yCoord + wallThickness, 0));
            lptn.Add(new BBVector3(xCoord + wallThickness, yCoord + depth - wallThickness, 0));
            lptn.Add(new BBVector3(xCoord + width - wallThickness, yCoord + depth - wallThickness, 0));
            lptn.Add(new BBVector3(xCoord + width - wallThickness, yCoord + depth - girth, 0));
            lptn.Add(new BBVector3(xCoord + width, yCoord + depth - girth, 0));
            lptn.Add(new BBVector3(xCoord + width, yCoord + depth, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + depth, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Approximates a circle by a polygon. The angular step is the first whole degree, from 1
        /// to 45, at which 1 − cos(step) reaches the tolerance. With the default 0.05, cos 18° ≈
        /// 0.951 misses and cos 19° ≈ 0.946 hits, so the step is 19°. Each quadrant then gets
        /// angles 0, 19, 38, 57 and 76, giving 20 points in all.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcCircleProfileDef cpd, double tolerance = 0.05)
        {
            if (cpd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            double xCoord = 0;
            double yCoord = 0;

            List<IfcDirection> ifcDirections = cpd.Position.P();

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)cpd.Position).Location, ifcDirections);

            double radius = cpd.Radius.Value;

            double tempX;
            double tempY;
            double stepAngle = 0;

            double circleStepY;
            double circleStepX;

            // The radius cancels in tempX/radius, so the step depends only on the tolerance. A
            // zero radius makes the ratio NaN, which never passes the test and leaves the 45°
            // step, as does any tolerance above about 0.293.
            for (int i = 1; i <= 45; i++)
            {
                stepAngle += 1;
                tempX = (Math.Cos(DegreeToRadian(stepAngle)) * radius);

                // when starting from zero subtract one from the value 
                // this avoids dividing between zero
                if (1 - (tempX / radius) >= tolerance)
                {
                    break;
                }
            }

            // Each angle adds a cosine and a sine, so radlist holds pairs and is read two entries
            // at a time below.
            List<double> radlist = new List<double>();

            for (var angle = 0.0; angle < 90; angle += stepAngle)
            {
                circleStepX = Math.Cos(DegreeToRadian(angle)) * radius;
                circleStepY = Math.Sin(DegreeToRadian(angle)) * radius;

                radlist.Add(circleStepX);
                radlist.Add(circleStepY);
            }

            // This is a loop to close every part (is needed for next calc)
            int total = radlist.Count;
            // The four quadrant loops reuse the pairs with swapped and negated parts, walking
            // counter-clockwise from (-r,0) through (0,-r) and (r,0) to (0,r). Angles stop below
            // 90°, and each quadrant's 90° point is the next quadrant's 0° point, so no point
            // repeats.
            for (int i = 0; i < total; i += 2)
            {
                lptn.Add(new BBVector3(xCoord - radlist[i], yCoord - radlist[i + 1], 0));
            }

            for (var i = 0; i < total; i += 2)
            {
                lptn.Add(new BBVector3(xCoord + radlist[i + 1], yCoord - radlist[i], 0));
            }


            for (var i = 0; i < total; i += 2)
            {
                lptn.Add(new BBVector3(xCoord + radlist[i], yCoord + radlist[i + 1], 0));
            }


            for (var i = 0; i < total; i += 2)
            {
                lptn.Add(new BBVector3(xCoord - radlist[i + 1], yCoord + radlist[i], 0));
            }

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Returns four corners of an XDim by YDim rectangle centred on the origin, listed
        /// counter-clockwise from the bottom-left. A 4 by 2 rectangle, for example, gives (-2,-1),
        /// (2,-1), (2,1) and (-2,1).
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcRectangleProfileDef rpd)
        {
            if (rpd == null)
            {
                return null;
            }

            List<BBVector3> lptn = new List<BBVector3>();

            List<IfcDirection> ifcDirections = rpd.Position.P();

            double xDim = rpd.XDim.Value;
            double yDim = rpd.YDim.Value;

            var xCoord = -xDim / 2;
            var yCoord = -yDim / 2;

            var tMatrix = GetTransformationMatrix2D(((IfcPlacement)rpd.Position).Location, ifcDirections);

            // This is a loop to close every part (is needed for next calc)
            lptn.Add(new BBVector3(xCoord, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + xDim, yCoord, 0));
            lptn.Add(new BBVector3(xCoord + xDim, yCoord + yDim, 0));
            lptn.Add(new BBVector3(xCoord, yCoord + yDim, 0));

            lptn = BBVector3.TransformCoordinate(lptn.ToArray(), ref tMatrix).ToList();

            return lptn;
        }

        /// <summary>
        /// Reads a polygon loop into points, reversed when the face bound's Orientation is false,
        /// so A, B, C, D becomes D, C, B, A. Null points are skipped, and every point must carry
        /// three coordinates.
        /// </summary>
        public static List<BBVector3> GetVertexLoop(IfcPolyLoop ifcPolyLoop, IfcFaceBound ifcFaceBound)
        {
            if (ifcPolyLoop == null || ifcFaceBound == null)
            {
                return null;
            }
            List<IfcCartesianPoint> lcp = ifcPolyLoop.Polygon;
            List<BBVector3> ptn = new List<BBVector3>();

            // Calculate points 
            for (int i = 0, total = lcp.Count; i < total; i++)
            {
                IfcCartesianPoint ifcCartesianPoint = null;
                if (ifcFaceBound.Orientation == true)
                {
                    ifcCartesianPoint = lcp[i];
                }
                else
                {
                    // the points need to start from the back
                    ifcCartesianPoint = lcp[total - 1 - i];
                }

                if (ifcCartesianPoint != null)
                {
                    BBVector3 bbVector3 = new BBVector3(ifcCartesianPoint.Coordinates[0].Value,
                        ifcCartesianPoint.Coordinates[1].Value, ifcCartesianPoint.Coordinates[2].Value);

                    ptn.Add(bbVector3);
                }
            }

            return ptn;
        }

        /// <summary>
        /// Groups the index list three at a time into U3D triangle faces, adding offset to each
        /// position index and using normal index 0 with no texture coordinates. {0,1,2,2,3,0} with
        /// offset 10 gives faces (10,11,12) and (12,13,10). The count must be a multiple of three;
        /// otherwise the last group reads past the end of the list.
        /// </summary>
        public static List<U3DBaseFace> GetFaces(List<int> vertexIndices, int offset = 0)
        {
            if (vertexIndices == null)
            {
                return null;
            }
            List<U3DBaseFace> u3dBaseFace = new List<U3DBaseFace>();

            int total = vertexIndices.Count;

            U3DBaseFace f = null;

            for (int index = 0; index < total; index += 3)
            {
                var ci = new U3DBaseCornerInfo[3];
                ci[0] = new U3DBaseCornerInfo();
                ci[0].PositionIndex = (uint)vertexIndices[index] + (uint)offset;
                ci[0].NormalIndex = 0;
                ci[0].TextureCoordIndex = new uint[0];

                ci[1] = new U3DBaseCornerInfo();
                ci[1].PositionIndex = (uint)vertexIndices[index + 1] + (uint)offset;
                ci[1].NormalIndex = 0;
                ci[1].TextureCoordIndex = new uint[0];

                ci[2] = new U3DBaseCornerInfo();
                ci[2].PositionIndex = (uint)vertexIndices[index + 2] + (uint)offset;
                ci[2].NormalIndex = 0;
                ci[2].TextureCoordIndex = new uint[0];

                f = new U3DBaseFace(0, ci);
                u3dBaseFace.Add(f);
            }

            if (f != null)
            {
                var ci = new U3DBaseCornerInfo[3];
                ci[0] = new U3DBaseCornerInfo();
                ci[0].PositionIndex = 0;
                ci[0].NormalIndex = 0;
                ci[0].TextureCoordIndex = new uint[0];

                ci[1] = new U3DBaseCornerInfo();
                ci[1].PositionIndex = 0;
                ci[1].NormalIndex = 0;
                ci[1].TextureCoordIndex = new uint[0];

                ci[2] = new U3DBaseCornerInfo();
                ci[2].PositionIndex = 0;
                ci[2].NormalIndex = 0;
                ci[2].TextureCoordIndex = new uint[0];

                f = new U3DBaseFace(0, ci);
                u3dBaseFace.Add(f);
            }

            return u3dBaseFace;
        }

        /// <summary>
        /// Builds a 2D placement matrix. The first two directions fill the upper-left 2×2 block,
        /// and the location's x and y go into M41 and M42, each snapped to zero below epsilon.
        /// Without directions the axes stay identity, so location (3,4), for example, only
        /// translates.
        /// </summary>
        public static BBMatrix44 GetTransformationMatrix2D(IfcCartesianPoint location, List<IfcDirection> p)
        {
            BBMatrix44 bb = BBMatrix44.Identity;

            if (p != null)
            {
                // V1 X axis
                bb.M11 = p[0].DirectionRatios[0];
                bb.M12 = p[0].DirectionRatios[1];

                // V2 Y axis
                bb.M21 = p[1].DirectionRatios[0];
                bb.M22 = p[1].DirectionRatios[1];
            }


            bb.M41 = location.Coordinates[0].Value;
            bb.M41 = Math.Abs(bb.M41) < epsilon ? 0 : bb.M41;
            bb.M42 = location.Coordinates[1].Value;
            bb.M42 = Math.Abs(bb.M42) < epsilon ? 0 : bb.M42;

            return bb;
        }


        /// <summary>
        /// Builds a 3D placement matrix with the x, y and z directions in rows one to three and the
        /// location in row four (M41 to M43). Every entry is snapped to zero below epsilon. A null
        /// direction leaves that row as identity, and a null list leaves the whole 3×3 block as
        /// identity; the location must have three coordinates.
        /// </summary>
        public static BBMatrix44 GetTransformationMatrix(IfcCartesianPoint location, List<IfcDirection> p)
        {
            BBMatrix44 bb = BBMatrix44.Identity;

            if (p != null)
            {
                // V1 X axis
                if (p[0] != null)
                {
                    bb.M11 = p[0].DirectionRatios[0];
                    bb.M11 = Math.Abs(bb.M11) < epsilon ? 0 : bb.M11;
                    bb.M12 = p[0].DirectionRatios[1];
                    bb.M12 = Math.Abs(bb.M12) < epsilon ? 0 : bb.M12;
                    bb.M13 = p[0].DirectionRatios[2];
                    bb.M13 = Math.Abs(bb.M13) < epsilon ? 0 : bb.M13;

                }

                // V2 Y axis
                if (p[1] != null)
                {
                    bb.M21 = p[1].DirectionRatios[0];
                    bb.M21 = Math.Abs(bb.M21) < epsilon ? 0 : bb.M21;
                    bb.M22 = p[1].DirectionRatios[1];
                    bb.M22 = Math.Abs(bb.M22) < epsilon ? 0 : bb.M22;
                    bb.M23 = p[1].DirectionRatios[2];
                    bb.M23 = Math.Abs(bb.M23) < epsilon ? 0 : bb.M23;

                }

                // V3 Z axis
                if (p[2] != null)
                {
                    bb.M31 = p[2].DirectionRatios[0];
                    bb.M31 = Math.Abs(bb.M31) < epsilon ? 0 : bb.M31;
                    bb.M32 = p[2].DirectionRatios[1];
                    bb.M32 = Math.Abs(bb.M32) < epsilon ? 0 : bb.M32;
                    bb.M33 = p[2].DirectionRatios[2];
                    bb.M33 = Math.Abs(bb.M33) < epsilon ? 0 : bb.M33;
                }
            }


            bb.M41 = location.Coordinates[0].Value;
            bb.M41 = Math.Abs(bb.M41) < epsilon ? 0 : bb.M41;
            bb.M42 = location.Coordinates[1].Value;
            bb.M42 = Math.Abs(bb.M42) < epsilon ? 0 : bb.M42;
            bb.M43 = location.Coordinates[2].Value;
            bb.M43 = Math.Abs(bb.M43) < epsilon ? 0 : bb.M43;

            return bb;
        }
    }
}
