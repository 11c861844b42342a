/*
 * Parses the entity that pairs a curve font with a scaling factor, reading three attributes in
 * order: a label, a font select and a positive ratio. The static factory follows the same shape as
 * the other entity factories: an optional token gives null, a reference token gives a placeholder,
 * and otherwise the following attribute list is parsed into a new instance. ResolveReferences
 * later swaps each reference placeholder for the dictionary object, or for a rebuilt select
 * wrapper, and clears any attribute whose key is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCurveStyleFontAndScaling : IFCBasicObject
	{
		public IfcCurveStyleFontAndScaling(int index = -1) : base(index) { }
		public IfcCurveStyleFontAndScaling(IFCObjectReference objectReference) : base(objectReference) {}

		// Public properties

		public IfcLabel Name { get; set; }

		public IfcCurveStyleFontSelect CurveFont { get; set; }

		public IfcPositiveRatioMeasure CurveFontScaling { get; set; }

		// Member functions
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// The base call reads with the same position, so this type's attributes start wherever
			// it stops; reordering these calls would shift every attribute onto the wrong token.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Name
			Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

			// CurveFont
			CurveFont = (IfcCurveStyleFontSelect)IfcCurveStyleFontSelect.GenerateIfcCurveStyleFontSelectFromEntityTokenList(entityTokens, ref position);

			// CurveFontScaling
			CurveFontScaling = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// The index argument becomes the new object's own index; a reference token instead returns
		/// a placeholder built from the parsed reference index, and the index argument is not used.
		/// </summary>
		public static IFCBasicObject GenerateIfcCurveStyleFontAndScalingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string stringType = IFCDataTransformation.GetType(entityTokenBuffer);
			if (stringType == "IFCCURVESTYLEFONTANDSCALING")
			{
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcCurveStyleFontAndScaling(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
			{
				return null;
			}

			IfcCurveStyleFontAndScaling _IfcCurveStyleFontAndScaling = new IfcCurveStyleFontAndScaling(index);

			++position;
			int loopCount = 0;
			_IfcCurveStyleFontAndScaling.GenerateMembersFromEntityTokens(tokenList.Children, ref loopCount);
			return _IfcCurveStyleFontAndScaling;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

			int keyValue = 0;

			// Name
			if (Name != null && Name.IsReference() == true)
			{
				keyValue = Name.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(keyValue) == true)
				{
					if (Name.IsSelectType() == false)
					{
						Name = objectDictionary[keyValue] as IfcLabel;
					}
					else
					{
						Name = new IfcLabel(keyValue);
						Name.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					Name = null;
				}
			}

			// CurveFont
			if (CurveFont != null && CurveFont.IsReference() == true)
			{
				keyValue = CurveFont.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(keyValue) == true)
				{
					if (CurveFont.IsSelectType() == false)
					{
						// For a non-select reference the dictionary object replaces the
						// placeholder directly, becoming null if it is not a font select.
						CurveFont = objectDictionary[keyValue] as IfcCurveStyleFontSelect;
					}
					else
					{
						// The key is passed as the wrapper's index because the select's own
						// ResolveReferences looks that index up in the dictionary to fill its
						// concrete member.
						CurveFont = new IfcCurveStyleFontSelect(keyValue);
						CurveFont.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					CurveFont = null;
				}
			}

			// CurveFontScaling
			if (CurveFontScaling != null && CurveFontScaling.IsReference() == true)
			{
				keyValue = CurveFontScaling.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(keyValue) == true)
				{
					if (CurveFontScaling.IsSelectType() == false)
					{
						CurveFontScaling = objectDictionary[keyValue] as IfcPositiveRatioMeasure;
					}
					else
					{
						CurveFontScaling = new IfcPositiveRatioMeasure(keyValue);
						CurveFontScaling.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// A reference to a key absent from the dictionary clears the attribute rather
					// than leaving an unresolved placeholder.
					CurveFontScaling = null;
				}
			}
		}
	}
}
