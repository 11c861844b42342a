/*
 * Represents a line given by a point and a direction vector, parsed from a token list and linked
 * to its referenced objects afterwards. The static factory either skips an omitted value, returns
 * a placeholder for a reference, or builds a new line from a nested attribute list, reading the
 * curve base attributes before Pnt and Dir. ResolveReferences then replaces the placeholders using
 * the dictionary of parsed entities.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLine : IfcCurve {
		public IfcLine(int index = -1) : base(index) {
		}
		
		public IfcLine(IFCObjectReference objectReference) : base(objectReference) {
		}
		
		
		
		
		
		public Mirilix.IFC.IfcCartesianPoint Pnt { get; set; }
		
		
		public Mirilix.IFC.IfcVector Dir { get; set; }
		
		
		
		
		
		
		/// <summary>
		/// Pnt must be read before Dir because the tokens are positional and each generator moves
		/// position past what it consumed.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.Pnt = (IfcCartesianPoint)IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokens, ref position, -1);
			this.Dir = (IfcVector)IfcVector.GenerateIfcVectorFromEntityTokenList(entityTokens, ref position, -1);
		}
		
		public static IFCBasicObject GenerateIfcLineFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			if (typeStr == "IFCLINE")
				position++;
			else {
				// Without the type name, a non-negative reference index marks a pointer to another
				// entity; otherwise the current token itself is tried as the attribute list.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLine(new IFCObjectReference(referenceIndex));
				}
			}
			
			IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
			if (children == null)
				return null;
			IfcLine objLine = new IfcLine(index);
			position++;
			int innerPosition = 0;
			objLine.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
			
			return objLine;
		}
		
		
		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary) {
			if (objectDictionary == null) return;
			
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			
			// A reference not found in the dictionary clears the property to null rather than
			// keeping the placeholder. The Dir block below follows the same rules.
			if (this.Pnt != null && this.Pnt.IsReference()) {
				referenceIndex = this.Pnt.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					if (!this.Pnt.IsSelectType())
						this.Pnt = objectDictionary[referenceIndex] as IfcCartesianPoint;
					else {
						this.Pnt = new IfcCartesianPoint(referenceIndex);
						this.Pnt.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.Pnt = null;
			}
			
			if (this.Dir != null && this.Dir.IsReference()) {
				referenceIndex = this.Dir.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					if (!this.Dir.IsSelectType())
						this.Dir = objectDictionary[referenceIndex] as IfcVector;
					else {
						this.Dir = new IfcVector(referenceIndex);
						this.Dir.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.Dir = null;
			}
		}
	}
}
