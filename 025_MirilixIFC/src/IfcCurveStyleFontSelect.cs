/*
 * Holds one of two alternative curve font kinds, a predefined font or a curve style font, behind
 * the select interface. The factory returns a reference placeholder for reference tokens and
 * otherwise picks the kind from the upper-cased token text, then delegates to that kind's entity
 * factory. SetValue keeps at most one member set, and GetValue returns the first non-null member.
 * ResolveReferences fills or replaces members using the select's own index and each member's
 * reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCurveStyleFontSelect : IFCSelectType
	{
		// Data members

		// Member variables that represent the REAL type members
		protected IfcPreDefinedCurveFont m_oIfcPreDefinedCurveFont = null;
		protected IfcCurveStyleFont m_oIfcCurveStyleFont = null;

		// Constructors
		public IfcCurveStyleFontSelect(int index = -1) : base(index)
		{
			Reset();
		}
		public IfcCurveStyleFontSelect(IFCObjectReference objectReference) : base(objectReference)
		{
			Reset();
		}
		public IfcCurveStyleFontSelect(IFCBasicObject obj, int index = -1) : base(index)
		{
			Reset();
			SetValue(obj);
		}

		// Static factory method, used to generate the required object
		public static IFCBasicObject GenerateIfcCurveStyleFontSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional() == true)
			{
				++position;
				return null;
			}

			IfcCurveStyleFontSelect obj = new IfcCurveStyleFontSelect(index);
			// Upper-casing makes the kind comparison below case-insensitive; the reference check
			// also reads this upper-cased text.
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();

			int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if ( referenceIndex >= 0 )
			{
				++position;
				return new IfcCurveStyleFontSelect(new IFCObjectReference(referenceIndex));
			}

			// The whole token text must equal the type name, and the entity factory then rereads
			// this same token, consumes it and parses the attribute list after it.
			if (entityTokenBuffer == "IFCPREDEFINEDCURVEFONT")
			{
				obj.m_oIfcPreDefinedCurveFont = IfcPreDefinedCurveFont.GenerateIfcPreDefinedCurveFontFromEntityTokenList(entityTokens, ref position, index) as IfcPreDefinedCurveFont;
				return obj;
			}
			if (entityTokenBuffer == "IFCCURVESTYLEFONT")
			{
				obj.m_oIfcCurveStyleFont = IfcCurveStyleFont.GenerateIfcCurveStyleFontFromEntityTokenList(entityTokens, ref position, index) as IfcCurveStyleFont;
				return obj;
			}

			// On no match the position is left unchanged and null is returned.
			return null;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

			int keyValue = 0;
			keyValue = m_iIndex;
			// Nothing is resolved unless the select's own index is a dictionary key; this is the
			// key that the owner passes when it rebuilds the wrapper during resolution.
			if (objectDictionary.ContainsKey(keyValue) == false)
			{
				return;
			}

			if (m_oIfcPreDefinedCurveFont != null && m_oIfcPreDefinedCurveFont.IsReference() == true)
			{
				int referenceIndex = m_oIfcPreDefinedCurveFont.ObjectReference.ReferenceIndex;
				// The member's reference index is checked separately from m_iIndex.
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					m_oIfcPreDefinedCurveFont = objectDictionary[referenceIndex] as IfcPreDefinedCurveFont;
				}
			}
			else if (m_oIfcPreDefinedCurveFont == null)
			{
				// When no member was parsed, the object stored under the select's own index is
				// tried as each kind; the as cast leaves a member null when the stored object is
				// of the other kind.
				m_oIfcPreDefinedCurveFont = objectDictionary[keyValue] as IfcPreDefinedCurveFont;
			}

			if (m_oIfcCurveStyleFont != null && m_oIfcCurveStyleFont.IsReference() == true)
			{
				int referenceIndex = m_oIfcCurveStyleFont.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					m_oIfcCurveStyleFont = objectDictionary[referenceIndex] as IfcCurveStyleFont;
				}
			}
			else if (m_oIfcCurveStyleFont == null)
			{
				m_oIfcCurveStyleFont = objectDictionary[keyValue] as IfcCurveStyleFont;
			}
		}


		//带参初始化变量

		public override void SetValue(IFCBasicObject obj)
		{
			// An object of neither kind leaves both members unchanged.
			if (obj is IfcPreDefinedCurveFont)
			{
				m_oIfcPreDefinedCurveFont = obj as IfcPreDefinedCurveFont;
				m_oIfcCurveStyleFont = null;
			}
			if (obj is IfcCurveStyleFont)
			{
				m_oIfcCurveStyleFont = obj as IfcCurveStyleFont;
				m_oIfcPreDefinedCurveFont = null;
			}
		}

		//带参获取变量
		public override IFCBasicObject GetValue()
		{
			// The predefined font is checked first, so it would be returned even if both members
			// were set.
			if (m_oIfcPreDefinedCurveFont != null)
			{
				return m_oIfcPreDefinedCurveFont;
			}
			if (m_oIfcCurveStyleFont != null)
			{
				return m_oIfcCurveStyleFont;
			}

			return null;
		}
		protected void Reset()
		{
			m_oIfcPreDefinedCurveFont = null;
			m_oIfcCurveStyleFont = null;
		}
	}
}
