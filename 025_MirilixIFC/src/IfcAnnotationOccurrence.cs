using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// This entity defines the semantic level for complex representation items such as the sectional hatch occurrence which is always an element of a profile set defining a section. It is intended that this entity can be used for all complex annotation symbols, but for a sectional hatch which always occurs in a section, all information about size is taken from the size of the underlying profile.
	/// </summary>
	public class IfcAnnotationOccurrence : IfcStyledItem
	{
		#region Constructors

		public IfcAnnotationOccurrence(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAnnotationOccurrence(IFCObjectReference objectReference)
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

		public static IFCBasicObject GenerateIfcAnnotationOccurrenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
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
			if (entityType == "IFCANNOTATIONOCCURRENCE")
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
					return new IfcAnnotationOccurrence(new IFCObjectReference(refIdx));
				}
			}
			#endregion

			// When the token is neither the type name nor a reference, the current token itself
			// must be the attribute list, or null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null) { return null; }
			IfcAnnotationOccurrence ifcEntity = new IfcAnnotationOccurrence(index);
			position++;
			int newPosition = 0;
			ifcEntity.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);
			return ifcEntity;
		}
		#endregion

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) { return; }
			// Only the styled-item references are resolved; this type holds no references of its
			// own.
			base.ResolveReferences(objectDictionary);
		
        }
    }
}
