using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// A measure (defined type) used for representing the amount of substance in a chemical system. It is commonly called as "number of moles".
	/// A mole is by definition the amount of substance of a system that contains as many elementary entities as there are atoms in 0.012kg of 
	/// carbon-12.
	/// 
	/// </summary>
	public class IfcAmountOfSubstanceMeasure : IFCBasicObject
	{
		/// <summary>
		/// The DefinedType value
		/// </summary>
		/// <value>
		/// double
		/// </value>
		public double Value { get; set; }

		#region Constructors

		/// <summary>
		/// A negative index is the default, so an object built this way carries no record number of
		/// its own.
		/// </summary>
		public IfcAmountOfSubstanceMeasure(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAmountOfSubstanceMeasure(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}

		#endregion

		#region Private IFC Stream Parsing Codes

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The base reads its members first, so the double is taken from the token after them
			// and the position moves past it.
			Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcAmountOfSubstanceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			// An optional token is consumed and yields null, so the caller's position stays in
			// step with the attribute list.
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcAmountOfSubstanceMeasure ifcEntity = new IfcAmountOfSubstanceMeasure(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
			// A typed value carries its name in this token and its content in the next token, a
			// list, which is parsed from its own start at zero.
			if (entityType == "IFCAMOUNTOFSUBSTANCEMEASURE")
			{
				position++;
				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if (entityTokenList == null) { return null; }
				int newPosition = 0;
				ifcEntity.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);
				position++;
                return ifcEntity;
            }
            else
			{
                // Plain values with no type name fall through to reading in place from the current
                // position.
                var refIdx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (refIdx >= 0)
                {
                    position++;
                    return new IfcAmountOfSubstanceMeasure(new IFCObjectReference(refIdx));
                }
				ifcEntity.GenerateMembersFromEntityTokens(entityTokens, ref position);
				return ifcEntity;
			}
		}
		#endregion

		#region public functions
		public override string GetValueString()
		{
			// XmlConvert writes the double culture-independently, so a decimal comma never appears
			// in the output.
			return System.Xml.XmlConvert.ToString(this.Value);
		}
		#endregion

	}
}
