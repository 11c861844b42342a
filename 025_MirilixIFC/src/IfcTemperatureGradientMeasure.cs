/*
 * Wraps a single double temperature-gradient value read from tokens and written back as text. The
 * factory accepts three forms at position: the typed form with the value inside a list, a
 * reference that yields a placeholder, or a bare value read straight from the outer tokens.
 * GetValueString formats Value for output.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcTemperatureGradientMeasure: IFCBasicObject
    {
		public double Value { get; set; } 
		
        public IfcTemperatureGradientMeasure(int index = -1) : base(index)
        {
             
        }
        public IfcTemperatureGradientMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
           
        }
     
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcTemperatureGradientMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var objectInstance = new IfcTemperatureGradientMeasure(index);
            var tokenBuffer = entityTokens[position].EntityTokenBuffer;
            var theType = IFCDataTransformation.GetType(tokenBuffer);

            // In the typed form the value is read from the list's children, and position then
            // moves past the type token and the list, two tokens in total.
            if (theType == "IFCTEMPERATUREGRADIENTMEASURE")
            {
                position++;

                var childNode = entityTokens[position] as IFCEntityTokenList;
                if (childNode == null) return null;

                var subPosition = 0;
                objectInstance.GenerateMembersFromEntityTokens(childNode.Children, ref subPosition);
                position++;
            }
            else
            {
                // A reference gives a placeholder carrying only the index, after consuming one
                // token; the instance created above is then discarded.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                     
                    return new IfcTemperatureGradientMeasure( new IFCObjectReference(referenceIndex));
                }

                // For a bare value, the current token is read as the number in place, with
                // position passed on so the read can move it.
                objectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            } 
            return objectInstance ;
        }

         
        public override string GetValueString()
        {
            
            // XmlConvert gives culture-invariant text: for example, 0.5 becomes "0.5" whatever the
            // locale, and positive infinity becomes "INF".
            return XmlConvert.ToString(Value);
            
        }


    }
}
