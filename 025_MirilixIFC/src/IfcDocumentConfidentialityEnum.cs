/*
 * Holds one document confidentiality value and converts it between the nested enum and its dotted
 * token form. The static factory accepts a type-name token followed by a list whose children hold
 * the literal, a reference token that becomes a placeholder, or a bare literal token.
 * String2EnumType matches dotted literals without regard to case or surrounding spaces, and
 * EnumType2String rebuilds the dotted text. EMPTY_STRING stands for empty or unknown input and
 * converts back to an empty string.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;

    /// <summary>
    /// IfcDocumentConfidentialityEnum = ENUMERATION OF
    /// 	(PUBLIC
    /// 	,RESTRICTED
    /// 	,CONFIDENTIAL
    /// 	,PERSONAL
    /// 	,USERDEFINED
    /// 	,NOTDEFINED);
    /// </summary>
    public class IfcDocumentConfidentialityEnum : Base.IFCBasicObject
    {
        /// <summary>
        /// Gets or sets Value.  This is the actual value of this enumerated type
        /// </summary>
        public IfcDocumentConfidentialityEnumEnum Value { get; set; }

        /// <summary>
        /// Members follow the summary's literal order, with EMPTY_STRING added for text that
        /// matches none of them.
        /// </summary>
        public enum IfcDocumentConfidentialityEnumEnum
        {
            PUBLIC,
            RESTRICTED,
            CONFIDENTIAL,
            PERSONAL,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }

        /// <summary>
        /// Defaults to EMPTY_STRING, so an instance with no literal read still holds a defined
        /// value.
        /// </summary>
        public IfcDocumentConfidentialityEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcDocumentConfidentialityEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Reference-only placeholder; Value stays EMPTY_STRING until the referring object resolves
        /// it.
        /// </summary>
        public IfcDocumentConfidentialityEnum(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcDocumentConfidentialityEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Converts literal text at once; for example ".restricted." gives RESTRICTED.
        /// </summary>
        public IfcDocumentConfidentialityEnum(string enumTypeName, int index = -1)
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
            // Takes exactly one token after the base's part; ".PUBLIC." gives PUBLIC and moves
            // position by one, while unknown text gives EMPTY_STRING.
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDocumentConfidentialityEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // No list, or a cursor at or past its end, gives null with position untouched.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional marker consumes one token and returns null, leaving the owner's
            // attribute unset.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Created before the token's shape is known and dropped when the token is a reference
            // or the list is missing.
            IfcDocumentConfidentialityEnum result = new IfcDocumentConfidentialityEnum(index);
            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // Typed form: both the type-name token and its list are consumed, moving position by
            // two; a missing list returns null after moving it by one.
            if (type == "IFCDOCUMENTCONFIDENTIALITYENUM")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                {
                    return null;
                }

                // The literal is read from the children with a separate cursor, so the list counts
                // as one token for the caller.
                int localPostion = 0;
                result.GenerateMembersFromEntityTokens(tokenList.Children, ref localPostion);
                ++position;
            }
            else
            {
                // A non-negative reference index yields a placeholder and consumes one token.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDocumentConfidentialityEnum(new Data.IFCObjectReference(referenceIndex));
                }

                // Otherwise the current token is the bare literal, read on the shared cursor,
                // which the reader advances.
                result.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return result;
        }

        public static IfcDocumentConfidentialityEnumEnum String2EnumType(string enumTypeName)
        {
            IfcDocumentConfidentialityEnumEnum result;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // " .personal. " becomes ".PERSONAL." here; null or empty input skips this and
                // reaches the default case.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // Literals must carry their dots; "PUBLIC" alone gives EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".PUBLIC.":
                    result = IfcDocumentConfidentialityEnumEnum.PUBLIC;
                    break;
                case ".RESTRICTED.":
                    result = IfcDocumentConfidentialityEnumEnum.RESTRICTED;
                    break;
                case ".CONFIDENTIAL.":
                    result = IfcDocumentConfidentialityEnumEnum.CONFIDENTIAL;
                    break;
                case ".PERSONAL.":
                    result = IfcDocumentConfidentialityEnumEnum.PERSONAL;
                    break;
                case ".USERDEFINED.":
                    result = IfcDocumentConfidentialityEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    result = IfcDocumentConfidentialityEnumEnum.NOTDEFINED;
                    break;
                default:
                    result = IfcDocumentConfidentialityEnumEnum.EMPTY_STRING;
                    break;
            }

            return result;
        }

        public static string EnumType2String(IfcDocumentConfidentialityEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING has no dotted name and becomes an empty string, which String2EnumType
            // turns back into EMPTY_STRING.
            if (enumTypeConstant == IfcDocumentConfidentialityEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // The member name is wrapped in dots, so CONFIDENTIAL gives ".CONFIDENTIAL.", which
            // String2EnumType maps back to CONFIDENTIAL.
            string result = "." + System.Enum.GetName(typeof(IfcDocumentConfidentialityEnumEnum), enumTypeConstant) + ".";
            return result;
        }
    }
}
