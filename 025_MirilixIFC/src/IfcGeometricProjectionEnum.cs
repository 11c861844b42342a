/*
 * Maps the text of a geometric projection enumeration value to a C# enum and back, and reads such
 * a value from entity tokens. String2EnumType accepts a token like ".PLAN_VIEW." after trimming
 * and upper-casing, and returns EMPTY_STRING for anything it does not recognise; EnumType2String
 * rebuilds the dotted form. The factory handles four cases: an omitted value, an inline typed
 * value whose list holds the literal, a bare reference returned as a placeholder, and otherwise
 * the literal token itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /*
        TYPE IfcGeometricProjectionEnum = ENUMERATION OF
             (GRAPH_VIEW
             ,SKETCH_VIEW
             ,MODEL_VIEW
             ,PLAN_VIEW
             ,REFLECTED_PLAN_VIEW
             ,SECTION_VIEW
             ,ELEVATION_VIEW
             ,USERDEFINED
             ,NOTDEFINED);
             END_TYPE; -- IfcGeometricProjectionEnum (line:4347 file:ifcproject_wall_.ifc)
    */

    public class IfcGeometricProjectionEnum : IFCBasicObject
    {
        #region IfcGeometricProjectionEnum Public Enums

        //  ENUMERATION IfcGeometricProjectionEnum
        public enum IfcGeometricProjectionEnumEnum
        {
            GRAPH_VIEW,
            SKETCH_VIEW,
            MODEL_VIEW,
            PLAN_VIEW,
            REFLECTED_PLAN_VIEW,
            SECTION_VIEW,
            ELEVATION_VIEW,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Not part of the schema list: it marks an unset or unrecognised value, and
            /// EnumType2String writes it as an empty string.
            /// </summary>
            EMPTY_STRING,
        }

        #endregion

        #region Ifc exposed properties

        //  SELF IfcGeometricProjectionEnum
        public IfcGeometricProjectionEnumEnum Value { get; set; }

        #endregion

        /// <summary>
        /// Instances start as EMPTY_STRING until a literal is parsed.
        /// </summary>
        public IfcGeometricProjectionEnum(int index = -1) : base(index)
        {
            Value = IfcGeometricProjectionEnumEnum.EMPTY_STRING;
        }

        public IfcGeometricProjectionEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcGeometricProjectionEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Example: " .section_view. " gives SECTION_VIEW, while "SECTION_VIEW" without the dots
        /// gives EMPTY_STRING.
        /// </summary>
        public IfcGeometricProjectionEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }


        /// <summary>
        /// The base call runs first. The enumeration literal is the token at position after it, and
        /// position ends one past that token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            if (entityTokens == null)
                return;


            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }


        public static IFCBasicObject GenerateIfcGeometricProjectionEnumFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Created before the token is inspected, and dropped when a reference placeholder is
            // returned instead.
            IfcGeometricProjectionEnum ifcGeometricProjectionEnum = new IfcGeometricProjectionEnum(index);
            string token = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(token);

            // In the typed form, the type name token is followed by a list whose children hold the
            // literal, and position ends past both tokens.
            if (typeName == "IFCGEOMETRICPROJECTIONENUM")
            {
                ++position;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;

                int subTokenPosition = 0;
                ifcGeometricProjectionEnum.GenerateMembersFromEntityTokens(entityTokenList.Children,
                    ref subTokenPosition);

                // Moves past the list token once its children are read.
                ++position;
            }
            else
            {
                // If this is just an index, that index may not have been assigned yet so create a reference object
                // which will be resolved at a later time (see IfcObjectDefinition.ResolveReferences).
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcGeometricProjectionEnum(new IFCObjectReference(referenceIndex));
                }

                // When the token is neither a typed value nor a reference, it is taken as the
                // literal itself, and position moves past it.
                ifcGeometricProjectionEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcGeometricProjectionEnum;
        }


        /// <summary>
        /// Matching ignores case and surrounding whitespace. A null or empty input skips trimming
        /// and lands in the default branch, so it gives EMPTY_STRING like any unknown text.
        /// </summary>
        public static IfcGeometricProjectionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcGeometricProjectionEnumEnum resultEnum = IfcGeometricProjectionEnumEnum.EMPTY_STRING;

            if (!String.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                //  Enum .GRAPH_VIEW.
                case ".GRAPH_VIEW.":
                    resultEnum = IfcGeometricProjectionEnumEnum.GRAPH_VIEW;
                    break;
                //  Enum .SKETCH_VIEW.
                case ".SKETCH_VIEW.":
                    resultEnum = IfcGeometricProjectionEnumEnum.SKETCH_VIEW;
                    break;
                //  Enum .MODEL_VIEW.
                case ".MODEL_VIEW.":
                    resultEnum = IfcGeometricProjectionEnumEnum.MODEL_VIEW;
                    break;
                //  Enum .PLAN_VIEW.
                case ".PLAN_VIEW.":
                    resultEnum = IfcGeometricProjectionEnumEnum.PLAN_VIEW;
                    break;
                //  Enum .REFLECTED_PLAN_VIEW.
                case ".REFLECTED_PLAN_VIEW.":
                    resultEnum = IfcGeometricProjectionEnumEnum.REFLECTED_PLAN_VIEW;
                    break;
                //  Enum .SECTION_VIEW.
                case ".SECTION_VIEW.":
                    resultEnum = IfcGeometricProjectionEnumEnum.SECTION_VIEW;
                    break;
                //  Enum .ELEVATION_VIEW.
                case ".ELEVATION_VIEW.":
                    resultEnum = IfcGeometricProjectionEnumEnum.ELEVATION_VIEW;
                    break;
                //  Enum .USERDEFINED.
                case ".USERDEFINED.":
                    resultEnum = IfcGeometricProjectionEnumEnum.USERDEFINED;
                    break;
                //  Enum .NOTDEFINED.
                case ".NOTDEFINED.":
                    resultEnum = IfcGeometricProjectionEnumEnum.NOTDEFINED;
                    break;
                default:
                    resultEnum = IfcGeometricProjectionEnumEnum.EMPTY_STRING;
                    break;
            }

            return resultEnum;
        }


        /// <summary>
        /// Example: PLAN_VIEW gives ".PLAN_VIEW.", which String2EnumType maps back to PLAN_VIEW;
        /// EMPTY_STRING gives String.Empty, which maps back to EMPTY_STRING.
        /// </summary>
        public static string EnumType2String(IfcGeometricProjectionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcGeometricProjectionEnumEnum.EMPTY_STRING)
                return String.Empty;

            // Enum.GetName returns the member name, so the enum members must keep the spelling of
            // the schema literals for this round trip to work.
            string resultString = "." + Enum.GetName(typeof (IfcGeometricProjectionEnumEnum), enumTypeConstant) + ".";

            return resultString;
        }
    }
}
