/*
 * Represents a linear velocity measure as one double taken from the token stream. The static
 * factory accepts an omitted value, which gives null, a typed value wrapped in a nested list, a
 * reference placeholder, or a bare number. GetValueString turns Value back into text without
 * regard to the current culture.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLinearVelocityMeasure : Mirilix.IFC.Base.IFCBasicObject {
		public double Value { get; set; }
		
		
		public IfcLinearVelocityMeasure(int index = -1) : base(index) {
		}
		
		public IfcLinearVelocityMeasure(IFCObjectReference objectReference) : base(objectReference) {
		}
		
		
		
		
		
		
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}
		
		public static IFCBasicObject GenerateIfcLinearVelocityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			// Allocated up front with the given index. Only the typed and bare paths fill and
			// return this instance.
			IfcLinearVelocityMeasure objLinearVelocityMeasure = new IfcLinearVelocityMeasure(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			// In the typed form, position moves once past the type name and once more past the
			// nested list after parsing; a missing list returns null with position left after the
			// type name.
			if (typeStr == "IFCLINEARVELOCITYMEASURE") {
				position++;
				IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
				if (children == null)
					return null;
				int innerPosition = 0;
				objLinearVelocityMeasure.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
				position++;
			}
			else {
				// A negative reference index sends the current token to Convert2Double as the bare
				// number.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLinearVelocityMeasure(new IFCObjectReference(referenceIndex));
				}
				else
				objLinearVelocityMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return objLinearVelocityMeasure;
		}
		
		/// <summary>
		/// Invariant formatting keeps the decimal point fixed, so 3.75 is written as "3.75".
		/// </summary>
		public override string GetValueString() {
			return XmlConvert.ToString(this.Value);
		}
		
	}
}
