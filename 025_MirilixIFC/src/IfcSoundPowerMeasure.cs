/*
 * Holds a sound power value as a double. The factory reads it from the typed form
 * "IFCSOUNDPOWERMEASURE" with its list, from a reference to another entity, or from a bare number
 * at the current position. GetValueString converts the double back to text that does not depend on
 * culture.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSoundPowerMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcSoundPowerMeasure(int index = -1) : base(index)
        {
        }

        public IfcSoundPowerMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// The value is read after any base members. Convert2Double gets position by reference, so
        /// the next attribute read starts after it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// If the token is optional, the method returns null and moves position forward. A null or
        /// exhausted list returns null and leaves position as it is.
        /// </summary>
        public static IFCBasicObject GenerateIfcSoundPowerMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The object is created up front so that both the typed path and the bare-value path
            // fill the same instance.
            IfcSoundPowerMeasure objectInstance = new IfcSoundPowerMeasure(index);
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            if (tokenType == "IFCSOUNDPOWERMEASURE")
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
                // A reference returns a new object holding only the index. The object created
                // above is dropped in that case.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSoundPowerMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    objectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return objectInstance;
        }

        public override string GetValueString()
        {
            // Formats with XmlConvert, so the decimal separator is always a dot regardless of the
            // current culture.
            return System.Xml.XmlConvert.ToString(this.Value);
        }
    }
}
