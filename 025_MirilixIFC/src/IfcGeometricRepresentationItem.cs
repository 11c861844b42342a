using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /*
        ENTITY IfcGeometricRepresentationItem ABSTRACT
             SUPERTYPE OF (ONEOF (
                 IfcStyledItem
                ,IfcAnnotationFillArea
                ,IfcBooleanResult
                ,IfcBoundingBox
                ,IfcCartesianPoint
                ,IfcDirection
                ,IfcCartesianTransformationOperator
                ,IfcCartesianTransformationOperator2D
                ,IfcCartesianTransformationOperator2DnonUniform
                ,IfcCartesianTransformationOperator3D
                ,IfcCartesianTransformationOperator3DnonUniform
                ,IfcHalfSpaceSolid
                ,IfcPlacement
                ,IfcAxis1Placement
                ,IfcAxis2Placement2D
                ,IfcAxis2Placement3D
                ,IfcLocalPlacement
                ,IfcCartesianPointList
                ,IfcCartesianPointList2D
                ,IfcCartesianPointList3D
                ,IfcPointOnCurve
                ,IfcPointOnSurface
                ,IfcCurveBoundedPlane
                ,IfcCurveBoundedSurface
                ,IfcFaceBasedSurfaceModel
                ,IfcRectangularTrimmedSurface
                ,IfcSectionedSurface
                ,IfcCsgSolid
                ,IfcManifoldSolidCyraria
                ,IfcFacetedCyraria
                ,IfcSectionedSolid
                ,IfcSectionedSolidHorizontal
                ,IfcBlock
                ,IfcRectangularPyramid
                ,IfcRightCircularCone
                ,IfcRightCircularCylinder
                ,IfcSphere
                ,IfcCartesianPointListSurface
                ,IfcPolyLoop
                ,IfcSweptDiskSolid
                ,IfcSweptDiskSolidPolygonal
                ,IfcSweptSurface
                ,IfcSolidModel
                ,IfcSurface
                ,IfcCurve
                ,IfcCartesianPointListCurve
                ,IfcCurve2D
                ,IfcCurve3D
                ,IfcVector
                ,IfcEdge
                ,IfcPath       
                ,IfcFace       
                ,IfcBoundedFace
                ,IfcSurfaceGridCurve
                ,IfcSurfaceGridSurface
                ,IfcPolygonalBoundedHalfSpace
                ,IfcPolyline
                ,IfcSectionedCurve
                ,IfcShellBasedSurfaceModel
                ,IfcHalfSpaceSolid
                ,IfcPolygonalBoundedHalfSpace
                ,IfcFaceBasedSurfaceModel
                ,IfcConnectedFaceSet
                ,IfcBooleanClippingResult
                ,IfcCsgSolid
                ,IfcClosedShell
                ,IfcOpenShell));
             END_ENTITY; -- IfcGeometricRepresentationItem (line:5915 file:ifcproject_wall_.ifc)

    IfcRepresentationItem = ENTITY ABSTRACT;
             END_ENTITY; -- IfcRepresentationItem (line:16044 file:ifcproject_wall_.ifc)

    REMARK: no attribute explicitly defineded in IfcRepresentationItem
    */

    public class IfcGeometricRepresentationItem : IfcRepresentationItem
    {
        /// <summary>
        /// This is an abstract schema type but a concrete class here, so a bare item can still be
        /// built from a token list.
        /// </summary>
        public IfcGeometricRepresentationItem(int index = -1) : base(index)
        {
        }

        public IfcGeometricRepresentationItem(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// No attributes of its own. Subclasses call this first, so it must consume no tokens
        /// beyond those of the base.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }


        /// <summary>
        /// Accepts only the exact type name, a reference index or a bare attribute list. Any other
        /// token gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcGeometricRepresentationItemFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            // An optional marker is skipped and produces null, so the absent attribute still uses
            // up one position.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(token);

            if (typeName == "IFCGEOMETRICREPRESENTATIONITEM")
            {
                ++position;
            }
            else
            {
                // If this is just an index, that index may not have been assigned yet so create a reference object
                // which will be resolved at a later time (see IfcObjectDefinition.ResolveReferences).
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // The placeholder holds only the index until ResolveReferences swaps it for the
                // stored object.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcGeometricRepresentationItem(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList;
            IfcGeometricRepresentationItem geometricRepresentationItem;
            int subTokenPosition;

            // Position is on the attribute list at this point. Its children are read with a
            // separate cursor starting at 0.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            geometricRepresentationItem = new IfcGeometricRepresentationItem(index);
            ++position;
            subTokenPosition = 0;
            geometricRepresentationItem.GenerateMembersFromEntityTokens(entityTokenList.Children,
                ref subTokenPosition);

            return geometricRepresentationItem;
        }


        /// <summary>
        /// Nothing to resolve at this level beyond the base class.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
        }
    }
}
