/*
 * Wraps a procedure type value read from entity tokens, and maps dotted uppercase tokens such as
 * .STARTUP. to a nested enumeration and back. The static generator looks at the token at the
 * current position. If it is the IFCPROCEDURETYPEENUM type name, the value is read from the child
 * token list that follows it. A reference token gives an unresolved object that carries only the
 * reference index, and any other token is read as the bare enumeration text. EMPTY_STRING stands
 * for an unset or unrecognised value, both in parsing and in EnumType2String.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcProcedureTypeEnum : Mirilix.IFC.Base.IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the fallback for every text that matches no other name, and
        /// EnumType2String turns it into an empty string rather than a dotted name.
        /// </summary>
        public enum IfcProcedureTypeEnumEnum
        {
            ADVICE_CAUTION = 0,
            ADVICE_NOTE = 1,
            ADVICE_WARNING = 2,
            CALIBRATION = 3,
            DIAGNOSTIC = 4,
            SHUTDOWN = 5,
            STARTUP = 6,
            USERDEFINED = 7,
            NOTDEFINED = 8,
            EMPTY_STRING = 9
        }
        public IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum Value { get; set; }
        /// <summary>
        /// Both the index constructor and the reference constructor start Value at EMPTY_STRING,
        /// and it stays there until tokens are parsed into it.
        /// </summary>
        public IfcProcedureTypeEnum(int index = -1) : base(index)
        {
            this.Value = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.EMPTY_STRING;
        }
        public IfcProcedureTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            this.Value = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// The given text is converted directly, so a name that isn't in the switch below leaves
        /// Value at EMPTY_STRING.
        /// </summary>
        public IfcProcedureTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            this.Value = IfcProcedureTypeEnum.String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves Value and position unchanged.
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads exactly one token after the base members and moves position past it, so a
            // caller reading a sequence of attributes stays aligned.
            this.Value = IfcProcedureTypeEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcProcedureTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional marker is consumed and yields null, so the caller's field stays unset
            // while the next attribute still lines up.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            IfcProcedureTypeEnum ifcProcedureTypeEnum = new IfcProcedureTypeEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: the type name token is followed by a token list whose children hold the
            // value. The children are read with their own counter from 0, and position ends past
            // both tokens.
            if (type == "IFCPROCEDURETYPEENUM")
            {
                position++;
                IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (iFCEntityTokenList == null)
                {
                    return null;
                }
                int childPosition = 0;
                ifcProcedureTypeEnum.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
                position++;
            }
            else
            {
                // A non-negative index marks a reference. The object returned holds only that
                // index until the owning class's ResolveReferences replaces it.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProcedureTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // Bare form: the current token is itself the enumeration text and is consumed
                // here.
                ifcProcedureTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcProcedureTypeEnum;
        }
        public static IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Normalises case and surrounding whitespace, so " .startup. " becomes ".STARTUP."
                // and maps to STARTUP. Null and empty strings skip this step.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            // A null string matches no case label in a C# switch, so it goes to default.
            switch (enumTypeName)
            {
                case ".ADVICE_CAUTION.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.ADVICE_CAUTION;
                    break;
                case ".ADVICE_NOTE.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.ADVICE_NOTE;
                    break;
                case ".ADVICE_WARNING.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.ADVICE_WARNING;
                    break;
                case ".CALIBRATION.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.CALIBRATION;
                    break;
                case ".DIAGNOSTIC.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.DIAGNOSTIC;
                    break;
                case ".SHUTDOWN.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.SHUTDOWN;
                    break;
                case ".STARTUP.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.STARTUP;
                    break;
                case ".USERDEFINED.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.NOTDEFINED;
                    break;
                // Anything else becomes EMPTY_STRING, including a name without the surrounding
                // dots such as "STARTUP".
                default:
                    result = IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return result;
        }
        public static string EnumType2String(IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            // Wraps the constant's name in dots, so DIAGNOSTIC gives ".DIAGNOSTIC.". That is the
            // form String2EnumType accepts, so the two round-trip for every constant except
            // EMPTY_STRING.
            return "." + System.Enum.GetName(typeof(IfcProcedureTypeEnum.IfcProcedureTypeEnumEnum), enumTypeConstant) + ".";
        }
    }
}
