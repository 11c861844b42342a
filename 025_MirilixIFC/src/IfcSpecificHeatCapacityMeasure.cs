/*
 * Wraps one double-valued measure and reads it from tokens in one of three shapes. The first is
 * the type name followed by a list that holds the value. The second is a reference to another
 * indexed object, which yields a placeholder. The third is a bare value at the current position.
 * GetValueString writes the value back using XML number formatting.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Xml;
namespace Mirilix.IFC
{
	public class IfcSpecificHeatCapacityMeasure : IFCBasicObject
	{
		public double Value { get; set; }
		public IfcSpecificHeatCapacityMeasure(int index = -1) : base(index) {}
		public IfcSpecificHeatCapacityMeasure(IFCObjectReference objectReference) : base(objectReference) {}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Reading goes through the shared converter with the caller's position, so the value
			// is taken from the token at that position.
			Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}
		public static IFCBasicObject GenerateIfcSpecificHeatCapacityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			IfcSpecificHeatCapacityMeasure oObj = new IfcSpecificHeatCapacityMeasure(index);
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string sBlockName = IFCDataTransformation.GetType(sTokenBuffer);
				if (sBlockName == "IFCSPECIFICHEATCAPACITYMEASURE")
				{
					position++;
					IFCEntityTokenList tl = entityTokens[position] as IFCEntityTokenList;
					// If no list follows the name token, null is returned and position is left
					// just past the name.
					if (tl == null) { return null; }
					int iPosition = 0;
					oObj.GenerateMembersFromEntityTokens(tl.Children, ref iPosition);
					position++;
				}
				else
				{
					int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
					if (nRef >= 0)
					{
						position++;
						return new IfcSpecificHeatCapacityMeasure(new IFCObjectReference(nRef));
					}
					oObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			return oObj;
		}
		public override string GetValueString()
		{
			// XmlConvert formats without regard to culture, so 1.5 is always written as 1.5 and
			// never with a comma, and the infinities come out as INF and -INF.
			return XmlConvert.ToString(Value);
		}
	}
}
