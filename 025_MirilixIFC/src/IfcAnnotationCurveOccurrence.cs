using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// Definition from IAI: The Ifc2DCompositeCurve figure curve allows for constructing composite curves as distinct annotation elements.  Note that only annotation curves are supported to define the composite polyline. Which can have different styles assigned and so can build an PolyLine with different line styles. A common example is the curve for an overhead hashed hatch line (down jaggy) at an exterior building grid line.
	/// </summary>
	public class IfcAnnotationCurveOccurrence : IfcAnnotationOccurrence
	{
		#region Constructors

		public IfcAnnotationCurveOccurrence(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAnnotationCurveOccurrence(IFCObjectReference objectReference)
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

		public static IFCBasicObject GenerateIfcAnnotationCurveOccurrenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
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
			if (entityType == "IFCANNOTATIONCURVEOCCURRENCE")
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
					return new IfcAnnotationCurveOccurrence(new IFCObjectReference(refIdx));
				}
			}
			#endregion

			// When the token is neither the type name nor a reference, the current token itself
			// must be the attribute list, or null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null) { return null; }
			IfcAnnotationCurveOccurrence ifcEntity = new IfcAnnotationCurveOccurrence(index);
			position++;
			int newPosition = 0;
			// Only the inherited styled-item attributes are read; this type adds none.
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
