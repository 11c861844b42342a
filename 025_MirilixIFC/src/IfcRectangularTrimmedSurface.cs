#if CHAPTERIFCKERNEL
using System;
using System.Collections.Generic;
 
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
public class IfcRectangularTrimmedSurface : IfcBoundedSurface {

#region IfcRectangularTrimmedSurface Constructors

	public IfcRectangularTrimmedSurface(int index = -1) : base(index) {
	}

	public IfcRectangularTrimmedSurface(IFCObjectReference objectReference) : base(objectReference) {
	}

#endregion

#region IfcRectangularTrimmedSurface Properties

	public IfcSurface BasisSurface
	{
		get;
		set;
	}

	public IfcParameterValue U1
	{
		get;
		set;
	}

	public IfcParameterValue V1
	{
		get;
		set;
	}

	public IfcParameterValue U2
	{
		get;
		set;
	}

	public IfcParameterValue V2
	{
		get;
		set;
	}

	public bool Usense
	{
		get;
		set;
	}

	public bool Vsense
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
		BasisSurface = (IfcSurface)IfcSurface.GenerateIfcSurfaceFromEntityTokenList(entityTokens, ref position);
		U1 = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);
		V1 = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);
		U2 = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);
		V2 = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position);
		Usense = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
		Vsense = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
	}

#endregion

#region IfcRectangularTrimmedSurface Static methods

	public static IFCBasicObject GenerateIfcRectangularTrimmedSurfaceFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1) {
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
		if (entityType == "IFCRECTANGULARTRIMMEDSURFACE") {
			++position;
		}
	// Currently, we only support direct references instead of bi-directional references.
		else {
			int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if (referenceIndex >= 0) {
				++position;
				return new IfcRectangularTrimmedSurface(new IFCObjectReference(referenceIndex));
			}
		}
		IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
		if (list == null) {
			return null;
		}
	// The use of GenerateIfcXXXFromEntityTokenList makes this a recursive function,
	// so we need to preserve both the stream position and define our own stream index for the 
	// sub list that will define the properties for this object.
		IfcRectangularTrimmedSurface myIfcRectangularTrimmedSurface = new IfcRectangularTrimmedSurface(index);
		++position;
		int subLocation = 0;
		myIfcRectangularTrimmedSurface.GenerateMembersFromEntityTokens(list.Children, ref subLocation);
		return myIfcRectangularTrimmedSurface;
	}

#endregion

#region IfcBasicObject Resolve

	public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
		if (objectDictionary == null) {
			return;
		}
		base.ResolveReferences(objectDictionary);
		int refIndex = 0;
	// IfcSurface
		if (BasisSurface != null && BasisSurface.IsReference()) {
			refIndex = BasisSurface.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!BasisSurface.IsSelectType()) {
					BasisSurface = objectDictionary[refIndex] as IfcSurface;
				} else {
					BasisSurface = new IfcSurface(refIndex);
					BasisSurface.ResolveReferences(objectDictionary);
				}
			} else {
				BasisSurface = null;
			}
		}
	// IfcParameterValue
		if (U1 != null && U1.IsReference()) {
			refIndex = U1.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!U1.IsSelectType()) {
					U1 = objectDictionary[refIndex] as IfcParameterValue;
				} else {
					U1 = new IfcParameterValue(refIndex);
					U1.ResolveReferences(objectDictionary);
				}
			} else {
				U1 = null;
			}
		}
	// IfcParameterValue
		if (V1 != null && V1.IsReference()) {
			refIndex = V1.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!V1.IsSelectType()) {
					V1 = objectDictionary[refIndex] as IfcParameterValue;
				} else {
					V1 = new IfcParameterValue(refIndex);
					V1.ResolveReferences(objectDictionary);
				}
			} else {
				V1 = null;
			}
		}
	// IfcParameterValue
		if (U2 != null && U2.IsReference()) {
			refIndex = U2.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!U2.IsSelectType()) {
					U2 = objectDictionary[refIndex] as IfcParameterValue;
				} else {
					U2 = new IfcParameterValue(refIndex);
					U2.ResolveReferences(objectDictionary);
				}
			} else {
				U2 = null;
			}
		}
	// IfcParameterValue
		if (V2 != null && V2.IsReference()) {
			refIndex = V2.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!V2.IsSelectType()) {
					V2 = objectDictionary[refIndex] as IfcParameterValue;
				} else {
					V2 = new IfcParameterValue(refIndex);
					V2.ResolveReferences(objectDictionary);
				}
			} else {
				V2 = null;
			}
		}
	}

#endregion

}
}
#endif
