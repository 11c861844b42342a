/*
 * Holds the two attributes a spatial structure element adds to a product: a long name label and a
 * composition type. It follows the same two-pass build as the other entities. The static generator
 * fills the attributes from tokens in order, inherited ones first, and ResolveReferences later
 * replaces reference placeholders with dictionary objects or null.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
	public class IfcSpatialStructureElement : IfcProduct
	{
		public IfcSpatialStructureElement(int index = -1) : base(index) {}
		public IfcSpatialStructureElement(IFCObjectReference objectReference) : base(objectReference) {}
		public IfcLabel LongName { get; set; }
		public IfcElementCompositionEnum CompositionType { get; set; }
		/// <summary>
		/// Resolves LongName and then CompositionType after the inherited attributes. Each
		/// placeholder becomes the matching dictionary object, a fresh self-resolving instance for
		/// a select attribute, or null when its index is missing.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);
			int nRef = 0;
			if (LongName != null && LongName.IsReference())
			{
				nRef = LongName.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!LongName.IsSelectType())
					{
						LongName = objectDictionary[nRef] as IfcLabel;
					}
					else
					{
						LongName = new IfcLabel(nRef);
						LongName.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					LongName = null;
				}
			}
			if (CompositionType != null && CompositionType.IsReference())
			{
				nRef = CompositionType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(nRef))
				{	
					if (!CompositionType.IsSelectType())
					{
						CompositionType = objectDictionary[nRef] as IfcElementCompositionEnum;
					}
					else
					{
						CompositionType = new IfcElementCompositionEnum(nRef);
						CompositionType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					CompositionType = null;
				}
			}
		}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// LongName comes before CompositionType in the token list, so swapping these two lines
			// would read each attribute from the other's token.
			LongName = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			CompositionType = (IfcElementCompositionEnum)IfcElementCompositionEnum.GenerateIfcElementCompositionEnumFromEntityTokenList(entityTokens, ref position);
		}
		/// <summary>
		/// Returns null and leaves position unchanged when position is past the end; an optional
		/// token is consumed and also yields null.
		/// </summary>
		public static IFCBasicObject GenerateIfcSpatialStructureElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string sBlockName = IFCDataTransformation.GetType(sTokenBuffer);

			if (sBlockName == "IFCSPATIALSTRUCTUREELEMENT")
			{
				position++;
			}
			else
			{
				int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
				if (nRef >= 0)
				{
					position++;
					return new IfcSpatialStructureElement(new IFCObjectReference(nRef));
				}
			}

			// Reached either after the matching name token or directly when the current token is
			// neither that name nor a reference; in both cases this token must be the attribute
			// list.
			IFCEntityTokenList tl = entityTokens[position] as IFCEntityTokenList;
			if (tl == null) { return null; }

			IfcSpatialStructureElement oObj = new IfcSpatialStructureElement(index);
			position++;
			int iPosition = 0;
			oObj.GenerateMembersFromEntityTokens(tl.Children, ref iPosition);
			return oObj;
		}
	}
}
