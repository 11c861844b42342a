/*
 * Holds one value of the chamber type enumeration and converts it to and from its dotted token
 * form. The static factory accepts three token shapes: a type-name token followed by a list whose
 * child tokens hold the literal, a reference that becomes a placeholder, or a bare literal token.
 * String2EnumType maps a dotted, case-insensitive literal to the nested enum, and EnumType2String
 * turns the value back into the dotted form. EMPTY_STRING covers any unmatched or empty literal
 * and maps back to an empty string.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;

    /// <summary>
    /// IfcDistributionChamberElementTypeEnum = ENUMERATION OF
    ///     (FORMEDDUCT
    ///     ,INSPECTIONCHAMBER
    ///     ,INSPECTIONPIT
    ///     ,MANHOLE
    ///     ,METERCHAMBER
    ///     ,SUMP
    ///     ,TRENCH
    ///     ,VALVECHAMBER
    ///     ,USERDEFINED
    ///     ,NOTDEFINED);
    /// </summary>
    public class IfcDistributionChamberElementTypeEnum : Base.IFCBasicObject
    {
        /// <summary>
        /// Gets or sets Value.  This is the actual value of this enumerated type
        /// </summary>
        public IfcDistributionChamberElementTypeEnumEnum Value { get; set; }

        /// <summary>
        /// Members follow the order of the literals in the summary above; EMPTY_STRING is an extra
        /// member outside that list.
        /// </summary>
        public enum IfcDistributionChamberElementTypeEnumEnum
        {
            FORMEDDUCT,
            INSPECTIONCHAMBER,
            INSPECTIONPIT,
            MANHOLE,
            METERCHAMBER,
            SUMP,
            TRENCH,
            VALVECHAMBER,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Result for null, empty or unrecognized text; EnumType2String turns it into an empty
            /// string rather than a dotted name.
            /// </summary>
            EMPTY_STRING
        }

        /// <summary>
        /// Starts as EMPTY_STRING, so an instance that never reads a literal still has a defined
        /// value.
        /// </summary>
        public IfcDistributionChamberElementTypeEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcDistributionChamberElementTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Placeholder for a reference; Value stays EMPTY_STRING until the owning object's
        /// ResolveReferences replaces this instance.
        /// </summary>
        public IfcDistributionChamberElementTypeEnum(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcDistributionChamberElementTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Builds the value straight from literal text; for example "  .sump. " gives SUMP after
        /// trimming and upper-casing.
        /// </summary>
        public IfcDistributionChamberElementTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Consumes exactly one token after the base class's part and converts its text;
            // unknown text becomes EMPTY_STRING instead of raising an error.
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDistributionChamberElementTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no list, or a cursor at or past its end, null is returned and position is not
            // moved.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional marker consumes one token and yields null, so the owner's attribute
            // stays unset.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // The instance is created before the token shape is known; it is discarded if the
            // token turns out to be a reference or the expected list is missing.
            IfcDistributionChamberElementTypeEnum result = new IfcDistributionChamberElementTypeEnum(index);
            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // Typed form: the type-name token and the list after it are both consumed, so position
            // moves by two, or by one if the next token is not a list and null is returned.
            if (type == "IFCDISTRIBUTIONCHAMBERELEMENTTYPEENUM")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                {
                    return null;
                }

                // The literal is read from the list's children with a separate cursor, leaving the
                // caller's position to be advanced past the list on its own.
                int localPostion = 0;
                result.GenerateMembersFromEntityTokens(tokenList.Children, ref localPostion);
                ++position;
            }
            else
            {
                // Untyped form: a non-negative reference index yields a placeholder and consumes
                // one token.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDistributionChamberElementTypeEnum(new Data.IFCObjectReference(referenceIndex));
                }

                // Otherwise the token at position is read as the bare literal on the shared
                // cursor, which the reader advances itself.
                result.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return result;
        }

        public static IfcDistributionChamberElementTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcDistributionChamberElementTypeEnumEnum result;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Trimming and upper-casing make " .trench." match ".TRENCH."; null or empty text
                // skips this step and falls to the default case.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // Each literal must include its surrounding dots; "MANHOLE" without them gives
            // EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".FORMEDDUCT.":
                    result = IfcDistributionChamberElementTypeEnumEnum.FORMEDDUCT;
                    break;
                case ".INSPECTIONCHAMBER.":
                    result = IfcDistributionChamberElementTypeEnumEnum.INSPECTIONCHAMBER;
                    break;
                case ".INSPECTIONPIT.":
                    result = IfcDistributionChamberElementTypeEnumEnum.INSPECTIONPIT;
                    break;
                case ".MANHOLE.":
                    result = IfcDistributionChamberElementTypeEnumEnum.MANHOLE;
                    break;
                case ".METERCHAMBER.":
                    result = IfcDistributionChamberElementTypeEnumEnum.METERCHAMBER;
                    break;
                case ".SUMP.":
                    result = IfcDistributionChamberElementTypeEnumEnum.SUMP;
                    break;
                case ".TRENCH.":
                    result = IfcDistributionChamberElementTypeEnumEnum.TRENCH;
                    break;
                case ".VALVECHAMBER.":
                    result = IfcDistributionChamberElementTypeEnumEnum.VALVECHAMBER;
                    break;
                case ".USERDEFINED.":
                    result = IfcDistributionChamberElementTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    result = IfcDistributionChamberElementTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    result = IfcDistributionChamberElementTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return result;
        }

        public static string EnumType2String(IfcDistributionChamberElementTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING has no dotted form, so it becomes an empty string, which
            // String2EnumType maps back to EMPTY_STRING.
            if (enumTypeConstant == IfcDistributionChamberElementTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // The dotted form is rebuilt from the member name, so MANHOLE gives ".MANHOLE.", which
            // String2EnumType maps back to MANHOLE.
            string result = "." + System.Enum.GetName(typeof(IfcDistributionChamberElementTypeEnumEnum), enumTypeConstant) + ".";
            return result;
        }
    }
}
