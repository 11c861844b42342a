/*
 * Models a condition criterion entity with two attributes after the inherited control attributes:
 * a criterion select, then a date-time select. The static parser follows the usual scheme: an
 * optional token, a reference-only object, or a token list parsed with its own cursor.
 * ResolveReferences replaces each attribute that is still reference-only with the dictionary
 * object or a freshly resolved select. The two attributes are handled independently.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcConditionCriterion : IfcControl
	{
		public IfcConditionCriterion(int index = (-1)) : base(index)
		{
		}

		public IfcConditionCriterion(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcConditionCriterionSelect Criterion
		{
			get; set;
		}

		public IfcDateTimeSelect CriterionDateTime
		{
			get; set;
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			Criterion = (IfcConditionCriterionSelect)IfcConditionCriterionSelect.GenerateIfcConditionCriterionSelectFromEntityTokenList(entityTokens, ref position);
			// The order of these two reads must match the attribute order in the token list,
			// because both advance the same cursor.
			CriterionDateTime = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcConditionCriterionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
		{
			IFCBasicObject iFCBasicObject;
			if (entityTokens != null && position < entityTokens.Count)
			{
				if (entityTokens[position].IsOptional())
				{
					position++;
					iFCBasicObject = null;
				}
				else
				{
					string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
					string type = IFCDataTransformation.GetType(entityTokenBuffer);
					if (type == "IFCCONDITIONCRITERION")
					{
						position++;
					}
					else
					{
						int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
						if (referenceIndex >= 0)
						{
							position++;
							return new IfcConditionCriterion(new IFCObjectReference(referenceIndex));
						}
					}
					// Whether or not a type name was present, the current token must now be a
					// token list; anything else gives null.
					IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
					if (iFCEntityTokenList == null)
					{
						iFCBasicObject = null;
					}
					else
					{
						IfcConditionCriterion ifcConditionCriterion = new IfcConditionCriterion(index);
						position++;
						int position2 = 0;
						ifcConditionCriterion.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref position2);
						iFCBasicObject = ifcConditionCriterion;
					}
				}
			}
			else
			{
				iFCBasicObject = null;
			}
			return iFCBasicObject;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}
			base.ResolveReferences(objectDictionary);
			// referenceIndex is shared by both attributes, and each branch sets it before use.
			int referenceIndex = 0;
			if (Criterion != null && Criterion.IsReference())
			{
				referenceIndex = Criterion.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					// A plain entity reference is replaced by the dictionary entry, and a
					// mismatched type becomes null. A select reference is rebuilt with the
					// reference index passed to its constructor and then resolves itself from the
					// dictionary.
					if (!Criterion.IsSelectType())
					{
						Criterion = objectDictionary[referenceIndex] as IfcConditionCriterionSelect;
					}
					else
					{
						Criterion = new IfcConditionCriterionSelect(referenceIndex);
						Criterion.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// An index absent from the dictionary drops the attribute to null instead of
					// keeping the reference-only value.
					Criterion = null;
				}
			}
			// Same handling as Criterion, whatever the outcome for Criterion.
			if (CriterionDateTime != null && CriterionDateTime.IsReference())
			{
				referenceIndex = CriterionDateTime.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!CriterionDateTime.IsSelectType())
					{
						CriterionDateTime = objectDictionary[referenceIndex] as IfcDateTimeSelect;
					}
					else
					{
						CriterionDateTime = new IfcDateTimeSelect(referenceIndex);
						CriterionDateTime.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					CriterionDateTime = null;
				}
			}
		}
	}
}
