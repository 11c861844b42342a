/*
 * Holds one tendon type value and converts between it and its dotted token text. Parsing goes
 * through the factory to GenerateMembersFromEntityTokens, which maps a token's text with
 * String2EnumType, and EnumType2String performs the reverse mapping for output. EMPTY_STRING
 * stands for no recognised value and is what both non-string constructors set.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcTendonTypeEnum: IFCBasicObject
    {
		
		public enum IfcTendonTypeEnumEnum
		{
			STRAND          = 0,
			WIRE	        = 1,
			BAR	            = 2,
			COATED	        = 3, 
			USERDEFINED     = 4,
			NOTDEFINED      = 5,
			/// <summary>
			/// EMPTY_STRING has no token form, and EnumType2String maps it to an empty string.
			/// </summary>
			EMPTY_STRING           = 6
		}
		
		
		public IfcTendonTypeEnumEnum Value { get; set; } 
		
        public IfcTendonTypeEnum(int index = -1) : base(index)
        {
			Value = IfcTendonTypeEnumEnum.EMPTY_STRING;
        }
        public IfcTendonTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
           Value = IfcTendonTypeEnumEnum.EMPTY_STRING;
        }
		
		public IfcTendonTypeEnum(string enumTypeName, int index = -1) : base(index)
        { 
             Value = String2EnumType(enumTypeName); 
        }
		
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Consumes exactly one token and maps its raw text, so unknown text gives
			// EMPTY_STRING.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcTendonTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var objectInstance = new IfcTendonTypeEnum(index);
            var tokenBuffer = entityTokens[position].EntityTokenBuffer;
            var theType = IFCDataTransformation.GetType(tokenBuffer);

            // The typed form reads the value inside the following list. Otherwise a reference
            // yields a placeholder, and a bare token such as .WIRE. is mapped in place.
            if (theType == "IFCTENDONTYPEENUM")
            {
                position++;

                var childNode = entityTokens[position] as IFCEntityTokenList;
                if (childNode == null) return null;

                var subPosition = 0;
                objectInstance.GenerateMembersFromEntityTokens(childNode.Children, ref subPosition);
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                     
                    return new IfcTendonTypeEnum( new IFCObjectReference(referenceIndex));
                }

                objectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            } 
            return objectInstance ;
        }

        public static IfcTendonTypeEnumEnum String2EnumType(string enumTypeName)
        {
            // Matching ignores case and surrounding spaces: for example, " .wire. " becomes
            // ".WIRE." and maps to WIRE. Text without the dots, such as "WIRE", and null or empty
            // input all fall to the default EMPTY_STRING.
            var strResult = IfcTendonTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();

			switch (enumTypeName)
			{
				case ".STRAND.":
					strResult = IfcTendonTypeEnumEnum.STRAND;
					break;

				case ".WIRE.":
					strResult = IfcTendonTypeEnumEnum.WIRE;
					break;

				case ".BAR.":
					strResult = IfcTendonTypeEnumEnum.BAR;
					break;

				case ".COATED.":
					strResult = IfcTendonTypeEnumEnum.COATED;
					break;

				case ".USERDEFINED.":
					strResult = IfcTendonTypeEnumEnum.USERDEFINED;
					break;

				case ".NOTDEFINED.":
					strResult = IfcTendonTypeEnumEnum.NOTDEFINED;
					break;

                default:
                    strResult = IfcTendonTypeEnumEnum.EMPTY_STRING;
                    break; 
			}
            return strResult;
        }

        public static string EnumType2String(IfcTendonTypeEnumEnum enumTypeConstant)
        {
			if (enumTypeConstant == IfcTendonTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
            // Wraps the constant's name in dots, so BAR gives ".BAR.", which String2EnumType maps
            // back to BAR.
            var strResult = "." + Enum.GetName(typeof(IfcTendonTypeEnumEnum), enumTypeConstant) + ".";
            return strResult;
        }

         
    }
}
