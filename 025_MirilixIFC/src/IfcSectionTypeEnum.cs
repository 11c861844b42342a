using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// <para>This type defines whether the section properties are constant or defined differently at the start and the end.</para>
    /// <para>NOTE: This type is also used for entities being declared as subtypes of this type.</para>
    /// <para>HISTORY New select type in IFC2x2 TC1 .</para>
    /// </summary>
    public class IfcSectionTypeEnum : IFCBasicObject
    {
        /*** Constructor ***/


        public IfcSectionTypeEnum(int index = -1) : base(index)
        {
            // Without a parsed token the value is EMPTY_STRING, not the enum default UNIFORM.
            _value = IfcSectionTypeEnumEnum.EMPTY_STRING;
        }


        public IfcSectionTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            // Placeholders also start as EMPTY_STRING until resolved.
            _value = IfcSectionTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Unknown or blank names map to EMPTY_STRING, as String2EnumType does.
        /// </summary>
        public IfcSectionTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            _value = IfcSectionTypeEnum.String2EnumType(enumTypeName);
        }

        /*** Public Members ***/

        public enum IfcSectionTypeEnumEnum
        {
            /// <summary>
            /// EMPTY_STRING marks an absent or unrecognised value and writes back as an empty
            /// string.
            /// </summary>
            UNIFORM, TAPERED, EMPTY_STRING
        }
        /// <summary>
        /// The initialiser gives UNIFORM, the value 0, but every constructor overwrites it with
        /// EMPTY_STRING or a parsed value.
        /// </summary>
        private IfcSectionTypeEnumEnum _value = new IfcSectionTypeEnumEnum();
        public IfcSectionTypeEnumEnum Value { get => _value; set => _value = value; }


        /*** Regular Methods ***/

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads exactly one token and advances past it. A token must exist at this position.
            _value = IfcSectionTypeEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /*** Static Members ***/


        /// <summary>
        /// <para>Tries to create an IFCEntity with the value type IfcSectionTypeEnum<para>
        /// <para>This method requires the type name inside IfcSectionTypeEnum EntityTokenList, if not available the object must be a reference<para>
        /// </summary>
        public static IFCBasicObject GenerateIfcSectionTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position at the end of the tokens.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An omitted enum consumes its token and yields null rather than EMPTY_STRING.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            // Created before the token is classified so the bare-value branch can fill it.
            IfcSectionTypeEnum ifcObj = new IfcSectionTypeEnum(index);

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);

            // if the token contains the type information the next token list contains the property settings of the object
            if (type == "IFCSECTIONTYPEENUM")
            {
                position = position + 1;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // A type name without a following list gives null after consuming the name.
                if (entityTokenList == null)
                    return null;

                // generate the properties of this entity
                int internalPosition = 0;
                ifcObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref internalPosition);
                position = position + 1;    // consume the entity token list
            }
            else
            {
                // it is possible that we found an reference
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                // A reference consumes one token and returns an unresolved placeholder.
                if (referenceIndex >= 0)
                {
                    position = position + 1;
                    return new IfcSectionTypeEnum(new IFCObjectReference(referenceIndex));
                }

                // here we check for a build in base type
                // in the EXPRESS files there are types defined like
                // TYPE IfcLogical = LOGICAL; 
                // which is a build in base type LOGICAL => 

                ifcObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcObj;
        }

        public static IfcSectionTypeEnumEnum String2EnumType(string enumTypeName)
        {
            // The default stays EMPTY_STRING for null, empty or unknown input.
            IfcSectionTypeEnumEnum enumValue = IfcSectionTypeEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Matching ignores case and surrounding spaces: " .uniform. " becomes ".UNIFORM."
                // and maps to UNIFORM.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // A null name reaches the switch unchanged and falls to default.
            switch (enumTypeName)
            {
                case ".UNIFORM.":
                    {

                        enumValue = IfcSectionTypeEnumEnum.UNIFORM;
                        break;
                    }
                case ".TAPERED.":
                    {

                        enumValue = IfcSectionTypeEnumEnum.TAPERED;
                        break;
                    }

                default:
                    {
                        enumValue = IfcSectionTypeEnumEnum.EMPTY_STRING;
                        break;
                    }
            }
            return enumValue;
        }

        public static string EnumType2String(IfcSectionTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING writes as an empty string, not ".EMPTY_STRING.".
            if (enumTypeConstant == IfcSectionTypeEnumEnum.EMPTY_STRING)
                return System.String.Empty;

            // Wraps the member name in dots, so TAPERED gives ".TAPERED.", which String2EnumType
            // reads back.
            string name = "." + System.Enum.GetName(typeof(IfcSectionTypeEnumEnum), enumTypeConstant) + ".";
            return name;
        }

    }

}
