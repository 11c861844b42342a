/*
 * Reads a geometric set whose Elements attribute is an aggregate of select values, and later
 * replaces the placeholders in it. GenerateMembersFromEntityTokens takes the inherited attributes,
 * then one list token, and parses each child with the select factory, adding every result to
 * Elements, null included. The static factory supplies that list for an inline record or returns a
 * reference placeholder. ResolveReferences, which must run after all records are parsed, swaps
 * each placeholder element in place for the stored object or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /*
        ENTITY IfcGeometricSet
             SUBTYPE OF  (IfcGeometricRepresentationItem);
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
                     IfcPath       
                     IfcFace       
                     IfcBoundedFace
                     IfcSurfaceGridCurve
                     IfcSurfaceGridSurface
                     IfcPolygonalBoundedHalfSpace
                     IfcPolyline
                     IfcSectionedCurve
                     IfcShellBasedSurfaceModel
                     IfcHalfSpaceSolid
                     IfcPolygonalBoundedHalfSpace
                     IfcFaceBasedSurfaceModel
                     IfcConnectedFaceSet
                     IfcBooleanClippingResult
                     IfcCsgSolid
                     IfcClosedShell
                     IfcOpenShell)) ABSTRACT;
             END_ENTITY; -- IfcGeometricRepresentationItem (line:5915 file:ifcproject_wall_.ifc)

    IfcRepresentationItem = ENTITY ABSTRACT;
             END_ENTITY; -- IfcRepresentationItem (line:16044 file:ifcproject_wall_.ifc)
                     REMARK: no attribute explicitly defineded in IfcRepresentationItem
    */

    public class IfcGeometricSet : IfcGeometricRepresentationItem
    {
        public IfcGeometricSet(int index = -1) : base(index) { }

        /// <summary>
        /// This placeholder constructor is returned by the factory for a bare reference token and
        /// is replaced when the owner resolves its references.
        /// </summary>
        public IfcGeometricSet(IFCObjectReference objectReference) : base(objectReference) { }

        #region Ifc exposed properties

        //  SELF\IfcGeometricSet.Elements : SET [1:?] OF IfcGeometricSetSelect;
        public List<IfcGeometricSetSelect> Elements { get; set; }

        #endregion

        /// <summary>
        /// Elements is replaced by a new list on every call, so earlier contents are dropped. It
        /// stays empty if the token at position is not a list or has no children.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            if (entityTokens == null)
                return;


            // Inherited attributes come first in the token list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int subPosition = 0;
            int index = 0;
            int size = 0;
            IFCEntityTokenList entityTokenList = null;

            Elements = new List<IfcGeometricSetSelect>();

            // Position moves past this token whether or not it is a list, so the next attribute
            // reader stays aligned.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if ((entityTokenList != null) && (entityTokenList.Children != null))
            {
                subPosition = 0;
                index = 0;
                size = entityTokenList.Children.Count();
                // Two bounds apply: index limits the loop to size iterations, and subPosition
                // stops it once the children run out. Example: three children that are each a
                // reference give three elements, with subPosition ending at 3. If the first child
                // value takes two tokens, the loop ends on subPosition after two elements.
                while ((index++ < size) && (subPosition < size))
                {
                    IfcGeometricSetSelect ifcGeometricSetSelect =
                        (IfcGeometricSetSelect)
                            IfcGeometricSetSelect.GenerateIfcGeometricSetSelectFromEntityTokenList(
                                entityTokenList.Children, ref subPosition);
                    // A null result, such as for an omitted child, is still added, so Elements can
                    // hold nulls.
                    Elements.Add(ifcGeometricSetSelect);
                }
            }

        }

        /// <summary>
        /// Returns null for a null list, a position past the end, or an omitted value (which is
        /// skipped). A bare reference gives a placeholder; an inline record is parsed from the list
        /// token that follows its type name.
        /// </summary>
        public static IFCBasicObject GenerateIfcGeometricSetFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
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

            if (typeName == "IFCGEOMETRICSET")
            {
                ++position;
            }
            else
            {
                // If this is just an index, that index may not have been assigned yet so create a reference object
                // which will be resolved at a later time (see IfcObjectDefinition.ResolveReferences).
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A negative index falls through, and the current token must then be the attribute
                // list.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcGeometricSet(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList;
            IfcGeometricSet geometricSet;
            int subTokenPosition;

            // A non-list token gives null with position unchanged.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // The new instance gets the caller's index, and its members are read from the children
            // starting at 0.
            geometricSet = new IfcGeometricSet(index);
            ++position;
            subTokenPosition = 0;
            geometricSet.GenerateMembersFromEntityTokens(entityTokenList.Children,
                ref subTokenPosition);

            return geometricSet;
        }


        /// <summary>
        /// Inherited members are resolved first, then each placeholder element in Elements is
        /// looked up by its reference index.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;


            base.ResolveReferences(objectDictionary);

            int objectIndex = 0;

            // SELF\IfcGeometricSet.Elements : SET [1:?] OF IfcGeometricSetSelect;
            if (Elements != null)
            {
                // Captured once; the list length never changes in the loop because every removal
                // is followed by an insert at the same index.
                int listSize = Elements.Count;
                for (int index = 0; index < listSize; ++index)
                {
                    // Only placeholder entries are touched; null entries and inline objects stay
                    // as they are.
                    if ((Elements[index] != null) && Elements[index].IsReference())
                    {
                        objectIndex = Elements[index].ObjectReference.ReferenceIndex;
                        // Stays null if the index is missing or the stored object is not a select
                        // value, and that null is then written into the slot.
                        IfcGeometricSetSelect geometricRepresentationItem = null;
                        if (objectDictionary.ContainsKey(objectIndex))
                        {
                            if (!Elements[index].IsSelectType())
                                geometricRepresentationItem = objectDictionary[objectIndex]
                                    as IfcGeometricSetSelect;
                            else
                            {
                                // A select-typed placeholder gets a new select value built with
                                // the index, which resolves against the same dictionary.
                                geometricRepresentationItem = new IfcGeometricSetSelect(objectIndex);
                                geometricRepresentationItem.ResolveReferences(objectDictionary);
                            }
                        }

                        // Removing and inserting at the same index swaps the entry and keeps the
                        // order of the other elements. Example: with three elements and a
                        // placeholder at 1, the list is still three long, with the resolved object
                        // or null at 1.
                        Elements.RemoveAt(index);
                        Elements.Insert(index, geometricRepresentationItem);
                    }
                }
            }
        }
    }
}
