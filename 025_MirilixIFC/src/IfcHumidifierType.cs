/*
 * Parses a humidifier type entity from tokens, then resolves a referenced predefined type against
 * built objects. The static generator takes the type name plus its attribute list, a bare
 * attribute list, or a reference token. For a list it creates the object and reads its inherited
 * members and then PredefinedType from the list's children. ResolveReferences runs the base
 * resolution and then handles PredefinedType only if it holds a reference.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHumidifierType : IfcEnergyConversionDeviceType
	{
		public IfcHumidifierType(Int32 index = -1) : base(index) { }
		public IfcHumidifierType(IFCObjectReference objectReference) : base(objectReference) { }

		public IfcHumidifierTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// Inherited attributes come first, so PredefinedType is read from the token after
			// them.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			PredefinedType = (IfcHumidifierTypeEnum)IfcHumidifierTypeEnum.GenerateIfcHumidifierTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcHumidifierTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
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
			// The type name is only skipped; the attribute list must come next.
			if (type == "IFCHUMIDIFIERTYPE")
			{
				position++;
			}
			else
			{
				// A reference token returns an object that holds only the reference, with
				// PredefinedType unset.
				Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
				if (iReferenceIndex >= 0)
				{
					position++;
					return new IfcHumidifierType(new IFCObjectReference(iReferenceIndex));
				}
			}

			// Also reached for an untyped, non-reference token, so a list without a type name is
			// parsed too. A non-list token returns null.
			IFCEntityTokenList oIFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (oIFCEntityTokenList == null)
				return null;

            var oIfcHumidifierType = new IfcHumidifierType(index);
			position++;

			int iInternalPosition = 0;
			// The children list is parsed from index 0 with its own counter; the outer position
			// has already passed the list.
			oIfcHumidifierType.GenerateMembersFromEntityTokens(oIFCEntityTokenList.Children, ref iInternalPosition);
			return oIfcHumidifierType;
		}

		public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			base.ResolveReferences(objectDictionary);

			Int32 index = 0;

			// Inline PredefinedType values are left alone; only references are looked up.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				index = PredefinedType.ObjectReference.ReferenceIndex;
				// When the referenced index is absent, PredefinedType is set to null.
				if (objectDictionary.ContainsKey(index))
				{
					// A plain reference takes the dictionary entry, which becomes null if that
					// entry is another type. A select is recreated at that index and resolved
					// recursively.
					if (!PredefinedType.IsSelectType())
						PredefinedType = objectDictionary[index] as IfcHumidifierTypeEnum;
					else
					{
						PredefinedType = new IfcHumidifierTypeEnum(index);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
					PredefinedType = null;
			}
		}
	}
}
