/*
 * Wraps a B-spline curve form value and converts between its dotted token text and the nested
 * enum. The factory accepts the value in three shapes: a typed form whose nested list holds the
 * text, a reference such as #20 that yields a placeholder, or the bare dotted value in the current
 * token. String2EnumType and EnumType2String map the text in each direction. EMPTY_STRING stands
 * for any text that matches no member.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcBSplineCurveForm : IFCBasicObject
    {
        public IfcBSplineCurveFormEnum Value { get; set; }

        public IfcBSplineCurveForm(Int32 index = -1) : base(index)
        {
            // Instances hold EMPTY_STRING until a value is parsed.
            Value = IfcBSplineCurveFormEnum.EMPTY_STRING;
        }

        public IfcBSplineCurveForm(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcBSplineCurveFormEnum.EMPTY_STRING;
        }

        public IfcBSplineCurveForm(string enumTypeName, Int32 index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Generate members of IfcBSplineCurveForm class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // This reads exactly one token and moves past it. Text that matches no member becomes
            // EMPTY_STRING.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Generate IfcBSplineCurveForm object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBSplineCurveFormFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
        {
            // input arguments check
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The object is created before the type check because both the typed path and the
            // direct-value path fill it.
            var obj = new IfcBSplineCurveForm(index);
            var buffer = entityTokens[position].EntityTokenBuffer;
            var className = IFCDataTransformation.GetType(buffer);

            // On the typed path, the name is skipped and the value is read from the nested list's
            // first child. The final increment then steps past the list, so two outer tokens are
            // consumed in all.
            if (className == "IFCBSPLINECURVEFORM")
            {
                position++;
                var structList = entityTokens[position] as IFCEntityTokenList;
                if (structList == null)
                {
                    // If the token after the name is not a list, null is returned with position
                    // left on that token.
                    return null;
                }

                var start = 0;
                obj.GenerateMembersFromEntityTokens(structList.Children, ref start);
                position++;
            }
            // for 'ifcObject = #20' situation
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // should always have a valid reference index
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcBSplineCurveForm(new IFCObjectReference(referenceIndex));
                }
                // for IFC direct value situation
                else
                {
                    // On the direct-value path, the current token is itself the dotted text, and
                    // the member read consumes it.
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return obj;
        }

        public enum IfcBSplineCurveFormEnum
        {
            POLYLINE_FORM, CIRCULAR_ARC, ELLIPTIC_ARC, PARABOLIC_ARC, HYPERBOLIC_ARC, UNSPECIFIED, EMPTY_STRING
        }

        public static IfcBSplineCurveFormEnum String2EnumType(string enumTypeName)
        {
            var enumType = IfcBSplineCurveFormEnum.EMPTY_STRING;
            // Only non-empty text is trimmed and upper-cased. Null or empty text reaches the
            // switch unchanged and falls to the default.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // For example, " .circular_arc. " becomes ".CIRCULAR_ARC." and maps to CIRCULAR_ARC.
            // Text without the surrounding dots matches no case.
            switch (enumTypeName)
            {
                case ".POLYLINE_FORM.":
                    enumType = IfcBSplineCurveFormEnum.POLYLINE_FORM;
                    break;
                case ".CIRCULAR_ARC.":
                    enumType = IfcBSplineCurveFormEnum.CIRCULAR_ARC;
                    break;
                case ".ELLIPTIC_ARC.":
                    enumType = IfcBSplineCurveFormEnum.ELLIPTIC_ARC;
                    break;
                case ".PARABOLIC_ARC.":
                    enumType = IfcBSplineCurveFormEnum.PARABOLIC_ARC;
                    break;
                case ".HYPERBOLIC_ARC.":
                    enumType = IfcBSplineCurveFormEnum.HYPERBOLIC_ARC;
                    break;
                case ".UNSPECIFIED.":
                    enumType = IfcBSplineCurveFormEnum.UNSPECIFIED;
                    break;
                default:
                    enumType = IfcBSplineCurveFormEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        public static string EnumType2String(IfcBSplineCurveFormEnum enumTypeConstant)
        {
            // EMPTY_STRING maps back to string.Empty instead of a dotted name.
            if (enumTypeConstant == IfcBSplineCurveFormEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // Every other member is wrapped in dots, so CIRCULAR_ARC gives ".CIRCULAR_ARC.", which
            // String2EnumType maps back to the same member.
            var constantString = "." + Enum.GetName(typeof(IfcBSplineCurveFormEnum), enumTypeConstant) + ".";
            return constantString;
        }
    }
}
