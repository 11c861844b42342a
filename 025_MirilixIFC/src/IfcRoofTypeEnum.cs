/*
 * Holds one roof shape value and converts between step-file tokens, this enumeration and the
 * dotted text form. The factory reads at a shared cursor and returns one of three results: null
 * for an omitted token, a placeholder that carries only a reference number, or a parsed object.
 * Text is matched case-insensitively with its surrounding dots, and anything unrecognised becomes
 * EMPTY_STRING, which writes back as an empty string. The base members are consumed before the
 * value token.
 */
#region Using directives

using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

#endregion

namespace Mirilix.IFC
{
    public class IfcRoofTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// Values run from 0 to 14. NOTDEFINED is a real parsed value, while EMPTY_STRING marks
        /// null, empty or unrecognised text and is the starting value for the index and reference
        /// constructors.
        /// </summary>
        public enum IfcRoofTypeEnumEnum
        {
            FLAT_ROOF = 0,
            SHED_ROOF = 1,
            GABLE_ROOF = 2,
            HIP_ROOF = 3,
            HIPPED_GABLE_ROOF = 4,
            GAMBREL_ROOF = 5,
            MANSARD_ROOF = 6,
            BARREL_ROOF = 7,
            RAINBOW_ROOF = 8,
            BUTTERFLY_ROOF = 9,
            PAVILION_ROOF = 10,
            DOME_ROOF = 11,
            FREEFORM = 12,
            NOTDEFINED = 13,
            EMPTY_STRING = 14
        };

        public IfcRoofTypeEnumEnum Value { get; set; }

        public IfcRoofTypeEnum(int index = -1)
            : base(index)
        {
            Value = IfcRoofTypeEnumEnum.EMPTY_STRING;
        }

        public IfcRoofTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcRoofTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// The text is parsed immediately, for example ".gable_roof." gives GABLE_ROOF.
        /// </summary>
        public IfcRoofTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            // A null list returns without reading anything or moving the cursor.
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // This reads the token after the base members and moves the cursor one step past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Advances the outer cursor by one for an omitted value, a reference or a bare value, and
        /// by two for the typed form of a type token plus a list.
        /// </summary>
        public static IFCBasicObject GenerateIfcRoofTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            // The omitted-value token is consumed so that the following attributes stay aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            var ifcRoofTypeEnum = new IfcRoofTypeEnum(index);
            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: the value sits inside the list token that follows the type name.
            if (type == "IFCROOFTYPEENUM")
            {
                position++;
                var tokenListSimpleDataType = entityTokens[position] as IFCEntityTokenList;
                if (tokenListSimpleDataType == null)
                    return null;
                // A separate cursor is used for the children, so the outer cursor moves past only
                // the list token itself.
                var positionInTokenListSimpleDataType = 0;
                ifcRoofTypeEnum.GenerateMembersFromEntityTokens(tokenListSimpleDataType.Children,
                    ref positionInTokenListSimpleDataType);
                position++;
            }
            else
            {
                // A non-negative result means the token points at another entity rather than
                // holding the value.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Only the reference number is kept; the object built earlier is discarded.
                    return new IfcRoofTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // Bare value: it is read straight from the outer list at the caller's cursor.
                ifcRoofTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcRoofTypeEnum;
        }

        public static IfcRoofTypeEnumEnum String2EnumType(string enumTypeName)
        {
            var enumTypeConstant = IfcRoofTypeEnumEnum.EMPTY_STRING;
            // Normalising makes " .Flat_Roof. " match ".FLAT_ROOF.". A null string skips this step
            // and falls to the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // Each label carries the surrounding dots of the step enumeration syntax, so undotted
            // text never matches.
            switch (enumTypeName)
            {
                case ".FLAT_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.FLAT_ROOF;
                    break;
                case ".SHED_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.SHED_ROOF;
                    break;
                case ".GABLE_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.GABLE_ROOF;
                    break;
                case ".HIP_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.HIP_ROOF;
                    break;
                case ".HIPPED_GABLE_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.HIPPED_GABLE_ROOF;
                    break;
                case ".GAMBREL_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.GAMBREL_ROOF;
                    break;
                case ".MANSARD_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.MANSARD_ROOF;
                    break;
                case ".BARREL_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.BARREL_ROOF;
                    break;
                case ".RAINBOW_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.RAINBOW_ROOF;
                    break;
                case ".BUTTERFLY_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.BUTTERFLY_ROOF;
                    break;
                case ".PAVILION_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.PAVILION_ROOF;
                    break;
                case ".DOME_ROOF.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.DOME_ROOF;
                    break;
                case ".FREEFORM.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.FREEFORM;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcRoofTypeEnumEnum.NOTDEFINED;
                    break;
                // This covers null, empty, undotted and unknown names alike.
                default:
                    enumTypeConstant = IfcRoofTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        public static string EnumType2String(IfcRoofTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string, so it never appears as a dotted name.
            if (enumTypeConstant == IfcRoofTypeEnumEnum.EMPTY_STRING)
                return string.Empty;
            // For example, HIPPED_GABLE_ROOF becomes ".HIPPED_GABLE_ROOF.", which parses back to
            // the same member. A value outside the defined range makes GetName return null and
            // gives "..".
            var enumTypeName = '.' + System.Enum.GetName(typeof (IfcRoofTypeEnumEnum), enumTypeConstant) + '.';
            return enumTypeName;
        }
    }
}
