using System;
using System.Collections.Generic;
using System.Windows;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
    // NOTE: Any type which ends with "List" is a custom type which just defines a specialized collection.

    /// <summary>
    /// Auto-generated code from <see cref="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2/TC1/HTML/link/ifcpermeablecoveringoperationenum.htm">IfcPermeableCoveringOperationEnum</see>
    /// </summary>
    public class IfcPermeableCoveringOperationEnum : IFCBasicObject
    {
        #region Enums

        /// <summary>
        /// XML/XSD Enumerator string definition.
        /// </summary>
        public enum IfcPermeableCoveringOperationEnumEnum
        {
            /// <summary>
            /// The order matters only for Enum.GetName. Output strings come from these member
            /// names.
            /// </summary>
            GRILL,
            LOUVER,
            SCREEN,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Used for null, empty or unrecognised input, and written back as an empty string.
            /// </summary>
            EMPTY_STRING // indicates an empty string
        }
        #endregion

        #region Attributes

        public IfcPermeableCoveringOperationEnumEnum Value { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for C++ wrapper.
        /// </summary>
        /// <param name="index">Index within the list.</param>
        public IfcPermeableCoveringOperationEnum(Int32 index = -1)
            : base(index)
        {
            // Defaults to EMPTY_STRING until a token is parsed.
            Value = IfcPermeableCoveringOperationEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Constructor to generate reference.
        /// </summary>
        /// <param name="objectReference">Object reference.</param>
        public IfcPermeableCoveringOperationEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcPermeableCoveringOperationEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Constructor to set enumeration by string.
        /// </summary>
        /// <param name="enumTypeName">Enumeration as string/</param>
        /// <param name="index">Index within the list.</param>
        public IfcPermeableCoveringOperationEnum(String enumTypeName, Int32 index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Consumes exactly one token and maps its text to the enum.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if (null == entityTokens) return;
            // Call base
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Continue for current class
            string token = entityTokens[position++].EntityTokenBuffer;
            Value = String2EnumType(token);
        }

        /// <summary>
        /// Helper method to generate a IfcPermeableCoveringOperationEnum object from a string.
        /// Note that this method is also used in the more generic "unconnected" objects.
        /// </summary>
        /// <param name="entityTokens">List<IFCEntityToken int positional parameters>.</param>
        /// <param name="position">Reference for position within entityTokens list.</param>
        /// <returns>IfcPermeableCoveringOperationEnum object.</returns>
        public static IFCBasicObject GenerateIfcPermeableCoveringOperationEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, int index = -1)
        {
            // Null input or a position past the end returns null without moving position.
            if (null == entityTokens) return null;
            if (position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++; // Optional value is not existing.
                return null;
            }
            // Created first, so the typed path and the direct path fill the same instance.
            IfcPermeableCoveringOperationEnum ifcPermeableCoveringOperationEnum = new IfcPermeableCoveringOperationEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // A typed value wraps the enum token in a sublist, read from a local position of 0.
            if (entityType == "IFCPERMEABLECOVERINGOPERATIONENUM")
            {
                position++;
                // The data is bend in an separate EntityTokenList
                IFCEntityTokenList sublist = entityTokens[position] as IFCEntityTokenList;
                // Position has already advanced past the type token when this returns null.
                if (null == sublist) return null;
                Int32 positionRef = 0;
                ifcPermeableCoveringOperationEnum.GenerateMembersFromEntityTokens(sublist.Children, ref positionRef);
                position++;
            }
            else
            {
                // Check if reference is existing.
                Int32 referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference token gives a placeholder whose Value stays EMPTY_STRING until it is
                // resolved.
                if (0 <= referenceIndex)
                {
                    position++;
                    return new IfcPermeableCoveringOperationEnum(new IFCObjectReference(referenceIndex));
                }
                // Directly read data.
                ifcPermeableCoveringOperationEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcPermeableCoveringOperationEnum;
        }

        /// <summary>
        /// Converts an XSD string enumerator constant to its <see cref="IfcPermeableCoveringOperationEnumEnum"/> representation.
        /// </summary>
        /// <param name="enumTypeName">Enumeration as string.</param>
        /// <returns>Enumeration as <see cref="Enum"/> type.</returns>
        public static IfcPermeableCoveringOperationEnumEnum String2EnumType(String enumTypeName)
        {
            IfcPermeableCoveringOperationEnumEnum retVal = IfcPermeableCoveringOperationEnumEnum.EMPTY_STRING;
            // Trimming and upper-casing make matching case- and whitespace-insensitive, for
            // example " .grill. " becomes ".GRILL.". Null skips this step and falls to default.
            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                // Tokens must keep the surrounding dots of the exchange format. "GRILL" without
                // dots maps to EMPTY_STRING.
                case ".GRILL.":
                    {
                        retVal = IfcPermeableCoveringOperationEnumEnum.GRILL;
                        break;
                    }
                case ".LOUVER.":
                    {
                        retVal = IfcPermeableCoveringOperationEnumEnum.LOUVER;
                        break;
                    }
                case ".SCREEN.":
                    {
                        retVal = IfcPermeableCoveringOperationEnumEnum.SCREEN;
                        break;
                    }
                case ".USERDEFINED.":
                    {
                        retVal = IfcPermeableCoveringOperationEnumEnum.USERDEFINED;
                        break;
                    }
                case ".NOTDEFINED.":
                    {
                        retVal = IfcPermeableCoveringOperationEnumEnum.NOTDEFINED;
                        break;
                    }
                // Any unmatched text, including null and empty, maps to EMPTY_STRING rather than
                // throwing.
                default:
                    {
                        // Empty string.
                        retVal = IfcPermeableCoveringOperationEnumEnum.EMPTY_STRING;
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Converts an <see cref="IfcPermeableCoveringOperationEnumEnum"/> to its corresponding string constant. 
        /// </summary>
        /// <param name="enumTypeConstant">Enumeration type constant which should be converted to string.</param>
        /// <returns>XSD conform enumerator constant as string.</returns>
        public static String EnumType2String(IfcPermeableCoveringOperationEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string, the reverse of String2EnumType's
            // default.
            if (enumTypeConstant == IfcPermeableCoveringOperationEnumEnum.EMPTY_STRING) return String.Empty;
            // Wraps the member name in dots, for example LOUVER becomes ".LOUVER.", which
            // round-trips through String2EnumType.
            String retVal = "." + Enum.GetName(typeof(IfcPermeableCoveringOperationEnumEnum), enumTypeConstant) + ".";
            return retVal;
        }

        #endregion
    }


}
