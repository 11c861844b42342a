/*
 * Parses a switching device type, whose only own attribute is a predefined type enumeration read
 * after the attributes inherited from IfcFlowControllerType. The static factory returns a
 * reference placeholder or builds an instance from an attribute list's children. ResolveReferences
 * resolves the inherited attributes, then replaces a placeholder in PredefinedType with its
 * dictionary object, or with null when the index is missing.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcSwitchingDeviceType : IfcFlowControllerType
	{
		public IfcSwitchingDeviceType(int index = -1) : base(index)
		{
		}

		public IfcSwitchingDeviceType(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcSwitchingDeviceTypeEnum PredefinedType { get; set; }

		#region IFC parser

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// Inherited attributes precede PredefinedType, so the base must read them first.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// PredefinedType is the last attribute; an optional token leaves it null and a
			// reference token leaves a placeholder.
			PredefinedType = (IfcSwitchingDeviceTypeEnum)IfcSwitchingDeviceTypeEnum.GenerateIfcSwitchingDeviceTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcSwitchingDeviceTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;

				return null;
			}

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			// A typed token is consumed and its attribute list is expected next; any other
			// non-reference token is treated as the list itself.
			if (type == "IFCSWITCHINGDEVICETYPE")
			{
				position++;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if (referenceIndex >= 0)
				{
					position++;

					return new IfcSwitchingDeviceType(new IFCObjectReference(referenceIndex));
				}
			}

			// A token that is not a list gives null and leaves position unchanged.
			IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
			if (list == null)
				return null;

			IfcSwitchingDeviceType iIfcSwitchingDeviceType = new IfcSwitchingDeviceType(index);
			position++;
			int newPosition = 0;
			// The children are read with their own counter, so only the single increment above
			// moves the caller's position.
			iIfcSwitchingDeviceType.GenerateMembersFromEntityTokens(list.Children, ref newPosition);
			return iIfcSwitchingDeviceType;
		}

		#endregion IFC parser

		#region IFC resolve references

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			if (PredefinedType != null && PredefinedType.IsReference())
			{
				referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!PredefinedType.IsSelectType())
					{
						// The as cast yields null when the stored object is not a switching device
						// type enumeration.
						PredefinedType = objectDictionary[referenceIndex] as IfcSwitchingDeviceTypeEnum;
					}
					else
					{
						// A select type is rebuilt from the reference index and resolved
						// recursively rather than taken from the dictionary.
						PredefinedType = new IfcSwitchingDeviceTypeEnum(referenceIndex);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					PredefinedType = null;
				}
			}
		}

		#endregion IFC resolve references
	}
}
