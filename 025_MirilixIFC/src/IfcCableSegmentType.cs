/*
 * Reads a cable segment type entity from a token stream: the base flow segment type attributes
 * first, then PredefinedType. The generator returns null for missing or optional tokens and a
 * placeholder for a reference. Otherwise it builds a new object from the children of the nested
 * attribute list. ResolveReferences runs after parsing and swaps a PredefinedType placeholder for
 * the dictionary entry with the same index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCableSegmentType : IfcFlowSegmentType
	{
		public IfcCableSegmentType(int index = -1) : base(index)
		{
		}

		public IfcCableSegmentType(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcCableSegmentTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// The base reader advances position through the inherited attributes before
			// PredefinedType is read. Reordering these calls would misassign tokens.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			PredefinedType = (IfcCableSegmentTypeEnum)IfcCableSegmentTypeEnum.GenerateIfcCableSegmentTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCableSegmentTypeFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// A null list or a position past the end returns null with no side effects on
			// position.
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
			if (entityTypeString == "IFCCABLESEGMENTTYPE")
			{
				++position;
			}
			else
			{
				// Used when the token is not the type name. A non-negative index returns a
				// placeholder immediately, skipping the list check below.
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcCableSegmentType(new IFCObjectReference(refIndex));
				}
			}
			    
			// The nested list is required here. The object gets the caller's index, and the outer
			// position moves past the list after its children are read from 0.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcCableSegmentType newObj = new IfcCableSegmentType(index);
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
			
			// For a placeholder, a found key takes the stored object (null if it is not an
			// IfcCableSegmentTypeEnum). A select type becomes a new instance resolved recursively.
			// An unknown key sets the property to null.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				refIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PredefinedType.IsSelectType())
					{
						PredefinedType = objectDictionary[refIndex] as IfcCableSegmentTypeEnum;
					}
					else
					{
						PredefinedType = new IfcCableSegmentTypeEnum(refIndex);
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
