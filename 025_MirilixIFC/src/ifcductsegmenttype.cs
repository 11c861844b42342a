/*
 * Represents a duct segment type that adds a single PredefinedType attribute after the attributes
 * of its base flow-segment type. The static parser returns null, a reference placeholder, or an
 * object built from an attribute list, which may follow a type-name token. ResolveReferences
 * resolves the base's attributes first, then replaces a referenced PredefinedType with the
 * dictionary entry, or with null when the index is absent or the entry has another type.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using IfcGloballyUniqueId = Mirilix.IFC.IfcGloballyUniqueId;

namespace Mirilix.IFC
{
    public class IfcDuctSegmentType : IfcFlowSegmentType
    {
        public IfcDuctSegmentType(int index = -1) : base(index)
        {
        }

        public IfcDuctSegmentType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Null when the token was optional or not parseable as the enum.
        /// </summary>
        public IfcDuctSegmentTypeEnum PredefinedType { get; set; }
        
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            // The base attributes come first in the child list, so the base parser must run before
            // PredefinedType is read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            // The enum parser consumes the next token and accepts either a typed or a bare dotted
            // form.
            PredefinedType = IfcDuctSegmentTypeEnum.GenerateIfcDuctSegmentTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcDuctSegmentTypeEnum;
        }
        
        public static IFCBasicObject GenerateIfcDuctSegmentTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            
            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            string sToken = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sToken);
            // The type name is consumed here, and the attribute list is expected next.
            if ("IFCDUCTSEGMENTTYPE" == sType)
            {
                position++;
            }
            else
            {
                // A token that is not a reference falls through and is tried as the attribute
                // list.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                if (iReferenceIndex >= 0)
                {
                    position++;

                    return new IfcDuctSegmentType(new IFCObjectReference(iReferenceIndex));
                }
            }

            var l = entityTokens[position] as IFCEntityTokenList;
            if (null == l)
            {
                return null;
            }

            var o = new IfcDuctSegmentType(index);
            // The list counts as one outer token, and its children are parsed from 0.
            position++;
            int iPotision = 0;
            o.GenerateMembersFromEntityTokens(l.Children, ref iPotision);

            return o;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;
            // Only a reference placeholder is replaced, and an inline enum value is left as
            // parsed.
            if (null != PredefinedType && PredefinedType.IsReference())
            {
                iReferenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[iReferenceIndex] as IfcDuctSegmentTypeEnum;
                    }
                    else
                    {
                        // A select type is rebuilt from the reference index and resolves itself
                        // recursively.
                        PredefinedType = new IfcDuctSegmentTypeEnum(iReferenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A dangling reference clears the attribute.
                    PredefinedType = null;
                }
            }
        }
    }
}
