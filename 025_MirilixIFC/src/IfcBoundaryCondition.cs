/*
 * Parses and links a boundary condition that carries a single Name label, read right after the
 * base attributes from the children of its attribute list. The generator returns a placeholder for
 * a link token; otherwise it builds a new object from the list that follows. ResolveReferences
 * replaces a linked Name with the dictionary entry, or with a self-resolving new IfcLabel when it
 * is a select type, and clears it when the number is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	public class IfcBoundaryCondition : IFCBasicObject
	{
		public IfcBoundaryCondition(int index = -1) : base(index)
		{
		}

		public IfcBoundaryCondition(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcLabel Name { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens) return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Derived conditions call this first, so Name is the first attribute they read and
			// their own attributes follow it.
			this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcBoundaryConditionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if ((null == entityTokens) || (position >= entityTokens.Count)) return null;

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}
			string strToken = entityTokens[position].EntityTokenBuffer;

			string entityType = IFCDataTransformation.GetType(strToken);
			if (entityType == "IFCBOUNDARYCONDITION")
			{
				++position;
			}
			else
			{
				int refLink = IFCDataTransformation.GetReferenceIndex(strToken);
				if (refLink >= 0)
				{
					++position;
					return new IfcBoundaryCondition(new IFCObjectReference(refLink));
				}
			}

			// Reached with position on the list after a type token, or on the same token when it
			// was neither the type name nor a link.
			if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

			IfcBoundaryCondition oIfcBoundaryCondition = new IfcBoundaryCondition(index);

			//work on the attributes
			++position;

			int _position = 0;

			oIfcBoundaryCondition.GenerateMembersFromEntityTokens(tokenList.Children, ref _position);

			return oIfcBoundaryCondition;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (null == objectDictionary) return;
			base.ResolveReferences(objectDictionary);
			int iLinkReferenceIndex = 0;
			if ((null != Name) && (Name.IsReference()))
			{
				iLinkReferenceIndex = Name.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(iLinkReferenceIndex))
				{
					if (!Name.IsSelectType())
					{
						this.Name = objectDictionary[iLinkReferenceIndex] as IfcLabel;
					}
					else
					{
						this.Name = new IfcLabel(iLinkReferenceIndex);
						this.Name.ResolveReferences(objectDictionary);
					}
				}
				else
					this.Name = null;
			}
		}
	}
}
