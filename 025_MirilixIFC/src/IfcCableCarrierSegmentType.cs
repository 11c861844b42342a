/*
 * Reads a cable carrier segment type entity from tokens: the base flow segment type attributes
 * first, then PredefinedType. The static generator tells an optional marker, a reference and an
 * inline entity apart. For an inline entity, it reads the nested list's children starting at index
 * 0 and advances the outer position past that list. ResolveReferences then turns a PredefinedType
 * placeholder into the object stored under its index, or clears it when the index is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCableCarrierSegmentType : IfcFlowSegmentType
	{
		public IfcCableCarrierSegmentType(int index = -1) : base(index)
		{
		}

		public IfcCableCarrierSegmentType(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcCableCarrierSegmentTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// Position is shared with the base reader, so PredefinedType is read from whichever
			// token the base attributes leave it at.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			PredefinedType = (IfcCableCarrierSegmentTypeEnum)IfcCableCarrierSegmentTypeEnum.GenerateIfcCableCarrierSegmentTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCableCarrierSegmentTypeFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}
			
			// An optional marker is consumed so that the caller continues with the next attribute,
			// and the property it feeds stays null.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string bufferString = entityTokens[position].EntityTokenBuffer;
			string entityTypeString = IFCDataTransformation.GetType(bufferString);
			if (entityTypeString == "IFCCABLECARRIERSEGMENTTYPE")
			{
				++position;
			}
			else
			{
				// A non-negative index makes this a reference. For example, index 7 gives a
				// placeholder with ObjectReference 7 and advances position by one.
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcCableCarrierSegmentType(new IFCObjectReference(refIndex));
				}
			}
			    
			// When the type name did not match and the token is not a reference, position has not
			// moved. The same token is then accepted only if it is itself a nested list.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcCableCarrierSegmentType newObj = new IfcCableCarrierSegmentType(index);
			++position;

			int listPosition = 0;
			newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref listPosition);
				
			return newObj;
		}

		public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}
			
			base.ResolveReferences(objectDictionary);
			int refIndex = 0;
			
			// Nothing happens unless PredefinedType is a placeholder. The dictionary object is
			// cast with as, so a stored object of another class yields null. Select types are
			// rebuilt from refIndex and resolved further.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				refIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PredefinedType.IsSelectType())
					{
						PredefinedType = objectDictionary[refIndex] as IfcCableCarrierSegmentTypeEnum;
					}
					else
					{
						PredefinedType = new IfcCableCarrierSegmentTypeEnum(refIndex);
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
