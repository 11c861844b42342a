/*
 * Parses a boiler type with its PredefinedType attribute, and the IfcBoilerTypeEnum wrapper that
 * stores that attribute as one of a few dotted literals. Inherited attributes come first on the
 * shared cursor, then the enum factory reads the predefined type. Both classes may produce
 * placeholders holding only a reference index, and ResolveReferences replaces them after parsing
 * from a dictionary keyed by index. The enum maps text such as '.STEAM.' to IfcBoilerTypeEnumEnum
 * and back, using EMPTY_STRING for text it does not know.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;


namespace Mirilix.IFC
{
    /////////////////////////////////////////////////////////////////////
    public class IfcBoilerType : IfcEnergyConversionDeviceType
    {
        public IfcBoilerType(int index = -1) : base(index)
        {
        }

        public IfcBoilerType(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #region Properties &  Variables
        public IfcBoilerTypeEnum PredefinedType { get; set; }
        #endregion // Properties &  Variables

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Must run before PredefinedType is read, since the base attributes precede it on the
            // shared cursor.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // PredefinedType is null here when its token was optional.
            PredefinedType = (IfcBoilerTypeEnum)IfcBoilerTypeEnum.GenerateIfcBoilerTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcBoilerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            if (IFCDataTransformation.GetType(entityTokenBuffer) == "IFCBOILERTYPE")
            {
                position++;
            }
            else
            {
                // In this case, entityToken is a reference
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBoilerType(new Data.IFCObjectReference(referenceIndex1));
                }
            }

            // The cursor is here either on the list after the type token or, when the token was
            // neither that type nor a reference, still on that token.
            IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
            if (entity == null)
                return null;

            IfcBoilerType returnObject = new IfcBoilerType(index);

            position++;
            int i = 0;
            // Attribute children are parsed with their own cursor starting at 0, so the outer
            // cursor has already moved past the list.
            returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
            return returnObject;
        }// public static IFCBasicObject GenerateIfcBoilerTypeFromEntityTokenList()

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Note: The ancestor function call should be the first
            base.ResolveReferences(objectDictionary);

            #region PredefinedType
            // PredefinedType is of type IfcBoilerTypeEnum
            int referenceIndex = 0;
            // An attribute parsed inline is not a reference and is left untouched.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                // An index absent from the dictionary sets PredefinedType to null.
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The as cast gives null when the indexed object is of another type.
                        PredefinedType = objectDictionary[referenceIndex] as IfcBoilerTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new wrapper takes the reference index as its own
                        // index and is resolved recursively.
                        PredefinedType = new IfcBoilerTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null;
                }
            }
            #endregion // PredefinedType

        }//public void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)

    }//public class IfcBoilerType : IfcEnergyConversionDeviceType

    public class IfcBoilerTypeEnum : IFCBasicObject
    {
        #region Properties &  Variables
        public IfcBoilerTypeEnumEnum Value { get; set; }
        #endregion // Properties &  Variables

        public IfcBoilerTypeEnum(int index = -1)
            : base(index)
        {
            // EMPTY_STRING marks that no literal has been read yet.
            Value = IfcBoilerTypeEnumEnum.EMPTY_STRING;
        }

        public IfcBoilerTypeEnum(Data.IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcBoilerTypeEnumEnum.EMPTY_STRING;
        }

        public IfcBoilerTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads the token at the cursor as the literal and moves the cursor one step.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// For example, '.WATER.' at the cursor gives WATER and one step, a reference gives a
        /// placeholder and one step, and IFCBOILERTYPEENUM followed by a list gives a value read
        /// from the list and two steps.
        /// </summary>
        public static IFCBasicObject GenerateIfcBoilerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcBoilerTypeEnum returnObject = new IfcBoilerTypeEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);

            if (typeStr == "IFCBOILERTYPEENUM")
            {
                position++;
                IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
                // Returns null with the cursor already moved past the type token.
                if (entity == null)
                    return null;

                int i = 0;
                returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
                position++;
            }
            else
            {
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBoilerTypeEnum(new Data.IFCObjectReference(referenceIndex1));
                }
                else
                {
                    // For a bare literal, the base members are read and then the literal, directly
                    // from the outer list.
                    returnObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return returnObject;
        }// public static IFCBasicObject GenerateIfcBoilerTypeEnumFromEntityTokenList()

        public static IfcBoilerTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcBoilerTypeEnumEnum enumType;
            // Trimming and upper-casing let ' .steam. ' match '.STEAM.'; null or empty text
            // reaches the default case unchanged.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".WATER.":
                    enumType = IfcBoilerTypeEnumEnum.WATER;
                    break;
                case ".STEAM.":
                    enumType = IfcBoilerTypeEnumEnum.STEAM;
                    break;
                case ".USERDEFINED.":
                    enumType = IfcBoilerTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcBoilerTypeEnumEnum.NOTDEFINED;
                    break;

                // Unknown text maps to EMPTY_STRING rather than throwing.
                default:
                    enumType = IfcBoilerTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        public static string EnumType2String(IfcBoilerTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING becomes an empty string, so it is never written as '.EMPTY_STRING.'.
            if(enumTypeConstant == IfcBoilerTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            string returnString;
            // Wraps the member name in dots, so USERDEFINED becomes '.USERDEFINED.', which
            // String2EnumType maps back to the same member.
            returnString = "." + Enum.GetName(typeof(IfcBoilerTypeEnumEnum), enumTypeConstant) + ".";
            return returnString;
        }

        public enum IfcBoilerTypeEnumEnum
        {
            WATER,
            STEAM,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }
    }//public class IfcBoilerTypeEnum : IFCBasicObject
}
