/*
 * Describes a compressor type by its predefined type value, on top of the inherited flow moving
 * device type attributes. Parsing reads the inherited attributes and then one PredefinedType value
 * from a shared position. The static generator returns null, a reference placeholder, or a parsed
 * instance. ResolveReferences, run after all objects exist, replaces a placeholder PredefinedType
 * with the dictionary entry for its index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCompressorType : IfcFlowMovingDeviceType //IfcFlowMovingDeviceType
	{
		public IfcCompressorTypeEnum PredefinedType
		{ get; set; }

		public IfcCompressorType(int index = -1) : base(index) {}

		public IfcCompressorType(IFCObjectReference objectReference) : base(objectReference) {}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// PredefinedType is the last attribute and is read after the base class has consumed
			// the inherited ones.
			PredefinedType = (IfcCompressorTypeEnum) IfcCompressorTypeEnum.GenerateIfcCompressorTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcCompressorTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null) return null;
			if (position >= entityTokens.Count) return null;
			// optional
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			string bufer = entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(bufer);

			// Only the type token is skipped; the list that follows is read below, with its own
			// child position starting at zero.
			if (ifcType == "IFCCOMPRESSORTYPE") // IfcEntity
			{
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if (refIndex >= 0)
				{
					position++;
					return new IfcCompressorType(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (entityList == null) return null;

			IfcCompressorType ifcCompressorType = new IfcCompressorType(index);

			// The outer position moves past the list token only, however many children were read
			// from it.
			position++;
			int childPosition = 0;
			ifcCompressorType.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);

			return ifcCompressorType;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);

			int index = 0;

			if (PredefinedType != null && PredefinedType.IsReference())
			{
				index = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(index))
				{
					// A select type is rebuilt as a new IfcCompressorTypeEnum with the same index
					// and resolved; otherwise the dictionary object is cast, giving null on a
					// mismatch, and a missing index clears PredefinedType.
					if (!PredefinedType.IsSelectType())
						PredefinedType = objectDictionary[index] as IfcCompressorTypeEnum;
					else
					{
						PredefinedType = new IfcCompressorTypeEnum(index);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else PredefinedType = null;
			}
		}
	}
}
