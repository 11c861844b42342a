/*
 * Parses a structural reaction entity that adds no attributes of its own. The factory handles the
 * optional, reference and token-list cases, while GenerateMembersFromEntityTokens and
 * ResolveReferences only delegate to IfcStructuralActivity, so every value comes from the base.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcStructuralReaction : IfcStructuralActivity
	{
		public IfcStructuralReaction(int index = -1) : base(index)
		{
		}

		public IfcStructuralReaction(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens is null)
				return;

			// Only the inherited attributes are read, so position ends wherever the base leaves
			// it.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}

		/// <summary>
		/// An optional token gives null, a reference gives a reference-only object, and a list is
		/// parsed with its own cursor starting at 0.
		/// </summary>
		public static IFCBasicObject GenerateIfcStructuralReactionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (type == "IFCSTRUCTURALREACTION")
			{
				++position;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenData);
				if (refIndex >= 0)
				{
					++position;
					return new IfcStructuralReaction(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
				return null;

			IfcStructuralReaction member = new IfcStructuralReaction(index);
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

		}
	}
}
