/*
 * Represents a space type entity that adds one attribute of its own, a predefined type
 * enumeration, to what the spatial structure element type base holds. The static generator builds
 * it from tokens, reading the inherited attributes before the predefined type. ResolveReferences
 * later swaps a placeholder predefined type for the dictionary object, or for null.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
	public class IfcSpaceType : IfcSpatialStructureElementType
	{
		public IfcSpaceType(int index = -1) : base(index) {}
		public IfcSpaceType(IFCObjectReference objectReference) : base(objectReference) {}
		public IfcSpaceTypeEnum PredefinedType { get; set; }
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);
			int nRef = 0;
			// A placeholder whose index is missing from the dictionary, or whose entry is not an
			// IfcSpaceTypeEnum, leaves PredefinedType null.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				nRef = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!PredefinedType.IsSelectType())
					{
						PredefinedType = objectDictionary[nRef] as IfcSpaceTypeEnum;
					}
					else
					{
						PredefinedType = new IfcSpaceTypeEnum(nRef);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					PredefinedType = null;
				}
			}
		}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Must stay after the base call, because PredefinedType follows all inherited
			// attributes in the token list.
			PredefinedType = (IfcSpaceTypeEnum)IfcSpaceTypeEnum.GenerateIfcSpaceTypeEnumFromEntityTokenList(entityTokens, ref position);
		}
		/// <summary>
		/// Handles the same three token shapes as the other entity generators: an optional token
		/// yields null, a reference yields a placeholder, and otherwise the attribute list is
		/// parsed into a new object with the given index.
		/// </summary>
		public static IFCBasicObject GenerateIfcSpaceTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string sBlockName = IFCDataTransformation.GetType(sTokenBuffer);

			if (sBlockName == "IFCSPACETYPE")
			{
				position++;
			}
			else
			{
				int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
				if (nRef >= 0)
				{
					position++;
					return new IfcSpaceType(new IFCObjectReference(nRef));
				}
			}

			IFCEntityTokenList tl = entityTokens[position] as IFCEntityTokenList;
			if (tl == null) { return null; }

			IfcSpaceType oObj = new IfcSpaceType(index);
			position++;
			int iPosition = 0;
			oObj.GenerateMembersFromEntityTokens(tl.Children, ref iPosition);
			return oObj;
		}
	}
}
