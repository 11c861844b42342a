/*
 * Wraps a pipe fitting type value as an IFCBasicObject so it takes part in token parsing and
 * reference resolution. The factory returns null for an optional token, a placeholder for a
 * reference, or an object whose Value comes from a single token, either bare or inside the list
 * after an IFCPIPEFITTINGTYPEENUM type name. String2EnumType and EnumType2String convert between
 * constants and the dotted text form, with EMPTY_STRING standing for unset or unknown text.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPipeFittingTypeEnum : IFCBasicObject
    {
        // Enums.
        public enum IfcPipeFittingTypeEnumEnum
        {
            /// <summary>
            /// Ordinals run from BEND at 0 to EMPTY_STRING at 9, following declaration order.
            /// </summary>
            BEND = 0, 
            CONNECTOR,
            ENTRY,
            EXIT,
            JUNCTION,
            OBSTRUCTION,
            TRANSITION,
            USERDEFINED,
            NOTDEFINED, 
            /// <summary>
            /// This is the default for new objects and for unrecognised text, and it is written
            /// back as an empty string.
            /// </summary>
            EMPTY_STRING
        }

        #region Constructor

        public IfcPipeFittingTypeEnum(int index = -1)  : base(index)
        {
            Value = IfcPipeFittingTypeEnumEnum.EMPTY_STRING;
        }

        public IfcPipeFittingTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcPipeFittingTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// The name is parsed directly, so ".junction." gives JUNCTION.
        /// </summary>
        public IfcPipeFittingTypeEnum(string enumTypeName, int index = -1 ) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #endregion
        #region Casting

        #endregion
        #region Fields

        public IfcPipeFittingTypeEnumEnum Value { get; set; }        

        #endregion
        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Exactly one token is consumed here, after whatever the base call reads.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        
        public static IFCBasicObject GenerateIfcPipeFittingTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            // The object is built before the form is checked, so it carries index whether the
            // value is typed or bare.
            IfcPipeFittingTypeEnum PipeFittingTypeEnum = new IfcPipeFittingTypeEnum(index);  
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            // In the typed form, the value is the first child of the list after the type name, and
            // position then moves past that list.
            if (Type == "IFCPIPEFITTINGTYPEENUM")
            {
                ++position ;                
                var list = entityTokens[position] as IFCEntityTokenList;
                if (list == null) { return null; }
                int PositionPipeFittingTypeEnum = 0;
                PipeFittingTypeEnum.GenerateMembersFromEntityTokens(list.Children, ref PositionPipeFittingTypeEnum);
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                // A reference returns a separate placeholder built from the reference, so the
                // object made above is discarded.
                if (referenceIndex >= 0) { ++position; return new IfcPipeFittingTypeEnum(new IFCObjectReference(referenceIndex)); }
                // A bare token such as ".EXIT." is parsed from the outer list and sets EXIT.
                PipeFittingTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return PipeFittingTypeEnum;
        }

        public static IfcPipeFittingTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcPipeFittingTypeEnumEnum typeConstant = IfcPipeFittingTypeEnumEnum.EMPTY_STRING;      
            // Leading and trailing spaces and letter case are normalised before matching, so "
            // .bend. " gives BEND.
            if (!string.IsNullOrEmpty(enumTypeName)) { enumTypeName = enumTypeName.Trim().ToUpperInvariant(); }
            switch (enumTypeName)
            {
                case ".BEND." : typeConstant = IfcPipeFittingTypeEnumEnum.BEND; break;
                case ".CONNECTOR." : typeConstant = IfcPipeFittingTypeEnumEnum.CONNECTOR; break;
                case ".ENTRY." : typeConstant = IfcPipeFittingTypeEnumEnum.ENTRY; break;
                case ".EXIT." : typeConstant = IfcPipeFittingTypeEnumEnum.EXIT; break;
                case ".JUNCTION." : typeConstant = IfcPipeFittingTypeEnumEnum.JUNCTION; break;
                case ".OBSTRUCTION." : typeConstant = IfcPipeFittingTypeEnumEnum.OBSTRUCTION; break;
                case ".TRANSITION." : typeConstant = IfcPipeFittingTypeEnumEnum.TRANSITION; break;
                case ".USERDEFINED." : typeConstant = IfcPipeFittingTypeEnumEnum.USERDEFINED; break;
                case ".NOTDEFINED." : typeConstant = IfcPipeFittingTypeEnumEnum.NOTDEFINED; break;
                // Null text, empty text, or a name without the dots reaches this default and gives
                // EMPTY_STRING.
                default : typeConstant = IfcPipeFittingTypeEnumEnum.EMPTY_STRING; break;
            }
            return typeConstant;
        }
    
        public static string EnumType2String(IfcPipeFittingTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcPipeFittingTypeEnumEnum.EMPTY_STRING) { return string.Empty; }
            // OBSTRUCTION becomes ".OBSTRUCTION.", which round-trips through String2EnumType.
            string enumTypeName = (".") + System.Enum.GetName(typeof(IfcPipeFittingTypeEnumEnum), enumTypeConstant) + "."; 
            return enumTypeName;
        }

        #endregion
    }
}
