/*
 * Models a condition entity that adds no attributes of its own, so parsing and reference
 * resolution only delegate to the group base. The static parser skips an optional token, returns a
 * reference-only object for a reference token, or reads the attributes from the token list that
 * follows an optional type name.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCondition : IfcGroup
	{
		public IfcCondition(int index = (-1)) : base(index)
		{
		}

		public IfcCondition(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// A null token list is ignored here rather than passed on to the base.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens != null)
			{
				base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
		}

		public static IFCBasicObject GenerateIfcConditionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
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
					if (type == "IFCCONDITION")
					{
						position++;
					}
					else
					{
						int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
						if (referenceIndex >= 0)
						{
							position++;
							return new IfcCondition(new IFCObjectReference(referenceIndex));
						}
					}
					// The outer cursor moves only past this list, and its children are read from 0
					// with their own cursor; if no list is here, null is returned.
					IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
					if (iFCEntityTokenList == null)
					{
						iFCBasicObject = null;
					}
					else
					{
						IfcCondition ifcCondition = new IfcCondition(index);
						position++;
						int position2 = 0;
						ifcCondition.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref position2);
						iFCBasicObject = ifcCondition;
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
			// All resolution happens in the base, and only when a dictionary is given.
			if (objectDictionary != null)
			{
				base.ResolveReferences(objectDictionary);
			}
		}
	}
}
