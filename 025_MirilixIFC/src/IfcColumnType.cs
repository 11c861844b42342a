/*
 * Parses an IfcColumnType entity: the inherited building-element-type attributes followed by a
 * PredefinedType enumeration. The static generator either returns a placeholder for a reference
 * token or enters the bracketed child list and reads the members in order from a fresh counter.
 * ResolveReferences lets the base resolve its members first, then swaps a PredefinedType
 * placeholder for the dictionary entry at its index or clears it when the index is unknown.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcColumnType : IfcBuildingElementType
    {
        public IfcColumnType(int index = INVALID_INDEX) : base(index)
        {
        }
        
        public IfcColumnType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        ///<summary>
        ///Member of IfcColumnType
        ///Identifies the predefined types of a column element from which the type required may be set.
        ///NOTE  Recommended default is COLUMN, user has to change to STAKE if required.
        ///</summary>
        public IfcColumnTypeEnum PredefinedType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            // Inherited attributes come first in the child list, so PredefinedType is read only
            // after the base call has consumed them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            #region * PredefinedType = 12

            // The enum generator consumes the token at the current position and returns the
            // enumeration object.
            PredefinedType = (IfcColumnTypeEnum)IfcColumnTypeEnum.GenerateIfcColumnTypeEnumFromEntityTokenList(entityTokens, ref position);

            #endregion * PredefinedType        
        }

        public static IFCBasicObject GenerateIfcColumnTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted type is consumed and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }           

            #region * check type and jump
           
            var reference = entityTokens[position].EntityTokenBuffer;            
            var type = IFCDataTransformation.GetType(reference);
            if (type == "IFCCOLUMNTYPE")
            {
                position++;
            }
            else
            { 
                // A token that is not this type name but carries a non-negative index becomes a
                // placeholder.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcColumnType(new IFCObjectReference(indexValue));
                }
            }

            #endregion * check is reference

            // jump to s with content
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // No child list, no members: null is returned.
            if (null == tokenList)
            {
                return null;
            }
            

            // do the generation
            var rst = new IfcColumnType(index);
            // The outer position skips the child list, while the members are read from the
            // children starting at zero.
            position++; // from x tp ((xxx,yyy))
            int tempPosition = 0;
            rst.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPosition);

            #endregion * sanify check

            return rst;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            // Base members are resolved before PredefinedType.
            base.ResolveReferences(objectDictionary);

            int type_index = 0;

            #region * Member of IfcColumnType

            #region * PredefinedType = 12
            // An enum read inline is not a reference and stays as parsed.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                type_index = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(type_index))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The cast gives null when the stored object is not an IfcColumnTypeEnum.
                        PredefinedType = objectDictionary[type_index] as IfcColumnTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new enum object carrying the index is created and
                        // asked to resolve itself.
                        PredefinedType = new IfcColumnTypeEnum(type_index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown index clears PredefinedType rather than keeping the placeholder.
                    PredefinedType = null;
                }
            }
            #endregion * PredefinedType

            #endregion * Member of IfcColumnType
        }  
    }
}
