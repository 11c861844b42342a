/*
 * Builds a property that groups other properties under a usage name, reading them from tokens and
 * later swapping reference placeholders for the objects they point at. Parsing happens in two
 * phases. The static generator and GenerateMembersFromEntityTokens create UsageName and each
 * HasProperties entry, some only as placeholders that carry a reference index. ResolveReferences
 * must then run with a dictionary keyed by that index to replace them. The base class reads the
 * inherited attributes first, so the shared position is already past them when UsageName is read.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcComplexProperty : IfcProperty
	{
		public IfcIdentifier UsageName
		{ get; set; }

		// The properties that are contained in this set of properties.
		public List<IfcProperty> HasProperties
		{ get; set; }

		public IfcComplexProperty(int index = -1) : base(index) {}

		public IfcComplexProperty(IFCObjectReference objectReference) : base(objectReference) {}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// UsageName comes right after the inherited attributes; its generator advances
			// position by the tokens it consumes.
			UsageName = (IfcIdentifier) IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);

			int j = 0;
			int count = 0;
			int k = 0;
			IFCEntityTokenList tokenList = null;
			HasProperties = new List<IfcProperty>();
			// The next token holds the nested properties; it is consumed even when it is not a
			// list, which leaves HasProperties empty.
			tokenList = entityTokens[position++] as IFCEntityTokenList;
			if (tokenList != null && tokenList.Children != null)
			{
				j = 0;
				k = 0;
				count = tokenList.Children.Count();
				// k limits the loop to one pass per child, while j moves by however many child
				// tokens each property consumes; a null returned for an optional child is still
				// added to the list.
				while (k++ < count && j < count)
				{
					IfcProperty value = (IfcProperty) IfcProperty.GenerateIfcPropertyFromEntityTokenList(tokenList.Children, ref j);
					HasProperties.Add(value);
				}
			}
		}

		public static IFCBasicObject GenerateIfcComplexPropertyFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null) return null;
			if (position >= entityTokens.Count) return null;
			// optional
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			string bufer = entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(bufer);

			// For the type name, only that token is skipped; the list that follows is read below,
			// just as a bare list with neither a type name nor a reference is.
			if (ifcType == "IFCCOMPLEXPROPERTY") // IfcEntity
			{
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if (refIndex >= 0)
				{
					position++;
					return new IfcComplexProperty(new IFCObjectReference(refIndex));
				}
			}

			// A token that is not a list yields null, possibly after position has already moved
			// past a type token.
			IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (entityList == null) return null;

			IfcComplexProperty ifcComplexProperty = new IfcComplexProperty(index);

			position++;
			int childPosition = 0;
			ifcComplexProperty.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);

			return ifcComplexProperty;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);

			int index = 0;

			if (UsageName != null && UsageName.IsReference())
			{
				index = UsageName.ObjectReference.ReferenceIndex;
				// An index missing from the dictionary clears UsageName to null.
				if (objectDictionary.ContainsKey(index))
				{
					// For a select type, a fresh IfcIdentifier with the same index is built and
					// resolved in turn; otherwise the dictionary object is cast, and a wrong type
					// gives null.
					if (!UsageName.IsSelectType())
						UsageName = objectDictionary[index] as IfcIdentifier;
					else
					{
						UsageName = new IfcIdentifier(index);
						UsageName.ResolveReferences(objectDictionary);
					}
				}
				else UsageName = null;
			}

			if (HasProperties != null)
				for (int i = 0, count = HasProperties.Count; i < count; i++)
				{
					if (HasProperties[i] != null && HasProperties[i].IsReference())
					{
						index = HasProperties[i].ObjectReference.ReferenceIndex;
						IfcProperty newObject = null;
						if (objectDictionary.ContainsKey(index))
						{
							if (!HasProperties[i].IsSelectType())
								newObject = objectDictionary[index] as IfcProperty;
							else
							{
								newObject = new IfcProperty(index);
								newObject.ResolveReferences(objectDictionary);
							}
						}
						// Replacing the entry in place keeps the list's order and count; an
						// unresolved index leaves null in that slot rather than removing it.
						HasProperties.RemoveAt(i);
						HasProperties.Insert(i, newObject);
					}
				}
		}
	}
}
