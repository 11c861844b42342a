/*
 * Wraps a value that may be a label or a measure with unit. Each possibility has its own field,
 * and GetValue returns whichever is set. Parsing picks the field by matching the uppercased token
 * against the two type names, or returns a reference-only object for a reference token.
 * ResolveReferences fills or replaces the fields using the dictionary entry at m_iIndex, so a
 * select built from a reference index gets its content there.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	public class IfcConditionCriterionSelect : IFCSelectType
	{
		protected IfcLabel m_oIfcLabel;

		protected IfcMeasureWithUnit m_oIfcMeasureWithUnit;

		public IfcConditionCriterionSelect(int index = (-1)) : base(index)
		{
			// Both alternatives start null, so GetValue reports no value until one is set.
			Reset();
		}

		public IfcConditionCriterionSelect(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
			Reset();
		}

		public IfcConditionCriterionSelect(IFCBasicObject obj, int index = (-1)) : base(index)
		{
			Reset();
			SetValue(obj);
		}

		public static IFCBasicObject GenerateIfcConditionCriterionSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
		{
			IFCBasicObject result;
			if (entityTokens != null && position < entityTokens.Count)
			{
				if (entityTokens[position].IsOptional())
				{
					position++;
					result = null;
				}
				else
				{
					IfcConditionCriterionSelect ifcConditionCriterionSelect = new IfcConditionCriterionSelect(index);
					// The whole buffer is uppercased, which makes the type-name checks below
					// case-insensitive; a reference token is tested before them.
					string text = entityTokens[position].EntityTokenBuffer.ToUpper();
					int referenceIndex = IFCDataTransformation.GetReferenceIndex(text);
					if (referenceIndex >= 0)
					{
						position++;
						result = new IfcConditionCriterionSelect(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
					}
					else if (text == "IFCLABEL")
					{
						// The label parser is handed the same cursor, still at the type-name
						// token, and advances it itself.
						ifcConditionCriterionSelect.m_oIfcLabel = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, index);
						result = ifcConditionCriterionSelect;
					}
					else if (text == "IFCMEASUREWITHUNIT")
					{
						ifcConditionCriterionSelect.m_oIfcMeasureWithUnit = (IfcMeasureWithUnit)IfcMeasureWithUnit.GenerateIfcMeasureWithUnitFromEntityTokenList(entityTokens, ref position, index);
						result = ifcConditionCriterionSelect;
					}
					else
					{
						// Unrecognised text returns null and leaves the cursor where it was.
						result = null;
					}
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			referenceIndex = m_iIndex;
			// Nothing is resolved unless the entry at m_iIndex is in the dictionary.
			if (!objectDictionary.ContainsKey(referenceIndex))
			{
				return;
			}
			// A reference-only field is swapped for its own referenced entry when found and kept
			// otherwise. An empty field takes the entry at m_iIndex and becomes null if that entry
			// is of the other type.
			if (m_oIfcLabel != null && m_oIfcLabel.IsReference())
			{
				IFCBasicObject resolved;
				if (objectDictionary.TryGetValue(m_oIfcLabel.ObjectReference.ReferenceIndex, out resolved))
					m_oIfcLabel = resolved as IfcLabel;
			}
			else if (m_oIfcLabel == null)
			{
				m_oIfcLabel = objectDictionary[referenceIndex] as IfcLabel;
			}
			if (m_oIfcMeasureWithUnit != null && m_oIfcMeasureWithUnit.IsReference())
			{
				IFCBasicObject resolved;
				if (objectDictionary.TryGetValue(m_oIfcMeasureWithUnit.ObjectReference.ReferenceIndex, out resolved))
					m_oIfcMeasureWithUnit = resolved as IfcMeasureWithUnit;
			}
			else if (m_oIfcMeasureWithUnit == null)
			{
				m_oIfcMeasureWithUnit = objectDictionary[referenceIndex] as IfcMeasureWithUnit;
			}
		}

		public override void SetValue(IFCBasicObject obj)
		{
			if (obj is IfcLabel)
			{
				m_oIfcLabel = (obj as IfcLabel);
			}
			if (obj is IfcMeasureWithUnit)
			{
				m_oIfcMeasureWithUnit = (obj as IfcMeasureWithUnit);
			}
		}

		public override IFCBasicObject GetValue()
		{
			// When both fields are set, the label is returned.
			if (m_oIfcLabel != null)
			{
				return m_oIfcLabel;
			}
			if (m_oIfcMeasureWithUnit != null)
			{
				return m_oIfcMeasureWithUnit;
			}
			return null;
		}

		protected void Reset()
		{
			m_oIfcLabel = null;
			m_oIfcMeasureWithUnit = null;
		}
	}
}
