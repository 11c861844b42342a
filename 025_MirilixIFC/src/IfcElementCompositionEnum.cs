/*
 * Wraps the IfcElementCompositionEnumEnum constants as a parseable object and maps them to and
 * from dotted token text. The static factory accepts a named form whose list holds the value, a
 * reference token that yields a placeholder, or a bare value token consumed from the flat list.
 * Outside the reference case, GenerateMembersFromEntityTokens lets the base read first and then
 * passes one token through String2EnumType. EnumType2String reverses that mapping, with
 * EMPTY_STRING becoming the empty string.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementCompositionEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING covers missing and unrecognised text, and it is the starting Value for the
        /// constructors that take no name.
        /// </summary>
        public enum IfcElementCompositionEnumEnum : int
        {
			COMPLEX,
			ELEMENT,
			PARTIAL,
			EMPTY_STRING
        }
		#region cons

        public IfcElementCompositionEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcElementCompositionEnumEnum.EMPTY_STRING;
        }

        public IfcElementCompositionEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcElementCompositionEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Unknown or null names leave Value as EMPTY_STRING, because String2EnumType falls to its
        /// default case.
        /// </summary>
        public IfcElementCompositionEnum(String enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = IfcElementCompositionEnum.String2EnumType(enumTypeName);
        }
        #endregion
        public IfcElementCompositionEnumEnum Value
        {
            get;
            set;
        }

        #region methods

        /// <summary>
        /// Consumes exactly one token after the base members, advancing position by one.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = IfcElementCompositionEnum.String2EnumType( entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// The object is created with index before branching. A reference token discards it in
        /// favour of a placeholder, and a missing list after the type name returns null.
        /// </summary>
        public static IFCBasicObject GenerateIfcElementCompositionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            IfcElementCompositionEnum resObject = new IfcElementCompositionEnum(index);
            String tokenBuffer = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(tokenBuffer);
            // Named form: position moves past the name, the value is read from the list's
            // children, and position then moves past the list, two steps in all.
            if (type == "IFCELEMENTCOMPOSITIONENUM")
            {
                position = position + 1;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null;

                int subPosition = 0;
                resObject.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
                position = position + 1;
            }
            else
            {

                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcElementCompositionEnum(new IFCObjectReference(objRefIndex));
                }
                else
                {
                    // Bare value: the current token's text is read as the value straight from the
                    // outer list.
                    resObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
            return resObject;
        }

		public static IfcElementCompositionEnumEnum String2EnumType(String enumTypeName)
        {
			IfcElementCompositionEnumEnum enumType = IfcElementCompositionEnum.IfcElementCompositionEnumEnum.EMPTY_STRING;
			// Null or empty text goes straight to the default case. Otherwise " .partial. " is
			// trimmed and upper-cased to ".PARTIAL." and maps to PARTIAL. "COMPLEX" without dots
			// matches no case and gives EMPTY_STRING.
			if(!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch(enumTypeName)
			{
				case ".COMPLEX." : enumType = IfcElementCompositionEnum.IfcElementCompositionEnumEnum.COMPLEX;
					break;
				case ".ELEMENT." : enumType = IfcElementCompositionEnum.IfcElementCompositionEnumEnum.ELEMENT;
					break;
				case ".PARTIAL." : enumType = IfcElementCompositionEnum.IfcElementCompositionEnumEnum.PARTIAL;
					break;
				default:
					enumType = IfcElementCompositionEnum.IfcElementCompositionEnumEnum.EMPTY_STRING;
					break;
			}
			return enumType;
		}

		public static String EnumType2String(IfcElementCompositionEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcElementCompositionEnum.IfcElementCompositionEnumEnum.EMPTY_STRING)
				return string.Empty;
			// ELEMENT becomes ".ELEMENT.", the same text String2EnumType maps back to ELEMENT.
			String nameOfTheEnum = "." + System.Enum.GetName(typeof(IfcElementCompositionEnumEnum), enumTypeConstant) + ".";
			return nameOfTheEnum;
		}
		#endregion methods
    }
}
