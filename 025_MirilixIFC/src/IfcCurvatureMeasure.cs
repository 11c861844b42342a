/*
 * Wraps a curvature measure as a single double read from the token stream. The generator accepts a
 * typed form whose argument list holds the number, or a bare numeric token at the current
 * position. A reference yields a placeholder with Value left at 0, and an optional token yields
 * null. GetValueString writes the number back out in culture-independent form.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Mirilix.IFC
{
    using Mirilix.IFC.Data;

    public class IfcCurvatureMeasure : IFCBasicObject
    {
        /// <summary>
        /// Stays 0 for reference placeholders and for objects built before parsing.
        /// </summary>
        public double Value
        {
            get;
            set;
        }

        public IfcCurvatureMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcCurvatureMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCurvatureMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcCurvatureMeasure o = new IfcCurvatureMeasure(index);

            string strTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string strType = IFCDataTransformation.GetType(strTokenBuffer);

            if (strType == "IFCCURVATUREMEASURE")
            {
                position++;
                // A typed value must be followed by its argument list; otherwise null is returned
                // after only the type name was consumed.
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }
                int pos = 0;
                o.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
                // Moves the outer cursor past the argument list, whose children were read with
                // their own cursor.
                position++;
            }
            else
            {
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcCurvatureMeasure(new IFCObjectReference(iReferenceIndex));
                }
                // An untyped, non-reference token is taken as the number itself and read from the
                // outer list.
                o.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return o;
        }

        public override string GetValueString()
        {
            // XmlConvert formats with the invariant culture, so 0.5 prints as 0.5 and not 0,5, and
            // infinities print as INF and -INF.
            return XmlConvert.ToString(Value);
        }
    }
}
