/*
 * Represents a duct fitting type that adds one attribute, PredefinedType, read after all
 * attributes its base flow-fitting type consumes. The static parser produces a reference
 * placeholder, null for an optional token, or a fully parsed object from an attribute list.
 * ResolveReferences first lets the base resolve its attributes, then replaces a referenced
 * PredefinedType from the shared dictionary or clears it when the index is missing.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using IfcGloballyUniqueId = Mirilix.IFC.IfcGloballyUniqueId;

namespace Mirilix.IFC
{
    public class IfcDuctFittingType : IfcFlowFittingType
    {
        public IfcDuctFittingType(int index = -1) : base(index)
        {
        }

        public IfcDuctFittingType(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        
        /// <summary>
        /// Null when the token was optional or could not be parsed.
        /// </summary>
        public IfcDuctFittingTypeEnum PredefinedType { get; set; }
        
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            // The base must consume its tokens first, so the position reaches the predefined-type
            // token last.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            // The enum parser advances the shared position past the enum token.
            PredefinedType = IfcDuctFittingTypeEnum.GenerateIfcDuctFittingTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcDuctFittingTypeEnum;
        }
        
        public static IFCBasicObject GenerateIfcDuctFittingTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // After a matching type name, the next token must be the attribute list.
            if ("IFCDUCTFITTINGTYPE" == sType)
            {
                position++;
            }
            else
            {
                // Any other non-reference token is treated as the attribute list itself.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                if (iReferenceIndex >= 0)
                {
                    position++;

                    return new IfcDuctFittingType(new IFCObjectReference(iReferenceIndex));
                }
            }

            var l = entityTokens[position] as IFCEntityTokenList;
            if (null == l)
            {
                return null;
            }

            var o = new IfcDuctFittingType(index);
            position++;
            // The children are parsed with their own counter, while the outer position moves past
            // the list as one token.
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
            // Only a PredefinedType that is still a reference is touched, so a value parsed inline
            // is kept.
            if (null != PredefinedType && PredefinedType.IsReference())
            {
                iReferenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[iReferenceIndex] as IfcDuctFittingTypeEnum;
                    }
                    else
                    {
                        // A select type is rebuilt with the reference index and resolves itself
                        // against the same dictionary.
                        PredefinedType = new IfcDuctFittingTypeEnum(iReferenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A missing index clears the attribute rather than keeping a dangling
                    // placeholder.
                    PredefinedType = null;
                }
            }
        }
    }
}
