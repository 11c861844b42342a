/*
 * Holds one of two alternative values, a repeat-factor entity or a positive length measure, in a
 * single object. The token generator picks the branch from the upper-cased token text, SetValue
 * picks it from the object's runtime type, and GetValue returns whichever field is set. A
 * reference token yields an object that carries only the reference, with both fields null.
 * ResolveReferences later replaces referenced members with objects from the dictionary, or fills
 * empty ones from it. Every constructor calls Reset before anything else, so both fields start
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHatchLineDistanceSelect : IFCSelectType
    {
		/// <summary>
		/// Set for the repeat-factor branch; GetValue returns it ahead of the length measure
		/// whenever both are non-null.
		/// </summary>
		protected IfcOneDirectionRepeatFactor m_oIfcOneDirectionRepeatFactor;
		/// <summary>
		/// Set for the length-measure branch; GetValue returns it only while the repeat-factor
		/// field is null.
		/// </summary>
		protected IfcPositiveLengthMeasure m_oIfcPositiveLengthMeasure;
		public IfcHatchLineDistanceSelect(Int32 index = -1) : base(index)
		{
			Reset();
		}
		public IfcHatchLineDistanceSelect(IFCObjectReference objectReference) : base(objectReference)
		{
			Reset();
		}
		/// <summary>
		/// Reset runs before SetValue, so an obj of neither type leaves both fields null.
		/// </summary>
		public IfcHatchLineDistanceSelect(IFCBasicObject obj, Int32 index = -1) : base(index)
		{
			Reset();
			SetValue(obj);
		}
		/// <summary>
		/// Reads the select at position and moves position past what it consumed. A token naming
		/// neither alternative returns null and leaves position where it was.
		/// </summary>
		public static IFCBasicObject GenerateIfcHatchLineDistanceSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			// An optional-marker token is consumed and stands for an absent value.
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			IfcHatchLineDistanceSelect oIfcHatchLineDistanceSelect = new IfcHatchLineDistanceSelect(index);
			// Upper-casing makes the name comparisons below case-insensitive, so
			// "IfcPositiveLengthMeasure" also matches.
			string sToken = entityTokens[position].EntityTokenBuffer.ToUpper();
			Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
			// A non-negative index marks a reference; the result carries only that reference until
			// ResolveReferences runs.
			if (iReferenceIndex >= 0)
			{
				position++;
				return new IfcHatchLineDistanceSelect(new IFCObjectReference(iReferenceIndex));
			}

			// Position is not advanced here; the member generator receives the same token.
			if (sToken == "IFCONEDIRECTIONREPEATFACTOR")
			{
				oIfcHatchLineDistanceSelect.m_oIfcOneDirectionRepeatFactor = (IfcOneDirectionRepeatFactor)IfcOneDirectionRepeatFactor.GenerateIfcOneDirectionRepeatFactorFromEntityTokenList(entityTokens, ref position, index);
				return oIfcHatchLineDistanceSelect;
			}
			if (sToken == "IFCPOSITIVELENGTHMEASURE")
			{
				oIfcHatchLineDistanceSelect.m_oIfcPositiveLengthMeasure = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index);
				return oIfcHatchLineDistanceSelect;
			}
			return null;
		}
		/// <summary>
		/// Each branch is resolved on its own. A member holding a reference is replaced by the
		/// entry at its reference index, cast to the branch type. A null member is filled from the
		/// entry at this object's own index.
		/// </summary>
		public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			base.ResolveReferences(objectDictionary);
			Int32 index = 0;

			index = m_iIndex;
			// When this object's own index is missing from the dictionary, the method returns
			// before touching either field.
			if (!objectDictionary.ContainsKey(index))
				return;

			if (m_oIfcOneDirectionRepeatFactor != null && m_oIfcOneDirectionRepeatFactor.IsReference())
			{
				IFCBasicObject resolved;
				// A missing reference index leaves the member as it is; an entry of another type
				// turns it null through the 'as' cast.
				if (objectDictionary.TryGetValue(m_oIfcOneDirectionRepeatFactor.ObjectReference.ReferenceIndex, out resolved))
					m_oIfcOneDirectionRepeatFactor = resolved as IfcOneDirectionRepeatFactor;
			}
			else if (m_oIfcOneDirectionRepeatFactor == null)
			{
				// The cast yields null unless the entry at the own index is a repeat factor, so
				// only the matching branch is filled.
				m_oIfcOneDirectionRepeatFactor = objectDictionary[index] as IfcOneDirectionRepeatFactor;
			}
			if (m_oIfcPositiveLengthMeasure != null && m_oIfcPositiveLengthMeasure.IsReference())
			{
				IFCBasicObject resolved;
				if (objectDictionary.TryGetValue(m_oIfcPositiveLengthMeasure.ObjectReference.ReferenceIndex, out resolved))
					m_oIfcPositiveLengthMeasure = resolved as IfcPositiveLengthMeasure;
			}
			else if (m_oIfcPositiveLengthMeasure == null)
			{
				m_oIfcPositiveLengthMeasure = objectDictionary[index] as IfcPositiveLengthMeasure;
			}
		}
		public override void SetValue(IFCBasicObject obj)
		{
			if (obj is IfcOneDirectionRepeatFactor)
				m_oIfcOneDirectionRepeatFactor = obj as IfcOneDirectionRepeatFactor;
			if (obj is IfcPositiveLengthMeasure)
				m_oIfcPositiveLengthMeasure = obj as IfcPositiveLengthMeasure;
		}

	    /// <summary>
	    /// Returns null when neither branch is set, for example right after Reset.
	    /// </summary>
	    public override IFCBasicObject GetValue()
	    {
            if (m_oIfcOneDirectionRepeatFactor != null)
                return m_oIfcOneDirectionRepeatFactor;
            if (m_oIfcPositiveLengthMeasure != null)
                return m_oIfcPositiveLengthMeasure;
            return null;
	    }

	    protected void Reset()
		{
			m_oIfcOneDirectionRepeatFactor = null;
			m_oIfcPositiveLengthMeasure = null;
		}
	}
}
