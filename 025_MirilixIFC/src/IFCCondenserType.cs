/*
 * Models a condenser type entity whose one own attribute is a predefined type enumeration, read
 * after the inherited attributes. The static parser accepts a typed form or a bare token list, or
 * returns a reference-only object for a reference token. ResolveReferences later swaps a
 * reference-only PredefinedType for the object stored in the dictionary under its reference index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCondenserType : IfcEnergyConversionDeviceType
	{
		public IfcCondenserType(int index = (-1)) : base(index)
		{
		}

		public IfcCondenserType(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcCondenserTypeEnum PredefinedType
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
			// This read must follow the base call because attributes are read in order from the
			// same cursor; an optional token leaves PredefinedType null.
			PredefinedType = (IfcCondenserTypeEnum)IfcCondenserTypeEnum.GenerateIfcCondenserTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// After an optional type-name token, the current token must be a token list, or else null
		/// is returned. The list's children are parsed from index 0 with a separate cursor, so the
		/// outer cursor moves only past the list.
		/// </summary>
		public static IFCBasicObject GenerateIfcCondenserTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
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
					if (type == "IFCCONDENSERTYPE")
					{
						position++;
					}
					else
					{
						int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
						if (referenceIndex >= 0)
						{
							position++;
							return new IfcCondenserType(new IFCObjectReference(referenceIndex));
						}
					}
					IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
					if (iFCEntityTokenList == null)
					{
						iFCBasicObject = null;
					}
					else
					{
						IfcCondenserType ifcCondenserType = new IfcCondenserType(index);
						position++;
						int position2 = 0;
						ifcCondenserType.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref position2);
						iFCBasicObject = ifcCondenserType;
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
			int referenceIndex = 0;
			// Only reference-only values are resolved. An index missing from the dictionary sets
			// PredefinedType to null, and an entry of another type also yields null through the as
			// cast.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!PredefinedType.IsSelectType())
					{
						PredefinedType = objectDictionary[referenceIndex] as IfcCondenserTypeEnum;
					}
					else
					{
						PredefinedType = new IfcCondenserTypeEnum(referenceIndex);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					PredefinedType = null;
				}
			}
		}
	}
}
