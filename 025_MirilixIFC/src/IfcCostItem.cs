/*
 * Parses a cost item entity that adds no attributes of its own, so member parsing and reference
 * resolution are both left entirely to the base class. The static generator still checks the
 * entity name, turns reference tokens into placeholders and feeds the following argument list to
 * the base parser with a child cursor starting at 0.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCostItem : IfcControl
	{
		public IfcCostItem(int index = -1)
			: base(index)
		{
		}

		public IfcCostItem(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;
			// Whatever the base reads is the whole entity; no further tokens are consumed here.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}

		public static Base.IFCBasicObject GenerateIfcCostItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if ((null == entityTokens) || (position >= entityTokens.Count))
				return null;
			if (entityTokens[position].IsOptional())
			{
				position += 1;
				return null;
			}
			string entityName = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityName);
			if ("IFCCOSTITEM" == entityType)
				position += 1;
			else
			{
				int referenceNumber = IFCDataTransformation.GetReferenceIndex(entityName);
				if (referenceNumber >= 0)
				{
					position += 1;
					return new IfcCostItem(new IFCObjectReference(referenceNumber));
				}
			}
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (null == entityList)
				return null;
			IfcCostItem newObject = new IfcCostItem(index);
			position += 1;
			int Position = 0;
			newObject.GenerateMembersFromEntityTokens(entityList.Children, ref Position);
			return newObject;
		}



		public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
		{
			if (null == objectDictionary)
				return;
			// A null dictionary returns before reaching the base, so inherited members stay
			// unresolved.
			base.ResolveReferences(objectDictionary);
		}
	}
}
