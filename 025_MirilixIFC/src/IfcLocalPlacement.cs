/*
 * Parses a placement entity that holds another object placement and an axis placement, and later
 * links both attributes to the parsed objects. The static factory turns the current token into
 * nothing for an omitted value, a placeholder for a reference, or a new object. In the new object,
 * the base attributes, PlacementRelTo and RelativePlacement are read in that order from a nested
 * list. ResolveReferences then replaces placeholders from the dictionary of parsed entities, so
 * that dictionary needs to be complete first.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLocalPlacement : IfcObjectPlacement {
		public IfcLocalPlacement(int index = -1) : base(index) {
		}
		
		public IfcLocalPlacement(IFCObjectReference objectReference) : base(objectReference) {
		}
		
		
		
		
		
		public Mirilix.IFC.IfcObjectPlacement PlacementRelTo { get; set; }
		
		
		public Mirilix.IFC.IfcAxis2Placement RelativePlacement { get; set; }
		
		
		
		
		
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// PlacementRelTo is read with the general object placement generator, so an omitted
			// token leaves it null while the next attribute is still read from the following
			// position.
			this.PlacementRelTo = (IfcObjectPlacement)IfcObjectPlacement.GenerateIfcObjectPlacementFromEntityTokenList(entityTokens, ref position, -1);
			this.RelativePlacement = (IfcAxis2Placement)IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position, -1);
		}
		
		public static IFCBasicObject GenerateIfcLocalPlacementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			if (typeStr == "IFCLOCALPLACEMENT")
				position++;
			else {
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLocalPlacement(new IFCObjectReference(referenceIndex));
				}
			}
			
			IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
			if (children == null)
				return null;
			// The object is created only after a nested list has been found, so a failed parse
			// allocates nothing.
			IfcLocalPlacement objLocalPlacement = new IfcLocalPlacement(index);
			position++;
			int innerPosition = 0;
			objLocalPlacement.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
			
			return objLocalPlacement;
		}
		
		
		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary) {
			if (objectDictionary == null) return;
			
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			
			// An index missing from the dictionary sets PlacementRelTo to null, so an unresolved
			// placement ends up with no PlacementRelTo at all.
			if (this.PlacementRelTo != null && this.PlacementRelTo.IsReference()) {
				referenceIndex = this.PlacementRelTo.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					if (!this.PlacementRelTo.IsSelectType())
						this.PlacementRelTo = objectDictionary[referenceIndex] as IfcObjectPlacement;
					else {
						this.PlacementRelTo = new IfcObjectPlacement(referenceIndex);
						this.PlacementRelTo.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.PlacementRelTo = null;
			}
			
			if (this.RelativePlacement != null && this.RelativePlacement.IsReference()) {
				referenceIndex = this.RelativePlacement.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					// For a select type the dictionary entry is not used directly. Instead, a new
					// IfcAxis2Placement is constructed from the index and resolves its own
					// references from the same dictionary.
					if (!this.RelativePlacement.IsSelectType())
						this.RelativePlacement = objectDictionary[referenceIndex] as IfcAxis2Placement;
					else {
						this.RelativePlacement = new IfcAxis2Placement(referenceIndex);
						this.RelativePlacement.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.RelativePlacement = null;
			}
		}
	}
}
