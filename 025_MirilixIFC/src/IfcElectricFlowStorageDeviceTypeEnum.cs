/*
 * Stores one kind of flow storage device and translates between the dotted enumeration tokens and
 * the nested enum. The factory advances the shared cursor for every shape it accepts: it skips an
 * optional token, unwraps a list that follows a type name, returns a reference placeholder for an
 * index, or reads the value in place. Text is trimmed and upper-cased before matching, and the
 * reverse conversion adds the dots back. Recognised values therefore round-trip, while anything
 * unrecognised becomes EMPTY_STRING and then empty text.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElectricFlowStorageDeviceTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// Eight members: seven named values plus EMPTY_STRING as the sentinel for unmatched text.
        /// </summary>
        public enum IfcElectricFlowStorageDeviceTypeEnumEnum { BATTERY, CAPACITORBANK, HARMONICFILTER, INDUCTORBANK, UPS, USERDEFINED, NOTDEFINED, EMPTY_STRING }

        /// <summary>
        /// Starts at EMPTY_STRING in the index and reference constructors. It is set by parsing or
        /// by the text constructor, or directly through the public setter.
        /// </summary>
        public IfcElectricFlowStorageDeviceTypeEnumEnum Value { get; set; }

        public IfcElectricFlowStorageDeviceTypeEnum(int index = -1) : base(index)
        {
            Value = IfcElectricFlowStorageDeviceTypeEnumEnum.EMPTY_STRING;
        }

        public IfcElectricFlowStorageDeviceTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcElectricFlowStorageDeviceTypeEnumEnum.EMPTY_STRING;
        }

        public IfcElectricFlowStorageDeviceTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            // Base parsing comes first and may move position before the value token is read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Example: the token ".ups." gives UPS, and position increases by one.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcElectricFlowStorageDeviceTypeEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcElectricFlowStorageDeviceTypeEnum elem = new IfcElectricFlowStorageDeviceTypeEnum(index);

            string nextToken = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(nextToken);

            if (typeName == "IFCELECTRICFLOWSTORAGEDEVICETYPEENUM")
            {
                ++position;
                // Position has been moved off the type name, so this index should be the list that
                // follows it.
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                // If no list follows the type name, the factory returns null.
                if (tokenList == null) return null;
                int tmpPos = 0;
                // The children use their own cursor, so the list's internal layout does not shift
                // the outer position.
                elem.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPos);
                ++position;
            }
            else
            {
                //check if it is a reference
                int reference = IFCDataTransformation.GetReferenceIndex(nextToken);
                if (reference >= 0)
                {
                    ++position;
                    // The placeholder keeps Value at EMPTY_STRING until it is resolved.
                    return new IfcElectricFlowStorageDeviceTypeEnum(new IFCObjectReference(reference));
                }

                elem.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return elem;
        }



        public static IfcElectricFlowStorageDeviceTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcElectricFlowStorageDeviceTypeEnumEnum retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.EMPTY_STRING;
            // Null or empty input is left as it is and matches no case.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".BATTERY.":
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.BATTERY;
                    break;
                case ".CAPACITORBANK.":
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.CAPACITORBANK;
                    break;
                case ".HARMONICFILTER.":
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.HARMONICFILTER;
                    break;
                case ".INDUCTORBANK.":
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.INDUCTORBANK;
                    break;
                case ".UPS.":
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.UPS;
                    break;
                case ".USERDEFINED.":
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    retVal = IfcElectricFlowStorageDeviceTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return retVal;
        }

        public static string EnumType2String(IfcElectricFlowStorageDeviceTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcElectricFlowStorageDeviceTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Example: CAPACITORBANK becomes ".CAPACITORBANK.".
            string retVal = "." + System.Enum.GetName(typeof(IfcElectricFlowStorageDeviceTypeEnumEnum), enumTypeConstant) + ".";
            return retVal;
        }
    }
}
