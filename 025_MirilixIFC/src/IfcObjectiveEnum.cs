/*
 * Holds one objective qualifier, chosen from eight named values or an empty state, read from
 * entity tokens. The generator handles a typed wrapper followed by a child list, a reference
 * token, or a bare dotted value in the outer list, and leaves position past what it used.
 * String2EnumType turns dotted token text into the helper enum and EnumType2String turns it back,
 * so a named value survives a round trip.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //Defined IFC data type without property
    public class IfcObjectiveEnum : IFCBasicObject
    {
        //Data members
        public IfcObjectiveEnumEnum Value { get; set; }

        //Constructors
        public IfcObjectiveEnum(
            int index = -1
            ) : base(index)
        {
            // The enum's zero value is CODECOMPLIANCE, so the empty state must be set explicitly
            // here and in the reference constructor.
            Value = IfcObjectiveEnumEnum.EMPTY_STRING;
        }

        public IfcObjectiveEnum(
            IFCObjectReference objectReference
            ) : base(objectReference)
        {
            Value = IfcObjectiveEnumEnum.EMPTY_STRING;
        }

        public IfcObjectiveEnum(
            string enumTypeName,
            int index = -1
            ) : base(index)
        {
            // The text goes through String2EnumType, so an unknown name gives EMPTY_STRING rather
            // than an error.
            Value = String2EnumType(enumTypeName);
        }

        //Member Functions
        protected override void GenerateMembersFromEntityTokens(
        List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // One token is consumed; for example ".REQUIREMENT." gives REQUIREMENT.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcObjectiveEnumFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1
            )
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcObjectiveEnum ifcObjectiveEnum = new IfcObjectiveEnum(index);

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string parseResult = IFCDataTransformation.GetType(entityToken);
            if (parseResult == "IFCOBJECTIVEENUM")
            {
                // Here the wrapper name and the child list are two separate tokens, so the outer
                // position moves twice in this branch.
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == tokenList)
                    return null;

                int positionSub = 0;
                ifcObjectiveEnum.GenerateMembersFromEntityTokens(tokenList.Children, ref positionSub);
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcObjectiveEnum(new IFCObjectReference(referenceIndex));
                }

                //It is a wrapped Select type not appeared as "IFCOBJECTIVEENUM(...)", so back to the current position.
                ifcObjectiveEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcObjectiveEnum;
        }

        public static IfcObjectiveEnumEnum String2EnumType(string enumTypeName)
        {
            IfcObjectiveEnumEnum type = IfcObjectiveEnumEnum.EMPTY_STRING;
            // Null or empty text skips trimming; null then reaches the default case, since no case
            // label matches it.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // Matching is on trimmed, upper-cased text with the dots, so " .designintent. "
            // becomes DESIGNINTENT, while "DESIGNINTENT" without dots gives EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".CODECOMPLIANCE.":
                    type = IfcObjectiveEnumEnum.CODECOMPLIANCE;
                    break;
                case ".DESIGNINTENT.":
                    type = IfcObjectiveEnumEnum.DESIGNINTENT;
                    break;
                case ".HEALTHANDSAFETY.":
                    type = IfcObjectiveEnumEnum.HEALTHANDSAFETY;
                    break;
                case ".REQUIREMENT.":
                    type = IfcObjectiveEnumEnum.REQUIREMENT;
                    break;
                case ".SPECIFICATION.":
                    type = IfcObjectiveEnumEnum.SPECIFICATION;
                    break;
                case ".TRIGGERCONDITION.":
                    type = IfcObjectiveEnumEnum.TRIGGERCONDITION;
                    break;
                case ".USERDEFINED.":
                    type = IfcObjectiveEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    type = IfcObjectiveEnumEnum.NOTDEFINED;
                    break;
                default:
                    type = IfcObjectiveEnumEnum.EMPTY_STRING;
                    break;
            }

            return type;
        }

        public static string EnumType2String(IfcObjectiveEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcObjectiveEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Enum.GetName gives the member name, so HEALTHANDSAFETY writes as
            // ".HEALTHANDSAFETY.", the same text the switch above accepts.
            string str = "." + Enum.GetName(typeof(IfcObjectiveEnumEnum), enumTypeConstant) + ".";
            return str;
        }

        //Helper enum
        public enum IfcObjectiveEnumEnum
        {
             CODECOMPLIANCE,
             DESIGNINTENT,
             HEALTHANDSAFETY,
             REQUIREMENT,
             SPECIFICATION,
             TRIGGERCONDITION,
             USERDEFINED,
             NOTDEFINED,
             /// <summary>
             /// Declared last, EMPTY_STRING has the value 8 and stands for no value;
             /// EnumType2String writes it as an empty string, never as its name.
             /// </summary>
             EMPTY_STRING
        }
    }
}
