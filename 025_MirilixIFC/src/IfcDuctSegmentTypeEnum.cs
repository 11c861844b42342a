using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The enumeration IfcDuctSegmentTypeEnum.
    /// </summary>
    /// <remarks>
    /// \internal Defined from: IfcDuctSegmentTypeEnum.
    /// </remarks>
    /// <since>Revit2016</since>
    public class IfcDuctSegmentTypeEnum : IFCBasicObject {
        /// <summary>
        /// The values of IfcDuctSegmentTypeEnum..
        /// </summary>
        public enum IfcDuctSegmentTypeEnumEnum {
            /// <summary>
            /// The value RIGIDSEGMENT
            /// </summary>
            RIGIDSEGMENT, 
            /// <summary>
            /// The value FLEXIBLESEGMENT
            /// </summary>
            FLEXIBLESEGMENT, 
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
        /// The value of the IfcDuctSegmentTypeEnum.
        /// </summary>
        public IfcDuctSegmentTypeEnumEnum Value { get; set; }

        /// <summary>
        /// IfcDuctSegmentTypeEnum constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcDuctSegmentTypeEnum instance.</param>
        /// <since>Revit2016</since>
        public IfcDuctSegmentTypeEnum(int index = -1) : base(index) {
            // EMPTY_STRING is the default, so an instance that never reads a token reports no
            // value rather than the first real member, RIGIDSEGMENT.
            Value = IfcDuctSegmentTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcDuctSegmentTypeEnum(IFCObjectReference objectReference) : base(objectReference) {
            // A reference placeholder carries no value of its own; EMPTY_STRING stays until the
            // reference is replaced by the real object.
            Value = IfcDuctSegmentTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Constructor method with enum type input.
        /// </summary>
        /// <param name="enumTypeName">The string that will be converted to enumerate type.</param>
        /// <param name="index">The index in IFC file of this IfcDuctSegmentTypeEnum instance.</param>
        public IfcDuctSegmentTypeEnum(String enumTypeName, int index = -1) : base(index) {
            // Any text String2EnumType does not recognise, including null, leaves the value at
            // EMPTY_STRING instead of throwing.
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Generates member variables for this IfcDuctSegmentTypeEnum using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            // The base members are read first, so position already points past them when this
            // type's own token is read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Exactly one token is consumed for the value, and position is advanced even when the
            // text is unrecognised.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Generates the IfcDuctSegmentTypeEnum object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcDuctSegmentTypeEnum instance.</param>
        /// <returns>The IfcDuctSegmentTypeEnum object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcDuctSegmentTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // A null list or a position past the end yields null and leaves position unchanged.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }

            // An optional token is skipped so the caller's next attribute lines up, and the
            // attribute is reported as absent.
            if (entityTokens[position].IsOptional()) {
                position++;
                return null;
            }

            IfcDuctSegmentTypeEnum retObj = new IfcDuctSegmentTypeEnum(index);

            //check this entity token is a ifc object or reference
            String buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // A typed value such as IFCDUCTSEGMENTTYPEENUM(.RIGIDSEGMENT.) is one type-name token
            // followed by a bracketed argument list, and its members are read from that list.
            if (typeString == "IFCDUCTSEGMENTTYPEENUM") {
                //handle the entity token is actually a ifc object
                position++;
                IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
                if (args == null) {
                    // When no argument list follows the type name, position is already one past
                    // the type-name token.
                    return null;
                }
                int position2 = 0;
                // The argument list has its own index starting at 0, so reading it never moves the
                // outer position.
                retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);
                // Steps past the argument list so the outer position ends after the whole typed
                // value.
                position++;
            }
            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                // A non-negative reference index means the token points to another record, so a
                // placeholder is returned and the real object is swapped in when references are
                // resolved.
                if (referenceIndex >= 0) {
                    position++;
                    return new IfcDuctSegmentTypeEnum(new IFCObjectReference(referenceIndex));
                }
               
                // Otherwise the token is read in place as a bare enumeration literal such as
                // .FLEXIBLESEGMENT..
                retObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return retObj;
        }

        /// <summary>
        /// Converts the string version (SPF data) of the enumerate member to .NET enumerate constant.
        /// </summary>
        /// <param name="enumTypeName">The string that will be converted to enumerate type.</param>
        /// <returns>The IfcDuctSegmentTypeEnumEnum enumerate type instance.</returns>
        /// <since>Revit2016</since>
        public static IfcDuctSegmentTypeEnumEnum String2EnumType(String enumTypeName) {
            IfcDuctSegmentTypeEnumEnum enumTypeConstant = IfcDuctSegmentTypeEnumEnum.EMPTY_STRING;
            
            if (!String.IsNullOrEmpty(enumTypeName)) {
                // Trim and upper-casing let " .rigidsegment. " match the same case as
                // ".RIGIDSEGMENT.". Null and empty strings skip this step and fall to the default
                // case.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // Matches need the surrounding dots of the file format, so a bare "RIGIDSEGMENT" falls
            // through to EMPTY_STRING.
            switch (enumTypeName) {
                case ".RIGIDSEGMENT.":
                    enumTypeConstant = IfcDuctSegmentTypeEnumEnum.RIGIDSEGMENT;
                    break;
                case ".FLEXIBLESEGMENT.":
                    enumTypeConstant = IfcDuctSegmentTypeEnumEnum.FLEXIBLESEGMENT;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcDuctSegmentTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcDuctSegmentTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcDuctSegmentTypeEnumEnum.EMPTY_STRING;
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
        public static String EnumType2String(IfcDuctSegmentTypeEnumEnum enumTypeConstant) {
            // EMPTY_STRING writes out as an empty string, not ".EMPTY_STRING.", so reading it back
            // gives EMPTY_STRING again.
            if (enumTypeConstant == IfcDuctSegmentTypeEnumEnum.EMPTY_STRING) {
                return String.Empty;
            }

            // Wraps the member name in dots, for example FLEXIBLESEGMENT becomes
            // ".FLEXIBLESEGMENT.", the form String2EnumType accepts.
            String enumTypeName = "." + Enum.GetName(typeof(IfcDuctSegmentTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
