#if CHAPTERIFCKERNEL
using System;
using System.Collections.Generic;
 
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
public class IfcReinforcementBarProperties : IFCBasicObject {

#region IfcReinforcementBarProperties Constructors

	public IfcReinforcementBarProperties(int index = -1) : base(index) {
	}

	public IfcReinforcementBarProperties(IFCObjectReference objectReference) : base(objectReference) {
	}

#endregion

#region IfcReinforcementBarProperties Properties

	public IfcAreaMeasure TotalCrossSectionArea
	{
		get;
		set;
	}

	public IfcLabel SteelGrade
	{
		get;
		set;
	}

	public IfcReinforcingBarSurfaceEnum BarSurface
	{
		get;
		set;
	}

	public IfcLengthMeasure EffectiveDepth
	{
		get;
		set;
	}

	public IfcPositiveLengthMeasure NominalBarDiameter
	{
		get;
		set;
	}

	public IfcCountMeasure BarCount
	{
		get;
		set;
	}

#endregion

#region IfcBasicObject Methods

	// This method converts the Ifc Entity token list into the C# object.
	protected override void GenerateMembersFromEntityTokens(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position) {
		if (entityTokens == null) {
			return;
		}
		base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		TotalCrossSectionArea = (IfcAreaMeasure)IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position);
		SteelGrade = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
		BarSurface = (IfcReinforcingBarSurfaceEnum)IfcReinforcingBarSurfaceEnum.GenerateIfcReinforcingBarSurfaceEnumFromEntityTokenList(entityTokens, ref position);
		EffectiveDepth = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
		NominalBarDiameter = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
		BarCount = (IfcCountMeasure)IfcCountMeasure.GenerateIfcCountMeasureFromEntityTokenList(entityTokens, ref position);
	}

#endregion

#region IfcReinforcementBarProperties Static methods

	public static IFCBasicObject GenerateIfcReinforcementBarPropertiesFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1) {
	// Sanity check.
		if (entityTokens == null || position >= entityTokens.Count) {
			return null;
		}
	// Asking for optional data can return both a null object and a NULL entity token.
		if (entityTokens[position].IsOptional()) {
			++position;
			return null;
		}
		string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
	// Most non-trivial data is expressed as a nested IFC List, 
	// but several are defined as a typed value, such as Label, Length, etc.
	// This can also be a type reference instead of a type definition. 
	// It normally takes the form #xxx = IFCxxx(data definition) where xxx is an index number.
		string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
		if (entityType == "IFCREINFORCEMENTBARPROPERTIES") {
			++position;
		}
	// Currently, we only support direct references instead of bi-directional references.
		else {
			int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if (referenceIndex >= 0) {
				++position;
				return new IfcReinforcementBarProperties(new IFCObjectReference(referenceIndex));
			}
		}
		IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
		if (list == null) {
			return null;
		}
	// The use of GenerateIfcXXXFromEntityTokenList makes this a recursive function,
	// so we need to preserve both the stream position and define our own stream index for the 
	// sub list that will define the properties for this object.
		IfcReinforcementBarProperties myReinforcementBarProperties = new IfcReinforcementBarProperties(index);
		++position;
		int subLocation = 0;
		myReinforcementBarProperties.GenerateMembersFromEntityTokens(list.Children, ref subLocation);
		return myReinforcementBarProperties;
	}

#endregion

#region IfcBasicObject Resolve

	public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
		if (objectDictionary == null) {
			return;
		}
		base.ResolveReferences(objectDictionary);
		int refIndex = 0;
	// IfcAreaMeasure
		if (TotalCrossSectionArea != null && TotalCrossSectionArea.IsReference()) {
			refIndex = TotalCrossSectionArea.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!TotalCrossSectionArea.IsSelectType()) {
					TotalCrossSectionArea = objectDictionary[refIndex] as IfcAreaMeasure;
				} else {
					TotalCrossSectionArea = new IfcAreaMeasure(refIndex);
					TotalCrossSectionArea.ResolveReferences(objectDictionary);
				}
			} else {
				TotalCrossSectionArea = null;
			}
		}
	// IfcLabel
		if (SteelGrade != null && SteelGrade.IsReference()) {
			refIndex = SteelGrade.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!SteelGrade.IsSelectType()) {
					SteelGrade = objectDictionary[refIndex] as IfcLabel;
				} else {
					SteelGrade = new IfcLabel(refIndex);
					SteelGrade.ResolveReferences(objectDictionary);
				}
			} else {
				SteelGrade = null;
			}
		}
	// IfcReinforcingBarSurfaceEnum
		if (BarSurface != null && BarSurface.IsReference()) {
			refIndex = BarSurface.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!BarSurface.IsSelectType()) {
					BarSurface = objectDictionary[refIndex] as IfcReinforcingBarSurfaceEnum;
				} else {
					BarSurface = new IfcReinforcingBarSurfaceEnum(refIndex);
					BarSurface.ResolveReferences(objectDictionary);
				}
			} else {
				BarSurface = null;
			}
		}
	// IfcLengthMeasure
		if (EffectiveDepth != null && EffectiveDepth.IsReference()) {
			refIndex = EffectiveDepth.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!EffectiveDepth.IsSelectType()) {
					EffectiveDepth = objectDictionary[refIndex] as IfcLengthMeasure;
				} else {
					EffectiveDepth = new IfcLengthMeasure(refIndex);
					EffectiveDepth.ResolveReferences(objectDictionary);
				}
			} else {
				EffectiveDepth = null;
			}
		}
	// IfcPositiveLengthMeasure
		if (NominalBarDiameter != null && NominalBarDiameter.IsReference()) {
			refIndex = NominalBarDiameter.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!NominalBarDiameter.IsSelectType()) {
					NominalBarDiameter = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
				} else {
					NominalBarDiameter = new IfcPositiveLengthMeasure(refIndex);
					NominalBarDiameter.ResolveReferences(objectDictionary);
				}
			} else {
				NominalBarDiameter = null;
			}
		}
	// IfcCountMeasure
		if (BarCount != null && BarCount.IsReference()) {
			refIndex = BarCount.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!BarCount.IsSelectType()) {
					BarCount = objectDictionary[refIndex] as IfcCountMeasure;
				} else {
					BarCount = new IfcCountMeasure(refIndex);
					BarCount.ResolveReferences(objectDictionary);
				}
			} else {
				BarCount = null;
			}
		}
	}

#endregion

}
}
#endif
