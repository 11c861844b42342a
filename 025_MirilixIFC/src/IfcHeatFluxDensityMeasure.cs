/*
 * Holds a heat flux density as a double read from tokens and writes it back as invariant text. The
 * static generator accepts the type name followed by a token list containing the number, a
 * reference token, or a bare number token. The typed and bare forms both call
 * GenerateMembersFromEntityTokens, which reads inherited members and then converts the value with
 * Convert2Double.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHeatFluxDensityMeasure : IFCBasicObject
	{
	    /// <summary>
	    /// Stays at the default 0 for an object built from a reference or left unparsed.
	    /// </summary>
	    public double Value { get; set; }

        public IfcHeatFluxDensityMeasure(Int32 index = -1) : base(index) { }
        public IfcHeatFluxDensityMeasure(IFCObjectReference objectReference) : base(objectReference) { }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Convert2Double takes position by reference, so the caller's position moves past
			// whatever it reads.
			Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcHeatFluxDensityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

		    var oIfcHeatFluxDensityMeasure = new IfcHeatFluxDensityMeasure(index);
            String sToken = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(sToken);
            // Typed form: the number is read from the list's children with a fresh counter at 0,
            // then position skips the list.
            if (type == "IFCHEATFLUXDENSITYMEASURE")
            {
                position++;

                IFCEntityTokenList oIFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                // A type name not followed by a list returns null, leaving position one past the
                // name.
                if (oIFCEntityTokenList == null)
                    return null;

                int iInternalPosition = 0;
                oIfcHeatFluxDensityMeasure.GenerateMembersFromEntityTokens(oIFCEntityTokenList.Children, ref iInternalPosition);

                position++;
            }
            else
            {
                Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                // A reference yields an object with only the reference set; its Value keeps the
                // default 0.
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcHeatFluxDensityMeasure(new IFCObjectReference(iReferenceIndex));
                }

                // Neither typed nor a reference: the number is read straight from the outer list
                // at position.
                oIfcHeatFluxDensityMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
		    return oIfcHeatFluxDensityMeasure;
		}

	    /// <summary>
	    /// XmlConvert formats with invariant culture, so 0.5 is written as "0.5" whatever the
	    /// locale, and infinity as "INF".
	    /// </summary>
	    public override string GetValueString()
	    {
	        return XmlConvert.ToString(Value);
	    }
    }
}
