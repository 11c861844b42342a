/*
 * Wraps a pile construction value in an IFCBasicObject so it can be parsed, referenced and
 * resolved like an entity. String2EnumType maps dotted upper-case names to constants and falls
 * back to EMPTY_STRING, and EnumType2String maps them back. The factory accepts a bare value
 * token, a type name followed by a token list holding the value, or a reference token, which gives
 * a placeholder whose Value is EMPTY_STRING.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPileConstructionEnum : IFCBasicObject
    {
        // Enums.
        public enum IfcPileConstructionEnumEnum
        {
            /// <summary>
            /// Ordinals count from 0 in declaration order, so EMPTY_STRING is 6, and reordering the
            /// members changes their integer values.
            /// </summary>
            CAST_IN_PLACE = 0, 
            COMPOSITE,
            PRECAST_CONCRETE, 
            PREFAB_STEEL,
            USERDEFINED,
            NOTDEFINED, 
            /// <summary>
            /// This marks an unset or unrecognised value, and EnumType2String writes it back as an
            /// empty string.
            /// </summary>
            EMPTY_STRING
        }

        #region Constructor

        public IfcPileConstructionEnum(int index = -1)  : base(index)
        {
            Value = IfcPileConstructionEnumEnum.EMPTY_STRING;
        }

        public IfcPileConstructionEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcPileConstructionEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// The name is parsed directly, so ".COMPOSITE." gives COMPOSITE.
        /// </summary>
        public IfcPileConstructionEnum(string enumTypeName, int index = -1 ) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #endregion
        #region Casting

        #endregion
        #region Fields

        public IfcPileConstructionEnumEnum Value { get; set; }        

        #endregion
        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // After the base call, this consumes exactly one token and parses its text.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        
        public static IFCBasicObject GenerateIfcPileConstructionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            // The object is created before the form is known, so both non-reference branches
            // return it carrying index.
            IfcPileConstructionEnum PileConstructionEnum = new IfcPileConstructionEnum(index);  
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            if (Type == "IFCPILECONSTRUCTIONENUM")
            {
                ++position ;                
                // In the typed form, the value is the first child of the token list that follows
                // the type name.
                var list = entityTokens[position] as IFCEntityTokenList;
                if (list == null) { return null; }
                int PositionPileConstructionEnum = 0;
                PileConstructionEnum.GenerateMembersFromEntityTokens(list.Children, ref PositionPileConstructionEnum);
                // This steps past that list so that position lands after the whole typed value.
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                if (referenceIndex >= 0) { ++position; return new IfcPileConstructionEnum(new IFCObjectReference(referenceIndex)); }
                // A bare value token is parsed from the outer list, and position moves past it.
                PileConstructionEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return PileConstructionEnum;
        }

        public static IfcPileConstructionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcPileConstructionEnumEnum typeConstant = IfcPileConstructionEnumEnum.EMPTY_STRING;      
            // Trimming and upper-casing make " .composite. " map to COMPOSITE. A null name skips
            // this step, matches no case and also ends as EMPTY_STRING.
            if (!string.IsNullOrEmpty(enumTypeName)) { enumTypeName = enumTypeName.Trim().ToUpperInvariant(); }
            switch (enumTypeName)
            {
                case ".CAST_IN_PLACE." : typeConstant = IfcPileConstructionEnumEnum.CAST_IN_PLACE; break;
                case ".COMPOSITE." : typeConstant = IfcPileConstructionEnumEnum.COMPOSITE; break;
                case ".PRECAST_CONCRETE." : typeConstant = IfcPileConstructionEnumEnum.PRECAST_CONCRETE; break;
                case ".PREFAB_STEEL." : typeConstant = IfcPileConstructionEnumEnum.PREFAB_STEEL; break;
                case ".USERDEFINED." : typeConstant = IfcPileConstructionEnumEnum.USERDEFINED; break;
                case ".NOTDEFINED." : typeConstant = IfcPileConstructionEnumEnum.NOTDEFINED; break;
                default : typeConstant = IfcPileConstructionEnumEnum.EMPTY_STRING; break;
            }
            return typeConstant;
        }
    
        public static string EnumType2String(IfcPileConstructionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcPileConstructionEnumEnum.EMPTY_STRING) { return string.Empty; }
            // PRECAST_CONCRETE becomes ".PRECAST_CONCRETE.", which is the form String2EnumType
            // accepts.
            string enumTypeName = (".") + System.Enum.GetName(typeof(IfcPileConstructionEnumEnum), enumTypeConstant) + "."; 
            return enumTypeName;
        }

        #endregion
    }
}
