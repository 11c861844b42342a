#if CHAPTERIFCKERNEL
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
public class IfcReferencesValueDocument : IFCBasicObject {

#region IfcReferencesValueDocument Constructors

	public IfcReferencesValueDocument(int index = -1) : base(index) {
	}

	public IfcReferencesValueDocument(IFCObjectReference objectReference) : base(objectReference) {
	}

#endregion

#region IfcReferencesValueDocument Properties

	public IfcDocumentSelect ReferencedDocument
	{
		get;
		set;
	}

	public List<IfcAppliedValue> ReferencingValues
	{
		get;
		set;
	}

	public IfcLabel Name
	{
		get;
		set;
	}

	public IfcText Description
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
		ReferencedDocument = (IfcDocumentSelect)IfcDocumentSelect.GenerateIfcDocumentSelectFromEntityTokenList(entityTokens, ref position);
		int i = 0;
		int count = 0;
		int processed = 0;
		IFCEntityTokenList list = null;
		ReferencingValues = new List<IfcAppliedValue>();
		list = entityTokens[position++] as IFCEntityTokenList;
		if (list != null && list.Children != null) {
			i = 0;
			processed = 0;
			count = list.Children.Count();
			while (processed++ < count && i < count) {
				IfcAppliedValue value = (IfcAppliedValue)IfcAppliedValue.GenerateIfcAppliedValueFromEntityTokenList(list.Children, ref i);
				ReferencingValues.Add(value);
			}
		}
		Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
		Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
	}

#endregion

#region IfcReferencesValueDocument Static methods

	public static IFCBasicObject GenerateIfcReferencesValueDocumentFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1) {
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
		if (entityType == "IFCREFERENCESVALUEDOCUMENT") {
			++position;
		}
	// Currently, we only support direct references instead of bi-directional references.
		else {
			int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if (referenceIndex >= 0) {
				++position;
				return new IfcReferencesValueDocument(new IFCObjectReference(referenceIndex));
			}
		}
		IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
		if (list == null) {
			return null;
		}
	// The use of GenerateIfcXXXFromEntityTokenList makes this a recursive function,
	// so we need to preserve both the stream position and define our own stream index for the 
	// sub list that will define the properties for this object.
		IfcReferencesValueDocument myReferencesValueDocument = new IfcReferencesValueDocument(index);
		++position;
		int subLocation = 0;
		myReferencesValueDocument.GenerateMembersFromEntityTokens(list.Children, ref subLocation);
		return myReferencesValueDocument;
	}

#endregion

#region IfcBasicObject Resolve

	public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
		if (objectDictionary == null) {
			return;
		}
		base.ResolveReferences(objectDictionary);
		int refIndex = 0;
	// IfcDocumentSelect
		if (ReferencedDocument != null && ReferencedDocument.IsReference()) {
			refIndex = ReferencedDocument.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!ReferencedDocument.IsSelectType()) {
					ReferencedDocument = objectDictionary[refIndex] as IfcDocumentSelect;
				} else {
					ReferencedDocument = new IfcDocumentSelect(refIndex);
					ReferencedDocument.ResolveReferences(objectDictionary);
				}
			} else {
				ReferencedDocument = null;
			}
		}
	// IfcAppliedValue
		if (ReferencingValues != null) {
			int vcount = ReferencingValues.Count;
			for (int i = 0; i < vcount; i++) {
				if (ReferencingValues[i] != null && ReferencingValues[i].IsReference()) {
					refIndex = ReferencingValues[i].ObjectReference.ReferenceIndex;
					IfcAppliedValue reference = null;
					if (objectDictionary.ContainsKey(refIndex)) {
						if (!ReferencingValues[i].IsSelectType()) {
							reference = objectDictionary[refIndex] as IfcAppliedValue;
						} else {
							reference = new IfcAppliedValue(refIndex);
							reference.ResolveReferences(objectDictionary);
						}
					}
					ReferencingValues.RemoveAt(i);
					ReferencingValues.Insert(i, reference);
				}
			}
		}
	// IfcLabel
		if (Name != null && Name.IsReference()) {
			refIndex = Name.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!Name.IsSelectType()) {
					Name = objectDictionary[refIndex] as IfcLabel;
				} else {
					Name = new IfcLabel(refIndex);
					Name.ResolveReferences(objectDictionary);
				}
			} else {
				Name = null;
			}
		}
	// IfcText
		if (Description != null && Description.IsReference()) {
			refIndex = Description.ObjectReference.ReferenceIndex;
			if (objectDictionary.ContainsKey(refIndex)) {
				if (!Description.IsSelectType()) {
					Description = objectDictionary[refIndex] as IfcText;
				} else {
					Description = new IfcText(refIndex);
					Description.ResolveReferences(objectDictionary);
				}
			} else {
				Description = null;
			}
		}
	}

#endregion

}
}
#endif
