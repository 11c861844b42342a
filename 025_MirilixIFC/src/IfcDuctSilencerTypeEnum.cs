using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The enumeration IfcDuctSilencerTypeEnum.
    /// </summary>
    /// <since>Revit2016</since>
    /// <remarks>
    /// \internal Defined from: IfcDuctSilencerTypeEnum.
    /// </remarks>
    public class IfcDuctSilencerTypeEnum : IFCBasicObject {
        /// <summary>
        /// The values of IfcDuctSilencerTypeEnum..
        /// </summary>
        public enum IfcDuctSilencerTypeEnumEnum {
            /// <summary>
            /// The value FLATOVAL
            /// </summary>
            FLATOVAL, 
            /// <summary>
            /// The value RECTANGULAR
            /// </summary>
            RECTANGULAR, 
            /// <summary>
            /// The value ROUND
            /// </summary>
            ROUND, 
            /// <summary>
            /// The value USERDEFINED
            /// </summary>
            USERDEFINED, 
            /// <summary>
            /// The value NOTDEFINED
            /// </summary>
            NOTDEFINED, 
            /// <summary>
            /// The value EMPTY_STRING
            /// </summary>
            EMPTY_STRING
        };

        /// <summary>
        /// The value of the IfcDuctSilencerTypeEnum.
        /// </summary>
        public IfcDuctSilencerTypeEnumEnum Value { get; set; }

        /// <summary>
        /// IfcDuctSilencerTypeEnum constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcDuctSilencerTypeEnum instance.</param>
        /// <since>Revit2016</since>
        public IfcDuctSilencerTypeEnum(int index = -1) : base(index) {
            // EMPTY_STRING is the default, so an unread instance does not report FLATOVAL, the
            // first real member.
            Value = IfcDuctSilencerTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcDuctSilencerTypeEnum(IFCObjectReference objectReference) : base(objectReference) {
            // A reference placeholder holds EMPTY_STRING until resolution replaces it with the
            // referenced object.
            Value = IfcDuctSilencerTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Constructor method with enum type input.
        /// </summary>
        /// <param name="enumTypeName">The string that will be converted to enumerate type.</param>
        /// <param name="index">The index in IFC file of this IfcDuctSilencerTypeEnum instance.</param>
        public IfcDuctSilencerTypeEnum(String enumTypeName, int index = -1) : base(index) {
            // Unrecognised text, including null, maps to EMPTY_STRING instead of throwing.
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Generates member variables for this IfcDuctSilencerTypeEnum using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            // The base members come first in the token order, so this call must precede reading
            // the value.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // One token is consumed for the value whether or not its text is recognised.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Generates the IfcDuctSilencerTypeEnum object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcDuctSilencerTypeEnum instance.</param>
        /// <returns>The IfcDuctSilencerTypeEnum object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcDuctSilencerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // A null list or a position past the end yields null without moving position.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }

            // An optional token is skipped so later attributes stay aligned, and null marks the
            // attribute absent.
            if (entityTokens[position].IsOptional()) {
                position++;
                return null;
            }

            IfcDuctSilencerTypeEnum retObj = new IfcDuctSilencerTypeEnum(index);

            //check this entity token is a ifc object or reference
            String buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // A typed form such as IFCDUCTSILENCERTYPEENUM(.ROUND.) has a type-name token followed
            // by an argument list.
            if (typeString == "IFCDUCTSILENCERTYPEENUM") {
                //handle the entity token is actually a ifc object
                position++;
                IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
                if (args == null) {
                    // When no argument list follows, position has already moved past the type
                    // name.
                    return null;
                }
                int position2 = 0;
                // The argument list is read with its own index from 0, so the outer position is
                // unaffected.
                retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);
                // Steps over the argument list, leaving position after the whole typed value.
                position++;
            }
            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                // A non-negative index marks a record reference; a placeholder is returned and
                // replaced during resolution.
                if (referenceIndex >= 0) {
                    position++;
                    return new IfcDuctSilencerTypeEnum(new IFCObjectReference(referenceIndex));
                }
               
                // Otherwise the current token is a bare literal such as .RECTANGULAR. and is read
                // in place.
                retObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return retObj;
        }

        /// <summary>
        /// Converts the string version (SPF data) of the enumerate member to .NET enumerate constant.
        /// </summary>
        /// <param name="enumTypeName">The string that will be converted to enumerate type.</param>
        /// <returns>The IfcDuctSilencerTypeEnumEnum enumerate type instance.</returns>
        /// <since>Revit2016</since>
        public static IfcDuctSilencerTypeEnumEnum String2EnumType(String enumTypeName) {
            IfcDuctSilencerTypeEnumEnum enumTypeConstant = IfcDuctSilencerTypeEnumEnum.EMPTY_STRING;
            
            if (!String.IsNullOrEmpty(enumTypeName)) {
                // Normalising lets " .round. " match ".ROUND."; null or empty input skips this
                // step and falls to the default.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // The cases include the format's surrounding dots, so "ROUND" without dots gives
            // EMPTY_STRING.
            switch (enumTypeName) {
                case ".FLATOVAL.":
                    enumTypeConstant = IfcDuctSilencerTypeEnumEnum.FLATOVAL;
                    break;
                case ".RECTANGULAR.":
                    enumTypeConstant = IfcDuctSilencerTypeEnumEnum.RECTANGULAR;
                    break;
                case ".ROUND.":
                    enumTypeConstant = IfcDuctSilencerTypeEnumEnum.ROUND;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcDuctSilencerTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcDuctSilencerTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcDuctSilencerTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }

        /// <summary>
        /// Converts the .NET enumerate constant to the SPF data string format.
        /// </summary>
        /// <param name="enumTypeConstant">The enumerate constant to convert.</param>
        /// <returns>The string format to write to the SPF file.</returns>
        /// <since>Revit2016</since>
        public static String EnumType2String(IfcDuctSilencerTypeEnumEnum enumTypeConstant) {
            // EMPTY_STRING writes out as an empty string, so it reads back as EMPTY_STRING.
            if (enumTypeConstant == IfcDuctSilencerTypeEnumEnum.EMPTY_STRING) {
                return String.Empty;
            }

            // For example ROUND becomes ".ROUND.", the form String2EnumType parses.
            String enumTypeName = "." + Enum.GetName(typeof(IfcDuctSilencerTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
