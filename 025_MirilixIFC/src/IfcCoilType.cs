/*
 * Parses an IfcCoilType entity: the inherited device-type attributes followed by a PredefinedType
 * enumeration. The static generator either returns a placeholder for a reference token or enters
 * the bracketed child list and fills the members in order from a fresh counter. ResolveReferences
 * first lets the base class resolve its members, then replaces a PredefinedType placeholder with
 * the dictionary entry at its index.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcCoilType : IfcEnergyConversionDeviceType
    {
        public IfcCoilType(int index = INVALID_INDEX) : base(index)
        {
        }
        
        public IfcCoilType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        ///<summary>
        ///Member of IfcCoilType
        ///Predefined generic types for a coil that can be further refined by the user. In case of USERDEFINED the enumeration is extended by the property ‘Pset_LightFixtureTypeCommon.PredefinedType’. 
        ///</summary>
        public IfcCoilTypeEnum PredefinedType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            // PredefinedType comes after every inherited attribute, so the base call must consume
            // its tokens first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            #region * PredefinedType = 12

            // The enum generator reads the current token as the enumeration value and advances
            // position past it.
            PredefinedType = (IfcCoilTypeEnum)IfcCoilTypeEnum.GenerateIfcCoilTypeEnumFromEntityTokenList(entityTokens, ref position);

            #endregion * PredefinedType        
        }

        public static IFCBasicObject GenerateIfcCoilTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted value is consumed, and null is returned so the caller's field stays
            // empty.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }           

            #region * check type and jump
           
            var reference = entityTokens[position].EntityTokenBuffer;            
            var type = IFCDataTransformation.GetType(reference);
            if (type == "IFCCOILTYPE")
            {
                position++;
            }
            else
            { 
                // A token that is not this type name but yields a non-negative index is treated as
                // a link to another entity.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcCoilType(new IFCObjectReference(indexValue));
                }
            }

            #endregion * check is reference

            // jump to s with content
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a following child list there is nothing to parse, and null is returned.
            if (null == tokenList)
            {
                return null;
            }
            

            // do the generation
            var rst = new IfcCoilType(index);
            // Moves past the child list in the outer token list, while the members are read from
            // the children starting at zero.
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

            // Inherited members are resolved before this type's own member.
            base.ResolveReferences(objectDictionary);

            int type_index = 0;

            #region * Member of IfcCoilType

            #region * PredefinedType = 12
            // An enum that was read inline is not a reference, so it is left untouched.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                type_index = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(type_index))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The cast gives null when the entry at that index is not an
                        // IfcCoilTypeEnum.
                        PredefinedType = objectDictionary[type_index] as IfcCoilTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new enum object carrying the index is created and
                        // asked to resolve itself against the same dictionary.
                        PredefinedType = new IfcCoilTypeEnum(type_index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A missing index clears the field instead of leaving a dangling placeholder.
                    PredefinedType = null;
                }
            }
            #endregion * PredefinedType

            #endregion * Member of IfcCoilType
        }  
    }
}
