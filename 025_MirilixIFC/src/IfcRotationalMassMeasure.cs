/*
 * Wraps a single double-valued rotational mass measure. The factory reads it from a typed token
 * and list, a reference, or a bare number at a shared cursor. GetValueString writes the value in
 * culture-independent XML number format.
 */
#region Using directives

using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

#endregion

namespace Mirilix.IFC
{
    public class IfcRotationalMassMeasure : IFCBasicObject
    {
        /// <summary>
        /// The value is 0 until parsed, since neither constructor assigns it.
        /// </summary>
        public double Value { get; set; }

        public IfcRotationalMassMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcRotationalMassMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The cursor is passed by reference, so any advance Convert2Double makes carries back
            // to the caller.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcRotationalMassMeasureFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Reaching the end of the list or a null list yields null without moving the cursor.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            if (entityTokens[position].IsOptional())
            {
                // The omitted-value token is consumed to keep the later attributes aligned.
                position++;
                return null;
            }
            var ifcRotationalMassMeasure = new IfcRotationalMassMeasure(index);
            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: a type-name token followed by a list token that holds the number.
            if (type == "IFCROTATIONALMASSMEASURE")
            {
                position++;
                var tokenListSimpleDataType = entityTokens[position] as IFCEntityTokenList;
                if (tokenListSimpleDataType == null)
                    return null;
                // The children are read from index 0 with their own cursor, and the outer cursor
                // then moves past the list.
                var positionInTokenListSimpleDataType = 0;
                ifcRotationalMassMeasure.GenerateMembersFromEntityTokens(
                    tokenListSimpleDataType.Children, ref positionInTokenListSimpleDataType);
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference gives a placeholder whose value is left at 0.
                    return new IfcRotationalMassMeasure(new IFCObjectReference(referenceIndex));
                }
                // Bare number: it is read in place at the caller's cursor.
                ifcRotationalMassMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcRotationalMassMeasure;
        }

        public override string GetValueString()
        {
            // The value is written in invariant form, so 1234.5 is "1234.5" under any culture,
            // with INF, -INF and NaN for the special values.
            return XmlConvert.ToString(Value);
        }
    }
}
