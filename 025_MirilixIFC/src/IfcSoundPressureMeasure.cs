/*
 * Holds a sound pressure value as a double. Parsing follows the same three forms used by the other
 * measure wrappers: the typed form "IFCSOUNDPRESSUREMEASURE" with a nested list, a reference to
 * another entity, or a bare number at the current position. GetValueString writes the value with
 * culture-independent XML number formatting.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSoundPressureMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcSoundPressureMeasure(int index = -1) : base(index)
        {
        }

        public IfcSoundPressureMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Reads the base members and then the number. Both advance the same position, which the
        /// caller shares with the following attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2Double reads from the current position, which it receives by reference.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token returns null and advances position by one. In the typed form, position
        /// ends one past the nested list.
        /// </summary>
        public static IFCBasicObject GenerateIfcSoundPressureMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Constructed before the type check so a bare number can be parsed directly into it.
            IfcSoundPressureMeasure objectInstance = new IfcSoundPressureMeasure(index);
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            if (tokenType == "IFCSOUNDPRESSUREMEASURE")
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
                // A negative index means the token is not a reference, so it is parsed as the
                // value in place.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSoundPressureMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    objectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return objectInstance;
        }

        public override string GetValueString()
        {
            // XmlConvert produces invariant text, so 0.25 is written as "0.25" and not with a
            // comma.
            return System.Xml.XmlConvert.ToString(this.Value);
        }
    }
}
