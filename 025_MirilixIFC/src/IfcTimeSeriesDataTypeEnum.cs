/*
 * Wraps the time series data type enumeration so it can be parsed from tokens and written back in
 * its dotted text form. A value is read from a single token whose text is trimmed, upper-cased and
 * matched against the dotted names. Anything unrecognised maps to EMPTY_STRING, which
 * EnumType2String turns back into an empty string. The generator also accepts the value wrapped in
 * the type's name, or a reference to be resolved later.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcTimeSeriesDataTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING (7) is placed last and stands for no recognised value. The other names
        /// match the dotted tokens without their dots.
        /// </summary>
        public enum IfcTimeSeriesDataTypeEnumEnum
        {
            CONTINUOUS = 0,
            DISCRETE,
            DISCRETEBINARY,
            PIECEWISEBINARY,
            PIECEWISECONSTANT,
            PIECEWISECONTINUOUS,
            NOTDEFINED,
            EMPTY_STRING,
        } // end enum IfcTimeSeriesDataTypeEnumEnum

        /// <summary>
        /// The value starts as EMPTY_STRING in both the index and the reference constructors, so an
        /// unparsed object reports no value.
        /// </summary>
        public IfcTimeSeriesDataTypeEnumEnum Value { get; set; }

        public IfcTimeSeriesDataTypeEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcTimeSeriesDataTypeEnumEnum.EMPTY_STRING;
        }

        public IfcTimeSeriesDataTypeEnum(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcTimeSeriesDataTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// This constructor builds directly from text, using the same mapping as parsing. Example:
        /// ".discrete." gives DISCRETE.
        /// </summary>
        public IfcTimeSeriesDataTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = IfcTimeSeriesDataTypeEnum.String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Unlike the numeric measures, exactly one token is consumed here, through the
            // post-increment, after the base attributes.
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcTimeSeriesDataTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // The created object is returned by the wrapped and bare-token paths; a reference
            // produces a separate placeholder.
            IfcTimeSeriesDataTypeEnum obj = new IfcTimeSeriesDataTypeEnum(index);
            string line = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(line);
            // In the wrapped form, the enumeration token sits inside the list after the name, so
            // it is read from the list's children at index 0.
            if ("IFCTIMESERIESDATATYPEENUM" == entityName)
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                {
                    return null;
                }
                int tempPosition = 0;
                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
                position++;
                return obj;
            }
            // A non-negative index makes this a placeholder that keeps EMPTY_STRING as its value.
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(line);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcTimeSeriesDataTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
            }
            // As the fallback, the current token itself holds the dotted name.
            obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            return obj;
        }

        /// <summary>
        /// Maps dotted text to a constant. Null, empty and unknown text all give EMPTY_STRING,
        /// because a null string falls through the switch to its default.
        /// </summary>
        public static IfcTimeSeriesDataTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcTimeSeriesDataTypeEnumEnum enumType = IfcTimeSeriesDataTypeEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Normalising the text lets " .piecewiseconstant. " match ".PIECEWISECONSTANT."
                // and return PIECEWISECONSTANT.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".CONTINUOUS.":
                    enumType = IfcTimeSeriesDataTypeEnumEnum.CONTINUOUS;
                    break;
                case ".DISCRETE.":
                    enumType = IfcTimeSeriesDataTypeEnumEnum.DISCRETE;
                    break;
                case ".DISCRETEBINARY.":
                    enumType = IfcTimeSeriesDataTypeEnumEnum.DISCRETEBINARY;
                    break;
                case ".PIECEWISEBINARY.":
                    enumType = IfcTimeSeriesDataTypeEnumEnum.PIECEWISEBINARY;
                    break;
                case ".PIECEWISECONSTANT.":
                    enumType = IfcTimeSeriesDataTypeEnumEnum.PIECEWISECONSTANT;
                    break;
                case ".PIECEWISECONTINUOUS.":
                    enumType = IfcTimeSeriesDataTypeEnumEnum.PIECEWISECONTINUOUS;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcTimeSeriesDataTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumType = IfcTimeSeriesDataTypeEnumEnum.EMPTY_STRING;
                    break;
            } // end switch
            return enumType;
        } // end method String2EnumType

        /// <summary>
        /// Produces the dotted form that String2EnumType accepts, so the two round-trip. For
        /// example, NOTDEFINED becomes ".NOTDEFINED.".
        /// </summary>
        public static string EnumType2String(IfcTimeSeriesDataTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string rather than ".EMPTY_STRING.", so it is
            // never output as a dotted name.
            if (IfcTimeSeriesDataTypeEnumEnum.EMPTY_STRING == enumTypeConstant)
            {
                return string.Empty;
            }
            string enumName = "." + System.Enum.GetName(typeof(IfcTimeSeriesDataTypeEnum.IfcTimeSeriesDataTypeEnumEnum), enumTypeConstant) + ".";
            return enumName;
        } // end method EnumType2String
    }// end class IfcTimeSeriesDataTypeEnum
} // end namespace Mirilix.IFC
