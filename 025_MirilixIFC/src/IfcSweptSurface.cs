/*
 * Parses a swept surface from a profile used as the swept curve and a 3D placement, then links
 * those attributes to the objects they reference. The static factory returns a reference
 * placeholder or builds an instance from an attribute list. The full parse lets IfcSurface read
 * inherited attributes first and then reads SweptCurve and Position by position. ResolveReferences
 * replaces placeholders with dictionary objects, and a missing index clears the attribute.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcSweptSurface : IfcSurface
	{
		public IfcSweptSurface(int index = -1) : base(index)
		{
		}

		public IfcSweptSurface(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcProfileDef SweptCurve { get; set; }

		public IfcAxis2Placement3D Position { get; set; }

		#region IFC parser

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// The base must consume the inherited attributes first, because the token list is
			// positional.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// SweptCurve is read before Position, and each factory advances the shared position
			// for an object, a placeholder or an optional token.
			SweptCurve = (IfcProfileDef)IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(entityTokens, ref position);
			Position = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcSweptSurfaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (type == "IFCSWEPTSURFACE")
			{
				position++;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if (referenceIndex >= 0)
				{
					position++;

					return new IfcSweptSurface(new IFCObjectReference(referenceIndex));
				}
			}

			// A token that is not a list gives null and leaves position unchanged.
			IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
			if (list == null)
				return null;

			IfcSweptSurface iIfcSweptSurface = new IfcSweptSurface(index);
			position++;
			int newPosition = 0;
			// The children are read from index zero, so the whole entity advances the outer
			// position by one token.
			iIfcSweptSurface.GenerateMembersFromEntityTokens(list.Children, ref newPosition);
			return iIfcSweptSurface;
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

			if (SweptCurve != null && SweptCurve.IsReference())
			{
				referenceIndex = SweptCurve.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!SweptCurve.IsSelectType())
					{
						// The as cast yields null when the stored object is not a profile
						// definition.
						SweptCurve = objectDictionary[referenceIndex] as IfcProfileDef;
					}
					else
					{
						// A select type is rebuilt from the reference index and resolved
						// recursively.
						SweptCurve = new IfcProfileDef(referenceIndex);
						SweptCurve.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					SweptCurve = null;
				}
			}

			if (Position != null && Position.IsReference())
			{
				referenceIndex = Position.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!Position.IsSelectType())
					{
						// The as cast yields null when the stored object is not a 3D placement.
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
