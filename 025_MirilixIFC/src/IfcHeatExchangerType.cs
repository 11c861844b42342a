/*
 * Parses a heat exchanger type entity from tokens and later swaps a referenced predefined type for
 * the object it points to. The static generator accepts three forms: the type name followed by a
 * token list, a bare token list, or a reference token. For a list it builds the object and fills
 * its members from the list's children: inherited members first, PredefinedType last.
 * ResolveReferences calls the base resolution first and then handles PredefinedType against a
 * dictionary of built objects.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHeatExchangerType : IfcEnergyConversionDeviceType
	{
		public IfcHeatExchangerType(Int32 index = -1) : base(index) { }
		public IfcHeatExchangerType(IFCObjectReference objectReference) : base(objectReference) { }

		public IfcHeatExchangerTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// Inherited attributes are read first, so PredefinedType comes from the token after
			// the last inherited one.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			PredefinedType = (IfcHeatExchangerTypeEnum)IfcHeatExchangerTypeEnum.GenerateIfcHeatExchangerTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcHeatExchangerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			String sToken = entityTokens[position].EntityTokenBuffer;
			String type = IFCDataTransformation.GetType(sToken);
			// Only the name token is skipped here; the attribute list has to follow it.
			if (type == "IFCHEATEXCHANGERTYPE")
			{
				position++;
			}
			else
			{
				Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
				if (iReferenceIndex >= 0)
				{
					position++;
					return new IfcHeatExchangerType(new IFCObjectReference(iReferenceIndex));
				}
			}

			// Reached after the type name, and also for an untyped token that is not a reference,
			// so a bare list is accepted. Any non-list token returns null.
			IFCEntityTokenList oIFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (oIFCEntityTokenList == null)
				return null;

			var oIfcHeatExchangerType = new IfcHeatExchangerType(index);
			position++;

			// Children are parsed with their own counter starting at 0, while position has already
			// moved past the whole list.
			int iInternalPosition = 0;
			oIfcHeatExchangerType.GenerateMembersFromEntityTokens(oIFCEntityTokenList.Children, ref iInternalPosition);
			return oIfcHeatExchangerType;
		}

		public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			base.ResolveReferences(objectDictionary);

			Int32 index = 0;

			// Only a PredefinedType that holds a reference is changed; an inline value is kept.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				index = PredefinedType.ObjectReference.ReferenceIndex;
				// An index missing from the dictionary clears PredefinedType to null.
				if (objectDictionary.ContainsKey(index))
				{
					// A plain reference is replaced by the entry itself, which becomes null if the
					// entry is another type. A select is rebuilt at the referenced index and
					// resolved recursively.
					if (!PredefinedType.IsSelectType())
						PredefinedType = objectDictionary[index] as IfcHeatExchangerTypeEnum;
					else
					{
						PredefinedType = new IfcHeatExchangerTypeEnum(index);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
					PredefinedType = null;
			}
		}
	}
}
