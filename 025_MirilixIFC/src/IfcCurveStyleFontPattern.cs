/*
 * Parses one dash pattern element, a visible segment length followed by an invisible segment
 * length, from the token stream. The factory consumes either a single reference token or a type
 * token plus its attribute list. The attribute list is read with its own counter, so the caller's
 * position moves past only the tokens this entity occupies. After all entities are parsed,
 * ResolveReferences replaces each length that is still a reference with the object stored under
 * its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCurveStyleFontPattern : IFCBasicObject
	{
		public IfcCurveStyleFontPattern(int index = -1) : base(index) { }
		public IfcCurveStyleFontPattern(IFCObjectReference objectReference) : base(objectReference) {}

		// Public properties

		public IfcLengthMeasure VisibleSegmentLength { get; set; }

		public IfcPositiveLengthMeasure InvisibleSegmentLength { get; set; }

		// Member functions
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// Shares position with the base call, so the two lengths are read from whatever token
			// the base leaves next.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// VisibleSegmentLength
			VisibleSegmentLength = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);

			// InvisibleSegmentLength
			InvisibleSegmentLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcCurveStyleFontPatternFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			// Only an exact match of the parsed type name takes this path; any other non-reference
			// token is treated as the attribute list itself.
			if (stringType == "IFCCURVESTYLEFONTPATTERN")
			{
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcCurveStyleFontPattern(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
			{
				return null;
			}

			IfcCurveStyleFontPattern _IfcCurveStyleFontPattern = new IfcCurveStyleFontPattern(index);

			++position;
			int loopCount = 0;
			// The children are parsed from index zero, independently of the outer position, which
			// was already moved past the list token.
			_IfcCurveStyleFontPattern.GenerateMembersFromEntityTokens(tokenList.Children, ref loopCount);
			return _IfcCurveStyleFontPattern;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

			int keyValue = 0;

			// VisibleSegmentLength
			if (VisibleSegmentLength != null && VisibleSegmentLength.IsReference() == true)
			{
				keyValue = VisibleSegmentLength.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(keyValue) == true)
				{
					if (VisibleSegmentLength.IsSelectType() == false)
					{
						VisibleSegmentLength = objectDictionary[keyValue] as IfcLengthMeasure;
					}
					else
					{
						VisibleSegmentLength = new IfcLengthMeasure(keyValue);
						VisibleSegmentLength.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// Both lengths follow the same rule: a found non-select key is cast with as, a
					// select is rebuilt from the key, and a missing key sets the length to null.
					VisibleSegmentLength = null;
				}
			}

			// InvisibleSegmentLength
			if (InvisibleSegmentLength != null && InvisibleSegmentLength.IsReference() == true)
			{
				keyValue = InvisibleSegmentLength.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(keyValue) == true)
				{
					if (InvisibleSegmentLength.IsSelectType() == false)
					{
						InvisibleSegmentLength = objectDictionary[keyValue] as IfcPositiveLengthMeasure;
					}
					else
					{
						InvisibleSegmentLength = new IfcPositiveLengthMeasure(keyValue);
						InvisibleSegmentLength.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					InvisibleSegmentLength = null;
				}
			}
		}
	}
}
