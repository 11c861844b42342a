/*
 * Models a connected face set whose own attribute is a list of faces, read after the inherited
 * attributes from one nested token list. Parsing follows the shared scheme of an optional token, a
 * reference-only object, or a token list read with its own cursor. ResolveReferences replaces each
 * face that is still reference-only, slot by slot, so the list keeps its length and order.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcConnectedFaceSet : IfcTopologicalRepresentationItem
	{
		public IfcConnectedFaceSet(int index = (-1)) : base(index)
		{
		}

		public IfcConnectedFaceSet(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public List<IfcFace> CfsFaces
		{
			get; set;
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// A new list is made on each parse. The faces are therefore empty rather than null
			// when the next token is not a list, and that token is still consumed.
			CfsFaces = new List<IfcFace>();
			IFCEntityTokenList iFCEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
			if (iFCEntityTokenList != null && iFCEntityTokenList.Children != null)
			{
				int position2 = 0;
				int passCount = 0;
				int childCount = iFCEntityTokenList.Children.Count();
				// passCount caps the loop at one pass per child, so a face parser that does not advance
				// cannot loop forever; a child that fails to parse still adds a null entry.
				while (passCount++ < childCount && position2 < childCount)
				{
					// position2 moves through the children one face per call, while the outer
					// cursor has already passed the whole list.
					IfcFace item = (IfcFace)IfcFace.GenerateIfcFaceFromEntityTokenList(iFCEntityTokenList.Children, ref position2);
					CfsFaces.Add(item);
				}
			}
		}

		public static IFCBasicObject GenerateIfcConnectedFaceSetFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
		{
			IFCBasicObject iFCBasicObject;
			if (entityTokens != null && position < entityTokens.Count)
			{
				if (entityTokens[position].IsOptional())
				{
					position++;
					iFCBasicObject = null;
				}
				else
				{
					string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
					string type = IFCDataTransformation.GetType(entityTokenBuffer);
					if (type == "IFCCONNECTEDFACESET")
					{
						position++;
					}
					else
					{
						int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
						if (referenceIndex >= 0)
						{
							position++;
							return new IfcConnectedFaceSet(new IFCObjectReference(referenceIndex));
						}
					}
					IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
					if (iFCEntityTokenList == null)
					{
						iFCBasicObject = null;
					}
					else
					{
						IfcConnectedFaceSet ifcConnectedFaceSet = new IfcConnectedFaceSet(index);
						position++;
						int position2 = 0;
						ifcConnectedFaceSet.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref position2);
						iFCBasicObject = ifcConnectedFaceSet;
					}
				}
			}
			else
			{
				iFCBasicObject = null;
			}
			return iFCBasicObject;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			int count;
			if (CfsFaces != null)
			{
				count = CfsFaces.Count;
			}
			else
			{
				count = 0;
			}
			// The count is taken once. RemoveAt followed by Insert at the same index keeps the
			// length fixed, so the count stays valid for the loop.
			int faceCount = count;
			for (int i = 0; i < faceCount; i++)
			{
				if (CfsFaces[i] != null && CfsFaces[i].IsReference())
				{
					referenceIndex = CfsFaces[i].ObjectReference.ReferenceIndex;
					IfcFace ifcFace = null;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!CfsFaces[i].IsSelectType())
						{
							// A plain face reference takes the dictionary entry, and an entry that
							// is not a face gives null.
							ifcFace = (objectDictionary[referenceIndex] as IfcFace);
						}
						else
						{
							ifcFace = new IfcFace(referenceIndex);
							ifcFace.ResolveReferences(objectDictionary);
						}
					}
					// Example: [reference 12, face, reference 99] with only 12 in the dictionary
					// becomes [entry 12, face, null]. Each missing index leaves null in its slot.
					CfsFaces.RemoveAt(i);
					CfsFaces.Insert(i, ifcFace);
				}
			}
		}
	}
}
