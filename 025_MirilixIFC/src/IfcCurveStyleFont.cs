/*
 * Parses a curve style font from its tokenized entity form into a label and a list of pattern
 * objects, then replaces reference placeholders with the parsed objects. The static factory
 * accepts a typed entity token followed by its attribute list, or a reference token; a reference
 * token yields a placeholder that holds only its index. GenerateMembersFromEntityTokens reads the
 * attributes in order through one shared position. ResolveReferences must run afterwards, with the
 * dictionary of all parsed objects keyed by reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCurveStyleFont : IFCBasicObject
	{
		public IfcCurveStyleFont(int index = -1) : base(index) { }
		public IfcCurveStyleFont(IFCObjectReference objectReference) : base(objectReference) {}

		// Public properties

		public IfcLabel Name { get; set; }

		public List<IfcCurveStyleFontPattern> PatternList { get; set; }

		// Member functions
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Name
			Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

			// PatternList
			int loopCount = 0;
			int childNodeCount = 0;
			int numLoop = 0;
			IFCEntityTokenList tokenList = null;
			PatternList = new List<IfcCurveStyleFontPattern>();
			// The token at position is consumed even when it is not a list, so a non-list
			// attribute still moves past exactly one token and leaves PatternList empty.
			tokenList = entityTokens[position++] as IFCEntityTokenList;
			if (tokenList != null && tokenList.Children != null)
			{
				loopCount = 0;
				childNodeCount = 0;
				numLoop = tokenList.Children.Count();
				// Each pattern factory call advances loopCount by the tokens it used, and
				// childNodeCount caps the iterations at the child count. For three single-token
				// references, loopCount goes 1, 2, 3 and the loop stops after three entries. An
				// optional child adds a null entry.
				while (childNodeCount++ < numLoop && loopCount < numLoop)
				{
					IfcCurveStyleFontPattern _ifcCurveStyleFontPattern = (IfcCurveStyleFontPattern)IfcCurveStyleFontPattern.GenerateIfcCurveStyleFontPatternFromEntityTokenList(tokenList.Children, ref loopCount);
					PatternList.Add(_ifcCurveStyleFontPattern);
				}
			}
		}

		public static IFCBasicObject GenerateIfcCurveStyleFontFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (stringType == "IFCCURVESTYLEFONT")
			{
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcCurveStyleFont(new IFCObjectReference(referenceIndex));
				}
			}

			// Reached after the type token was consumed, or when the token is neither the type
			// name nor a reference, in which case the current token itself must be the attribute
			// list.
			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
			{
				return null;
			}

			IfcCurveStyleFont _IfcCurveStyleFont = new IfcCurveStyleFont(index);

			++position;
			int loopCount = 0;
			_IfcCurveStyleFont.GenerateMembersFromEntityTokens(tokenList.Children, ref loopCount);
			return _IfcCurveStyleFont;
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
						// The as cast yields null when the dictionary holds another type under
						// this key, and a missing key also leaves Name null.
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

			// PatternList
			if (PatternList != null)
			{
				int i = 0;
				int numLoop = PatternList.Count;
				while (i < numLoop)
				{
					if (PatternList[i] != null && PatternList[i].IsReference() == true)
					{
						keyValue = PatternList[i].ObjectReference.ReferenceIndex;
						IfcCurveStyleFontPattern _tmp = null;
						if (objectDictionary.ContainsKey(keyValue) == true)
						{
							if (PatternList[i].IsSelectType() == false)
							{
								_tmp = objectDictionary[keyValue] as IfcCurveStyleFontPattern;
							}
							else
							{
								_tmp = new IfcCurveStyleFontPattern(keyValue);
								_tmp.ResolveReferences(objectDictionary);
							}
						}

						// Replacing in place keeps every pattern at its index and keeps Count
						// fixed during the loop; a reference whose key is absent becomes a null
						// entry instead of being removed.
						PatternList.RemoveAt(i);
						PatternList.Insert(i, _tmp);
					}

					++i;
				}
			}
		}
	}
}
