/*
 * Models the link between a building element and the opening that cuts it, read from the token
 * stream and then tied to other parsed objects. The static generator returns null, a placeholder
 * carrying a reference index, or a full object. For a full object, GenerateMembersFromEntityTokens
 * reads the inherited attributes first, then the element, then the opening. ResolveReferences runs
 * once the shared dictionary holds the parsed objects and swaps each placeholder for its
 * dictionary entry.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
	public class IfcRelVoidsElement : IfcRelConnects
	{
		public IfcRelVoidsElement(int index = -1)
			: base(index)
		{
		}
		public IfcRelVoidsElement(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcElement RelatingBuildingElement { get; set; }
		public IfcFeatureElementSubtraction RelatedOpeningElement { get; set; }
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Order matters here: the element's tokens come before the opening's, and each call
			// moves position past what it used.
			RelatingBuildingElement = (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position);
			RelatedOpeningElement = (IfcFeatureElementSubtraction)IfcFeatureElementSubtraction.GenerateIfcFeatureElementSubtractionFromEntityTokenList(entityTokens, ref position);
		}
		/// <summary>
		/// Same dispatch as the other entity classes. Only this entity's type token leads to a full
		/// object; any other token with a reference index becomes a placeholder that consumes one
		/// token.
		/// </summary>
		public static IFCBasicObject GenerateIfcRelVoidsElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional()) { position += 1; return null; }
			string s = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(s);
			if (type == "IFCRELVOIDSELEMENT")
			{
				position += 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(s);
				if (refIndex >= 0) { position += 1; return new IfcRelVoidsElement(new IFCObjectReference(refIndex)); }
			}
			IFCEntityTokenList leftList = entityTokens[position] as IFCEntityTokenList;
			IfcRelVoidsElement component = null;
			if (leftList == null) return null;
			component = new IfcRelVoidsElement(index);
			position += 1;
			int cLoop = 0;
			component.GenerateMembersFromEntityTokens(leftList.Children, ref cLoop);
			return component;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int refIndex = 0;
			// An index absent from the dictionary clears the field to null. After resolving, a
			// field is therefore the stored object, a value that is not a reference, or null.
			if (RelatingBuildingElement != null && RelatingBuildingElement.IsReference())
			{
				refIndex = RelatingBuildingElement.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!RelatingBuildingElement.IsSelectType())
					{
						RelatingBuildingElement = objectDictionary[refIndex] as IfcElement;
					}
					else
					{
						RelatingBuildingElement = new IfcElement(refIndex);
						RelatingBuildingElement.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					RelatingBuildingElement = null;
				}
			}
			if (RelatedOpeningElement != null && RelatedOpeningElement.IsReference())
			{
				refIndex = RelatedOpeningElement.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!RelatedOpeningElement.IsSelectType())
					{
						RelatedOpeningElement = objectDictionary[refIndex] as IfcFeatureElementSubtraction;
					}
					else
					{
						// For a select type, the placeholder is replaced by a new
						// IfcFeatureElementSubtraction built with the index, which then resolves
						// its own members.
						RelatedOpeningElement = new IfcFeatureElementSubtraction(refIndex);
						RelatedOpeningElement.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					RelatedOpeningElement = null;
				}
			}
		}
	}
}
