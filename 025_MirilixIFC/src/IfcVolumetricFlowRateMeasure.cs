/*
 * Holds a real-valued volumetric flow rate read from the token stream and converts it back to
 * text. The generator handles an optional marker, a typed value wrapping its number in a list, a
 * reference placeholder, or a bare number taken directly from the outer tokens. GetValueString
 * writes Value in a culture-independent form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml;

namespace Mirilix.IFC
{
    /// <summary>
    ///TYPE IfcVolumetricFlowRateMeasure = REAL;
    ///END_TYPE;
    /// </summary>
    public class IfcVolumetricFlowRateMeasure : IFCBasicObject
    {
        /// <summary>
        /// Left at 0 on a reference placeholder or when no number was read.
        /// </summary>
        public double Value { get; set; }

        public IfcVolumetricFlowRateMeasure(int index = -1)
            : base(index)
        {

        }

        public IfcVolumetricFlowRateMeasure(IFCObjectReference objectReference)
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
            // The number is read at the current position, which Convert2Double receives by
            // reference.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// To create the IfcVolumetricFlowRateMeasure object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVolumetricFlowRateMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional-value token is skipped and produces null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Made before the token is classified, because the bare-number path parses into this
            // same object.
            IfcVolumetricFlowRateMeasure obj = new IfcVolumetricFlowRateMeasure(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: after the type token, the number sits inside the next list; position
            // moves past that list once parsing is done.
            if (typeString == "IFCVOLUMETRICFLOWRATEMEASURE")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                    return null;
                int count = 0;

                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // The placeholder holds only the reference index; no number is read.
                    return new IfcVolumetricFlowRateMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // The token is neither typed nor a reference, so it is read as a bare number
                    // from the outer list, advancing the caller's position.
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return obj;
        }

        public override string GetValueString()
        {
            // Formatting uses the invariant culture, for example 0.125 becomes "0.125" whatever
            // the system locale.
            return XmlConvert.ToString(this.Value);
        }
    }
}
