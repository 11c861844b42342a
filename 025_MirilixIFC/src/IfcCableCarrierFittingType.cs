/*
 * Reads a cable carrier fitting type entity from tokens and fills in its PredefinedType after the
 * attributes read by the base flow fitting type. The generator returns null for an optional or
 * missing token, a placeholder for a reference, or a fully read object when the type name token is
 * followed by a nested list. ResolveReferences later replaces a PredefinedType placeholder by
 * looking up its index in the shared object dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCableCarrierFittingType : IfcFlowFittingType
	{
		public IfcCableCarrierFittingType(int index = -1) : base(index)
		{
		}

		public IfcCableCarrierFittingType(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcCableCarrierFittingTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// The base reader must run first because its attributes come before PredefinedType in
			// the list, and both calls advance the same position.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The cast is null-safe: the enum generator can return null for an optional token,
			// which leaves PredefinedType null.
			PredefinedType = (IfcCableCarrierFittingTypeEnum)IfcCableCarrierFittingTypeEnum.GenerateIfcCableCarrierFittingTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCableCarrierFittingTypeFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			string bufferString = entityTokens[position].EntityTokenBuffer;
			string entityTypeString = IFCDataTransformation.GetType(bufferString);
			if (entityTypeString == "IFCCABLECARRIERFITTINGTYPE")
			{
				++position;
			}
			else
			{
				// If the token is not this type's name, it is tried as a reference. A non-negative
				// index returns a placeholder at once, with position one step further on.
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcCableCarrierFittingType(new IFCObjectReference(refIndex));
				}
			}
			    
			// For an inline entity, the type name token has already been consumed, so this token
			// must be the attribute list. If it is not a list, the result is null and position
			// stays on it.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcCableCarrierFittingType newObj = new IfcCableCarrierFittingType(index);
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
			
			// A non-select placeholder takes the stored object, or null when that object is of
			// another class. A select placeholder is rebuilt with refIndex and resolved
			// recursively. An index absent from the dictionary clears the property.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				refIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PredefinedType.IsSelectType())
					{
						PredefinedType = objectDictionary[refIndex] as IfcCableCarrierFittingTypeEnum;
					}
					else
					{
						PredefinedType = new IfcCableCarrierFittingTypeEnum(refIndex);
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
