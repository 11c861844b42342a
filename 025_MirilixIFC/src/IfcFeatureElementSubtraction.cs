/*
 * Defines the subtraction feature element, a feature element with no attributes of its own. The
 * static generator returns null, a reference placeholder or a full object parsed from the list
 * that follows its type name. Parsing and reference resolution go through the feature element and
 * element base classes in that order.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// The derived class matters only for type identity, because its attributes are exactly those
	/// of the feature element.
	/// </summary>
	public class IfcFeatureElementSubtraction : IfcFeatureElement
	{
		public IfcFeatureElementSubtraction(int index = -1)
			: base(index) { }

		public IfcFeatureElementSubtraction(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFeatureElementSubtraction

		#endregion

		/// <summary>
		/// Reading passes through IfcFeatureElement to the element attributes, so position advances
		/// by the same amount as for the base class.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}

		public static IFCBasicObject GenerateIfcFeatureElementSubtractionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (ifcType == "IFCFEATUREELEMENTSUBTRACTION")
			{
				++position;
			}
			// 1. We might have a pure reference
			else 
			{
				// A non-negative index means the token refers to another entity instead of
				// describing one inline.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcFeatureElementSubtraction(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcFeatureElementSubtraction ifcFeatureElementSubtraction = new IfcFeatureElementSubtraction(index);
			// The list's children are parsed with a new counter, so the caller's position only
			// moves past the list as a whole.
			++position;

			int childPosition = 0;
			ifcFeatureElementSubtraction.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFeatureElementSubtraction;
		}

		/// <summary>
		/// Only the inherited references need resolving, and the feature element base class handles
		/// them.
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
