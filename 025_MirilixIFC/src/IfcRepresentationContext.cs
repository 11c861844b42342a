/*
 * Represents a representation context with an identifier label and a type label, parsed from
 * tokens and later linked to label objects held elsewhere in the parsed model. The static
 * generator picks null, a placeholder or a full object based on the current token. A full object
 * reads its inherited attributes and then both labels through GenerateMembersFromEntityTokens.
 * ResolveReferences replaces label placeholders using the dictionary filled during parsing.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
	public class IfcRepresentationContext : IFCBasicObject
	{
		public IfcRepresentationContext(int index = -1)
			: base(index)
		{
		}
		public IfcRepresentationContext(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		public IfcLabel ContextIdentifier { get; set; }
		public IfcLabel ContextType { get; set; }
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The identifier is read before the type. Each call advances position, so this order
			// must match the attribute order.
			ContextIdentifier = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
			ContextType = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
		}
		/// <summary>
		/// Position moves by one for an optional marker or a reference, and by two for a type token
		/// followed by its attribute list.
		/// </summary>
		public static IFCBasicObject GenerateIfcRepresentationContextFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional()) { position += 1; return null; }
			string s = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(s);
			if (type == "IFCREPRESENTATIONCONTEXT")
			{
				position += 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(s);
				if (refIndex >= 0) { position += 1; return new IfcRepresentationContext(new IFCObjectReference(refIndex)); }
			}
			IFCEntityTokenList leftList = entityTokens[position] as IFCEntityTokenList;
			IfcRepresentationContext component = null;
			if (leftList == null) return null;
			component = new IfcRepresentationContext(index);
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
			// A label placeholder whose index is found becomes the stored entry cast to IfcLabel,
			// which is null if the entry has another type. If the index is not found, the label is
			// set to null. Labels parsed as values are left alone.
			if (ContextIdentifier != null && ContextIdentifier.IsReference())
			{
				refIndex = ContextIdentifier.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ContextIdentifier.IsSelectType())
					{
						ContextIdentifier = objectDictionary[refIndex] as IfcLabel;
					}
					else
					{
						ContextIdentifier = new IfcLabel(refIndex);
						ContextIdentifier.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					ContextIdentifier = null;
				}
			}
			if (ContextType != null && ContextType.IsReference())
			{
				refIndex = ContextType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!ContextType.IsSelectType())
					{
						ContextType = objectDictionary[refIndex] as IfcLabel;
					}
					else
					{
						ContextType = new IfcLabel(refIndex);
						ContextType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					ContextType = null;
				}
			}
		}
	}
}
