using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// Annotations describe mappings of annotation geometry to products: in this form, they are representations of products within a specific context and so can be used as building elements in their own rights. They are also used as components of product assemblies.
	/// </summary>
	public class IfcAnnotation : IfcProduct
	{
		#region Constructors

		public IfcAnnotation(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAnnotation(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		#endregion

		#region Private IFC Stream Parsing Codes

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcAnnotationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			#region if the content is not a reference
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
			// The type name is consumed here, and the attribute list after it is read below.
			if (entityType == "IFCANNOTATION")
			{
				position++;
			}
			else
			{
				// A reference returns a placeholder whose members are filled in only when
				// references are resolved.
				int refIdx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (refIdx >= 0)
				{
					position++;
					return new IfcAnnotation(new IFCObjectReference(refIdx));
				}
			}
			#endregion

			// When the token is neither the type name nor a reference, the current token itself
			// must be the attribute list, or null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null) { return null; }
			IfcAnnotation ifcEntity = new IfcAnnotation(index);
			position++;
			int newPosition = 0;
			// The IfcProduct attributes come from the child list, read from its own start.
			ifcEntity.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);
			return ifcEntity;
		}
		#endregion

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);
		}
	}
}
