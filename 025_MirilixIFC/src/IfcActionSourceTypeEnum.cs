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
    public class IfcActionSourceTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// Members mirror the dotted names in the file; EMPTY_STRING stands for a value that is
        /// absent or unknown.
        /// </summary>
        public enum IfcActionSourceTypeEnumEnum
        {
            DEAD_LOAD_G,
            COMPLETION_G1,
            LIVE_LOAD_Q,
            SNOW_S,
            WIND_W,
            PRESTRESSING_P,
            SETTLEMENT_U,
            TEMPERATURE_T,
            EARTHQUAKE_E,
            FIRE,
            IMPULSE,
            IMPACT,
            TRANSPORT,
            ERECTION,
            PROPPING,
            SYSTEM_IMPERFECTION,
            SHRINKAGE,
            CREEP,
            LACK_OF_FIT,
            BUOYANCY,
            ICE,
            CURRENT,
            WAVE,
            RAIN,
            BRAKES,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Must stay last and unmatched by any case, since it is the fallback for unknown text.
            /// </summary>
            EMPTY_STRING    // No val
        }
        public IfcActionSourceTypeEnumEnum Value { get; set; }

        #region Constructors

        public IfcActionSourceTypeEnum(int index = -1)
            :base(index)
        {
            // Starts as EMPTY_STRING until tokens are read.
            this.Value = IfcActionSourceTypeEnumEnum.EMPTY_STRING;
        }

        public IfcActionSourceTypeEnum(IFCObjectReference objectReference)
            :base(objectReference)
        {
            this.Value = IfcActionSourceTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Builds the value straight from dotted text such as ".FIRE.".
        /// </summary>
        public IfcActionSourceTypeEnum(string enumTypeName, int index = -1)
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
        public static IFCBasicObject GenerateIfcActionSourceTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // A typed form carries the enum text inside a list after the name.
            if (typestring == "IFCACTIONSOURCETYPEENUM")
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
                IfcActionSourceTypeEnum handler = new IfcActionSourceTypeEnum(index);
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
                    return new IfcActionSourceTypeEnum(new IFCObjectReference(reference_index));
                }

                // This is Case b above.  At its point the passed in entityTokens
                // already point to the Enum type, which is a type with a string
                IfcActionSourceTypeEnum handler = new IfcActionSourceTypeEnum(index);
                // The enum text is taken straight from the outer tokens, moving the caller's
                // position by one.
                handler.GenerateMembersFromEntityTokens(entityTokens, ref position);

                return handler;
            }
        }


        /// <summary>
        /// Maps dotted text to a member; trimming and upper-casing let " .fire. " match ".FIRE.".
        /// </summary>
        public static IfcActionSourceTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcActionSourceTypeEnumEnum enumType = IfcActionSourceTypeEnumEnum.EMPTY_STRING;
            // Null or empty text skips normalising and falls to the default case.
            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".DEAD_LOAD_G." :
                    enumType = IfcActionSourceTypeEnumEnum.DEAD_LOAD_G;
                    break;
                case ".COMPLETION_G1." :
                    enumType = IfcActionSourceTypeEnumEnum.COMPLETION_G1;
                    break;
                case ".LIVE_LOAD_Q." :
                    enumType = IfcActionSourceTypeEnumEnum.LIVE_LOAD_Q;
                    break;
                case ".SNOW_S." :
                    enumType = IfcActionSourceTypeEnumEnum.SNOW_S;
                    break;
                case ".WIND_W." :
                    enumType = IfcActionSourceTypeEnumEnum.WIND_W;
                    break;
                case ".PRESTRESSING_P." :
                    enumType = IfcActionSourceTypeEnumEnum.PRESTRESSING_P;
                    break;
                case ".SETTLEMENT_U." :
                    enumType = IfcActionSourceTypeEnumEnum.SETTLEMENT_U;
                    break;
                case ".TEMPERATURE_T." :
                    enumType = IfcActionSourceTypeEnumEnum.TEMPERATURE_T;
                    break;
                case ".EARTHQUAKE_E." :
                    enumType = IfcActionSourceTypeEnumEnum.EARTHQUAKE_E;
                    break;
                case ".FIRE." :
                    enumType = IfcActionSourceTypeEnumEnum.FIRE;
                    break;
                case ".IMPULSE." :
                    enumType = IfcActionSourceTypeEnumEnum.IMPULSE;
                    break;
                case ".IMPACT." :
                    enumType = IfcActionSourceTypeEnumEnum.IMPACT;
                    break;
                case ".TRANSPORT." :
                    enumType = IfcActionSourceTypeEnumEnum.TRANSPORT;
                    break;
                case ".ERECTION." :
                    enumType = IfcActionSourceTypeEnumEnum.ERECTION;
                    break;
                case ".PROPPING." :
                    enumType = IfcActionSourceTypeEnumEnum.PROPPING;
                    break;
                case ".SYSTEM_IMPERFECTION." :
                    enumType = IfcActionSourceTypeEnumEnum.SYSTEM_IMPERFECTION;
                    break;
                case ".SHRINKAGE." :
                    enumType = IfcActionSourceTypeEnumEnum.SHRINKAGE;
                    break;
                case ".CREEP." :
                    enumType = IfcActionSourceTypeEnumEnum.CREEP;
                    break;
                case ".LACK_OF_FIT." :
                    enumType = IfcActionSourceTypeEnumEnum.LACK_OF_FIT;
                    break;
                case ".BUOYANCY." :
                    enumType = IfcActionSourceTypeEnumEnum.BUOYANCY;
                    break;
                case ".ICE." :
                    enumType = IfcActionSourceTypeEnumEnum.ICE;
                    break;
                case ".CURRENT." :
                    enumType = IfcActionSourceTypeEnumEnum.CURRENT;
                    break;
                case ".WAVE." :
                    enumType = IfcActionSourceTypeEnumEnum.WAVE;
                    break;
                case ".RAIN." :
                    enumType = IfcActionSourceTypeEnumEnum.RAIN;
                    break;
                case ".BRAKES." :
                    enumType = IfcActionSourceTypeEnumEnum.BRAKES;
                    break;
                case ".USERDEFINED." :
                    enumType = IfcActionSourceTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED." :
                    enumType = IfcActionSourceTypeEnumEnum.NOTDEFINED;
                    break;
                // Any unrecognised text, including text without the surrounding dots, gives
                // EMPTY_STRING.
                default :
                    enumType = IfcActionSourceTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        /// <summary>
        /// Inverse of String2EnumType, so FIRE gives ".FIRE." and EMPTY_STRING gives an empty
        /// string.
        /// </summary>
        public static string EnumType2String(IfcActionSourceTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcActionSourceTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // The member name is wrapped in dots to match the form String2EnumType reads back.
            string enumTypeName = "." + Enum.GetName(typeof(IfcActionSourceTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }   // End of IfcActionSourceTypeEnum class
}   // End of Mirilix namespace
