#if CHAPTERIFCKERNEL
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
public class IfcRegularTimeSeries : IfcTimeSeries {

#region IfcRegularTimeSeries Constructors

	public IfcRegularTimeSeries(int index = -1) : base(index) {
	}

	public IfcRegularTimeSeries(IFCObjectReference objectReference) : base(objectReference) {
	}

#endregion

#region IfcRegularTimeSeries Properties

	public IfcTimeMeasure TimeStep
	{
		get;
		set;
	}

	public List<IfcTimeSeriesValue> Values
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
		TimeStep = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
		int i = 0;
		int count = 0;
		int processed = 0;
		IFCEntityTokenList list = null;
		Values = new List<IfcTimeSeriesValue>();
		list = entityTokens[position++] as IFCEntityTokenList;
		if (list != null && list.Children != null) {
			i = 0;
			processed = 0;
			count = list.Children.Count();
			while (processed++ < count && i < count) {
				IfcTimeSeriesValue value = (IfcTimeSeriesValue)IfcTimeSeriesValue.GenerateIfcTimeSeriesValueFromEntityTokenList(list.Children, ref i);
				Values.Add(value);
			}
		}
	}

#endregion

#region IfcRegularTimeSeries Static methods

	public static IFCBasicObject GenerateIfcRegularTimeSeriesFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1) {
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
		if (entityType == "IFCREGULARTIMESERIES") {
			++position;
		}
	// Currently, we only support direct references instead of bi-directional references.
		else {
			int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if (referenceIndex >= 0) {
				++position;
				return new IfcRegularTimeSeries(new IFCObjectReference(referenceIndex));
			}
		}
		IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
		if (list == null) {
			return null;
		}
	// The use of GenerateIfcXXXFromEntityTokenList makes this a recursive function,
	// so we need to preserve both the stream position and define our own stream index for the 
	// sub list that will define the properties for this object.
		IfcRegularTimeSeries myRegularTimeSeries = new IfcRegularTimeSeries(index);
		++position;
		int subLocation = 0;
		myRegularTimeSeries.GenerateMembersFromEntityTokens(list.Children, ref subLocation);
		return myRegularTimeSeries;
	}

#endregion

#region IfcBasicObject Resolve

	public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
		if (objectDictionary == null) {
			return;
		}
		base.ResolveReferences(objectDictionary);
		int refIndex = 0;
	// IfcTimeMeasure
		if (TimeStep != null && TimeStep.IsReference()) {
			refIndex = TimeStep.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!TimeStep.IsSelectType()) {
					TimeStep = objectDictionary[refIndex] as IfcTimeMeasure;
				} else {
					TimeStep = new IfcTimeMeasure(refIndex);
					TimeStep.ResolveReferences(objectDictionary);
				}
			} else {
				TimeStep = null;
			}
		}
	// IfcTimeSeriesValue
		if (Values != null) {
			int vcount = Values.Count;
			for (int i = 0; i < vcount; i++) {
				if (Values[i] != null && Values[i].IsReference()) {
					refIndex = Values[i].ObjectReference.ReferenceIndex;
					IfcTimeSeriesValue reference = null;
					if (objectDictionary.ContainsKey(refIndex)) {
						if (!Values[i].IsSelectType()) {
							reference = objectDictionary[refIndex] as IfcTimeSeriesValue;
						} else {
							reference = new IfcTimeSeriesValue(refIndex);
							reference.ResolveReferences(objectDictionary);
						}
					}
					Values.RemoveAt(i);
					Values.Insert(i, reference);
				}
			}
		}
	}

#endregion

}
}
#endif
