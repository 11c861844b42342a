/*
 * Parses a linear dimension entity, which adds no attributes of its own:
 * GenerateMembersFromEntityTokens and ResolveReferences only pass through to the directed callout
 * base class. The static factory still checks for an omitted value, a reference to another entity,
 * or an inline attribute list, and only the last creates a populated object.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLinearDimension : IfcDimensionCurveDirectedCallout {
		public IfcLinearDimension(int index = -1) : base(index) {
		}
		
		public IfcLinearDimension(IFCObjectReference objectReference) : base(objectReference) {
		}
		
		
		
		
		
		
		
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}
		
		public static IFCBasicObject GenerateIfcLinearDimensionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			if (typeStr == "IFCLINEARDIMENSION")
				position++;
			else {
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLinearDimension(new IFCObjectReference(referenceIndex));
				}
			}
			
			// When no nested list follows, the result is null. Position is then left one past the
			// type name if that name matched, and unchanged otherwise.
			IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
			if (children == null)
				return null;
			IfcLinearDimension objLinearDimension = new IfcLinearDimension(index);
			position++;
			int innerPosition = 0;
			objLinearDimension.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
			
			return objLinearDimension;
		}
		
		
		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary) {
			if (objectDictionary == null) return;
			
			// Base resolution is all that is needed, since no attribute of this class holds a
			// reference.
			base.ResolveReferences(objectDictionary);
		}
	}
}
