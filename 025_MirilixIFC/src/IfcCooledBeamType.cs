/*
 * Reads a cooled beam type entity out of a flat token list and later swaps by-number placeholders
 * for real objects. The static generator returns either a placeholder holding only a reference
 * number, or a new instance whose members are filled from the children of the following token
 * list. The base class reads the inherited attributes before PredefinedType is read.
 * ResolveReferences can only succeed once every entity has been parsed and stored in the
 * dictionary under its number.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCooledBeamType : IfcEnergyConversionDeviceType
	{
		public IfcCooledBeamType(int index = -1)
			: base(index)
		{
		}

		public IfcCooledBeamType(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}

        public IfcCooledBeamTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;
			// Base attributes come first in the argument order, so the shared position must pass
			// them before the enum is read from the next token.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.PredefinedType = (Mirilix.IFC.IfcCooledBeamTypeEnum)Mirilix.IFC.IfcCooledBeamTypeEnum.GenerateIfcCooledBeamTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCooledBeamTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if ("IFCCOOLEDBEAMTYPE" == entityType)
				position += 1;
			else
			{
				// A non-matching name that still yields a non-negative reference number becomes a
				// reference-only placeholder and consumes one token; otherwise position stays put
				// and the current token is tried as the argument list.
				int referenceNumber = IFCDataTransformation.GetReferenceIndex(entityName);
				if (referenceNumber >= 0)
				{
					position += 1;
					return new IfcCooledBeamType(new IFCObjectReference(referenceNumber));
				}
			}
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (null == entityList)
				return null;
			IfcCooledBeamType newObject = new IfcCooledBeamType(index);
			position += 1;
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

			if ((null != this.PredefinedType) && this.PredefinedType.IsReference())
			{
				itemReferenceNumber = this.PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(itemReferenceNumber))
				{
					if (false == this.PredefinedType.IsSelectType())
						this.PredefinedType = objectDictionary[itemReferenceNumber] as Mirilix.IFC.IfcCooledBeamTypeEnum;
					else
					{
						this.PredefinedType = new Mirilix.IFC.IfcCooledBeamTypeEnum(itemReferenceNumber);
						this.PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
					this.PredefinedType = null;
			}
		}
	}
}
