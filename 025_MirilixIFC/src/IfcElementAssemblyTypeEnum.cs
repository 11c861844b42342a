/*
 * Wraps the IfcElementAssemblyTypeEnumEnum constants as a parseable object and converts between
 * them and their dotted token text. The static factory accepts three forms: a named form whose
 * bracketed list holds the value, a reference token that gives a placeholder, or a bare value
 * token read straight from the flat list. Outside the reference case,
 * GenerateMembersFromEntityTokens lets the base read first and then turns the next token into
 * Value through String2EnumType. EnumType2String is its inverse, so every constant round-trips,
 * EMPTY_STRING by way of the empty string.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementAssemblyTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the fallback for null, empty or unrecognised text. It is also the
        /// starting Value for both constructors that take no name.
        /// </summary>
        public enum IfcElementAssemblyTypeEnumEnum : int
        {
			ACCESSORY_ASSEMBLY,
			ARCH,
			BEAM_GRID,
			BRACED_FRAME,
			GIRDER,
			REINFORCEMENT_UNIT,
			RIGID_FRAME,
			SLAB_FIELD,
			TRUSS,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
        }
		#region cons

        public IfcElementAssemblyTypeEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcElementAssemblyTypeEnumEnum.EMPTY_STRING;
        }

        public IfcElementAssemblyTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcElementAssemblyTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Value comes from String2EnumType, so an unknown name gives EMPTY_STRING and does not
        /// throw.
        /// </summary>
        public IfcElementAssemblyTypeEnum(String enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = IfcElementAssemblyTypeEnum.String2EnumType(enumTypeName);
        }
        #endregion
        public IfcElementAssemblyTypeEnumEnum Value
        {
            get;
            set;
        }

        #region methods

        /// <summary>
        /// Reads exactly one token after the base members and moves position past it. That token's
        /// text is matched without regard to case once trimmed.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = IfcElementAssemblyTypeEnum.String2EnumType( entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Unlike the entity factories, this one creates the object, carrying index, before
        /// branching. If no token list follows the type name it returns null, with position already
        /// moved past the name.
        /// </summary>
        public static IFCBasicObject GenerateIfcElementAssemblyTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcElementAssemblyTypeEnum resObject = new IfcElementAssemblyTypeEnum(index);
            String tokenBuffer = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(tokenBuffer);
            // Named form: skip the type name, parse the value from the list's children, then step
            // past the list. For example, starting at position 4, position ends at 6.
            if (type == "IFCELEMENTASSEMBLYTYPEENUM")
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
                    return new IfcElementAssemblyTypeEnum(new IFCObjectReference(objRefIndex));
                }
                else
                {
                    // Bare value: the token at position is itself the dotted text and is consumed
                    // from the outer list.
                    resObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
            return resObject;
        }

		public static IfcElementAssemblyTypeEnumEnum String2EnumType(String enumTypeName)
        {
			IfcElementAssemblyTypeEnumEnum enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.EMPTY_STRING;
			// Null or empty input skips the normalising step and falls to the default case.
			// Otherwise " .arch. " becomes ".ARCH." and maps to ARCH. The dots are part of every
			// case label, so "ARCH" alone gives EMPTY_STRING.
			if(!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch(enumTypeName)
			{
				case ".ACCESSORY_ASSEMBLY." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.ACCESSORY_ASSEMBLY;
					break;
				case ".ARCH." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.ARCH;
					break;
				case ".BEAM_GRID." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.BEAM_GRID;
					break;
				case ".BRACED_FRAME." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.BRACED_FRAME;
					break;
				case ".GIRDER." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.GIRDER;
					break;
				case ".REINFORCEMENT_UNIT." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.REINFORCEMENT_UNIT;
					break;
				case ".RIGID_FRAME." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.RIGID_FRAME;
					break;
				case ".SLAB_FIELD." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.SLAB_FIELD;
					break;
				case ".TRUSS." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.TRUSS;
					break;
				case ".USERDEFINED." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED." : enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.NOTDEFINED;
					break;
				default:
					enumType = IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumType;
		}

		public static String EnumType2String(IfcElementAssemblyTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcElementAssemblyTypeEnum.IfcElementAssemblyTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
			// Enum.GetName gives the constant's identifier, so GIRDER becomes ".GIRDER.", which is
			// exactly the text String2EnumType accepts.
			String nameOfTheEnum = "." + System.Enum.GetName(typeof(IfcElementAssemblyTypeEnumEnum), enumTypeConstant) + ".";
			return nameOfTheEnum;
		}
		#endregion methods
    }
}
