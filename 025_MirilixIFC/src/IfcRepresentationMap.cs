/*
 * Pairs a placement, MappingOrigin, with a representation, MappedRepresentation. Both are read
 * from the token stream and linked once the parsed objects are in the dictionary.
 * GenerateIfcRepresentationMapFromEntityTokenList returns null, a placeholder with the reference
 * index, or a full object filled by GenerateMembersFromEntityTokens. ResolveReferences later turns
 * the placeholders into objects.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
	public class IfcRepresentationMap : IFCBasicObject
	{
		public IfcRepresentationMap(int index = -1)
			: base(index)
		{
		}
		public IfcRepresentationMap(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcAxis2Placement MappingOrigin { get; set; }
		public IfcRepresentation MappedRepresentation { get; set; }
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The placement comes before the representation in the token order, and both calls
			// share position.
			MappingOrigin = (IfcAxis2Placement)IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position);
			// A representation written in place is parsed fully here, including its item list,
			// through IfcRepresentation's generator.
			MappedRepresentation = (IfcRepresentation)IfcRepresentation.GenerateIfcRepresentationFromEntityTokenList(entityTokens, ref position);
		}
		public static IFCBasicObject GenerateIfcRepresentationMapFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional()) { position += 1; return null; }
			string s = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(s);
			if (type == "IFCREPRESENTATIONMAP")
			{
				position += 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(s);
				if (refIndex >= 0) { position += 1; return new IfcRepresentationMap(new IFCObjectReference(refIndex)); }
			}
			IFCEntityTokenList leftList = entityTokens[position] as IFCEntityTokenList;
			IfcRepresentationMap component = null;
			if (leftList == null) return null;
			component = new IfcRepresentationMap(index);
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
			// Placements resolve like the other attributes. The exception is a select-type
			// placement, which is rebuilt as a new IfcAxis2Placement with the index and resolved
			// recursively instead of reusing the dictionary entry.
			if (MappingOrigin != null && MappingOrigin.IsReference())
			{
				refIndex = MappingOrigin.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MappingOrigin.IsSelectType())
					{
						MappingOrigin = objectDictionary[refIndex] as IfcAxis2Placement;
					}
					else
					{
						MappingOrigin = new IfcAxis2Placement(refIndex);
						MappingOrigin.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					MappingOrigin = null;
				}
			}
			// A missing index clears MappedRepresentation to null.
			if (MappedRepresentation != null && MappedRepresentation.IsReference())
			{
				refIndex = MappedRepresentation.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!MappedRepresentation.IsSelectType())
					{
						MappedRepresentation = objectDictionary[refIndex] as IfcRepresentation;
					}
					else
					{
						MappedRepresentation = new IfcRepresentation(refIndex);
						MappedRepresentation.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					MappedRepresentation = null;
				}
			}
		}
	}
}
