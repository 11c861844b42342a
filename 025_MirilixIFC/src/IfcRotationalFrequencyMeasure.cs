/*
 * Wraps a single double-valued rotational frequency measure. The factory reads it from tokens in
 * one of three forms: a type token plus a list holding the number, a reference to another entity,
 * or the bare number. GetValueString writes the value in a culture-independent XML number format.
 */
#region Using directives

using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

#endregion

namespace Mirilix.IFC
{
    public class IfcRotationalFrequencyMeasure : IFCBasicObject
    {
        /// <summary>
        /// The value stays 0 until it is parsed, because neither constructor sets it.
        /// </summary>
        public double Value { get; set; }

        public IfcRotationalFrequencyMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcRotationalFrequencyMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2Double takes the cursor by reference, so any advance it makes is seen by the
            // caller.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcRotationalFrequencyMeasureFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Reaching the end of the list gives null without moving the cursor.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            if (entityTokens[position].IsOptional())
            {
                // An omitted value still takes one token, so it is skipped.
                position++;
                return null;
            }
            var ifcRotationalFrequencyMeasure = new IfcRotationalFrequencyMeasure(index);
            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: the number sits inside the list that follows the type name.
            if (type == "IFCROTATIONALFREQUENCYMEASURE")
            {
                position++;
                var tokenListSimpleDataType = entityTokens[position] as IFCEntityTokenList;
                if (tokenListSimpleDataType == null)
                    return null;
                // A separate cursor reads the children, so the outer cursor then moves exactly one
                // step past the list.
                var positionInTokenListSimpleDataType = 0;
                ifcRotationalFrequencyMeasure.GenerateMembersFromEntityTokens(
                    tokenListSimpleDataType.Children, ref positionInTokenListSimpleDataType);
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Only the reference number is kept; the value is left at 0.
                    return new IfcRotationalFrequencyMeasure(new IFCObjectReference(referenceIndex));
                }
                // Bare number: it is read directly at the caller's cursor.
                ifcRotationalFrequencyMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcRotationalFrequencyMeasure;
        }

        public override string GetValueString()
        {
            // XmlConvert always uses "." as the decimal separator whatever the current culture,
            // and it writes infinities as INF or -INF and not-a-number as NaN. For example, 0.5
            // becomes "0.5".
            return XmlConvert.ToString(Value);
        }
    }
}
