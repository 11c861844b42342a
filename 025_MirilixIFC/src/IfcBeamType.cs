/*
 * Parses a beam type together with its PredefinedType attribute, and the IfcBeamTypeEnum wrapper
 * that holds that attribute as one of a fixed set of dotted literals. The type's factory consumes
 * a type token plus a nested attribute list: inherited attributes are read first and the
 * predefined type last, through the enum's own factory, all on one shared cursor. Either object
 * may come back as a placeholder holding only a reference index, which ResolveReferences later
 * replaces using a dictionary of parsed objects keyed by index. The enum also converts between its
 * dotted text form and the nested IfcBeamTypeEnumEnum in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;


namespace Mirilix.IFC
{
    /////////////////////////////////////////////////////////////////////
    public class IfcBeamType : IfcBuildingElementType
    {
        public IfcBeamType(int index = -1) : base(index)
        {
        }

        public IfcBeamType(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #region Properties &  Variables
        public IfcBeamTypeEnum PredefinedType { get; set; }
        #endregion // Properties &  Variables

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes must be read first because the cursor is shared, and the predefined
            // type is the attribute that follows them in the list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The enum factory returns null for an optional token or a list past its end, so
            // PredefinedType can stay null after parsing.
            PredefinedType = (IfcBeamTypeEnum)IfcBeamTypeEnum.GenerateIfcBeamTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcBeamTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (IFCDataTransformation.GetType(entityTokenBuffer) == "IFCBEAMTYPE")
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
                    return new IfcBeamType(new Data.IFCObjectReference(referenceIndex1));
                }
            }

            // The cursor is here either on the list after the type token or, when the token
            // matched neither the type nor a reference, still on that token, which is then tried
            // as the list.
            IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
            if (entity == null)
                return null;

            IfcBeamType returnObject = new IfcBeamType(index);

            position++;
            int i = 0;
            returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
            return returnObject;
        }// public static IFCBasicObject GenerateIfcBeamTypeFromEntityTokenList()

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Note: The ancestor function call should be the first
            base.ResolveReferences(objectDictionary);

            #region PredefinedType
            // PredefinedType is of type IfcBeamTypeEnum
            int referenceIndex = 0;
            // Only a placeholder made from a reference is swapped; a value parsed inline is kept
            // as it is.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                // A reference index that is absent from the dictionary clears the attribute to
                // null instead of leaving an unresolved placeholder.
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The as cast gives null when the indexed object is not an
                        // IfcBeamTypeEnum.
                        PredefinedType = objectDictionary[referenceIndex] as IfcBeamTypeEnum;
                    }
                    else
                    {
                        // For a select type, a fresh wrapper is built with the reference index as
                        // its own index and then resolved against the same dictionary.
                        PredefinedType = new IfcBeamTypeEnum(referenceIndex);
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

    }//public class IfcBeamType : IfcBuildingElementType

    public class IfcBeamTypeEnum : IFCBasicObject
    {
        #region Properties &  Variables
        public IfcBeamTypeEnumEnum Value { get; set; }
        #endregion // Properties &  Variables

        public IfcBeamTypeEnum(int index = -1)
            : base(index)
        {
            // EMPTY_STRING marks that no literal has been read yet.
            Value = IfcBeamTypeEnumEnum.EMPTY_STRING;
        }

        public IfcBeamTypeEnum(Data.IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcBeamTypeEnumEnum.EMPTY_STRING;
        }

        public IfcBeamTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Takes the token at the cursor as the literal and advances past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Accepts three shapes: a wrapped IFCBEAMTYPEENUM form followed by an attribute list, a
        /// reference that yields a placeholder, or a bare literal read straight from the outer list
        /// at the cursor.
        /// </summary>
        public static IFCBasicObject GenerateIfcBeamTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcBeamTypeEnum returnObject = new IfcBeamTypeEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);

            if (typeStr == "IFCBEAMTYPEENUM")
            {
                position++;
                IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
                // Returns null with the cursor already moved onto the token after the type token.
                if (entity == null)
                    return null;

                int i = 0;
                returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
                // Steps past the attribute list, so the wrapped form consumes two tokens in all.
                position++;
            }
            else
            {
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBeamTypeEnum(new Data.IFCObjectReference(referenceIndex1));
                }
                else
                {
                    // For a bare literal, such as a token '.JOIST.', the base members are read and
                    // then the literal, and the cursor ends past the literal.
                    returnObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return returnObject;
        }// public static IFCBasicObject GenerateIfcBeamTypeEnumFromEntityTokenList()

        public static IfcBeamTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcBeamTypeEnumEnum enumType;
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".BEAM.":
                    enumType = IfcBeamTypeEnumEnum.BEAM;
                    break;
                case ".JOIST.":
                    enumType = IfcBeamTypeEnumEnum.JOIST;
                    break;
                case ".LINTEL.":
                    enumType = IfcBeamTypeEnumEnum.LINTEL;
                    break;
                case ".T_BEAM.":
                    enumType = IfcBeamTypeEnumEnum.T_BEAM;
                    break;
                case ".USERDEFINED.":
                    enumType = IfcBeamTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcBeamTypeEnumEnum.NOTDEFINED;
                    break;

                // Any unknown literal, or null or empty text, maps to EMPTY_STRING instead of
                // throwing.
                default:
                    enumType = IfcBeamTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        public static string EnumType2String(IfcBeamTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string, so it never appears as '.EMPTY_STRING.'.
            if(enumTypeConstant == IfcBeamTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            string returnString;
            // Wraps the member name in dots, so that LINTEL becomes '.LINTEL.', the same form
            // String2EnumType accepts.
            returnString = "." + Enum.GetName(typeof(IfcBeamTypeEnumEnum), enumTypeConstant) + ".";
            return returnString;
        }

        public enum IfcBeamTypeEnumEnum
        {
            BEAM,
            JOIST,
            LINTEL,
            T_BEAM,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }
    }//public class IfcBeamTypeEnum : IFCBasicObject
}
