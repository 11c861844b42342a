/*
 * Stores a linear stiffness value as a double parsed from the token list. The factory first looks
 * at the current token: an optional marker is skipped and gives null, the type name leads into a
 * nested list holding the number, a reference index gives a placeholder, and anything else is
 * parsed as the number in place. The value is written back through GetValueString.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLinearStiffnessMeasure : Mirilix.IFC.Base.IFCBasicObject {
		public double Value { get; set; }
		
		
		public IfcLinearStiffnessMeasure(int index = -1) : base(index) {
		}
		
		public IfcLinearStiffnessMeasure(IFCObjectReference objectReference) : base(objectReference) {
		}
		
		
		
		
		
		
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Reads one numeric token and leaves position just past it, after the base class has
			// taken whatever it reads.
			this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}
		
		public static IFCBasicObject GenerateIfcLinearStiffnessMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			IfcLinearStiffnessMeasure objLinearStiffnessMeasure = new IfcLinearStiffnessMeasure(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			if (typeStr == "IFCLINEARSTIFFNESSMEASURE") {
				position++;
				// The number lives inside the list that follows the type token, so it is parsed
				// from that list's position 0 rather than from the outer position.
				IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
				if (children == null)
					return null;
				int innerPosition = 0;
				objLinearStiffnessMeasure.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
				position++;
			}
			else {
				// A non-negative index means the token points at another entity instead of holding
				// a number.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLinearStiffnessMeasure(new IFCObjectReference(referenceIndex));
				}
				else
				objLinearStiffnessMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return objLinearStiffnessMeasure;
		}
		
		/// <summary>
		/// XmlConvert gives culture-invariant text, for example 0.25 becomes "0.25".
		/// </summary>
		public override string GetValueString() {
			return XmlConvert.ToString(this.Value);
		}
		
	}
}
