using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /*
        ENTITY IfcGeometricCurveSet
             SUBTYPE OF  (IfcGeometricSet);
             END_ENTITY; -- IfcGeometricCurveSet (line:5498 file:ifcproject_wall_.ifc)

    IfcGeometricSet = ENTITY  (2D/3D)
             SUBTYPE OF (IfcGeometricRepresentationItem);
                 Elements             : SET [1:?] OF IfcGeometricSetSelect;
             END_ENTITY; -- IfcGeometricSet (line:5863 file:ifcproject_wall_.ifc)

    IfcGeometricRepresentationItem = ENTITY (2D/3D) SUPERTYPE OF (ONEOF (
                         IfcStyledItem,
                         IfcAnnotationFillArea,
                         IfcBooleanResult,
                         IfcBoundingBox,
                         IfcCartesianPoint,
                         IfcDirection,
                         IfcCartesianTransformationOperator,
                         IfcCartesianTransformationOperator2D,
                         IfcCartesianTransformationOperator2DnonUniform,
                         IfcCartesianTransformationOperator3D,
                         IfcCartesianTransformationOperator3DnonUniform,
                         IfcHalfSpaceSolid,
                         IfcPlacement,
                         IfcAxis1Placement,
                         IfcAxis2Placement2D,
                         IfcAxis2Placement3D,
                         IfcLocalPlacement,
                         IfcCartesianPointList,
                         IfcCartesianPointList2D,
                         IfcCartesianPointList3D,
                         IfcPointOnCurve,
                         IfcPointOnSurface,
                         IfcCurveBoundedPlane,
                         IfcCurveBoundedSurface,
                         IfcFaceBasedSurfaceModel,
                         IfcRectangularTrimmedSurface,
                         IfcSectionedSurface,
                         IfcCsgSolid,
                         IfcManifoldSolidCyraria,
                         IfcFacetedCyraria,
                         IfcSectionedSolid,
                         IfcSectionedSolidHorizontal,
                         IfcBlock,
                         IfcRectangularPyramid,
                         IfcRightCircularCone,
                         IfcRightCircularCylinder,
                         IfcSphere,
                         IfcCartesianPointListSurface,
                         IfcPolyLoop,
                         IfcSweptDiskSolid,
                         IfcSweptDiskSolidPolygonal,
                         IfcSweptSurface,
                         IfcSolidModel,
                         IfcSurface,
                         IfcCurve,
                         IfcCartesianPointListCurve,
                         IfcCurve2D,
                         IfcCurve3D,
                         IfcVector,
                         IfcEdge,
                         IfcPath,
                         IfcFace,
                         IfcBoundedFace,
                         IfcSurfaceGridCurve,
                         IfcSurfaceGridSurface,
                         IfcPolygonalBoundedHalfSpace,
                         IfcPolyline,
                         IfcSectionedCurve,
                         IfcShellBasedSurfaceModel,
                         IfcHalfSpaceSolid,
                         IfcPolygonalBoundedHalfSpace,
                         IfcFaceBasedSurfaceModel,
                         IfcConnectedFaceSet,
                         IfcBooleanClippingResult,
                         IfcCsgSolid,
                         IfcClosedShell,
                         IfcOpenShell)) ABSTRACT;
             END_ENTITY; -- IfcGeometricRepresentationItem (line:5915 file:ifcproject_wall_.ifc)
    */

    public class IfcGeometricCurveSet : IfcGeometricSet
    {
        /// <summary>
        /// The curve set adds no attributes of its own. All of its data comes from IfcGeometricSet.
        /// </summary>
        public IfcGeometricCurveSet(int index = -1) : base(index) { }

        public IfcGeometricCurveSet(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Adds nothing after the base read. Any attribute added here later would have to be read
        /// after the base attributes so the token order stays aligned.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Same dispatch as the other generators: optional gives null, a reference gives a
        /// placeholder, and a type name or bare list gives a fully read object. Any other token
        /// gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcGeometricCurveSetFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(token);

            // Only an exact upper-case type name is accepted as an inline entity. Anything else is
            // tried as a reference index.
            if (typeName == "IFCGEOMETRICCURVESET")
            {
                ++position;
            }
            else
            {
                // If this is just an index, that index may not have been assigned yet so create a reference object
                // which will be resolved at a later time (see IfcObjectDefinition.ResolveReferences).
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A negative index means the token is not a reference, so parsing continues and
                // expects an attribute list at the same position.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcGeometricCurveSet(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList;
            IfcGeometricCurveSet geometricCurveSet;
            int subTokenPosition;

            // If the token is not a list, null is returned and position is not advanced.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // The outer position moves past the list as one token. Its children are read with
            // their own cursor starting at 0.
            geometricCurveSet = new IfcGeometricCurveSet(index);
            ++position;
            subTokenPosition = 0;
            geometricCurveSet.GenerateMembersFromEntityTokens(entityTokenList.Children,
                ref subTokenPosition);

            return geometricCurveSet;
        }


        /// <summary>
        /// There are no references of its own to resolve, so the set's Elements are resolved by the
        /// base class.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);
        }
    }
}
