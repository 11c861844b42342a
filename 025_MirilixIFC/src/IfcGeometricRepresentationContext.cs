/*
 * Holds a geometric representation context and fills it from entity tokens in two passes. The
 * factory returns null for an omitted value, a placeholder for a bare reference, or a new instance
 * whose attribute list is read by GenerateMembersFromEntityTokens. That reader takes the
 * supertype's attributes, then dimension count, precision, world coordinate system and true north,
 * in that order, on one shared position. ResolveReferences later replaces placeholder members with
 * the objects in the dictionary of parsed records; Precision is read directly as a number and
 * takes no part in that step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /*
        ENTITY IfcGeometricRepresentationContext
             SUBTYPE OF  (IfcRepresentationContext);
                 CoordinateSpaceDimension : IfcDimensionCount;
                 Precision : OPTIONAL REAL;
                 WorldCoordinateSystem : IfcAxis2Placement;
                 TrueNorth : OPTIONAL IfcDirection;
             WHERE
                 PrecisionPositive : NOT EXISTS (Precision) OR (Precision > 0.0);
             END_ENTITY; -- IfcGeometricRepresentationContext (line:5697 file:ifcproject_wall_.ifc)
    */
    public class IfcGeometricRepresentationContext : IfcRepresentationContext
    {
        public IfcGeometricRepresentationContext(int index = -1) : base(index) { }

        /// <summary>
        /// This placeholder constructor is used by the factory for a bare reference token,
        /// including when a subcontext refers to its parent context.
        /// </summary>
        public IfcGeometricRepresentationContext(IFCObjectReference objectReference) : base(objectReference) { }

        #region Ifc exposed properties

        //  SELF\IfcGeometricRepresentationContext.CoordinateSpaceDimension : IfcDimensionCount;
        public IfcDimensionCount CoordinateSpaceDimension { get; set; }

        //  SELF\IfcGeometricRepresentationContext.Precision : OPTIONAL REAL;
        public double Precision { get; set; }

        //  SELF\IfcGeometricRepresentationContext.WorldCoordinateSystem : IfcAxis2Placement;
        public IfcAxis2Placement WorldCoordinateSystem { get; set; }

        //  SELF\IfcGeometricRepresentationContext.TrueNorth : OPTIONAL IfcDirection;
        public IfcDirection TrueNorth { get; set; }

        #endregion


        /// <summary>
        /// Each reader consumes its own tokens and advances position, so the statements must keep
        /// the attribute order of the record.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            // With no tokens nothing is read and position stays where it was.
            if (entityTokens == null)
                return;


            // Inherited attributes come first in the token list, so they are read before this
            // type's four attributes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            // SELF\IfcGeometricRepresentationContext.CoordinateSpaceDimension : IfcDimensionCount;
            CoordinateSpaceDimension =
                (IfcDimensionCount)IfcDimensionCount.GenerateIfcDimensionCountFromEntityTokenList(entityTokens,
                    ref position);


            // SELF\IfcGeometricRepresentationContext.Precision : OPTIONAL REAL;
            Precision = IFCDataTransformation.Convert2Double(entityTokens, ref position);


            // SELF\IfcGeometricRepresentationContext.WorldCoordinateSystem : IfcAxis2Placement;
            WorldCoordinateSystem =
                (IfcAxis2Placement)
                    IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position);


            // SELF\IfcGeometricRepresentationContext.TrueNorth : OPTIONAL IfcDirection;
            TrueNorth =
                (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null on a null list or a position past the end, and skips an omitted value and
        /// returns null. A bare reference gives a placeholder; otherwise the attribute list is
        /// parsed. Only a type name equal to this exact name is stepped over before looking for the
        /// list.
        /// </summary>
        public static IFCBasicObject GenerateIfcGeometricRepresentationContextFromEntityTokenList(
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

            if (typeName == "IFCGEOMETRICREPRESENTATIONCONTEXT")
            {
                ++position;
            }
            else
            {
                // If this is just an index, that index may not have been assigned yet so create a reference object
                // which will be resolved at a later time (see IfcObjectDefinition.ResolveReferences).
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A negative index falls through with position unchanged, and the same token must
                // then be the attribute list.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcGeometricRepresentationContext(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList;
            IfcGeometricRepresentationContext geometricRepresentationContext;
            int subTokenPosition;

            // A null result here leaves position unchanged.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // The new instance gets the caller's index, and its members are read from the list's
            // children with a counter that starts at 0.
            geometricRepresentationContext = new IfcGeometricRepresentationContext(index);
            ++position;
            subTokenPosition = 0;
            geometricRepresentationContext.GenerateMembersFromEntityTokens(entityTokenList.Children,
                ref subTokenPosition);

            return geometricRepresentationContext;
        }


        /// <summary>
        /// Three members can hold placeholders. For each one, a dictionary hit replaces it (with
        /// the stored object for a plain type, or with a new instance that resolves itself for a
        /// select type), and a miss sets it to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;


            // Inherited members are resolved before this type's own members.
            base.ResolveReferences(objectDictionary);

            int objectIndex = 0;

            // SELF\IfcGeometricRepresentationContext.CoordinateSpaceDimension : IfcDimensionCount;
            if ((CoordinateSpaceDimension != null) && CoordinateSpaceDimension.IsReference())
            {
                objectIndex = CoordinateSpaceDimension.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // The as cast gives null when the stored object is not a dimension count.
                    if (!CoordinateSpaceDimension.IsSelectType())
                        CoordinateSpaceDimension = objectDictionary[objectIndex] as IfcDimensionCount;
                    else
                    {
                        CoordinateSpaceDimension = new IfcDimensionCount(objectIndex);
                        CoordinateSpaceDimension.ResolveReferences(objectDictionary);
                    }
                }
                else
                    CoordinateSpaceDimension = null;
            }

            // SELF\IfcGeometricRepresentationContext.WorldCoordinateSystem : IfcAxis2Placement;
            if ((WorldCoordinateSystem != null) && WorldCoordinateSystem.IsReference())
            {
                objectIndex = WorldCoordinateSystem.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // Whichever branch runs, the member afterwards is a different object from the
                    // placeholder it replaces.
                    if (!WorldCoordinateSystem.IsSelectType())
                        WorldCoordinateSystem = objectDictionary[objectIndex] as IfcAxis2Placement;
                    else
                    {
                        WorldCoordinateSystem = new IfcAxis2Placement(objectIndex);
                        WorldCoordinateSystem.ResolveReferences(objectDictionary);
                    }
                }
                else
                    WorldCoordinateSystem = null;
            }

            // SELF\IfcGeometricRepresentationContext.TrueNorth : OPTIONAL IfcDirection;
            if ((TrueNorth != null) && TrueNorth.IsReference())
            {
                objectIndex = TrueNorth.ObjectReference.ReferenceIndex;
                // TrueNorth is optional, so setting it to null on a miss leaves it in the same
                // state as an omitted direction.
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!TrueNorth.IsSelectType())
                        TrueNorth = objectDictionary[objectIndex] as IfcDirection;
                    else
                    {
                        TrueNorth = new IfcDirection(objectIndex);
                        TrueNorth.ResolveReferences(objectDictionary);
                    }
                }
                else
                    TrueNorth = null;
            }
        }
    }
}
