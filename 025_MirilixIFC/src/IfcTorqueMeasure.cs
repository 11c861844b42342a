/*
 * Holds an IFC torque measure as a double read from entity tokens and formats it back as text. The
 * static factory takes the typed form, whose list holds the number, a bare number token, or an
 * instance reference, which becomes a placeholder object. An optional token is consumed and gives
 * null.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcTorqueMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcTorqueMeasure (int index = -1) : base (index) { }
        public IfcTorqueMeasure (IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The number follows any base attributes, and the conversion moves position past what
            // it reads.
            Value = IFCDataTransformation.Convert2Double(entityTokens,ref position); 
        }
			
        public static IFCBasicObject GenerateIfcTorqueMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            } 
            IfcTorqueMeasure retStruct = new IfcTorqueMeasure(index);
            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);
            // For the typed form, the number is parsed from the list's children at index 0, and
            // position then skips the list token.
            if(typeStr == "IFCTORQUEMEASURE")
            {
                position++;
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                if (list == null) { return null; }
                int count = 0;
                retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                // A reference index of zero or more means the token points to another instance, so
                // only a placeholder is returned.
                if(referenceIndex >= 0)
                {
                    position++;
                    return new IfcTorqueMeasure(new IFCObjectReference(referenceIndex));
                }
                // Otherwise the current token is parsed directly as the number.
                retStruct.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return retStruct;
        }

        public override string GetValueString()
        {
            // XmlConvert writes the double culture-independently, e.g. 1.5 gives "1.5" and
            // positive infinity gives "INF".
            return XmlConvert.ToString(Value);
        }
    }
}
