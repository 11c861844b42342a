/*
 * Wraps one distribution point function value and maps it to and from the dotted enumeration text
 * found in entity tokens. The factory reads at a shared cursor and handles four shapes. An
 * optional token is skipped and gives null. A type name followed by a list has its value parsed
 * from the list's children. A reference index gives a placeholder with no value. A bare value
 * token is parsed in place. String2EnumType normalises text before matching, and EnumType2String
 * restores the dotted form; in both directions EMPTY_STRING marks no recognised value.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElectricDistributionPointFunctionEnum : IFCBasicObject
    {
        /// <summary>
        /// USERDEFINED and NOTDEFINED are ordinary values here; only EMPTY_STRING means the text
        /// was missing or did not match.
        /// </summary>
        public enum IfcElectricDistributionPointFunctionEnumEnum { ALARMPANEL, CONSUMERUNIT, CONTROLPANEL, DISTRIBUTIONBOARD, GASDETECTORPANEL, INDICATORPANEL, MIMICPANEL, MOTORCONTROLCENTRE, SWITCHBOARD, USERDEFINED, NOTDEFINED, EMPTY_STRING }

        public IfcElectricDistributionPointFunctionEnumEnum Value { get; set; }

        public IfcElectricDistributionPointFunctionEnum(int index = -1) : base(index)
        {
            Value = IfcElectricDistributionPointFunctionEnumEnum.EMPTY_STRING;
        }

        public IfcElectricDistributionPointFunctionEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            // A reference placeholder has no value of its own until it is resolved, so it starts
            // at the sentinel.
            Value = IfcElectricDistributionPointFunctionEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Lets callers build the object directly from text such as ".SWITCHBOARD.".
        /// </summary>
        public IfcElectricDistributionPointFunctionEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads one token after the base class has consumed its part, and moves the cursor
            // past that token.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcElectricDistributionPointFunctionEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list, or a cursor at or past the end, returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcElectricDistributionPointFunctionEnum elem = new IfcElectricDistributionPointFunctionEnum(index);

            string nextToken = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(nextToken);

            // Typed wrapper: position moves onto the list, the list's children are parsed from
            // zero, and position then moves past the list, two steps in total.
            if (typeName == "IFCELECTRICDISTRIBUTIONPOINTFUNCTIONENUM")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null) return null;
                int tmpPos = 0;
                elem.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPos);
                ++position;
            }
            else
            {
                //check if it is a reference
                int reference = IFCDataTransformation.GetReferenceIndex(nextToken);
                // An index below zero means the token is not a reference.
                if (reference >= 0)
                {
                    ++position;
                    return new IfcElectricDistributionPointFunctionEnum(new IFCObjectReference(reference));
                }

                // Inline value: the member reader advances the shared position itself.
                elem.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return elem;
        }



        public static IfcElectricDistributionPointFunctionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcElectricDistributionPointFunctionEnumEnum retVal = IfcElectricDistributionPointFunctionEnumEnum.EMPTY_STRING;
            // Trimming and upper-casing make matching tolerant of case and surrounding spaces: "
            // .mimicpanel. " becomes ".MIMICPANEL." and maps to MIMICPANEL.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".ALARMPANEL.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.ALARMPANEL;
                    break;
                case ".CONSUMERUNIT.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.CONSUMERUNIT;
                    break;
                case ".CONTROLPANEL.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.CONTROLPANEL;
                    break;
                case ".DISTRIBUTIONBOARD.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.DISTRIBUTIONBOARD;
                    break;
                case ".GASDETECTORPANEL.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.GASDETECTORPANEL;
                    break;
                case ".INDICATORPANEL.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.INDICATORPANEL;
                    break;
                case ".MIMICPANEL.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.MIMICPANEL;
                    break;
                case ".MOTORCONTROLCENTRE.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.MOTORCONTROLCENTRE;
                    break;
                case ".SWITCHBOARD.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.SWITCHBOARD;
                    break;
                case ".USERDEFINED.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.NOTDEFINED;
                    break;
                // Unknown text such as ".FOO.", text without the dots, and null all end up here.
                default:
                    retVal = IfcElectricDistributionPointFunctionEnumEnum.EMPTY_STRING;
                    break;
            }
            return retVal;
        }

        public static string EnumType2String(IfcElectricDistributionPointFunctionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcElectricDistributionPointFunctionEnumEnum.EMPTY_STRING)
                return string.Empty;

            // System.Enum.GetName gives the member name, so MOTORCONTROLCENTRE becomes
            // ".MOTORCONTROLCENTRE.". Unmatched input is therefore written out as empty text, not
            // in its original spelling.
            string retVal = "." + System.Enum.GetName(typeof(IfcElectricDistributionPointFunctionEnumEnum), enumTypeConstant) + ".";
            return retVal;
        }
    }
}
