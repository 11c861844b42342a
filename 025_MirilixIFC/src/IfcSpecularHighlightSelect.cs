/*
 * Holds one of two alternative members, a specular exponent or a specular roughness, as a select
 * value. Based on the current token, the static generator either returns a reference placeholder
 * or hands off to the member type's own generator. SetValue keeps at most one member set, and
 * GetValue returns whichever member is present, checking the exponent first. ResolveReferences
 * fills the members from the dictionary entry stored at the select's own index, which is how a
 * select built with a referenced index picks up its value.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
	public class IfcSpecularHighlightSelect : IFCSelectType
	{
		/// <summary>
		/// Both members null means the select holds no value.
		/// </summary>
		protected IfcSpecularExponent m_oIfcSpecularExponent = null;
		protected IfcSpecularRoughness m_oIfcSpecularRoughness = null;
		public IfcSpecularHighlightSelect(int index = -1) : base(index) { Reset(); }
		public IfcSpecularHighlightSelect(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
		public IfcSpecularHighlightSelect(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }
		public static IFCBasicObject GenerateIfcSpecularHighlightSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			// The select is created up front with the caller's index, but it is returned only when
			// a member type name matches.
			IfcSpecularHighlightSelect oObj = new IfcSpecularHighlightSelect(index);
			// Upper-casing makes the member-name comparison below ignore case.
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
			int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
			if (nRef >= 0)
			{
				position++;
				return new IfcSpecularHighlightSelect(new IFCObjectReference(nRef));
			}
			// The whole buffer is compared with each member type name. On a match, the member's
			// generator starts at the same position, so it sees the name token itself and consumes
			// both that token and the list after it.
			switch (sTokenBuffer)
			{
			case "IFCSPECULAREXPONENT":
				oObj.m_oIfcSpecularExponent = (IfcSpecularExponent)IfcSpecularExponent.GenerateIfcSpecularExponentFromEntityTokenList(entityTokens, ref position, index);
				return oObj;
			case "IFCSPECULARROUGHNESS":
				oObj.m_oIfcSpecularRoughness = (IfcSpecularRoughness)IfcSpecularRoughness.GenerateIfcSpecularRoughnessFromEntityTokenList(entityTokens, ref position, index);
				return oObj;
			}
			// An unrecognised token returns null without moving position.
			return null;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);
			int nRef = 0;
			// The select's own index, not a member reference, decides whether resolution runs; an
			// index that is not in the dictionary leaves both members as they are.
			nRef = m_iIndex;
			if (!objectDictionary.ContainsKey(nRef)) { return; }
			if (m_oIfcSpecularExponent != null && m_oIfcSpecularExponent.IsReference())
			{
				IFCBasicObject resolved;
				// Unlike entity attributes, a member reference whose index is missing stays a
				// placeholder instead of being cleared.
				if (objectDictionary.TryGetValue(m_oIfcSpecularExponent.ObjectReference.ReferenceIndex, out resolved))
					m_oIfcSpecularExponent = resolved as IfcSpecularExponent;
			}
			else if (m_oIfcSpecularExponent == null)
			{
				// An empty member takes the entry at the select's own index when that entry has
				// this member's type; for any other type, the as cast leaves the member null.
				m_oIfcSpecularExponent = objectDictionary[nRef] as IfcSpecularExponent;
			}
			if (m_oIfcSpecularRoughness != null && m_oIfcSpecularRoughness.IsReference())
			{
				IFCBasicObject resolved;
				if (objectDictionary.TryGetValue(m_oIfcSpecularRoughness.ObjectReference.ReferenceIndex, out resolved))
					m_oIfcSpecularRoughness = resolved as IfcSpecularRoughness;
			}
			else if (m_oIfcSpecularRoughness == null)
			{
				m_oIfcSpecularRoughness = objectDictionary[nRef] as IfcSpecularRoughness;
			}
		}
		/// <summary>
		/// A value matching neither member type is ignored. Setting one member clears the other.
		/// </summary>
		public override void SetValue(IFCBasicObject obj)
		{

			if (obj is IfcSpecularExponent)
			{
				m_oIfcSpecularExponent = obj as IfcSpecularExponent;
				m_oIfcSpecularRoughness = null;
			}
			if (obj is IfcSpecularRoughness)
			{
				m_oIfcSpecularRoughness = obj as IfcSpecularRoughness;
				m_oIfcSpecularExponent = null;
			}
		}
		public override IFCBasicObject GetValue()
		{
			// The exponent is checked first, so it wins if both members are set.
			if (m_oIfcSpecularExponent != null) { return m_oIfcSpecularExponent; }
			if (m_oIfcSpecularRoughness != null) { return m_oIfcSpecularRoughness; }
			return null;
		}
		/// <summary>
		/// Every constructor calls this first, so the constructor that takes an object starts from
		/// an empty select before SetValue runs.
		/// </summary>
		protected void Reset()
		{
			m_oIfcSpecularExponent = null;
			m_oIfcSpecularRoughness = null;
		}
	}
}
