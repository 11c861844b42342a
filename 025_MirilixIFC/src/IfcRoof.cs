/*
 * Represents a roof building element whose one attribute of its own, the shape type, is read after
 * all the inherited attributes. The static factory accepts three inputs: a typed entity made of a
 * type token and an attribute list, a bare attribute list, or a reference number.
 * ResolveReferences later replaces a shape-type placeholder with the matching object from the
 * dictionary.
 */
#region Using directives

using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

#endregion

namespace Mirilix.IFC
{
    public class IfcRoof : IfcBuildingElement
    {
        public IfcRoof(int index = -1)
            : base(index)
        {
        }

        public IfcRoof(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcRoofTypeEnum ShapeType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            if (entityTokens == null)
                return;
            // Attributes are positional, and the base class's attributes come first, so calling
            // the base first leaves the cursor on the shape-type token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The factory returns only IfcRoofTypeEnum or null, so the cast holds. Null means the
            // attribute was omitted or could not be read.
            ShapeType =
                (IfcRoofTypeEnum)
                    IfcRoofTypeEnum.GenerateIfcRoofTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcRoofFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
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
            // A matching type name is skipped so that the cursor lands on the attribute list. A
            // token that is neither this type nor a reference also falls through to the list
            // check.
            if (type == "IFCROOF")
                position++;
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRoof(new IFCObjectReference(referenceIndex));
                }
            }
            // If the current token is not a list, null is returned and no object is built.
            var tokenListSimpleDataType = entityTokens[position] as IFCEntityTokenList;
            if (tokenListSimpleDataType == null)
                return null;
            var ifcRoof = new IfcRoof(index);
            // The cursor moves past the whole list before its children are parsed with a separate
            // cursor that starts at 0.
            position++;
            var positionInTokenListSimpleDataType = 0;
            ifcRoof.GenerateMembersFromEntityTokens(tokenListSimpleDataType.Children,
                ref positionInTokenListSimpleDataType);
            return ifcRoof;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
            // Only a placeholder needs work; a value that was parsed in place is left alone.
            if (ShapeType != null && ShapeType.IsReference())
            {
                referenceIndex = ShapeType.ObjectReference.ReferenceIndex;
                // The final else pairs with this ContainsKey test, not with the IsSelectType test.
                // An unknown reference number sets ShapeType to null, and a found object of
                // another type also gives null through the as cast.
                if (objectDictionary.ContainsKey(referenceIndex))
                    if (!ShapeType.IsSelectType())
                        ShapeType = objectDictionary[referenceIndex] as IfcRoofTypeEnum;
                    else
                    {
                        // For a select type, a fresh object is built that takes the reference
                        // number as its index, and it then resolves its own references.
                        ShapeType = new IfcRoofTypeEnum(referenceIndex);
                        ShapeType.ResolveReferences(objectDictionary);
                    }
                else
                    ShapeType = null;
            }
        }
    }
}
