/*
 * Parses and resolves a resource, which adds no attributes of its own. Member parsing and
 * reference resolution both pass straight to IfcObject, and the static generator follows the same
 * dispatch between placeholder and full object as the other entities.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
	public class IfcResource : IfcObject
	{
		public IfcResource(int index = -1)
			: base(index)
		{
		}
		public IfcResource(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}
		/// <summary>
		/// An optional marker yields null, a reference token yields a placeholder, and the matching
		/// type token followed by a list yields a full object. Each outcome consumes tokens as in
		/// the other generators.
		/// </summary>
		public static IFCBasicObject GenerateIfcResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional()) { position += 1; return null; }
			string s = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(s);
			if (type == "IFCRESOURCE")
			{
				position += 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(s);
				if (refIndex >= 0) { position += 1; return new IfcResource(new IFCObjectReference(refIndex)); }
			}
			IFCEntityTokenList leftList = entityTokens[position] as IFCEntityTokenList;
			IfcResource component = null;
			if (leftList == null) return null;
			component = new IfcResource(index);
			position += 1;
			int cLoop = 0;
			component.GenerateMembersFromEntityTokens(leftList.Children, ref cLoop);
			return component;
		}
		/// <summary>
		/// No fields are declared here, so resolution is left entirely to the base class.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
		}
	}
}
