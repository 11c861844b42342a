/*
 * Parses a swept area solid from a profile and a 3D placement, then links those two attributes to
 * the objects they reference. The static factory either returns a reference placeholder or builds
 * an instance and parses its attribute list. The full parse lets IfcSolidModel read inherited
 * attributes first and then reads SweptArea and Position in that order. ResolveReferences later
 * replaces a placeholder in either attribute with the dictionary object, or sets the attribute to
 * null when its index is missing.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcSweptAreaSolid : IfcSolidModel
	{
		public IfcSweptAreaSolid(int index = -1) : base(index)
		{
		}

		public IfcSweptAreaSolid(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcProfileDef SweptArea { get; set; }

		public IfcAxis2Placement3D Position { get; set; }

		#region IFC parser

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// Inherited attributes come first in the token list, so the base must consume them
			// before SweptArea is read.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// SweptArea comes before Position, and each factory advances the shared position by
			// one token for an object, a placeholder or an optional token.
			SweptArea = (IfcProfileDef)IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(entityTokens, ref position);
			Position = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcSweptAreaSolidFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;

				return null;
			}

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			// A typed token is consumed and its attribute list is expected next; any other
			// non-reference token is treated as the list itself.
			if (type == "IFCSWEPTAREASOLID")
			{
				position++;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if (referenceIndex >= 0)
				{
					position++;

					return new IfcSweptAreaSolid(new IFCObjectReference(referenceIndex));
				}
			}

			// A token that is not a list gives null and leaves position unchanged.
			IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
			if (list == null)
				return null;

			IfcSweptAreaSolid iIfcSweptAreaSolid = new IfcSweptAreaSolid(index);
			position++;
			int newPosition = 0;
			// Attributes are read from the list's children starting at zero, so the whole entity
			// costs the outer position one token.
			iIfcSweptAreaSolid.GenerateMembersFromEntityTokens(list.Children, ref newPosition);
			return iIfcSweptAreaSolid;
		}

		#endregion IFC parser

		#region IFC resolve references

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			// The base resolves inherited attributes before this class resolves its own.
			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			if (SweptArea != null && SweptArea.IsReference())
			{
				referenceIndex = SweptArea.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!SweptArea.IsSelectType())
					{
						// The as cast yields null when the stored object is not a profile
						// definition.
						SweptArea = objectDictionary[referenceIndex] as IfcProfileDef;
					}
					else
					{
						// A select type is rebuilt from the reference index and resolved
						// recursively rather than taken from the dictionary.
						SweptArea = new IfcProfileDef(referenceIndex);
						SweptArea.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					SweptArea = null;
				}
			}

			if (Position != null && Position.IsReference())
			{
				referenceIndex = Position.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!Position.IsSelectType())
					{
						// Position is resolved independently of SweptArea, so a missing index
						// clears only that attribute.
						Position = objectDictionary[referenceIndex] as IfcAxis2Placement3D;
					}
					else
					{
						Position = new IfcAxis2Placement3D(referenceIndex);
						Position.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					Position = null;
				}
			}
		}

		#endregion IFC resolve references
	}
}
