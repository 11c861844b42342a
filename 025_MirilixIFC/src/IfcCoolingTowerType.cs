/*
 * Parses a cooling tower type entity from tokens and links its PredefinedType member to the parsed
 * object it refers to. The generator walks the argument list with a fresh cursor over its
 * children, and the base class reads inherited attributes before the enum. ResolveReferences runs
 * afterwards against a dictionary of every parsed object keyed by number.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCoolingTowerType : IfcEnergyConversionDeviceType
	{
		public IfcCoolingTowerType(int index = -1)
			: base(index)
		{
		}

		public IfcCoolingTowerType(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}

        public IfcCoolingTowerTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.PredefinedType = (Mirilix.IFC.IfcCoolingTowerTypeEnum)Mirilix.IFC.IfcCoolingTowerTypeEnum.GenerateIfcCoolingTowerTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCoolingTowerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if ((null == entityTokens) || (position >= entityTokens.Count))
				return null;
			// An optional-value token is consumed and gives null, so callers still advance past an
			// absent attribute.
			if (entityTokens[position].IsOptional())
			{
				position += 1;
				return null;
			}
			string entityName = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityName);
			if ("IFCCOOLINGTOWERTYPE" == entityType)
				position += 1;
			else
			{
				int referenceNumber = IFCDataTransformation.GetReferenceIndex(entityName);
				if (referenceNumber >= 0)
				{
					position += 1;
					return new IfcCoolingTowerType(new IFCObjectReference(referenceNumber));
				}
			}
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (null == entityList)
				return null;
			IfcCoolingTowerType newObject = new IfcCoolingTowerType(index);
			position += 1;
			// The child cursor starts at 0 because members live inside the list token; the outer
			// position has already moved past that list.
			int Position = 0;
			newObject.GenerateMembersFromEntityTokens(entityList.Children, ref Position);
			return newObject;
		}



		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
		{
			if (null == objectDictionary)
				return;
			base.ResolveReferences(objectDictionary);

			int itemReferenceNumber = 0;

			// Only reference placeholders are replaced: a known number takes the stored object, or
			// a new select wrapper that resolves itself, and an unknown number clears the member
			// to null.
			if ((null != this.PredefinedType) && this.PredefinedType.IsReference())
			{
				itemReferenceNumber = this.PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.PredefinedType.IsSelectType())
						this.PredefinedType = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcCoolingTowerTypeEnum;
					else
					{
						this.PredefinedType = new Mirilix.IFC.IfcCoolingTowerTypeEnum(itemReferenceNumber);
						this.PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
					this.PredefinedType = null;
			}
		}
	}
}
