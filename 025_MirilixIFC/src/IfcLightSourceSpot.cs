/*
 * Builds a spot light source object from a parsed token list and later swaps its reference
 * placeholders for the real objects. The static factory decides whether the current token is an
 * omitted value, a reference to another entity, or an inline entity whose attributes sit in a
 * nested child list. Only in the last case does GenerateMembersFromEntityTokens read the inherited
 * attributes through the base class and then the four spot attributes in order. ResolveReferences
 * must run after every entity has been parsed into the dictionary, because until then each
 * attribute read as a reference holds only an index.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLightSourceSpot : IfcLightSourcePositional {
		public IfcLightSourceSpot(int index = -1) : base(index) {
		}
		
		public IfcLightSourceSpot(IFCObjectReference objectReference) : base(objectReference) {
		}
		
		
		
		
		
		public Mirilix.IFC.IfcDirection Orientation { get; set; }
		
		
		public Mirilix.IFC.IfcReal ConcentrationExponent { get; set; }
		
		
		public Mirilix.IFC.IfcPositivePlaneAngleMeasure SpreadAngle { get; set; }
		
		
		public Mirilix.IFC.IfcPositivePlaneAngleMeasure BeamWidthAngle { get; set; }
		
		
		
		
		
		
		/// <summary>
		/// Attributes are positional, so the base class must consume its attributes first. Each
		/// generator call then moves position past exactly the tokens it used, and reordering these
		/// lines would assign values to the wrong properties.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.Orientation = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position, -1);
			this.ConcentrationExponent = (IfcReal)IfcReal.GenerateIfcRealFromEntityTokenList(entityTokens, ref position, -1);
			this.SpreadAngle = (IfcPositivePlaneAngleMeasure)IfcPositivePlaneAngleMeasure.GenerateIfcPositivePlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, -1);
			this.BeamWidthAngle = (IfcPositivePlaneAngleMeasure)IfcPositivePlaneAngleMeasure.GenerateIfcPositivePlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, -1);
		}
		
		/// <summary>
		/// Returns null and leaves position unchanged when the list is null or exhausted; an
		/// optional token is skipped by one position and also yields null.
		/// </summary>
		public static IFCBasicObject GenerateIfcLightSourceSpotFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			if (typeStr == "IFCLIGHTSOURCESPOT")
				position++;
			else {
				// A reference index of zero or more means the token only points at another entity,
				// so a placeholder carrying that index is returned for ResolveReferences to
				// replace.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLightSourceSpot(new IFCObjectReference(referenceIndex));
				}
			}
			
			// Reached either after the type name token or when the token is neither typed nor a
			// reference. The attributes are then expected in a nested list parsed from its own
			// position 0, while the outer position moves past the whole list by one.
			IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
			if (children == null)
				return null;
			IfcLightSourceSpot objLightSourceSpot = new IfcLightSourceSpot(index);
			position++;
			int innerPosition = 0;
			objLightSourceSpot.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
			
			return objLightSourceSpot;
		}
		
		
		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary) {
			if (objectDictionary == null) return;
			
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			
			// The same pattern repeats for each attribute. A reference whose index is missing from
			// the dictionary becomes null. A plain type takes the dictionary object, which the as
			// cast also turns into null if that object has another type. A select type gets a new
			// wrapper built from the index, which then resolves itself.
			if (this.Orientation != null && this.Orientation.IsReference()) {
				referenceIndex = this.Orientation.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					if (!this.Orientation.IsSelectType())
						this.Orientation = objectDictionary[referenceIndex] as IfcDirection;
					else {
						this.Orientation = new IfcDirection(referenceIndex);
						this.Orientation.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.Orientation = null;
			}
			
			if (this.ConcentrationExponent != null && this.ConcentrationExponent.IsReference()) {
				referenceIndex = this.ConcentrationExponent.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					if (!this.ConcentrationExponent.IsSelectType())
						this.ConcentrationExponent = objectDictionary[referenceIndex] as IfcReal;
					else {
						this.ConcentrationExponent = new IfcReal(referenceIndex);
						this.ConcentrationExponent.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.ConcentrationExponent = null;
			}
			
			if (this.SpreadAngle != null && this.SpreadAngle.IsReference()) {
				referenceIndex = this.SpreadAngle.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					if (!this.SpreadAngle.IsSelectType())
						this.SpreadAngle = objectDictionary[referenceIndex] as IfcPositivePlaneAngleMeasure;
					else {
						this.SpreadAngle = new IfcPositivePlaneAngleMeasure(referenceIndex);
						this.SpreadAngle.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.SpreadAngle = null;
			}
			
			if (this.BeamWidthAngle != null && this.BeamWidthAngle.IsReference()) {
				referenceIndex = this.BeamWidthAngle.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex)) {
					if (!this.BeamWidthAngle.IsSelectType())
						this.BeamWidthAngle = objectDictionary[referenceIndex] as IfcPositivePlaneAngleMeasure;
					else {
						this.BeamWidthAngle = new IfcPositivePlaneAngleMeasure(referenceIndex);
						this.BeamWidthAngle.ResolveReferences(objectDictionary);
					}
				}
				else 
					this.BeamWidthAngle = null;
			}
		}
	}
}
