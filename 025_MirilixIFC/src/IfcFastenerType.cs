/*
 * Defines the fastener type entity, an element component type that adds no attributes. The static
 * generator returns null, a reference placeholder or a full object. Attribute parsing and
 * reference resolution are passed to the element component type base class.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// The type exists so that tokens carrying this entity name build the right class, even though
	/// its attributes match the base class.
	/// </summary>
	public class IfcFastenerType : IfcElementComponentType
	{
		public IfcFastenerType(int index = -1)
			: base(index) { }

		public IfcFastenerType(IFCObjectReference objectReference)
			: base(objectReference) { }

		#region Members from IfcFastenerType

		#endregion

		/// <summary>
		/// Reads only the inherited attributes in base class order, leaving position after the last
		/// one.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}

		public static IFCBasicObject GenerateIfcFastenerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			if (ifcType == "IFCFASTENERTYPE")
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
					return new IfcFastenerType(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null)
			{
				return null;
			}

			// The index argument is passed to the new object, while a placeholder has only a
			// reference.
			IfcFastenerType ifcFastenerType = new IfcFastenerType(index);
			++position;

			int childPosition = 0;
			ifcFastenerType.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcFastenerType;
		}

		/// <summary>
		/// Resolving is left to the base class, since this class adds no referencing attributes.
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
