/*
 * Maps the surface side attribute between its token text, a period-delimited keyword such as
 * .POSITIVE., and an enum, with EMPTY_STRING standing for no recognised value. The static
 * generator accepts the value wrapped in a named argument list, as a reference placeholder, or as
 * a bare token read directly. String2EnumType parses the text and EnumType2String does the
 * reverse.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceSide : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING serves as both the default and the result for unrecognised text, and it
        /// converts back to an empty string.
        /// </summary>
        public enum IfcSurfaceSideEnum
        {
            POSITIVE,
            NEGATIVE,
            BOTH,
            EMPTY_STRING
        }

        #region Members
        public IfcSurfaceSideEnum Value
        {
            get;
            set;
        }
        #endregion

        public IfcSurfaceSide(int index = -1)
            : base(index)
        {
            Value = IfcSurfaceSideEnum.EMPTY_STRING;
        }
        public IfcSurfaceSide(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcSurfaceSideEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Parses enumTypeName through String2EnumType, so unknown text gives EMPTY_STRING.
        /// </summary>
        public IfcSurfaceSide(string enumTypeName, int index = -1) : base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// After the base class arguments, reads one token as the enum text and advances the cursor
        /// by one; position must point at an existing token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcSurfaceSideFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Created before branching because both the named path and the bare-token path fill
            // this instance.
            IfcSurfaceSide ifcSurfaceSide = new IfcSurfaceSide(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(entityTokenBuffer);
            // Unlike the other generators, this path consumes the argument list itself, advancing
            // position past both the name and the list, for example from 3 to 5. A non-list token
            // after the name returns null with position moved past the name.
            if (entityName == "IFCSURFACESIDE")
            {
                ++position;
                IFCEntityTokenList entityTokensData = entityTokens[position] as IFCEntityTokenList;
                if (entityTokensData == null)
                {
                    return null;
                }
                int newPosition = 0;
                ifcSurfaceSide.GenerateMembersFromEntityTokens(entityTokensData.Children, ref newPosition);
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    IfcSurfaceSide obj = new IfcSurfaceSide(new IFCObjectReference(referenceIndex));
                    return obj;
                }
                else
                {
                    // A bare enum token such as .BOTH. is read straight from the outer list with
                    // the caller's cursor, advancing it past that token.
                    ifcSurfaceSide.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return ifcSurfaceSide;
        }

        /// <summary>
        /// Trims and upper-cases the text before matching, so " .negative. " gives NEGATIVE. Null
        /// or empty text skips normalising and falls to the default, EMPTY_STRING.
        /// </summary>
        public static IfcSurfaceSideEnum String2EnumType(string enumTypeName)
        {
            IfcSurfaceSideEnum result =  IfcSurfaceSideEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".POSITIVE.": { result = IfcSurfaceSideEnum.POSITIVE; } break;
                case ".NEGATIVE.": { result = IfcSurfaceSideEnum.NEGATIVE; } break;
                case ".BOTH.": { result = IfcSurfaceSideEnum.BOTH; } break;
                default: { result = IfcSurfaceSideEnum.EMPTY_STRING; } break;
            }

            return result;
        }

        /// <summary>
        /// Wraps the enum name in periods, so BOTH becomes .BOTH.; EMPTY_STRING returns an empty
        /// string instead of a wrapped name.
        /// </summary>
        public static string EnumType2String(IfcSurfaceSideEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcSurfaceSideEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            string enumString = "." + System.Enum.GetName(typeof(IfcSurfaceSideEnum), enumTypeConstant) + ".";
            return enumString;
        }
    }
}
