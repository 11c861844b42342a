/*
 * Wraps a pipe segment type value as an IFCBasicObject so it can be parsed and referenced like an
 * entity. The factory reads Value from one token, either directly or as the first child of the
 * list after an IFCPIPESEGMENTTYPEENUM type name, or it returns a placeholder for a reference
 * token. String2EnumType maps dotted text to constants, falling back to EMPTY_STRING, and
 * EnumType2String maps them back.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcPipeSegmentTypeEnum : IFCBasicObject
    {
        // Enums.
        public enum IfcPipeSegmentTypeEnumEnum
        {
            /// <summary>
            /// Ordinals count from 0, so FLEXIBLESEGMENT is 0 and EMPTY_STRING is 6.
            /// </summary>
            FLEXIBLESEGMENT = 0, 
            RIGIDSEGMENT,
            GUTTER,
            SPOOL,
            USERDEFINED,
            NOTDEFINED, 
            /// <summary>
            /// This stands for an unset or unrecognised value and is written back as an empty
            /// string.
            /// </summary>
            EMPTY_STRING
        }

        #region Constructor

        public IfcPipeSegmentTypeEnum(int index = -1)  : base(index)
        {
            Value = IfcPipeSegmentTypeEnumEnum.EMPTY_STRING;
        }

        public IfcPipeSegmentTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcPipeSegmentTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Passing ".SPOOL." sets SPOOL, and any text that is not recognised sets EMPTY_STRING.
        /// </summary>
        public IfcPipeSegmentTypeEnum(string enumTypeName, int index = -1 ) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #endregion
        #region Casting

        #endregion
        #region Fields

        public IfcPipeSegmentTypeEnumEnum Value { get; set; }        

        #endregion
        #region Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // After the base call, one token is read and position moves past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        
        public static IFCBasicObject GenerateIfcPipeSegmentTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position ; return null; }
            // Created before the form is known, this object is used by both non-reference branches
            // and keeps index.
            IfcPipeSegmentTypeEnum PipeSegmentTypeEnum = new IfcPipeSegmentTypeEnum(index);  
            string Buffer = entityTokens[position].EntityTokenBuffer;
            string Type = IFCDataTransformation.GetType(Buffer);
            // In the typed form, the type name is skipped, the value is read from the following
            // list's children, and position then steps past that list.
            if (Type == "IFCPIPESEGMENTTYPEENUM")
            {
                ++position ;                
                var list = entityTokens[position] as IFCEntityTokenList;
                if (list == null) { return null; }
                int PositionPipeSegmentTypeEnum = 0;
                PipeSegmentTypeEnum.GenerateMembersFromEntityTokens(list.Children, ref PositionPipeSegmentTypeEnum);
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(Buffer);
                if (referenceIndex >= 0) { ++position; return new IfcPipeSegmentTypeEnum(new IFCObjectReference(referenceIndex)); }
                // A bare value token is parsed from the outer list at position.
                PipeSegmentTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return PipeSegmentTypeEnum;
        }

        public static IfcPipeSegmentTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcPipeSegmentTypeEnumEnum typeConstant = IfcPipeSegmentTypeEnumEnum.EMPTY_STRING;      
            // Normalising case and spaces makes " .gutter. " map to GUTTER, while null skips this
            // step and falls to the default.
            if (!string.IsNullOrEmpty(enumTypeName)) { enumTypeName = enumTypeName.Trim().ToUpperInvariant(); }
            switch (enumTypeName)
            {
                case ".FLEXIBLESEGMENT." : typeConstant = IfcPipeSegmentTypeEnumEnum.FLEXIBLESEGMENT; break;
                case ".RIGIDSEGMENT." : typeConstant = IfcPipeSegmentTypeEnumEnum.RIGIDSEGMENT; break;
                case ".GUTTER." : typeConstant = IfcPipeSegmentTypeEnumEnum.GUTTER; break;
                case ".SPOOL." : typeConstant = IfcPipeSegmentTypeEnumEnum.SPOOL; break;
                case ".USERDEFINED." : typeConstant = IfcPipeSegmentTypeEnumEnum.USERDEFINED; break;
                case ".NOTDEFINED." : typeConstant = IfcPipeSegmentTypeEnumEnum.NOTDEFINED; break;
                // A name without the dots, such as "GUTTER", also ends here as EMPTY_STRING.
                default : typeConstant = IfcPipeSegmentTypeEnumEnum.EMPTY_STRING; break;
            }
            return typeConstant;
        }
    
        public static string EnumType2String(IfcPipeSegmentTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcPipeSegmentTypeEnumEnum.EMPTY_STRING) { return string.Empty; }
            // RIGIDSEGMENT becomes ".RIGIDSEGMENT.", and EMPTY_STRING has already returned an
            // empty string.
            string enumTypeName = (".") + System.Enum.GetName(typeof(IfcPipeSegmentTypeEnumEnum), enumTypeConstant) + "."; 
            return enumTypeName;
        }

        #endregion
    }
}
