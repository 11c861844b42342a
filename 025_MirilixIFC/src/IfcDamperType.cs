/*
 * Parses a damper type entity, which adds a single predefined-type enumeration attribute to the
 * attributes handled by its flow controller base. The factory returns null for an optional token
 * and a placeholder for a reference token; otherwise it parses the attribute list into a new
 * instance. During resolution, base references are resolved first, then a referenced enumeration
 * is replaced from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDamperType : IfcFlowControllerType
	{
		public IfcDamperType(int index = -1) : base(index) { }
		public IfcDamperType(IFCObjectReference objectReference) : base(objectReference) {}

		// Public properties

		public IfcDamperTypeEnum PredefinedType { get; set; }

		// Member functions
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// The base reads its attributes with the same position, so PredefinedType comes from
			// the token after the last one the base consumed.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// PredefinedType
			PredefinedType = (IfcDamperTypeEnum)IfcDamperTypeEnum.GenerateIfcDamperTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcDamperTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional() == true)
			{
				++position;
				return null;
			}

			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string stringType = IFCDataTransformation.GetType(entityTokenBuffer);
			// A type token is consumed here and the list that follows is parsed; a token that is
			// neither the type name nor a reference must itself be the attribute list.
			if (stringType == "IFCDAMPERTYPE")
			{
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcDamperType(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
			if (tokenList == null)
			{
				return null;
			}

			IfcDamperType _IfcDamperType = new IfcDamperType(index);

			++position;
			int loopCount = 0;
			_IfcDamperType.GenerateMembersFromEntityTokens(tokenList.Children, ref loopCount);
			return _IfcDamperType;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

			int keyValue = 0;

			// PredefinedType
			if (PredefinedType != null && PredefinedType.IsReference() == true)
			{
				keyValue = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(keyValue) == true)
				{
					if (PredefinedType.IsSelectType() == false)
					{
						// The enumeration is not a select, so a found key gives the stored object
						// cast with as, which is null if it is another type; a missing key clears
						// PredefinedType.
						PredefinedType = objectDictionary[keyValue] as IfcDamperTypeEnum;
					}
					else
					{
						PredefinedType = new IfcDamperTypeEnum(keyValue);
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
