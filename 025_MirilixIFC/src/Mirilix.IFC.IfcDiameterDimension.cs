/*
 * Reads a diameter dimension, which adds no attributes of its own to
 * IfcDimensionCurveDirectedCallout. The static generator accepts the typed form,
 * IFCDIAMETERDIMENSION followed by an attribute list, or a reference token that becomes a
 * placeholder. It delegates every attribute to the base parser through
 * GenerateMembersFromEntityTokens. ResolveReferences likewise leaves all link resolution to the
 * base class, once every entity is in the index dictionary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcDiameterDimension : IfcDimensionCurveDirectedCallout
    {
        public IfcDiameterDimension(int index = -1)
            : base(index)
        {
        }

        public IfcDiameterDimension(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #region methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) 
                return;
            // All tokens of this entity are consumed by the base parser; new attributes would be
            // read after this call, in token order.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

        }

        /// <summary>
        /// An optional token gives null after being skipped. A reference token with an index of
        /// zero or more becomes a placeholder. Otherwise the attribute list at position is parsed
        /// into a new object carrying the index argument.
        /// </summary>
        public new static IFCBasicObject GenerateIfcDiameterDimensionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {

                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;


            //the entity's name is tagged in EntityTokenBuffer
            String enityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (enityType == "IFCDIAMETERDIMENSION")
            {
                position += 1;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (reference >= 0)
                {
                    position += 1;
                    return new IfcDiameterDimension(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityPropertyList = entityTokens[position] as IFCEntityTokenList;
            // A token that is neither the type name, a reference nor a list gives null without
            // moving position.
            if (entityPropertyList == null)
                return null;


            IfcDiameterDimension ifcDiameterDimension = new IfcDiameterDimension(index);
            // Position moves past the list while its children are parsed with a cursor starting at
            // zero.
            position = position + 1;
            int childPosition = 0;
            ifcDiameterDimension.GenerateMembersFromEntityTokens(entityPropertyList.Children, ref childPosition);

            return ifcDiameterDimension;
        }

        /// <summary>
        /// No own members can hold references, so only the base members are resolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

        }

        #endregion

    }
}
