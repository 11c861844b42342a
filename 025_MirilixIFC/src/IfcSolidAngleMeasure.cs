/*
 * Holds a solid-angle value as a double. It can be parsed from a token list in three forms: as the
 * typed form "IFCSOLIDANGLEMEASURE" followed by a one-value list, as a reference, or as a bare
 * number in place. GetValueString writes the number back as text that does not depend on culture.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSolidAngleMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcSolidAngleMeasure(int index = -1) : base(index)
        {
        }

        public IfcSolidAngleMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// After the base members, the number is read through Convert2Double. That call receives
        /// position by reference, so whatever it consumes is skipped for later reads.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token gives null and advances position by one. A reference gives a
        /// placeholder carrying only the reference index.
        /// </summary>
        public static IFCBasicObject GenerateIfcSolidAngleMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The instance is built before the type check, so a bare number can be read straight
            // into it from the outer list.
            IfcSolidAngleMeasure objectInstance = new IfcSolidAngleMeasure(index);
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            if (tokenType == "IFCSOLIDANGLEMEASURE")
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
                // A non-negative index means a reference to another entity. Otherwise the current
                // token is treated as the value itself.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSolidAngleMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    objectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return objectInstance;
        }

        public override string GetValueString()
        {
            // XmlConvert uses the invariant format, so 1.5 is written as "1.5" on every locale.
            // Infinities are written as "INF" and "-INF".
            return System.Xml.XmlConvert.ToString(this.Value);
        }
    }
}
