/*
 * Reads and writes the motor connection type enumeration as it appears in STEP tokens. The factory
 * method returns null for an optional token and a reference-only instance for a "#n" reference.
 * For a typed wrapper it parses the wrapper's child list, and otherwise it reads the literal from
 * the current token through GenerateMembersFromEntityTokens. String2EnumType turns dotted literals
 * such as ".COUPLING." into enum constants, and EnumType2String reverses that, so parsing and
 * printing share the same dotted spelling.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// TYPE IfcMotorConnectionTypeEnum = ENUMERATION OF
    /// 
    /// (BELTDRIVE
    /// ,COUPLING
    /// ,DIRECTDRIVE
    /// ,USERDEFINED
    /// ,NOTDEFINED);
    /// END_TYPE;
    /// 
    /// </summary>
    public class IfcMotorConnectionTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is not one of the listed literals; it is the default and the result for any
        /// unrecognised or empty text, and EnumType2String prints it as an empty string.
        /// </summary>
        public  enum IfcMotorConnectionTypeEnumEnum
        {
            BELTDRIVE = 0,
            COUPLING = 1,
            DIRECTDRIVE = 2,
            USERDEFINED = 3,
            NOTDEFINED = 4,
            EMPTY_STRING = 5,
        }
        public IfcMotorConnectionTypeEnumEnum Value { get; set; }

        /// <summary>
        /// Each constructor sets Value explicitly, so an instance made only from an index or a
        /// reference reads as EMPTY_STRING rather than as BELTDRIVE, the enum's zero value.
        /// </summary>
        public IfcMotorConnectionTypeEnum(int index = -1) : base(index) { this.Value = IfcMotorConnectionTypeEnumEnum.EMPTY_STRING; }
        public IfcMotorConnectionTypeEnum(IFCObjectReference objectReference) : base(objectReference) { this.Value = IfcMotorConnectionTypeEnumEnum.EMPTY_STRING; }
        public IfcMotorConnectionTypeEnum(string enumTypeName, int index = -1) : base(index) { this.Value = IfcMotorConnectionTypeEnum.String2EnumType(enumTypeName); }

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            //IFCBasicObject
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Exactly one token is consumed and position moves forward by one; the buffer must
            // hold the dotted literal, otherwise Value becomes EMPTY_STRING.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);//ENUM

        }

        /// <summary>
        /// Generates a new instance of IfcMotorConnectionTypeEnum from a list of EntityTokens.
        /// </summary>
        /// <param name="entityTokens">The account token list.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcMotorConnectionTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcMotorConnectionTypeEnum ifcObjectInstance = new IfcMotorConnectionTypeEnum(index);

            // Get the object type
            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // In the typed form the type token and the following list token are both consumed, so
            // position advances by two in total, and the children are parsed with their own
            // counter starting at zero.
            if (typeString == "IFCMOTORCONNECTIONTYPEENUM")
            {
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null; // this should not happen

                int i = 0;
                ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);
                position++;
            }
            else
            {//reference
                // A reference yields a new instance carrying only the reference index, with Value
                // left at EMPTY_STRING; position advances by one.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcMotorConnectionTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                    //attributes from parent entities
                    ifcObjectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcObjectInstance;
        }

        public static IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum String2EnumType(string enumTypeName)
	    {
            IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum enumTypeConstant = IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.EMPTY_STRING;
		    // Trimming is skipped for null or empty input; such input matches no case and falls to
		    // the default.
		    if (!string.IsNullOrEmpty(enumTypeName))
            { 
                // Normalising lets " .beltdrive. " match ".BELTDRIVE.", but the surrounding dots
                // are still required, so "BELTDRIVE" alone gives EMPTY_STRING.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
		    {
			    case ".BELTDRIVE.":
				    enumTypeConstant = IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.BELTDRIVE;
				    break;
			    case ".COUPLING.":
				    enumTypeConstant = IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.COUPLING;
				    break;
			    case ".DIRECTDRIVE.":
				    enumTypeConstant = IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.DIRECTDRIVE;
				    break;
			    case ".USERDEFINED.":
				    enumTypeConstant = IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.USERDEFINED;
				    break;
			    case ".NOTDEFINED.":
				    enumTypeConstant = IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.NOTDEFINED;
				    break;
			    default:
				    enumTypeConstant = IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.EMPTY_STRING;
				    break;
		    }
		    return enumTypeConstant;
	    }

	    public static string EnumType2String(IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum enumTypeConstant)
	    {
		    if (enumTypeConstant == IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum.EMPTY_STRING)
			    return String.Empty;
		    // For example, COUPLING becomes ".COUPLING.", which String2EnumType maps back to
		    // COUPLING.
		    string enumTypeName = "." + Enum.GetName(typeof(IfcMotorConnectionTypeEnum.IfcMotorConnectionTypeEnumEnum), enumTypeConstant) + ".";
		    return enumTypeName;
	    }
    }
}
