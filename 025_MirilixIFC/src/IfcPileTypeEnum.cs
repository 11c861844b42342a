/*
 * Holds a pile type value as an IFCBasicObject so it can be parsed from tokens and referenced like
 * an entity. The factory creates the object first and then reads it in one of three ways: from a
 * bare value token, from the list after an IFCPILETYPEENUM type name, or as a reference
 * placeholder that keeps EMPTY_STRING. Text maps to constants through String2EnumType and back
 * through EnumType2String, and both use the dotted name form.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPileTypeEnum : IFCBasicObject
    {
        // Enums.
        public enum IfcPileTypeEnumEnum
        {
            /// <summary>
            /// Zero-based ordinals put COHESION at 0 and EMPTY_STRING at 5.
            /// </summary>
            COHESION = 0, 
            FRICTION,
            SUPPORT,
            USERDEFINED,
            NOTDEFINED, 
            /// <summary>
            /// New objects start with this value, and it is also the result for any text that
            /// String2EnumType does not recognise.
            /// </summary>
            EMPTY_STRING
        }

        #region Constructor

        public IfcPileTypeEnum(int index = -1)  : base(index)
        {
            Value = IfcPileTypeEnumEnum.EMPTY_STRING;
        }

        public IfcPileTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcPileTypeEnumEnum.EMPTY_STRING;
        }

        public IfcPileTypeEnum(string enumTypeName, int index = -1 ) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #endregion
        #region Casting

        #endregion
        #region Fields

        public IfcPileTypeEnumEnum Value { get; set; }        

        #endregion
        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // This reads the token at position after the base call and moves one past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        
        public static IFCBasicObject GenerateIfcPileTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            IfcPileTypeEnum PileTypeEnum = new IfcPileTypeEnum(index);  
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            // In the type-name form, the name is skipped, the value is read from the children of
            // the following list, and position then steps past that list.
            if (Type == "IFCPILETYPEENUM")
            {
                ++position ;                
                var list = entityTokens[position] as IFCEntityTokenList;
                if (list == null) { return null; }
                int PositionPileTypeEnum = 0;
                PileTypeEnum.GenerateMembersFromEntityTokens(list.Children, ref PositionPileTypeEnum);
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                // A reference token gives a placeholder whose Value stays EMPTY_STRING.
                if (referenceIndex >= 0) { ++position; return new IfcPileTypeEnum(new IFCObjectReference(referenceIndex)); }
                // Otherwise the current token is itself the value, so ".FRICTION." sets FRICTION.
                PileTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return PileTypeEnum;
        }

        public static IfcPileTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcPileTypeEnumEnum typeConstant = IfcPileTypeEnumEnum.EMPTY_STRING;      
            // Case and surrounding spaces are ignored, so "  .support.  " gives SUPPORT.
            if (!string.IsNullOrEmpty(enumTypeName)) { enumTypeName = enumTypeName.Trim().ToUpperInvariant(); }
            switch (enumTypeName)
            {
                case ".COHESION." : typeConstant = IfcPileTypeEnumEnum.COHESION; break;
                case ".FRICTION." : typeConstant = IfcPileTypeEnumEnum.FRICTION; break;
                case ".SUPPORT." : typeConstant = IfcPileTypeEnumEnum.SUPPORT; break;
                case ".USERDEFINED." : typeConstant = IfcPileTypeEnumEnum.USERDEFINED; break;
                case ".NOTDEFINED." : typeConstant = IfcPileTypeEnumEnum.NOTDEFINED; break;
                // Text without the surrounding dots, such as "SUPPORT", matches no case and gives
                // EMPTY_STRING.
                default : typeConstant = IfcPileTypeEnumEnum.EMPTY_STRING; break;
            }
            return typeConstant;
        }
    
        public static string EnumType2String(IfcPileTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcPileTypeEnumEnum.EMPTY_STRING) { return string.Empty; }
            // COHESION becomes ".COHESION.", and EMPTY_STRING returns an empty string before
            // reaching this line.
            string enumTypeName = (".") + System.Enum.GetName(typeof(IfcPileTypeEnumEnum), enumTypeConstant) + "."; 
            return enumTypeName;
        }

        #endregion
    }
}
