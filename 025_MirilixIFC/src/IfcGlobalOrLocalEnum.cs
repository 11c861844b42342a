/*
 * Wraps a flag for global or local coordinates, read from dot-delimited enumeration text such as
 * .GLOBAL_COORDS., and turns it back into text. The generator accepts three token shapes. The
 * first is the type name IFCGLOBALORLOCALENUM followed by a token list that holds the value. The
 * second is a reference token, which becomes an unresolved object reference. The third is a bare
 * enumeration token, read where position stands. String2EnumType and EnumType2String map between
 * text and the enum, with EMPTY_STRING used for text that is absent or not recognized.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcGlobalOrLocalEnum : IFCBasicObject
    {
        public enum IfcGlobalOrLocalEnumEnum
        {
            GLOBAL_COORDS,
            LOCAL_COORDS,
            /// <summary>
            /// EMPTY_STRING is the default for new objects and the fallback for unknown text;
            /// EnumType2String turns it into an empty string.
            /// </summary>
            EMPTY_STRING
        }

        public IfcGlobalOrLocalEnumEnum Value { get; set; }

        public IfcGlobalOrLocalEnum(int index = -1) : base(index)
        {
            Value = IfcGlobalOrLocalEnumEnum.EMPTY_STRING;
        }
        public IfcGlobalOrLocalEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcGlobalOrLocalEnumEnum.EMPTY_STRING;
        }
        public IfcGlobalOrLocalEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Exactly one token is read after the inherited attributes, and position moves on by
            // one.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcGlobalOrLocalEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcGlobalOrLocalEnum ifcGlobalOrLocalEnum = new IfcGlobalOrLocalEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // In typed form the name token is skipped and the value is read from the nested list
            // with its own cursor starting at 0.
            if (type == "IFCGLOBALORLOCALENUM") // type
            {
                ++position;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // If the token after the type name is not a list, null is returned with position
                // already past the name.
                if (entityTokenList == null) return null;

                int pos = 0;
                ifcGlobalOrLocalEnum.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
                // The outer position then steps over the whole nested list as a single token.
                ++position;

            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)  // continue reference
                {
                    ++position;
                    return new IfcGlobalOrLocalEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // A bare value is read straight from the outer list, which moves position on.
                    ifcGlobalOrLocalEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return ifcGlobalOrLocalEnum;
        }
        
        public static IfcGlobalOrLocalEnumEnum String2EnumType(string enumTypeName)
        {
            IfcGlobalOrLocalEnumEnum enumTypeConstant = IfcGlobalOrLocalEnumEnum.EMPTY_STRING;

            // Trimming and upper-casing let " .local_coords. " become ".LOCAL_COORDS." and map to
            // LOCAL_COORDS; null or empty input falls to the default.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".GLOBAL_COORDS.":
                    enumTypeConstant = IfcGlobalOrLocalEnumEnum.GLOBAL_COORDS;
                    break;

                case ".LOCAL_COORDS.":
                    enumTypeConstant = IfcGlobalOrLocalEnumEnum.LOCAL_COORDS;
                    break;

                default:
                    enumTypeConstant = IfcGlobalOrLocalEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }

        public static string EnumType2String(IfcGlobalOrLocalEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcGlobalOrLocalEnumEnum.EMPTY_STRING)
                return string.Empty;

            // For example GLOBAL_COORDS gives ".GLOBAL_COORDS.", the exact form String2EnumType
            // accepts, so the two methods round-trip.
            string enumTypeName = "." + System.Enum.GetName(typeof(IfcGlobalOrLocalEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }
    }
}
