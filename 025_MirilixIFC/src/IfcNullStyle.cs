/*
 * Models a value with two states, a null marker or an empty default, read from a list of entity
 * tokens. The static generator looks at the token at the current position and takes one of three
 * paths: a typed wrapper name followed by a child token list, a reference to another object, or a
 * bare value parsed in place. Each path moves the shared position past what it consumed.
 * String2EnumType and EnumType2String convert between the token text and the helper enum.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //Defined IFC data type without property
    public class IfcNullStyle : IFCBasicObject
    {
        //Data members
        public IfcNullStyleEnum Value { get; set; }

        //Constructors
        public IfcNullStyle(
            int index = -1
            ) : base(index)
        {
            // The enum's zero value is NULL, so without this assignment a new object would start
            // as NULL rather than in the empty state.
            Value = IfcNullStyleEnum.EMPTY_STRING;
        }

        public IfcNullStyle(
            IFCObjectReference objectReference
            ) : base(objectReference)
        {
            Value = IfcNullStyleEnum.EMPTY_STRING;
        }

        public IfcNullStyle(
            string enumTypeName,
            int index = -1
            ) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }


        //Member Functions
        protected override void GenerateMembersFromEntityTokens(
        List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads exactly one token after the base attributes and advances position by one; for
            // example ".NULL." becomes NULL and any other text becomes EMPTY_STRING.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcNullStyleFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1
            )
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            // An optional token yields no object but is still consumed, so the caller's next
            // attribute starts on the following token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcNullStyle ifcNullStyle = new IfcNullStyle(index);

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string parseResult = IFCDataTransformation.GetType(entityToken);
            if (parseResult == "IFCNULLSTYLE")
            {
                // The wrapper form takes two tokens, the type name and then a child list; children
                // are parsed from index 0 in their own list, and the outer position is moved past
                // the list afterwards.
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == tokenList)
                    return null;

                int positionSub = 0;
                ifcNullStyle.GenerateMembersFromEntityTokens(tokenList.Children, ref positionSub);
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcNullStyle(new IFCObjectReference(referenceIndex));
                }

                //It is a wrapped Select type not appeared as "IFCNULLSTYLE(...)", so back to the current position.
                ifcNullStyle.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcNullStyle;
        }

        public static IfcNullStyleEnum String2EnumType(string enumTypeName)
        {
            IfcNullStyleEnum type = IfcNullStyleEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // Matching uses the trimmed, upper-cased text, so " .null. " maps to NULL; null, empty
            // and all other text map to EMPTY_STRING.
            if (enumTypeName == ".NULL.")
            {
                type = IfcNullStyleEnum.NULL;
            }
            else
            {
                type = IfcNullStyleEnum.EMPTY_STRING;
            }

            return type;
        }

        public static string EnumType2String(IfcNullStyleEnum enumTypeConstant)
        {
            // EMPTY_STRING writes as an empty string, while NULL writes as ".NULL.", which
            // String2EnumType reads back to NULL.
            if (enumTypeConstant == IfcNullStyleEnum.EMPTY_STRING)
                return string.Empty;

            string str = "." + Enum.GetName(typeof(IfcNullStyleEnum), enumTypeConstant) + ".";
            return str;
        }

        //Helper enum
        public enum IfcNullStyleEnum
        {
             NULL,
             EMPTY_STRING
        }
    }
}
