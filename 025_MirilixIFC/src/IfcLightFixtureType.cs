/*
 * Describes a light fixture type: it reuses the flow terminal type attributes from its base class
 * and adds one optional predefined type constant that is read right after them. The generator
 * accepts a type name or a reference token and then expects the parenthesised attribute list.
 * GenerateMembersFromEntityTokens reads the base members first and the predefined type last.
 * ResolveReferences resolves the base members, then swaps a predefined type placeholder for its
 * dictionary entry.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcLightFixtureType : IfcFlowTerminalType
    {
        public IfcLightFixtureType(int index = -1)
            : base(index)
        {
        }

        public IfcLightFixtureType(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Null whenever the enum generator returns null; resolution can also clear it when its
        /// reference is unknown.
        /// </summary>
        public IfcLightFixtureTypeEnum PredefinedType { get; set; }                  //  OPTIONAL IfcLightFixtureTypeEnum;

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // This must follow the base call, because the predefined type is the token after all
            // inherited attributes.
            PredefinedType = (IfcLightFixtureTypeEnum)IfcLightFixtureTypeEnum.GenerateIfcLightFixtureTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcLightFixtureTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string type = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(type);
            if (entityType == "IFCLIGHTFIXTURETYPE")
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(type);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcLightFixtureType(new Data.IFCObjectReference(refIndex));
                }
            }

            // Reached either with a type name already consumed, or with the current token expected
            // to be the list itself.
            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
            {
                return null;
            }
            IfcLightFixtureType ret = new IfcLightFixtureType(index);
            position++;
            int childPosition = 0;
            // The attribute list is one outer token; its children are read with a counter starting
            // at zero.
            ret.GenerateMembersFromEntityTokens(list.Children, ref childPosition);
            return ret;
        }

        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                refIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    // A plain enum takes the dictionary entry, or null if that entry is another
                    // type; a select-type one is rebuilt from the index and resolved again.
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[refIndex] as IfcLightFixtureTypeEnum;
                    }
                    else
                    {
                        PredefinedType = new IfcLightFixtureTypeEnum(refIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown reference clears the predefined type.
                    PredefinedType = null;
                }
            }
        }
    }
}
