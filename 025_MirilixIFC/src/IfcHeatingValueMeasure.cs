/*
 * Holds a heating value as a double parsed from tokens, and formats it for output with XmlConvert.
 * The generator handles three forms: a typed wrapper whose list contains the number, a reference
 * to another object, or a bare number at the current position. The typed and bare forms both fill
 * Value through GenerateMembersFromEntityTokens after the inherited members.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHeatingValueMeasure : IFCBasicObject
	{
	    /// <summary>
	    /// Keeps the default 0 when the object comes from a reference token.
	    /// </summary>
	    public double Value { get; set; }

        public IfcHeatingValueMeasure(Int32 index = -1) : base(index) { }
        public IfcHeatingValueMeasure(IFCObjectReference objectReference) : base(objectReference) { }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Position advances by however much Convert2Double consumes, because it is passed by
			// reference.
			Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcHeatingValueMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

		    var oIfcHeatingValueMeasure = new IfcHeatingValueMeasure(index);
            String sToken = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(sToken);
            // The typed wrapper is parsed from the list's children, using an inner counter, and
            // position ends up after the list.
            if (type == "IFCHEATINGVALUEMEASURE")
            {
                position++;

                IFCEntityTokenList oIFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                // Returns null when no list follows the type name; position has already moved past
                // the name.
                if (oIFCEntityTokenList == null)
                    return null;

                int iInternalPosition = 0;
                oIfcHeatingValueMeasure.GenerateMembersFromEntityTokens(oIFCEntityTokenList.Children, ref iInternalPosition);

                position++;
            }
            else
            {
                Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                // A non-negative result is treated as a reference to another object, and only the
                // reference is kept.
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcHeatingValueMeasure(new IFCObjectReference(iReferenceIndex));
                }

                // The bare form reads the number in place from the outer token list.
                oIfcHeatingValueMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
		    return oIfcHeatingValueMeasure;
		}

	    /// <summary>
	    /// Invariant formatting: 2.25 becomes "2.25" on any culture, NaN becomes "NaN".
	    /// </summary>
	    public override string GetValueString()
	    {
	        return XmlConvert.ToString(Value);
	    }
    }
}
