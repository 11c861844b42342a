/*
 * Holds one enumeration value for the kind of electric current and converts it between the dotted
 * token text of the entity stream and the nested enum. The static factory looks at the token at
 * the shared position and handles four cases: it skips an optional token, parses a list that
 * follows a type name, returns a reference placeholder, or reads the value inline. In each case it
 * moves position on so the caller's next attribute starts at the right token. String2EnumType and
 * EnumType2String are the two directions of the text mapping, and EMPTY_STRING stands for no
 * recognised value.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElectricCurrentEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the fallback both for a newly built object and for any text that
        /// String2EnumType does not recognise.
        /// </summary>
        public enum IfcElectricCurrentEnumEnum { ALTERNATING, DIRECT, NOTDEFINED, EMPTY_STRING }

        public IfcElectricCurrentEnumEnum Value { get; set; }

        public IfcElectricCurrentEnum(int index = -1) : base(index)
        {
            Value = IfcElectricCurrentEnumEnum.EMPTY_STRING;
        }

        public IfcElectricCurrentEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcElectricCurrentEnumEnum.EMPTY_STRING;
        }

        public IfcElectricCurrentEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            // The base class reads its own members first, so position may already have moved
            // before the value token is read here.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly one token: for example ".direct." becomes DIRECT and position
            // advances by one.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcElectricCurrentEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcElectricCurrentEnum elem = new IfcElectricCurrentEnum(index);

            string nextToken = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(nextToken);

            // Typed form: the type name is followed by a token list whose children hold the value.
            // The children are parsed with a local cursor that starts at zero, and the outer
            // position then steps past the list.
            if (typeName == "IFCELECTRICCURRENTENUM")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                // Position has already moved past the type name here, so a missing list returns
                // null and leaves position on the unexpected token.
                if (tokenList == null) return null;
                int tmpPos = 0;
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
                    return new IfcElectricCurrentEnum(new IFCObjectReference(reference));
                }

                // The token is neither a type name nor a reference, so the current token itself is
                // read as the value.
                elem.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return elem;
        }

        public static IfcElectricCurrentEnumEnum String2EnumType(string enumTypeName)
        {
            IfcElectricCurrentEnumEnum retVal = IfcElectricCurrentEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // Null input skips normalisation and falls to the default case, which gives
            // EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".ALTERNATING.":
                    retVal = IfcElectricCurrentEnumEnum.ALTERNATING;
                    break;
                case ".DIRECT.":
                    retVal = IfcElectricCurrentEnumEnum.DIRECT;
                    break;
                case ".NOTDEFINED.":
                    retVal = IfcElectricCurrentEnumEnum.NOTDEFINED;
                    break;
                default:
                    retVal = IfcElectricCurrentEnumEnum.EMPTY_STRING;
                    break;
            }
            return retVal;
        }

        public static string EnumType2String(IfcElectricCurrentEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcElectricCurrentEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Adds the dots back, so DIRECT is written as ".DIRECT.", the same text
            // String2EnumType accepts.
            string retVal = "." + System.Enum.GetName(typeof(IfcElectricCurrentEnumEnum), enumTypeConstant) + ".";
            return retVal;
        }
    }
}
