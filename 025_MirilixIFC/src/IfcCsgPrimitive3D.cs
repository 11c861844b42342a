/*
 * Represents a 3D solid modelling primitive whose only attribute beyond the base is its placement.
 * The static generator returns a reference placeholder or parses an inline record's child list,
 * reading the base attributes and then Position through a shared position counter.
 * ResolveReferences later swaps a referenced placement for the parsed IfcAxis2Placement3D found in
 * the dictionary, or clears it when the index is absent.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCsgPrimitive3D : IfcGeometricRepresentationItem
    {
        public IfcCsgPrimitive3D(int index = -1)
            : base(index)
        {
        }
        /// <summary>
        /// A placeholder that holds only a reference index; Position is not set.
        /// </summary>
        public IfcCsgPrimitive3D(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }


        /// <summary>
        /// May be null after ResolveReferences when its index is missing or the dictionary entry is
        /// of another type.
        /// </summary>
        public IfcAxis2Placement3D Position { get; set; }




        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Position is read only after the base attributes, using the same ref counter. The
            // explicit cast throws InvalidCastException on an unexpected type.
            this.Position = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Example: for tokens [type, list] at position 0, position ends at 2 and the list's
        /// children are parsed from their own index 0. An optional token yields null and moves
        /// position by one.
        /// </summary>
        public static IFCBasicObject GenerateIfcCsgPrimitive3DFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // check if this entity token is an object reference
            string sType = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(sType);

            if ("IFCCSGPRIMITIVE3D" == tokenType)
            {
                ++position; // skip the type since we succeded in creating a type
            }
            else // try reference index
            {
                // A nonnegative reference index yields a placeholder and ignores the index
                // argument.
                int refIndex = IFCDataTransformation.GetReferenceIndex(sType);
                if (refIndex >= 0)
                {
                    ++position;
                    return new IfcCsgPrimitive3D(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A non-list token returns null, even after a type token has been skipped.
            if (null == tokenList) return null;
            IfcCsgPrimitive3D ifcClass = new IfcCsgPrimitive3D(index);
            ++position;
            int newPosition = 0;
            ifcClass.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return ifcClass;

        }


        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary) return;
            base.ResolveReferences(objectDictionary);

            int objectIndex = 0;

            // If Position is found and not a select type, it is replaced through an as cast. If it
            // is a select type, it is rebuilt from objectIndex and resolved recursively. If the
            // index is missing, Position is set to null.
            if (this.Position != null && this.Position.IsReference())
            {
                objectIndex = this.Position.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.Position.IsSelectType())
                        this.Position = objectDictionary[objectIndex] as IfcAxis2Placement3D;
                    else
                    {
                        this.Position = new IfcAxis2Placement3D(objectIndex);
                        this.Position.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Position = null;

            }

        }
    }
}
