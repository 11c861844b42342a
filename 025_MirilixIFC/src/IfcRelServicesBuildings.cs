/*
 * Builds an IfcRelServicesBuildings from a parsed token stream, then replaces its placeholder
 * references with the real objects. The static generator reads either a reference token or an
 * attribute list. For a list, it creates the object and calls GenerateMembersFromEntityTokens on
 * the list's children, which reads the inherited attributes, then one system, then a nested list
 * of spatial structure elements. ResolveReferences must run once the shared object dictionary
 * holds the parsed objects, because it looks up reference indexes there.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
	public class IfcRelServicesBuildings : IfcRelConnects
	{
		public IfcRelServicesBuildings(int index = -1)
			: base(index)
		{
		}
		public IfcRelServicesBuildings(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcSystem RelatingSystem { get; set; }
		public List<IfcSpatialStructureElement> RelatedBuildings { get; set; }
		/// <summary>
		/// Attributes are read in declaration order off one shared cursor. The base class consumes
		/// its attributes first, so RelatingSystem starts where the base stopped.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			RelatingSystem = (IfcSystem)IfcSystem.GenerateIfcSystemFromEntityTokenList(entityTokens, ref position);
			int i = 0;
			int Count = 0;
			int Loop = 0;
			IFCEntityTokenList Child = null;
			RelatedBuildings = new List<IfcSpatialStructureElement>();
			// The next token is taken as the nested list and stepped over whatever it is. If it is
			// not a list, RelatedBuildings stays empty.
			Child = entityTokens[position++] as IFCEntityTokenList;
			if (Child != null && Child.Children != null)
			{
				i = 0;
				Loop = 0;
				Count = Child.Children.Count();
				// i is the cursor inside the nested list and can move by more than one per
				// element, so i < Count stops once every child is used. Loop caps the iterations
				// at Count in case a generator returns without moving i. Example: children [type,
				// list, type, list] give Count 4; i goes 0, 2, 4, producing two elements.
				while (Loop++ < Count && i < Count)
				{
					IfcSpatialStructureElement e = (IfcSpatialStructureElement)IfcSpatialStructureElement.GenerateIfcSpatialStructureElementFromEntityTokenList(Child.Children, ref i);
					// A null from the generator, such as for an optional token, is still added, so
					// the list can hold null entries.
					RelatedBuildings.Add(e);
				}
			}
		}
		/// <summary>
		/// An optional marker consumes one token and returns null. A reference token consumes one
		/// token and returns a placeholder holding only its index. The matching type token followed
		/// by an attribute list gives a filled object. If the type differs and no reference index
		/// is found, the current token itself is tried as the attribute list.
		/// </summary>
		public static IFCBasicObject GenerateIfcRelServicesBuildingsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional()) { position += 1; return null; }
			string s = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(s);
			if (type == "IFCRELSERVICESBUILDINGS")
			{
				position += 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(s);
				if (refIndex >= 0) { position += 1; return new IfcRelServicesBuildings(new IFCObjectReference(refIndex)); }
			}
			IFCEntityTokenList leftList = entityTokens[position] as IFCEntityTokenList;
			IfcRelServicesBuildings component = null;
			if (leftList == null) return null;
			component = new IfcRelServicesBuildings(index);
			position += 1;
			int cLoop = 0;
			// Members are parsed with a fresh cursor over the list's children, so the outer
			// position advances by exactly one for the whole list.
			component.GenerateMembersFromEntityTokens(leftList.Children, ref cLoop);
			return component;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int refIndex = 0;
			// Only placeholders are replaced. An index missing from the dictionary sets the field
			// to null, and an entry of another type also yields null through the as cast. For
			// select types, a new IfcSystem built with the index is resolved recursively instead
			// of using the entry.
			if (RelatingSystem != null && RelatingSystem.IsReference())
			{
				refIndex = RelatingSystem.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!RelatingSystem.IsSelectType())
					{
						RelatingSystem = objectDictionary[refIndex] as IfcSystem;
					}
					else
					{
						RelatingSystem = new IfcSystem(refIndex);
						RelatingSystem.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					RelatingSystem = null;
				}
			}
			if (RelatedBuildings != null)
			{
				int count = RelatedBuildings.Count;
				for (int i = 0; i < count; i += 1)
				{
					// Entries are replaced in place with RemoveAt and Insert at the same index, so
					// the count and order stay the same. An unresolved reference becomes a null
					// entry rather than being removed.
					if (RelatedBuildings[i] != null && RelatedBuildings[i].IsReference())
					{
						refIndex = RelatedBuildings[i].ObjectReference.ReferenceIndex;
						IfcSpatialStructureElement item = null;
						if (objectDictionary.ContainsKey(refIndex))
						{
							if (!RelatedBuildings[i].IsSelectType())
							{
								item = objectDictionary[refIndex] as IfcSpatialStructureElement;
							}
							else
							{
								item = new IfcSpatialStructureElement(refIndex);
								item.ResolveReferences(objectDictionary);
							}
						}
						RelatedBuildings.RemoveAt(i);
						RelatedBuildings.Insert(i, item);
					}
				}
			}
		}
	}
}
