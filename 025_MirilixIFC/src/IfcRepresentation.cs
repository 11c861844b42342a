/*
 * Parses a representation made of a context, two labels and a nested list of representation items,
 * and afterwards links the placeholders among them to parsed objects. The generator reads the
 * entity and hands the attribute list's children to GenerateMembersFromEntityTokens. That method
 * consumes the inherited attributes, then the context and the two labels in turn, then the item
 * list with its own cursor. ResolveReferences walks the same attributes with the shared
 * dictionary, replacing single fields outright and list items in place.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
	public class IfcRepresentation : IFCBasicObject
	{
		public IfcRepresentation(int index = -1)
			: base(index)
		{
		}
		public IfcRepresentation(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcRepresentationContext ContextOfItems { get; set; }
		public IfcLabel RepresentationIdentifier { get; set; }
		public IfcLabel RepresentationType { get; set; }
		public List<IfcRepresentationItem> Items { get; set; }
		/// <summary>
		/// Base attributes come first. The derived ones follow in a fixed order, since every
		/// generator call advances the same position.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			ContextOfItems = (IfcRepresentationContext)IfcRepresentationContext.GenerateIfcRepresentationContextFromEntityTokenList(entityTokens, ref position);
			// Both labels use the same generator, so only their order tells the identifier from
			// the type.
			RepresentationIdentifier = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			RepresentationType = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			int i = 0;
			int Count = 0;
			int Loop = 0;
			IFCEntityTokenList Child = null;
			Items = new List<IfcRepresentationItem>();
			// The token after the labels is taken as the item list and skipped whatever it is. If
			// it is not a list, Items stays empty.
			Child = entityTokens[position++] as IFCEntityTokenList;
			if (Child != null && Child.Children != null)
			{
				i = 0;
				Loop = 0;
				Count = Child.Children.Count();
				// Example: three reference children give Count 3 and one step of i each, so three
				// items result. A full entity child takes two tokens, so i can reach Count before
				// Loop does. If i stops moving, Loop still ends the loop after Count passes.
				while (Loop++ < Count && i < Count)
				{
					IfcRepresentationItem e = (IfcRepresentationItem)IfcRepresentationItem.GenerateIfcRepresentationItemFromEntityTokenList(Child.Children, ref i);
					// Null results from optional tokens are kept as entries.
					Items.Add(e);
				}
			}
		}
		/// <summary>
		/// If the first token neither names this type nor carries a reference index, position is
		/// left unchanged and that same token is read as the attribute list.
		/// </summary>
		public static IFCBasicObject GenerateIfcRepresentationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional()) { position += 1; return null; }
			string s = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(s);
			if (type == "IFCREPRESENTATION")
			{
				position += 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(s);
				if (refIndex >= 0) { position += 1; return new IfcRepresentation(new IFCObjectReference(refIndex)); }
			}
			IFCEntityTokenList leftList = entityTokens[position] as IFCEntityTokenList;
			IfcRepresentation component = null;
			if (leftList == null) return null;
			component = new IfcRepresentation(index);
			position += 1;
			int cLoop = 0;
			// Nested parsing starts at zero in the child list; the outer position has already
			// moved past the whole list.
			component.GenerateMembersFromEntityTokens(leftList.Children, ref cLoop);
			return component;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int refIndex = 0;
			// Labels are resolved like the context, so a label stored as a reference becomes the
			// dictionary entry or null.
			if (ContextOfItems != null && ContextOfItems.IsReference())
			{
				refIndex = ContextOfItems.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ContextOfItems.IsSelectType())
					{
						ContextOfItems = objectDictionary[refIndex] as IfcRepresentationContext;
					}
					else
					{
						ContextOfItems = new IfcRepresentationContext(refIndex);
						ContextOfItems.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					ContextOfItems = null;
				}
			}
			if (RepresentationIdentifier != null && RepresentationIdentifier.IsReference())
			{
				refIndex = RepresentationIdentifier.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!RepresentationIdentifier.IsSelectType())
					{
						RepresentationIdentifier = objectDictionary[refIndex] as IfcLabel;
					}
					else
					{
						RepresentationIdentifier = new IfcLabel(refIndex);
						RepresentationIdentifier.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					RepresentationIdentifier = null;
				}
			}
			if (RepresentationType != null && RepresentationType.IsReference())
			{
				refIndex = RepresentationType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!RepresentationType.IsSelectType())
					{
						RepresentationType = objectDictionary[refIndex] as IfcLabel;
					}
					else
					{
						RepresentationType = new IfcLabel(refIndex);
						RepresentationType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					RepresentationType = null;
				}
			}
			// count is read once. This holds because each pass removes one entry and inserts one
			// at the same index, leaving the length fixed.
			if (Items != null)
			{
				int count = Items.Count;
				for (int i = 0; i < count; i += 1)
				{
					if (Items[i] != null && Items[i].IsReference())
					{
						refIndex = Items[i].ObjectReference.ReferenceIndex;
						// item stays null when the index is missing, so an unresolved reference
						// turns into a null entry rather than disappearing.
						IfcRepresentationItem item = null;
						if (objectDictionary.ContainsKey(refIndex))
						{
							if (!Items[i].IsSelectType())
							{
								item = objectDictionary[refIndex] as IfcRepresentationItem;
							}
							else
							{
								item = new IfcRepresentationItem(refIndex);
								item.ResolveReferences(objectDictionary);
							}
						}
						Items.RemoveAt(i);
						Items.Insert(i, item);
					}
				}
			}
		}
	}
}
