/*
 * Wraps a single linear force value as a double, read from the token stream bare, wrapped with its
 * type name, or given as a reference to another entity. The factory picks the form from the
 * current token, and GetValueString writes the value back in culture-invariant form.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLinearForceMeasure : Mirilix.IFC.Base.IFCBasicObject {
		public double Value { get; set; }
		
		
		public IfcLinearForceMeasure(int index = -1) : base(index) {
		}
		
		public IfcLinearForceMeasure(IFCObjectReference objectReference) : base(objectReference) {
		}
		
		
		
		
		
		
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
		}
		
		public static IFCBasicObject GenerateIfcLinearForceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			IfcLinearForceMeasure objLinearForceMeasure = new IfcLinearForceMeasure(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			// With the type name present, the number sits alone in the next nested list, and the
			// outer position then moves past both the type token and the list.
			if (typeStr == "IFCLINEARFORCEMEASURE") {
				position++;
				IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
				if (children == null)
					return null;
				int innerPosition = 0;
				objLinearForceMeasure.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
				position++;
			}
			else {
				// If the token is neither typed nor a reference, it is read as the number itself,
				// and Convert2Double advances the outer position.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLinearForceMeasure(new IFCObjectReference(referenceIndex));
				}
				else
				objLinearForceMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return objLinearForceMeasure;
		}
		
		/// <summary>
		/// XmlConvert formats independently of the current culture, so 2.5 gives "2.5" even where a
		/// comma is the decimal separator.
		/// </summary>
		public override string GetValueString() {
			return XmlConvert.ToString(this.Value);
		}
		
	}
}
