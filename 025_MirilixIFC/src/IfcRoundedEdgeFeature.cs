/*
 * Represents a rounded edge feature whose one attribute of its own, the radius, follows all the
 * inherited attributes in the token list. The static factory accepts a typed entity, a bare
 * attribute list or a reference number, and it parses the list with a cursor of its own.
 * ResolveReferences replaces a radius placeholder with the dictionary object, rebuilds it for a
 * select type, or clears it when the number is unknown.
 */
#region Using directives

using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

#endregion

namespace Mirilix.IFC
{
    public class IfcRoundedEdgeFeature : IfcEdgeFeature
    {
        public IfcRoundedEdgeFeature(int index = -1) : base(index)
        {
        }

        public IfcRoundedEdgeFeature(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcPositiveLengthMeasure Radius { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            // A null list leaves the radius unset and the cursor unmoved.
            if (entityTokens == null)
                return;
            // Attributes are positional, so the inherited ones must be consumed first to leave the
            // cursor on the radius token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The factory returns only IfcPositiveLengthMeasure or null, so the cast holds. Null
            // means the radius was omitted.
            Radius =
                (IfcPositiveLengthMeasure)
                    IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens,
                        ref position);
        }

        public static IFCBasicObject GenerateIfcRoundedEdgeFeatureFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(entityTokenBuffer);
            // The type token is skipped so the cursor lands on the attribute list. A token that is
            // neither this type nor a reference falls through to the same list check.
            if (type == "IFCROUNDEDEDGEFEATURE")
                position++;
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRoundedEdgeFeature(new IFCObjectReference(referenceIndex));
                }
            }
            // Without a list token here, null is returned and no object is built.
            var tokenListSimpleDataType = entityTokens[position] as IFCEntityTokenList;
            if (tokenListSimpleDataType == null)
                return null;
            var ifcRoundedEdgeFeature = new IfcRoundedEdgeFeature(index);
            // The outer cursor moves past the whole list before the children are read from index
            // 0.
            position++;
            var positionInTokenListSimpleDataType = 0;
            ifcRoundedEdgeFeature.GenerateMembersFromEntityTokens(tokenListSimpleDataType.Children,
                ref positionInTokenListSimpleDataType);
            return ifcRoundedEdgeFeature;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
            // Only a reference placeholder is resolved; a radius parsed in place is kept as it is.
            if (Radius != null && Radius.IsReference())
            {
                referenceIndex = Radius.ObjectReference.ReferenceIndex;
                // The trailing else pairs with ContainsKey, so an unknown number sets Radius to
                // null. A found object of another type is also turned into null by the as cast.
                if (objectDictionary.ContainsKey(referenceIndex))
                    if (!Radius.IsSelectType())
                        Radius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        // For a select type, a new measure takes the reference number as its index
                        // and then resolves its own references.
                        Radius = new IfcPositiveLengthMeasure(referenceIndex);
                        Radius.ResolveReferences(objectDictionary);
                    }
                else
                    Radius = null;
            }
        }
    }
}
