/*
 * Maps the appliance-type enumeration between its dotted text form and a C# enum, and parses it
 * from tokens. The static generator accepts three shapes: a typed value (a type-name token
 * followed by a token list), a reference, which becomes a stub holding only the index, or the bare
 * dotted text. In both non-reference cases GenerateMembersFromEntityTokens reads one token and
 * String2EnumType converts it. EnumType2String produces the dotted text that String2EnumType reads
 * back, and EMPTY_STRING is the fallback shared by both directions.
 */
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElectricApplianceTypeEnum : Mirilix.IFC.Base.IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is not one of the dotted values: String2EnumType returns it for null, empty
        /// or unknown text, and EnumType2String turns it into an empty string.
        /// </summary>
        public enum IfcElectricApplianceTypeEnumEnum
        {
            COMPUTER
            , DIRECTWATERHEATER
            , DISHWASHER
            , ELECTRICCOOKER
            , ELECTRICHEATER
            , FACSIMILE
            , FREESTANDINGFAN
            , FREEZER
            , FRIDGE_FREEZER
            , HANDDRYER
            , INDIRECTWATERHEATER
            , MICROWAVE
            , PHOTOCOPIER
            , PRINTER
            , REFRIGERATOR
            , RADIANTHEATER
            , SCANNER
            , TELEPHONE
            , TUMBLEDRYER
            , TV
            , VENDINGMACHINE
            , WASHINGMACHINE
            , WATERHEATER
            , WATERCOOLER
            , USERDEFINED
            , NOTDEFINED

            , EMPTY_STRING



        }

        public IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum Value { get; set; }

        /// <summary>
        /// Objects built without text start at EMPTY_STRING, so one that is never parsed reports no
        /// value.
        /// </summary>
        public IfcElectricApplianceTypeEnum(int index = -1) : base(index)
        { Value = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.EMPTY_STRING; }

        /// <summary>
        /// A reference stub keeps EMPTY_STRING until an owning object's ResolveReferences, such as
        /// the one in IfcElectricApplianceType, replaces the stub with the object from the
        /// dictionary.
        /// </summary>
        public IfcElectricApplianceTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        { Value = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.EMPTY_STRING; }

        /// <summary>
        /// Converts the given text at once, so it must already carry the dots, e.g. ".MICROWAVE.",
        /// to map to a real member.
        /// </summary>
        public IfcElectricApplianceTypeEnum(string enumTypeName, int index = -1) : base(index)
        { Value = String2EnumType(enumTypeName); }

        /// <summary>
        /// Reads exactly one token and moves position past it; that token's whole buffer is the
        /// text handed to String2EnumType, after the base call has had its turn at the same cursor.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static Mirilix.IFC.Base.IFCBasicObject
            GenerateIfcElectricApplianceTypeEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position; return null; }
            // Created before the token is examined; the reference path below discards it and
            // returns a separate stub instead.
            IfcElectricApplianceTypeEnum outputObject = new IfcElectricApplianceTypeEnum(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);

            // A typed value uses two outer tokens. Position moves past the type name, and then
            // past the list once its children have been read with a cursor starting at 0.
            if (typeName == "IFCELECTRICAPPLIANCETYPEENUM")
            {
                ++position;
                var subList = entityTokens[position] as IFCEntityTokenList;
                // Returns null with the type-name token already consumed.
                if (subList == null) { return null; }

                int subPosition = 0;
                outputObject.GenerateMembersFromEntityTokens(subList.Children, ref subPosition);
                ++position;
            }
            else
            {
                // A non-negative index means the token is a reference; any other token is treated
                // as the bare dotted text and consumed in place by
                // GenerateMembersFromEntityTokens.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    // The reference path consumes one token, the same as the bare-text path below.
                    ++position;
                    return new IfcElectricApplianceTypeEnum(new IFCObjectReference(referenceIndex));
                }

                outputObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return outputObject;
        }

        /// <summary>
        /// Trims and upper-cases with the invariant culture before matching, so " .tv. " becomes
        /// ".TV." and yields TV, while "TV" without dots matches no case and yields EMPTY_STRING.
        /// </summary>
        public static IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum retValue =
                IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.EMPTY_STRING;

            // Null and empty text skip normalisation; the switch then reaches the default branch.
            if (!string.IsNullOrEmpty(enumTypeName)) { enumTypeName = enumTypeName.Trim().ToUpperInvariant(); }

            switch (enumTypeName)
            {



                // Each case is the member name wrapped in dots, which is exactly the form
                // EnumType2String writes.
                case ".COMPUTER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.COMPUTER;
                    break;

                case ".DIRECTWATERHEATER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.DIRECTWATERHEATER;
                    break;

                case ".DISHWASHER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.DISHWASHER;
                    break;

                case ".ELECTRICCOOKER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.ELECTRICCOOKER;
                    break;

                case ".ELECTRICHEATER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.ELECTRICHEATER;
                    break;

                case ".FACSIMILE.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.FACSIMILE;
                    break;

                case ".FREESTANDINGFAN.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.FREESTANDINGFAN;
                    break;

                case ".FREEZER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.FREEZER;
                    break;

                case ".FRIDGE_FREEZER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.FRIDGE_FREEZER;
                    break;

                case ".HANDDRYER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.HANDDRYER;
                    break;

                case ".INDIRECTWATERHEATER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.INDIRECTWATERHEATER;
                    break;

                case ".MICROWAVE.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.MICROWAVE;
                    break;

                case ".PHOTOCOPIER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.PHOTOCOPIER;
                    break;

                case ".PRINTER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.PRINTER;
                    break;

                case ".REFRIGERATOR.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.REFRIGERATOR;
                    break;

                case ".RADIANTHEATER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.RADIANTHEATER;
                    break;

                case ".SCANNER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.SCANNER;
                    break;

                case ".TELEPHONE.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.TELEPHONE;
                    break;

                case ".TUMBLEDRYER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.TUMBLEDRYER;
                    break;

                case ".TV.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.TV;
                    break;

                case ".VENDINGMACHINE.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.VENDINGMACHINE;
                    break;

                case ".WASHINGMACHINE.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.WASHINGMACHINE;
                    break;

                case ".WATERHEATER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.WATERHEATER;
                    break;

                case ".WATERCOOLER.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.WATERCOOLER;
                    break;

                case ".USERDEFINED.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.NOTDEFINED;
                    break;

                // Unknown text is not an error here: misspelt and missing values both come back as
                // EMPTY_STRING.
                default:
                    retValue = IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// Every member except EMPTY_STRING round-trips, e.g. FRIDGE_FREEZER becomes
        /// ".FRIDGE_FREEZER." and String2EnumType maps that back to FRIDGE_FREEZER.
        /// </summary>
        public static string EnumType2String(IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum.EMPTY_STRING) { return string.Empty; }
            // For a number outside the declared members, Enum.GetName returns null and the
            // concatenation gives "..", which String2EnumType reads as EMPTY_STRING.
            string retValue = "." + System.Enum.GetName(typeof(IfcElectricApplianceTypeEnum.IfcElectricApplianceTypeEnumEnum), enumTypeConstant) + ".";
            return retValue;
        }
    }
}
