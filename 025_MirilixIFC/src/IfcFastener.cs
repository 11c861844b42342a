/*
 * Defines the fastener entity, an element component with no attributes of its own. Parsing and
 * reference resolution are passed to the element component base class. The static generator
 * returns null, a reference placeholder or a full object built from a nested attribute list.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// A separate type is needed so that tokens naming this entity build a fastener rather than a
	/// plain element component.
	/// </summary>
	public class IfcFastener : IfcElementComponent
	{
		public IfcFastener(int index = -1)
			: base(index) { }

		public IfcFastener(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFastener

		#endregion

		/// <summary>
		/// Only the inherited attributes are read, so position advances exactly as far as the base
		/// class consumes.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}

		public static IFCBasicObject GenerateIfcFastenerFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (ifcType == "IFCFASTENER")
			{
				++position;
			}
			// 1. We might have a pure reference
			else 
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					// A placeholder holds only its reference index; its inherited attributes stay
					// unset until something replaces it.
					return new IfcFastener(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			IfcFastener ifcFastener = new IfcFastener(index);
			// Moves past the attribute list, so the caller continues with the token after this
			// entity.
			++position;

			int childPosition = 0;
			ifcFastener.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFastener;
		}

		/// <summary>
		/// Nothing of its own needs resolving; the base class resolves the inherited references.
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
