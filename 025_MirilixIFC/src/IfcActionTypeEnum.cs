using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    /// Enumeration types definitions for property values
    /// </summary>
    public class IfcActionTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// Members mirror the dotted names in the file; EMPTY_STRING stands for a value that is
        /// absent or unknown.
        /// </summary>
        public enum IfcActionTypeEnumEnum
        {
            PERMANENT_G,
            VARIABLE_Q,
            EXTRAORDINARY_A,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Must stay last and unmatched by any case, since it is the fallback for unknown text.
            /// </summary>
            EMPTY_STRING    // No val
        }
        public IfcActionTypeEnumEnum Value { get; set; }

        #region Constructors

        public IfcActionTypeEnum(int index = -1)
            :base(index)
        {
            // Starts as EMPTY_STRING until tokens are read.
            this.Value = IfcActionTypeEnumEnum.EMPTY_STRING;
        }

        public IfcActionTypeEnum(IFCObjectReference objectReference)
            :base(objectReference)
        {
            this.Value = IfcActionTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Builds the value straight from dotted text such as ".VARIABLE_Q.".
        /// </summary>
        public IfcActionTypeEnum(string enumTypeName, int index = -1)
            :base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }

        #endregion  // End of Constructors


        /// <summary>
        /// This function needs to be overriden by the derived class that has valid functions
        /// for generating its member values from the passed in the entityTokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves Value at EMPTY_STRING.
            if (null == entityTokens)
            {
                return;
            }

            // Invoke function on base class first
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Initialize this class' members

            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// This function takes the list of IFCEntityTokens and start from the position of the list
        /// to generate an IFCObject of this class type and proper properties' value initialized from 
        /// entityTokens.  The new position is updated to the position of the list where no
        /// properties are initialize by this function.
        /// </summary>
        public static IFCBasicObject GenerateIfcActionTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when there is nothing left to read.
            if (null == entityTokens || (position >= entityTokens.Count))
            {
                return null;
            }

            // Check if this is identified as an optional property
            if (entityTokens[position].IsOptional())
            {
                // An optional-value token is skipped so the caller's next property lines up.
                ++position;
                return null;
            }

            // Create a handler for this item
            // At this point, the position of the list should point to one of the following two cases:
            //      a. The name of this type.  i.e.  IfcAbsorbedDoseMeasure(1.0),    OR
            //      b. An element that is of a type (called Selection types) that has this type
            // as its base type.  i.e.  #10=IfcAbsorbedDoseMeasure(1.0) 
            // For case b, the SelectionType name replaces the name of this class.  In this
            // case, the next child of EntityTokenList should be of this class, and is still
            // identified by the name of this class

            // Get the first child at position from the passed in the list
            string token1 = entityTokens[position].EntityTokenBuffer;

            string typestring = IFCDataTransformation.GetType(token1);

            if (typestring == "IFCACTIONTYPEENUM")
            {
                // Moves past the type name to the list holding the value.
                ++position;

                // The current token def should be in the form of a EntityTokenList
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                // A name with no list after it gives null, with position already moved past the
                // name.
                if (null == list)
                {
                    return null;
                }

                // If we used the typestring as the name, then we need to process the list in full, since
                // different derived type for choice of this type can return a selection including possible 
                // this very type.
                IfcActionTypeEnum handler = new IfcActionTypeEnum(index);
                // The list's children are read with their own counter starting at 0.
                int newpos = 0;
                handler.GenerateMembersFromEntityTokens(list.Children, ref newpos);
                // The whole list counts as one token in the outer sequence.
                ++position; 
                return handler;
            }
            else
            {
                // See if the current token def is a Reference type first
                // This should include NULL value, since a null value is one of those defined a reference to null
                // type.
                int reference_index = IFCDataTransformation.GetReferenceIndex(token1);
                // A token carrying "#n" becomes a placeholder for entity n; only that one token is
                // consumed.
                if (reference_index >= 0)
                {
                    ++position;
                    // Return that we have an enum object reference
                    return new IfcActionTypeEnum(new IFCObjectReference(reference_index));
                }

                // This is Case b above.  At its point the passed in entityTokens
                // already point to the Enum type, which is a type with a string
                IfcActionTypeEnum handler = new IfcActionTypeEnum(index);
                // The enum text is taken straight from the outer tokens, moving the caller's
                // position by one.
                handler.GenerateMembersFromEntityTokens(entityTokens, ref position);

                return handler;
            }
        }


        /// <summary>
        /// Maps dotted text to a member; trimming and upper-casing let " .permanent_g. " match.
        /// </summary>
        public static IfcActionTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcActionTypeEnumEnum enumType = IfcActionTypeEnumEnum.EMPTY_STRING;
            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".PERMANENT_G." :
                    enumType = IfcActionTypeEnumEnum.PERMANENT_G;
                    break;
                case ".VARIABLE_Q." :
                    enumType = IfcActionTypeEnumEnum.VARIABLE_Q;
                    break;
                case ".EXTRAORDINARY_A." :
                    enumType = IfcActionTypeEnumEnum.EXTRAORDINARY_A;
                    break;
                case ".USERDEFINED." :
                    enumType = IfcActionTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED." :
                    enumType = IfcActionTypeEnumEnum.NOTDEFINED;
                    break;
                // Any unrecognised text gives EMPTY_STRING.
                default :
                    enumType = IfcActionTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        /// <summary>
        /// Inverse of String2EnumType; EMPTY_STRING gives an empty string.
        /// </summary>
        public static string EnumType2String(IfcActionTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcActionTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // The member name is wrapped in dots, so PERMANENT_G gives ".PERMANENT_G.".
            string enumTypeName = "." + Enum.GetName(typeof(IfcActionTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }   // End of IfcActionTypeEnum class
}   // End of Mirilix namespace
