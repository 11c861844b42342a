/*
 * Parses a structural result group entity and links it to other objects. After the attributes
 * inherited from IfcGroup, GenerateMembersFromEntityTokens reads a theory type, a load group and a
 * flag from the shared cursor. The static factory decides whether the current token is optional, a
 * reference or a full list. ResolveReferences then replaces TheoryType and ResultForLoadGroup
 * placeholders with dictionary objects, while IsLinear, being a plain bool, is not touched there.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcStructuralResultGroup : IfcGroup
	{
		public IfcStructuralResultGroup(int index = -1) : base(index)
		{
		}

		public IfcStructuralResultGroup(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		// IfcAnalysisTheoryTypeEnum
		public IfcAnalysisTheoryTypeEnum TheoryType { get; set; }

		// IfcStructuralLoadGroup
		public IfcStructuralLoadGroup ResultForLoadGroup { get; set; }

		// LOGICAL
		public bool IsLinear { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens is null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			TheoryType = (IfcAnalysisTheoryTypeEnum)IfcAnalysisTheoryTypeEnum.GenerateIfcAnalysisTheoryTypeEnumFromEntityTokenList(entityTokens, ref position);

			// When this holds only a reference, ResolveReferences later replaces it with the
			// dictionary's IfcStructuralLoadGroup, or with null if the index is absent.
			ResultForLoadGroup = (IfcStructuralLoadGroup)IfcStructuralLoadGroup.GenerateIfcStructuralLoadGroupFromEntityTokenList(entityTokens, ref position);

			// Convert2Bool reads the last attribute and advances position like the other reads;
			// since the result is a bool it is never null.
			IsLinear = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
		}

		/// <summary>
		/// Position advances once for a matching type name and once for the attribute list, whose
		/// children are read from their own cursor.
		/// </summary>
		public static IFCBasicObject GenerateIfcStructuralResultGroupFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string entityTokenData = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenData);
			if (type == "IFCSTRUCTURALRESULTGROUP")
			{
				++position;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenData);
				if (refIndex >= 0)
				{
					++position;
					return new IfcStructuralResultGroup(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
				return null;

			IfcStructuralResultGroup member = new IfcStructuralResultGroup(index);
			++position;
			int containedTokenCount = 0;
			member.GenerateMembersFromEntityTokens(tokenList.Children, ref containedTokenCount);
			return member;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary is null)
				return;

			base.ResolveReferences(objectDictionary);

			int refIndex = 0;
			// TheoryType goes through the same lookup as object attributes: a missing index sets
			// it to null, and otherwise the entry is taken with an as cast or, for a select type,
			// rebuilt and resolved.
			if (TheoryType is not null && TheoryType.IsReference())
			{
				refIndex = TheoryType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!TheoryType.IsSelectType())
					{
						TheoryType = objectDictionary[refIndex] as IfcAnalysisTheoryTypeEnum;
					}
					else
					{
						TheoryType = new IfcAnalysisTheoryTypeEnum(refIndex);
						TheoryType.ResolveReferences(objectDictionary);
					}   
				}
				else
					TheoryType = null;
			}

			if (ResultForLoadGroup is not null && ResultForLoadGroup.IsReference())
			{
				refIndex = ResultForLoadGroup.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ResultForLoadGroup.IsSelectType())
					{
						ResultForLoadGroup = objectDictionary[refIndex] as IfcStructuralLoadGroup;
					}
					else
					{
						ResultForLoadGroup = new IfcStructuralLoadGroup(refIndex);
						ResultForLoadGroup.ResolveReferences(objectDictionary);
					}   
				}
				else
					ResultForLoadGroup = null;
			}
		}
	}
}
