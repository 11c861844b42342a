/*
 * Defines the feature element entity, an element with no attributes of its own, which the addition
 * and subtraction feature elements derive from. The static generator returns null, a reference
 * placeholder or a full object parsed from a nested list. Attribute parsing and reference
 * resolution run down the element base class chain.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// Subclasses extend this class through GenerateMembersFromEntityTokens and ResolveReferences,
	/// each calling into this class first.
	/// </summary>
	public class IfcFeatureElement : IfcElement
	{
		public IfcFeatureElement(int index = -1)
			: base(index) { }

		public IfcFeatureElement(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFeatureElement

		#endregion

		/// <summary>
		/// Adds no attributes, so subclasses calling this method read only the element attributes.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}

		public static IFCBasicObject GenerateIfcFeatureElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (ifcType == "IFCFEATUREELEMENT")
			{
				// A type name token only marks the full form; the values come from the list that
				// follows.
				++position;
			}
			// 1. We might have a pure reference
			else 
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcFeatureElement(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcFeatureElement ifcFeatureElement = new IfcFeatureElement(index);
			// After this step, position points past both the type name and its attribute list.
			++position;

			int childPosition = 0;
			ifcFeatureElement.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFeatureElement;
		}

		/// <summary>
		/// Passes resolution to the element base class, so subclasses reach the inherited
		/// references through this method.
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
