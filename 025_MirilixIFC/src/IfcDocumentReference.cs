/*
 * Document reference entity that adds no attributes to IfcExternalReference. It only supplies its
 * own type-name check in the static generator and passes attribute parsing and reference
 * resolution up to the base class. It can be parsed inline or arrive as a reference placeholder to
 * be resolved later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDocumentReference : IfcExternalReference
	{
		public IfcDocumentReference(int index = -1) : base(index) { }
		public IfcDocumentReference(IFCObjectReference objectReference) : base(objectReference) { }


		/// <summary>
		/// All attributes are read by the base class, so the shared position advances only by what
		/// the base consumes.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}


		/// <summary>
		/// Recognizes the type name, then parses the attribute list that follows. A reference token
		/// gives a placeholder, and an omitted token gives null.
		/// </summary>
		public static new IFCBasicObject GenerateIfcDocumentReferenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if(entityTokens == null || position >= entityTokens.Count) { return null; }

			if(entityTokens[position].IsOptional()) { ++position; return null; }

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			if(type == "IFCDOCUMENTREFERENCE") { ++position; }
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if(refIndex >= 0)
				{
					++position;
					return new IfcDocumentReference(new IFCObjectReference(refIndex));
				}
			}

			if(!(entityTokens[position] is IFCEntityTokenList entityTokenList)) { return null; }

			var ifcDocumentReference = new IfcDocumentReference(index);
			++position;

			int childPosition = 0;
			ifcDocumentReference.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcDocumentReference;
		}

		/// <summary>
		/// No own properties exist, so resolution is only the base class pass.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if(objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);

		}
	}
}
