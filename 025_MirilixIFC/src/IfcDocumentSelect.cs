/*
 * Select value that holds either a document reference or a document-information object, one field
 * per choice. The static generator decides the choice from the current token: a reference index
 * gives a placeholder select, and a matching type name delegates to that type's own generator.
 * GetValue returns whichever field is set, SetValue fills the field matching the object's runtime
 * type, and ResolveReferences fills or replaces the fields from the shared dictionary once all
 * entities are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDocumentSelect : IFCSelectType
	{
		protected IfcDocumentReference m_oIfcDocumentReference = null;
		protected IfcDocumentInformation m_oIfcDocumentInformation = null;


		public IfcDocumentSelect(int index = -1) : base(index){ Reset(); }
		public IfcDocumentSelect(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
		public IfcDocumentSelect(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

		public static new IFCBasicObject GenerateIfcDocumentSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if(entityTokens == null || position >= entityTokens.Count) { return null; }

			if(entityTokens[position].IsOptional()) { ++position; return null; }

			var ifcDocumentSelect = new IfcDocumentSelect(index);

			// The buffer is upper-cased so the type-name comparisons below match regardless of
			// case.
			string buffer = entityTokens[position].EntityTokenBuffer.ToUpper();
			int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
			if(refIndex >= 0)
			{
				++position;
				// The select created above is dropped, and a new placeholder carrying only the
				// reference index is returned instead.
				return new IfcDocumentSelect(new IFCObjectReference(refIndex));
			}

			// The generator for the chosen type is called at the unchanged position. It sees its
			// own type name, consumes it, and then parses the attribute list that follows.
			if(buffer == "IFCDOCUMENTREFERENCE")
			{
				ifcDocumentSelect.m_oIfcDocumentReference = IfcDocumentReference.GenerateIfcDocumentReferenceFromEntityTokenList(entityTokens, ref position, index) as IfcDocumentReference;
				return ifcDocumentSelect;
			}
			else if (buffer == "IFCDOCUMENTINFORMATION")
			{
				ifcDocumentSelect.m_oIfcDocumentInformation = IfcDocumentInformation.GenerateIfcDocumentInformationFromEntityTokenList(entityTokens, ref position, index) as IfcDocumentInformation;
				return ifcDocumentSelect;
			}

			// An unknown type name returns null without advancing the position.
			return null;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if(objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);

			int index = 0;

			index = m_iIndex;
			// Nothing is resolved unless the select's own index is in the dictionary.
			if(!objectDictionary.ContainsKey(index)) { return; }
			// A placeholder field is replaced only when its target is found through TryGetValue;
			// otherwise it stays a placeholder. A null field is filled from the entry at the
			// select's own index, cast with as, so only the field matching that entry's type
			// becomes non-null.
			if(m_oIfcDocumentReference != null && m_oIfcDocumentReference.IsReference()){ IFCBasicObject resolved; if(objectDictionary.TryGetValue(m_oIfcDocumentReference.ObjectReference.ReferenceIndex, out resolved)) m_oIfcDocumentReference = resolved as IfcDocumentReference; }
			else if(m_oIfcDocumentReference == null){ m_oIfcDocumentReference = objectDictionary[index] as IfcDocumentReference; }
			if(m_oIfcDocumentInformation != null && m_oIfcDocumentInformation.IsReference()){ IFCBasicObject resolved; if(objectDictionary.TryGetValue(m_oIfcDocumentInformation.ObjectReference.ReferenceIndex, out resolved)) m_oIfcDocumentInformation = resolved as IfcDocumentInformation; }
			else if(m_oIfcDocumentInformation == null){ m_oIfcDocumentInformation = objectDictionary[index] as IfcDocumentInformation; }
		}
		/// <summary>
		/// Sets only the field whose type matches the object, leaving the other field unchanged. An
		/// object of neither type changes nothing.
		/// </summary>
		public override void SetValue(IFCBasicObject obj)
		{
			if(obj is IfcDocumentReference) { m_oIfcDocumentReference = obj as IfcDocumentReference; }
			if(obj is IfcDocumentInformation) { m_oIfcDocumentInformation = obj as IfcDocumentInformation; }
		}
		/// <summary>
		/// When both fields are set, the document reference is returned first.
		/// </summary>
		public override IFCBasicObject GetValue()
		{
			if(m_oIfcDocumentReference != null) { return m_oIfcDocumentReference; }
			if(m_oIfcDocumentInformation != null) { return m_oIfcDocumentInformation; }
			return null;
		}
		/// <summary>
		/// Clears both choices. The constructors call this before any SetValue.
		/// </summary>
		protected void Reset()
		{
			m_oIfcDocumentReference = null;
			m_oIfcDocumentInformation = null;
		}
	}
}
