/*
 * Wraps a single double read from entity tokens and writes it back as text. The factory accepts
 * the value wrapped in a type-name token followed by a list, as a reference index, or as a plain
 * token read in place. GetValueString formats Value for output.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Xml;

namespace Mirilix.IFC
{
	public class IfcEnergyMeasure : IFCBasicObject
	{
		public double Value { get; set; }
		public IfcEnergyMeasure(int index = -1)
			: base(index)
		{

		}

		public IfcEnergyMeasure(IFCObjectReference objectReference)
			: base(objectReference)
		{

		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				System.Diagnostics.Trace.TraceWarning("entityTokens is null.");
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcEnergyMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				position = position + 1;
				return null;
			}

			IfcEnergyMeasure newObject = new IfcEnergyMeasure(index);

			string sourceText = entityTokens[position].EntityTokenBuffer;
			string entityTypeName = IFCDataTransformation.GetType(sourceText);
			// In the wrapped form the type name is followed by a list whose children hold the
			// value, and position ends up past both tokens.
			if (entityTypeName == "IFCENERGYMEASURE")
			{
				position = position + 1;
				IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
				if (mergedEntityTokens == null)
				{
					System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
					return null;
				}

				int newPosition = 0;
				newObject.GenerateMembersFromEntityTokens(mergedEntityTokens.Children, ref newPosition);
				position = position + 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
				if (refIndex >= 0)
				{
					position = position + 1;
					return new IfcEnergyMeasure(new IFCObjectReference(refIndex));
				}
				else
				{
					// A bare value is read straight from the outer list at the current position.
					newObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			}
			return newObject;
		}

		public override string GetValueString()
		{
			// XmlConvert gives culture-independent text, so 1.5 becomes "1.5" even where the local
			// decimal separator is a comma.
			return XmlConvert.ToString(Value);
		}
	}
}
