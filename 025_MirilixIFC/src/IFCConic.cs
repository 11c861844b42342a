/*
 * Models a conic curve whose own attribute is an axis placement, read after the inherited curve
 * attributes. The static parser skips an optional token, returns a reference-only object for a
 * reference token, or builds the conic from the token list that follows an optional type name.
 * ResolveReferences then replaces a reference-only Position with the dictionary object, or for a
 * select with a new select resolved from that index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcConic : IfcCurve
	{
		public IfcConic(int index = (-1)) : base(index)
		{
		}

		public IfcConic(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcAxis2Placement Position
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
			// This read comes after the base attributes because both use one cursor; an optional
			// token leaves Position null.
			Position = (IfcAxis2Placement)IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcConicFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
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
					if (type == "IFCCONIC")
					{
						position++;
					}
					else
					{
						int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
						if (referenceIndex >= 0)
						{
							position++;
							return new IfcConic(new IFCObjectReference(referenceIndex));
						}
					}
					// Null is returned when no token list follows. The outer cursor then sits just
					// past the type name, or stays unmoved if there was none.
					IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
					if (iFCEntityTokenList == null)
					{
						iFCBasicObject = null;
					}
					else
					{
						IfcConic ifcConic = new IfcConic(index);
						position++;
						int position2 = 0;
						ifcConic.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref position2);
						iFCBasicObject = ifcConic;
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
			if (Position != null && Position.IsReference())
			{
				referenceIndex = Position.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!Position.IsSelectType())
					{
						// An entry of another type makes Position null through the as cast.
						Position = objectDictionary[referenceIndex] as IfcAxis2Placement;
					}
					else
					{
						Position = new IfcAxis2Placement(referenceIndex);
						Position.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// A reference to an index not in the dictionary clears Position.
					Position = null;
				}
			}
		}
	}
}
