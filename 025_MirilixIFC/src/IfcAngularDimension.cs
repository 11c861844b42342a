using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// Angular dimensions are used to represent radial extent. The angular dimension is always attached to wire of the radial element. Either the an entire circle or a partial arc. The measure for the angular dimension is defined by a plane angle between two points. The first point is going to be the start point of the referenced curve, and the second point the point on the curve representing the current angle measure.
	/// </summary>
	public class IfcAngularDimension : IfcDimensionCurveDirectedCallout
	{
		#region Constructors

		public IfcAngularDimension(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAngularDimension(IFCObjectReference objectReference)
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

		public static IFCBasicObject GenerateIfcAngularDimensionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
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
			if (entityType == "IFCANGULARDIMENSION")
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
					return new IfcAngularDimension(new IFCObjectReference(refIdx));
				}
			}
			#endregion

			// When the token is neither the type name nor a reference, the current token itself
			// must be the attribute list, or null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null) { return null; }
			IfcAngularDimension ifcEntity = new IfcAngularDimension(index);
			position++;
			int newPosition = 0;
			// The attributes are read from the child list starting at zero; the outer position has
			// already moved past the list.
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
