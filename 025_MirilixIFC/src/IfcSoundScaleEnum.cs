/*
 * Wraps the sound-scale enumeration so it can be parsed inline, as a typed value, or as a
 * reference to another entity. Literals take the dotted form, for example ".NC.". String2EnumType
 * converts that text to a constant, and EnumType2String turns a constant back into the dotted
 * text. Value starts as EMPTY_STRING, which also stands for any literal that is missing or
 * unknown.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSoundScaleEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the fallback for text that matches none of the dotted literals. It is
        /// written out as an empty string.
        /// </summary>
        public enum IfcSoundScaleEnumEnum
        {
            DBA, DBB, DBC, NC, NR, USERDEFINED, NOTDEFINED, EMPTY_STRING
        }

        public IfcSoundScaleEnumEnum Value { get; set; }

        public IfcSoundScaleEnum(int index = -1) : base(index)
        {
            this.Value = IfcSoundScaleEnumEnum.EMPTY_STRING;
        }

        public IfcSoundScaleEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            this.Value = IfcSoundScaleEnumEnum.EMPTY_STRING;
        }

        public IfcSoundScaleEnum(string enumTypeName, int index = -1) : base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Consumes a single token after the base members and maps its text to a constant. Position
        /// is advanced by exactly one.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// If the token is optional, the method returns null and advances position by one. A
        /// reference token returns a placeholder. In any other case the token is parsed as a
        /// literal.
        /// </summary>
        public static IFCBasicObject GenerateIfcSoundScaleEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Created before branching so that both the typed path and the bare-literal path fill
            // this instance.
            IfcSoundScaleEnum objectInstance = new IfcSoundScaleEnum(index);
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            // The typed form skips the type-name token, reads the literal from the first child of
            // the list, then steps past the list.
            if (tokenType == "IFCSOUNDSCALEENUM")
            {
                position++;
                IFCEntityTokenList rootToken = entityTokens[position] as IFCEntityTokenList;
                if (rootToken == null)
                    return null;

                int elementPosition = 0;
                objectInstance.GenerateMembersFromEntityTokens(rootToken.Children, ref elementPosition);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                // A token that is not a reference is taken as a bare literal from the outer list
                // at the current position.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSoundScaleEnum(new IFCObjectReference(referenceIndex));
                }
                else
                    objectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return objectInstance;
        }

        /// <summary>
        /// Matching is done after trimming and invariant upper-casing, so " .dba. " yields DBA.
        /// Text like "DBA" without the dots, or null, yields EMPTY_STRING.
        /// </summary>
        public static IfcSoundScaleEnumEnum String2EnumType(string enumTypeName)
        {
            IfcSoundScaleEnumEnum enumTypeConstant = IfcSoundScaleEnumEnum.EMPTY_STRING;
            // Null and empty inputs skip normalisation and go directly to the default branch of
            // the switch.
            if (!String.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // Every recognised literal keeps its enclosing dots. Any text that is not an exact
            // match after normalisation falls to the default branch.
            switch (enumTypeName)
            {
                case ".DBA.":
                    enumTypeConstant = IfcSoundScaleEnumEnum.DBA;
                    break;
                case ".DBB.":
                    enumTypeConstant = IfcSoundScaleEnumEnum.DBB;
                    break;
                case ".DBC.":
                    enumTypeConstant = IfcSoundScaleEnumEnum.DBC;
                    break;
                case ".NC.":
                    enumTypeConstant = IfcSoundScaleEnumEnum.NC;
                    break;
                case ".NR.":
                    enumTypeConstant = IfcSoundScaleEnumEnum.NR;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcSoundScaleEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcSoundScaleEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcSoundScaleEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        /// Builds the literal from the constant's name, so NR becomes ".NR.". EMPTY_STRING gives an
        /// empty string so that it never appears as a literal.
        /// </summary>
        public static string EnumType2String(IfcSoundScaleEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcSoundScaleEnumEnum.EMPTY_STRING)
                return String.Empty;
            string enumTypeName = "." + Enum.GetName(typeof(IfcSoundScaleEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
