/*
 * Wraps a single double value parsed from entity tokens. The factory handles three forms. A typed
 * value keeps the number inside a parenthesised list. A reference yields a placeholder holding
 * only an IFCObjectReference. A bare value is read directly from the current token. GetValueString
 * writes the number in XML's culture-invariant format.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPowerMeasure : IFCBasicObject
    {
        public Double Value { get; set; }

        public IfcPowerMeasure(int index = -1) : base(index)
        {
        }

        public IfcPowerMeasure(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token is stepped over and gives null. On the typed path position moves past
        /// both the type token and its list. On the bare path Convert2Double advances it.
        /// </summary>
        public static IFCBasicObject GenerateIfcPowerMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcPowerMeasure result = new IfcPowerMeasure(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (typeName == "IFCPOWERMEASURE")
            {
                ++position;
                if (!(entityTokens[position] is IFCEntityTokenList tokenList))
                    return null;
                int pos = 0;
                result.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
                ++position;
            }
            else
            {
                // A non-negative index marks a reference, and the result built above is discarded.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (-1 < referenceIndex)
                {
                    ++position;
                    return new IfcPowerMeasure(new Data.IFCObjectReference(referenceIndex));
                }
                else
                    result.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return result;
        }

        public override string GetValueString()
        {
            // XmlConvert does not depend on the current culture, so 1500.5 is always written with
            // a period.
            return XmlConvert.ToString(Value);
        }
    }
}
