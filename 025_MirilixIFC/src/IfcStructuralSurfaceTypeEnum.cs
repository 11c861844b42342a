/*
 * Holds one value of the structural surface type enumeration, with EMPTY_STRING meaning no
 * matching value. String2EnumType maps dotted token text such as .SHELL. to the enum, and
 * EnumType2String maps it back. The static generator accepts three forms. A typed form has its
 * value inside the following token list. A reference becomes a stub. A bare value token is read in
 * place.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcStructuralSurfaceTypeEnum : IFCBasicObject
    {

        public enum IfcStructuralSurfaceTypeEnumEnum
        {

			BENDING_ELEMENT,
			MEMBRANE_ELEMENT,
			SHELL,
			USERDEFINED,
			NOTDEFINED,
		
            /// <summary>
            /// The value given to new instances and returned for text that matches no case.
            /// </summary>
            EMPTY_STRING 
        }

        public IfcStructuralSurfaceTypeEnumEnum Value { get; set; }


        public IfcStructuralSurfaceTypeEnum(int index = -1) : base(index)
        {
            Value = IfcStructuralSurfaceTypeEnumEnum.EMPTY_STRING;
        }

        public IfcStructuralSurfaceTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcStructuralSurfaceTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Builds the value directly from token text by way of String2EnumType.
        /// </summary>
        public IfcStructuralSurfaceTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }


        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // After the base call, the token at position is taken as the value and position moves
            // past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);

        }


        /// <summary>
        /// Generates an instance of IfcStructuralSurfaceTypeEnum and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralSurfaceTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

             if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The instance is built before the form is known, so the typed and bare paths share
            // it. The reference path discards it.
            IfcStructuralSurfaceTypeEnum entity = new IfcStructuralSurfaceTypeEnum(index);
            string token = entityTokens[position].EntityTokenBuffer;
            string tokenEntityType = IFCDataTransformation.GetType(token);

            // Typed form: position steps past the type name, the list's children are parsed with
            // their own cursor, and position then steps past the list. That is two tokens in all.
            // A missing list returns null after only the type name is consumed.
            if (tokenEntityType == "IFCSTRUCTURALSURFACETYPEENUM")
            {
                position++;
                IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
                if (eTList == null) { return null; }

                int tokenPosition = 0;
                entity.GenerateMembersFromEntityTokens(eTList.Children, ref tokenPosition);

                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralSurfaceTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // Bare value: parsed straight from the outer list, consuming the single value
                // token.
                entity.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return entity;
        }

        #endregion GenerateMembersFromEntityTokens


        public static IfcStructuralSurfaceTypeEnumEnum String2EnumType(string enumTypeName)
        {

            IfcStructuralSurfaceTypeEnumEnum r  = IfcStructuralSurfaceTypeEnumEnum.EMPTY_STRING;

            // Null or empty text skips trimming and falls to the default case, because a C# switch
            // on a null string matches no case label. Example: " .shell. " becomes ".SHELL." and
            // maps to SHELL, while "SHELL" without dots maps to EMPTY_STRING.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {

                case ".BENDING_ELEMENT.":
                r = IfcStructuralSurfaceTypeEnumEnum.BENDING_ELEMENT;
                break;
                
                case ".MEMBRANE_ELEMENT.":
                r = IfcStructuralSurfaceTypeEnumEnum.MEMBRANE_ELEMENT;
                break;
                
                case ".SHELL.":
                r = IfcStructuralSurfaceTypeEnumEnum.SHELL;
                break;
                
                case ".USERDEFINED.":
                r = IfcStructuralSurfaceTypeEnumEnum.USERDEFINED;
                break;
                
                case ".NOTDEFINED.":
                r = IfcStructuralSurfaceTypeEnumEnum.NOTDEFINED;
                break;
                
                default:
                r = IfcStructuralSurfaceTypeEnumEnum.EMPTY_STRING;
                break;
            }

            return r;
        }


        public static string EnumType2String(IfcStructuralSurfaceTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING gives empty text, which String2EnumType maps back to EMPTY_STRING.
            // Other values get the member name between dots, so SHELL becomes ".SHELL.", which
            // maps back to SHELL.
            if (enumTypeConstant == IfcStructuralSurfaceTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string s = "." + System.Enum.GetName(typeof(IfcStructuralSurfaceTypeEnumEnum), enumTypeConstant) + ".";

            return s;
        }
    }
}
