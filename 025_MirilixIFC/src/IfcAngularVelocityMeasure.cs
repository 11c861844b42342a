/*
 * Wraps one double-valued angular velocity read from an entity token stream and formats it back to
 * text. The static factory skips optional markers, returns a reference placeholder for reference
 * tokens, and otherwise fills the value either from the children of a typed token list or in place
 * at the current position; GenerateMembersFromEntityTokens runs the base parsing before reading
 * the number.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// The angular velocity measure is used to specify the angle traveled per time.
	/// 
	/// </summary>
	public class IfcAngularVelocityMeasure : IFCBasicObject
	{
		/// <summary>
		/// The DefinedType value
		/// </summary>
		/// <value>
		/// double
		/// </value>
		public double Value { get; set; }

		#region Constructors

		public IfcAngularVelocityMeasure(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAngularVelocityMeasure(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}


		#endregion

		#region Private IFC Stream Parsing Codes

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Convert2Double takes position by reference, so it decides how many tokens the number
			// consumes.
			Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcAngularVelocityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcAngularVelocityMeasure ifcEntity = new IfcAngularVelocityMeasure(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
			// In the typed branch position moves past both the type token and its list, while the
			// inner parse uses its own counter starting at zero.
			if (entityType == "IFCANGULARVELOCITYMEASURE")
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
                var refIdx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (refIdx >= 0)
                {
                    position++;
                    // A reference token gives an object holding only the reference index; its
                    // Value stays at the default of zero.
                    return new IfcAngularVelocityMeasure(new IFCObjectReference(refIdx));
                }
				ifcEntity.GenerateMembersFromEntityTokens(entityTokens, ref position);
				return ifcEntity;
			}
		}
		#endregion

		#region public functions
		public override string GetValueString()
		{
			// XmlConvert formats independently of the culture, so 0.5 is written "0.5" in any
			// locale, and infinities become "INF" or "-INF".
			return System.Xml.XmlConvert.ToString(this.Value);
		}
		#endregion

	}
}
