/*
 * Stores one layer set direction (AXIS1, AXIS2 or AXIS3) and maps it to and from the dotted token
 * text. The factory consumes an optional marker and returns null, turns a reference into a
 * placeholder holding just the index, reads a typed form from its child list, and otherwise reads
 * the current token as the value. Unrecognized text becomes EMPTY_STRING rather than raising an
 * error.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using static Mirilix.IFC.IFCDataTransformation;
namespace Mirilix.IFC
{
    /// <remarks>
    /// ENUMERATION OF (AXIS1, AXIS2, AXIS3);
    /// </remarks>
 public class IfcLayerSetDirectionEnum : IFCBasicObject
    {
        public IfcLayerSetDirectionEnumEnum Value { get; set; }
        public IfcLayerSetDirectionEnum(int index = -1) : base(index)
        {
            // EMPTY_STRING marks an object whose direction has not been read yet.
            Value = IfcLayerSetDirectionEnumEnum.EMPTY_STRING;
        }

	    public IfcLayerSetDirectionEnum(IFCObjectReference objectReference) : base(objectReference)
	    {
		    Value = IfcLayerSetDirectionEnumEnum.EMPTY_STRING;
	    }

	    public IfcLayerSetDirectionEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
					return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Reads the token at position after the base members, then moves one past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

	    public static IFCBasicObject GenerateIfcLayerSetDirectionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
	    {
		    if ((null == entityTokens) || (position >= entityTokens.Count))
			    return null;

		    if (entityTokens[position].IsOptional())
		    {
			    position++;
			    return null;
		    }

		    IfcLayerSetDirectionEnum ifcLayerSetDirectionEnum = new IfcLayerSetDirectionEnum(index);
		    string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
		    string dataType = IFCDataTransformation.GetType(entityTokenBuffer);
		    if (dataType == "IFCLAYERSETDIRECTIONENUM")
		    {
			    position++;
			    // The typed form keeps its value in the next token's children; if that token is
			    // not a list, parsing ends with null.
			    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
				    return null;

			    int i = 0;
			    ifcLayerSetDirectionEnum.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
			    position++; // skip '); '
		    }
		    else
		    {
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLayerSetDirectionEnum(new IFCObjectReference(referenceIndex));

			    }
				ifcLayerSetDirectionEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
		    }
		    return ifcLayerSetDirectionEnum;
	    }

	    /// <summary>
	    /// Input is trimmed and upper-cased first, so ".axis2." matches ".AXIS2." and yields AXIS2.
	    /// Text without the surrounding dots, empty text and null all return EMPTY_STRING.
	    /// </summary>
	    public static IfcLayerSetDirectionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcLayerSetDirectionEnumEnum enumType = IfcLayerSetDirectionEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim();
                enumTypeName = enumTypeName.ToUpper();
            }
            switch (enumTypeName)
            {
                case ".AXIS1.":
                    enumType = IfcLayerSetDirectionEnumEnum.AXIS1;
                    break;
                case ".AXIS2.":
                    enumType = IfcLayerSetDirectionEnumEnum.AXIS2;
                    break;
                case ".AXIS3.":
                    enumType = IfcLayerSetDirectionEnumEnum.AXIS3;
                    break;

                default:
                    enumType = IfcLayerSetDirectionEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        /// <summary>
        /// AXIS3 becomes ".AXIS3." and EMPTY_STRING becomes an empty string, so an unrecognized
        /// input read earlier is written back as nothing.
        /// </summary>
        public static string EnumType2String(IfcLayerSetDirectionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcLayerSetDirectionEnumEnum.EMPTY_STRING)
                return string.Empty;
            string enumTypeName = "." + Enum.GetName(typeof(IfcLayerSetDirectionEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }

        /// <summary>
        /// AXIS1 is 0, AXIS2 is 1, AXIS3 is 2 and EMPTY_STRING is 3.
        /// </summary>
        public enum IfcLayerSetDirectionEnumEnum : int
        {
            AXIS1 = 0,
            AXIS2,
            AXIS3,
            /// <summary>
            /// this is for import only
            /// </summary>
            EMPTY_STRING
        };
    }
}
