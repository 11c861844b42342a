/*
 * Adds no attributes of its own to the element type base. Each override only guards against null
 * input and then defers to the base, so parsing and resolution cover just the inherited
 * attributes. The static generator still recognises its own entity name, so a token list tagged
 * with that name is built as this type.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
	public class IfcSpatialStructureElementType : IfcElementType
	{
		public IfcSpatialStructureElementType(int index = -1) : base(index) {}
		public IfcSpatialStructureElementType(IFCObjectReference objectReference) : base(objectReference) {}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			// A null dictionary returns before the base call, so inherited placeholders stay
			// unresolved.
			if (objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);
		}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}
		public static IFCBasicObject GenerateIfcSpatialStructureElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string sBlockName = IFCDataTransformation.GetType(sTokenBuffer);

			if (sBlockName == "IFCSPATIALSTRUCTUREELEMENTTYPE")
			{
				position++;
			}
			else
			{
				int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
				if (nRef >= 0)
				{
					position++;
					return new IfcSpatialStructureElementType(new IFCObjectReference(nRef));
				}
			}

			IFCEntityTokenList tl = entityTokens[position] as IFCEntityTokenList;
			if (tl == null) { return null; }

			// The new object takes the caller's index, which is -1 when none is given, while the
			// children are read from position 0 of the list.
			IfcSpatialStructureElementType oObj = new IfcSpatialStructureElementType(index);
			position++;
			int iPosition = 0;
			oObj.GenerateMembersFromEntityTokens(tl.Children, ref iPosition);
			return oObj;
		}
	}
}
