/*
 * Defines the fan type entity, a flow moving device type that adds one predefined fan kind. The
 * static generator returns either a reference placeholder or a full object parsed from a nested
 * attribute list. ResolveReferences later replaces a placeholder kind with its dictionary entry.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcFanType : IfcFlowMovingDeviceType
	{
		public IfcFanType(int index = -1)
			: base(index) { }

		public IfcFanType(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFanType

		/// <summary>
		/// Holds an IfcFanTypeEnum object rather than the bare enum, so it can be null or a
		/// placeholder until references are resolved.
		/// </summary>
		public IfcFanTypeEnum PredefinedType { get; set; }

		#endregion

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The fan kind is the last attribute, read after all the inherited ones.
			this.PredefinedType = (IfcFanTypeEnum)IfcFanTypeEnum.GenerateIfcFanTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// Uses the same steps as the other entity generators: a null is returned for missing or
		/// optional tokens, and an optional token is consumed; a reference yields a placeholder;
		/// otherwise the attribute list is parsed.
		/// </summary>
		public static IFCBasicObject GenerateIfcFanTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string entityTokenBuffer = (string)entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(entityTokenBuffer);

			// We traverse all and collect all the members
			if (ifcType == "IFCFANTYPE")
			{
				++position;
			}
			// 1. We might have a pure reference
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcFanType(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcFanType ifcFanType = new IfcFanType(index);
			++position;

			int childPosition = 0;
			ifcFanType.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFanType;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			// IfcFanTypeEnum
			if (this.PredefinedType != null && this.PredefinedType.IsReference())
			{
				// Only placeholder kinds are resolved; a kind parsed from its token is kept as it
				// is.
				referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.PredefinedType.IsSelectType())
					{
						// The as cast leaves null when the referenced entry is not an
						// IfcFanTypeEnum.
						this.PredefinedType = objectDictionary[referenceIndex] as IfcFanTypeEnum;
					}
					else
					{
						this.PredefinedType = new IfcFanTypeEnum(referenceIndex);
						this.PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// An index missing from the dictionary clears the kind.
					this.PredefinedType = null;
				}
			}

		}
	}
}
