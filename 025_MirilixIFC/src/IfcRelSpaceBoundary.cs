/*
 * Holds a space boundary relation made of a space, an element, connection geometry and two
 * boundary enumerations, parsed from tokens and then linked to other parsed objects.
 * GenerateIfcRelSpaceBoundaryFromEntityTokenList chooses between a placeholder, null and a full
 * object. A full object reads its five attributes in a fixed order after the inherited ones,
 * through GenerateMembersFromEntityTokens. ResolveReferences then replaces each placeholder
 * attribute with the dictionary entry that has the same reference index. Parsing must come first,
 * since resolving only touches attributes that parsing left as references.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
	public class IfcRelSpaceBoundary : IfcRelConnects
	{
		public IfcRelSpaceBoundary(int index = -1)
			: base(index)
		{
		}
		public IfcRelSpaceBoundary(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcSpace RelatingSpace { get; set; }
		public IfcElement RelatedBuildingElement { get; set; }
		public IfcConnectionGeometry ConnectionGeometry { get; set; }
		public IfcPhysicalOrVirtualEnum PhysicalOrVirtualBoundary { get; set; }
		public IfcInternalOrExternalEnum InternalOrExternalBoundary { get; set; }
		/// <summary>
		/// Each generator call advances position past what it consumed, so the five calls must stay
		/// in attribute order. Swapping two would feed one attribute's tokens to another type's
		/// generator. An optional token yields null for that attribute and moves on by one.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			RelatingSpace = (IfcSpace)IfcSpace.GenerateIfcSpaceFromEntityTokenList(entityTokens, ref position);
			RelatedBuildingElement = (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position);
			ConnectionGeometry = (IfcConnectionGeometry)IfcConnectionGeometry.GenerateIfcConnectionGeometryFromEntityTokenList(entityTokens, ref position);
			// The enumerations are parsed as objects like the others, so they too may come back as
			// references that are resolved later.
			PhysicalOrVirtualBoundary = (IfcPhysicalOrVirtualEnum)IfcPhysicalOrVirtualEnum.GenerateIfcPhysicalOrVirtualEnumFromEntityTokenList(entityTokens, ref position);
			InternalOrExternalBoundary = (IfcInternalOrExternalEnum)IfcInternalOrExternalEnum.GenerateIfcInternalOrExternalEnumFromEntityTokenList(entityTokens, ref position);
		}
		/// <summary>
		/// Token use per outcome: an optional marker takes one token and gives null; a reference
		/// takes one token and gives a placeholder; a matching type takes the type token plus the
		/// following attribute list. If the token after a matching type is not a list, null is
		/// returned with only the type token consumed.
		/// </summary>
		public static IFCBasicObject GenerateIfcRelSpaceBoundaryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional()) { position += 1; return null; }
			string s = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(s);
			if (type == "IFCRELSPACEBOUNDARY")
			{
				position += 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(s);
				if (refIndex >= 0) { position += 1; return new IfcRelSpaceBoundary(new IFCObjectReference(refIndex)); }
			}
			IFCEntityTokenList leftList = entityTokens[position] as IFCEntityTokenList;
			IfcRelSpaceBoundary component = null;
			if (leftList == null) return null;
			// The index argument, -1 by default, is passed to the new object. Placeholders get
			// their index through IFCObjectReference instead.
			component = new IfcRelSpaceBoundary(index);
			position += 1;
			int cLoop = 0;
			// cLoop starts at zero inside the child list; the outer position has already stepped
			// over the list as a single token.
			component.GenerateMembersFromEntityTokens(leftList.Children, ref cLoop);
			return component;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int refIndex = 0;
			// All five attributes follow one pattern. A placeholder whose index is in the
			// dictionary becomes the stored object, cast with as, so an entry of the wrong type
			// gives null. A missing index also gives null. A value that is not a reference is left
			// as parsed.
			if (RelatingSpace != null && RelatingSpace.IsReference())
			{
				refIndex = RelatingSpace.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!RelatingSpace.IsSelectType())
					{
						RelatingSpace = objectDictionary[refIndex] as IfcSpace;
					}
					else
					{
						// For a select type, a new IfcSpace is built with the reference index and
						// resolves its own attributes against the same dictionary, instead of
						// taking the entry.
						RelatingSpace = new IfcSpace(refIndex);
						RelatingSpace.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					RelatingSpace = null;
				}
			}
			if (RelatedBuildingElement != null && RelatedBuildingElement.IsReference())
			{
				refIndex = RelatedBuildingElement.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!RelatedBuildingElement.IsSelectType())
					{
						RelatedBuildingElement = objectDictionary[refIndex] as IfcElement;
					}
					else
					{
						RelatedBuildingElement = new IfcElement(refIndex);
						RelatedBuildingElement.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					RelatedBuildingElement = null;
				}
			}
			if (ConnectionGeometry != null && ConnectionGeometry.IsReference())
			{
				refIndex = ConnectionGeometry.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ConnectionGeometry.IsSelectType())
					{
						ConnectionGeometry = objectDictionary[refIndex] as IfcConnectionGeometry;
					}
					else
					{
						ConnectionGeometry = new IfcConnectionGeometry(refIndex);
						ConnectionGeometry.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					ConnectionGeometry = null;
				}
			}
			// Enumeration values are resolved the same way. An enumeration parsed in place is not
			// a reference and stays unchanged.
			if (PhysicalOrVirtualBoundary != null && PhysicalOrVirtualBoundary.IsReference())
			{
				refIndex = PhysicalOrVirtualBoundary.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PhysicalOrVirtualBoundary.IsSelectType())
					{
						PhysicalOrVirtualBoundary = objectDictionary[refIndex] as IfcPhysicalOrVirtualEnum;
					}
					else
					{
						PhysicalOrVirtualBoundary = new IfcPhysicalOrVirtualEnum(refIndex);
						PhysicalOrVirtualBoundary.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					PhysicalOrVirtualBoundary = null;
				}
			}
			if (InternalOrExternalBoundary != null && InternalOrExternalBoundary.IsReference())
			{
				refIndex = InternalOrExternalBoundary.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!InternalOrExternalBoundary.IsSelectType())
					{
						InternalOrExternalBoundary = objectDictionary[refIndex] as IfcInternalOrExternalEnum;
					}
					else
					{
						InternalOrExternalBoundary = new IfcInternalOrExternalEnum(refIndex);
						InternalOrExternalBoundary.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					InternalOrExternalBoundary = null;
				}
			}
		}
	}
}
