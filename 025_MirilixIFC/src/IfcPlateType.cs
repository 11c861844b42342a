/*
 * Parses an IFC plate type, which is a building element type plus a predefined-type enumeration
 * value, and resolves that value if it was written as a reference. Inherited attributes are read
 * first. PredefinedType is then read through IfcPlateTypeEnum's generator, which accepts a dotted
 * enumeration token, a typed form or a reference.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlateType : IfcBuildingElementType
    {
        public IfcPlateType(int index = -1) : base(index) { }
        public IfcPlateType(IFCObjectReference objectReference) : base(objectReference) { }
        /// <summary>
        /// Becomes null when the attribute was marked optional or its reference index is not in the
        /// dictionary.
        /// </summary>
        public IfcPlateTypeEnum PredefinedType {set; get;} 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Must follow the base call, since in this parse the predefined type comes after all
            // inherited attributes.
            PredefinedType = (IfcPlateTypeEnum)IfcPlateTypeEnum.GenerateIfcPlateTypeEnumFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlateTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count)
            {
                return(null);
            }
            if(entityTokens[position].IsOptional())
            {
                position++;
                return (null);
            }
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            // A matching name is skipped, and the attribute list is expected next.
            if(type == "IFCPLATETYPE")
            {
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPlateType(new IFCObjectReference(refIndex)));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if(tokenList == null)
            {
                return null;
            }
            IfcPlateType ret = new IfcPlateType(index);
            // position moves past the attribute list only once a full object is built.
            position++;
            
            Int32 subPosition = 0;
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return ret;
        }
        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
        {
            if(objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
                Int32 refIndex = 0;
            if(PredefinedType != null && PredefinedType.IsReference())
            {
                refIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!PredefinedType.IsSelectType())
                    {
                        // A stored object that is not an IfcPlateTypeEnum leaves PredefinedType
                        // null through the as cast.
                        PredefinedType = objectDictionary[refIndex] as IfcPlateTypeEnum;
                        
                    }
                    else
                    {
                        // For a select type, a fresh enum object is made with the reference index
                        // as its index and resolved against the same dictionary. Its Value starts
                        // as EMPTY_STRING from that constructor.
                        PredefinedType = new IfcPlateTypeEnum(refIndex);
                        PredefinedType.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // When the index is unknown, the reference is dropped.
                    PredefinedType = null;
                }
            }
        }
    }
}
