/*
 * Parses a structural surface connection, which holds no attributes beyond those of
 * IfcStructuralConnection. The factory turns an optional token into null, a reference into a
 * reference-only object and a list into an instance. The member and reference passes only call the
 * base.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcStructuralSurfaceConnection : IfcStructuralConnection
	{
		public IfcStructuralSurfaceConnection(int index = -1) : base(index)
		{
		}

		public IfcStructuralSurfaceConnection(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens is null)
				return;

			// Position ends exactly where the base's reads stop, since nothing more is consumed
			// here.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcStructuralSurfaceConnectionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (type == "IFCSTRUCTURALSURFACECONNECTION")
			{
				++position;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenData);
				if (refIndex >= 0)
				{
					++position;
					return new IfcStructuralSurfaceConnection(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
				return null;

			IfcStructuralSurfaceConnection member = new IfcStructuralSurfaceConnection(index);
			++position;
			int containedTokenCount = 0;
			// The list's children get their own cursor from 0, and the outer position has already
			// moved past the list.
			member.GenerateMembersFromEntityTokens(tokenList.Children, ref containedTokenCount);
			return member;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary is null)
				return;

			// All reference resolution happens in the base, and a null dictionary returns before
			// reaching it.
			base.ResolveReferences(objectDictionary);

		}
	}
}
