/*
 * Reads a transformation operator entity from a parsed token stream and later swaps its
 * placeholder references for the real objects. The static generator accepts a type-name token
 * followed by an attribute list, a bare attribute list, or a reference token; for a reference it
 * returns an instance that holds only that reference. GenerateMembersFromEntityTokens then reads
 * the attributes in order from the list's children, after the base class has read its own.
 * ResolveReferences can only do its work once the referenced entities are in the dictionary, since
 * it replaces each reference member by lookup.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCartesianTransformationOperator : IfcGeometricRepresentationItem
    {
        public IfcCartesianTransformationOperator(int index = -1) : base(index) { }
        public IfcCartesianTransformationOperator(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcDirection Axis1 { get; set; }
        public IfcDirection Axis2 { get; set; }
        public IfcCartesianPoint LocalOrigin { get; set; }
        public double Scale { get; set; }

        /// <summary>
        /// Attribute order matters: the base class consumes its attributes first through the shared
        /// cursor, then Axis1, Axis2, LocalOrigin and Scale each advance it in turn, so reordering
        /// these lines would misread every attribute after the change.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Axis1 = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
            Axis2 = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
            LocalOrigin = (IfcCartesianPoint)IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokens, ref position);
            // Scale is read as a plain number, so ResolveReferences has nothing to do for it.
            Scale = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null without moving the cursor when the list is null or exhausted. An IsOptional
        /// token is consumed and gives null, and a reference token is consumed and gives a
        /// reference-only instance; otherwise the cursor ends just past the attribute list.
        /// </summary>
        public static IFCBasicObject GenerateIfcCartesianTransformationOperatorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCARTESIANTRANSFORMATIONOPERATOR")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCartesianTransformationOperator(new IFCObjectReference(referenceIndex));
                }
            }

            // The cursor is here either on the token after the type name, or still on the current
            // token when it was neither this type's name nor a reference; a token that is not a
            // token list gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList is null) return null;

            IfcCartesianTransformationOperator objInstance = new IfcCartesianTransformationOperator(index);
            position++;

            // The children are read with their own cursor starting at zero, while the outer cursor
            // has already been moved past the whole list.
            int pos = 0;
            objInstance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return objInstance;
        }

        /// <summary>
        /// For each reference member, an index found in the dictionary replaces the member with
        /// that object, or with null when the object is of another type; a select-type member is
        /// instead rebuilt as a fresh instance carrying the index and resolved itself; an index
        /// absent from the dictionary clears the member. For example, Axis1 referencing 12, with an
        /// IfcDirection stored under 12, becomes that IfcDirection.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary is null) return;

            base.ResolveReferences(objectDictionary);
            int index = 0;

            if ((Axis1 != null) && Axis1.IsReference())
            {
                index = Axis1.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (Axis1.IsSelectType() == false)
                        Axis1 = objectDictionary[index] as IfcDirection;
                    else
                    {
                        // The fresh instance carries the referenced index and is resolved against
                        // the same dictionary.
                        Axis1 = new IfcDirection(index);
                        Axis1.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Axis1 = null;
            }

            if ((Axis2 != null) && Axis2.IsReference())
            {
                index = Axis2.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (Axis2.IsSelectType() == false)
                        Axis2 = objectDictionary[index] as IfcDirection;
                    else
                    {
                        Axis2 = new IfcDirection(index);
                        Axis2.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Axis2 = null;
            }

            if ((LocalOrigin != null) && LocalOrigin.IsReference())
            {
                index = LocalOrigin.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (LocalOrigin.IsSelectType() == false)
                        LocalOrigin = objectDictionary[index] as IfcCartesianPoint;
                    else
                    {
                        LocalOrigin = new IfcCartesianPoint(index);
                        LocalOrigin.ResolveReferences(objectDictionary);
                    }
                }
                else
                    LocalOrigin = null;
            }
        }
    }
}
