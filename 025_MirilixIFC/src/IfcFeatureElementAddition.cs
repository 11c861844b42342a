/*
 * Defines the addition feature element, a feature element that adds no attributes. The static
 * generator returns null, a reference placeholder or a full object built from a nested attribute
 * list. Parsing and reference resolution go through the feature element and element base classes
 * in that order.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// The derived class matters only for type identity, because its attribute layout is the same
	/// as the feature element's.
	/// </summary>
	public class IfcFeatureElementAddition : IfcFeatureElement
	{
		public IfcFeatureElementAddition(int index = -1)
			: base(index) { }

		public IfcFeatureElementAddition(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFeatureElementAddition

		#endregion

		/// <summary>
		/// Passes the tokens to IfcFeatureElement, which reads only the element attributes, so the
		/// token layout is the same as for the base class.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}

		public static IFCBasicObject GenerateIfcFeatureElementAdditionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			string entityTokenBuffer = (string)entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(entityTokenBuffer);

			// We traverse all and collect all the members
			if (ifcType == "IFCFEATUREELEMENTADDITION")
			{
				++position;
			}
			// 1. We might have a pure reference
			else 
			{
				// A token that is not this type's name is checked for a reference index before it
				// is treated as an attribute list.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcFeatureElementAddition(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcFeatureElementAddition ifcFeatureElementAddition = new IfcFeatureElementAddition(index);
			// The object is created only after a list has been found, so a missing list returns
			// null and leaves position unchanged.
			++position;

			int childPosition = 0;
			ifcFeatureElementAddition.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFeatureElementAddition;
		}

		/// <summary>
		/// Nothing of its own is referenced; the feature element base class handles resolution.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

		}
	}
}
