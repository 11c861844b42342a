using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// This figure represents a sectional hatch ('fill') area within a given annotation context (annotation 2D by default). It becomes an annotation element by the IfcAnnotation products.
	/// </summary>
	public class IfcAnnotationFillAreaOccurrence : IfcAnnotationOccurrence
	{
		#region Constructors

		public IfcAnnotationFillAreaOccurrence(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAnnotationFillAreaOccurrence(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		#endregion

		#region Fields
		/// <summary>
		/// This attribute overrides the StyledByItem.StyledBy attribute during the validation of WIRs. The item represents the point of a hatching line location that will be used to align the hatching to (in combination with the reference curve attribute). If this point is not provided, then the location is obtained from the IfcCartesianTransformationOperator applied to the annotation content (the geometric representation subcontext of type 'Annotation').
		/// </summary>
		public IfcPoint FillStyleTarget { get; set; } //: OPTIONAL IfcPoint
		/// <summary>
		/// This attribute overrides the StyledByItem.StyledBy attribute during the validation of WIRs. This item indicates, if true, that the hatching is placed locally relative to the FillStyleTarget (if present) or annotation path, if a curve has been used.
		/// </summary>
		public IfcGlobalOrLocalEnum GlobalOrLocal { get; set; } //: OPTIONAL IfcGlobalOrLocalEnum
        #endregion

        #region Private IFC Stream Parsing Codes
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Both attributes are optional and follow the inherited ones in this order; an
			// optional token gives null and consumes one position.
			FillStyleTarget = (IfcPoint)IfcPoint.GenerateIfcPointFromEntityTokenList(entityTokens, ref position);
			GlobalOrLocal = (IfcGlobalOrLocalEnum)IfcGlobalOrLocalEnum.GenerateIfcGlobalOrLocalEnumFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcAnnotationFillAreaOccurrenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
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
			if (entityType == "IFCANNOTATIONFILLAREAOCCURRENCE")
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
					return new IfcAnnotationFillAreaOccurrence(new IFCObjectReference(refIdx));
				}
			}
			#endregion

			// When the token is neither the type name nor a reference, the current token itself
			// must be the attribute list, or null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null) { return null; }
			IfcAnnotationFillAreaOccurrence ifcEntity = new IfcAnnotationFillAreaOccurrence(index);
			position++;
			int newPosition = 0;
			ifcEntity.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);
			return ifcEntity;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
            //Proper reference resolution is defined here.
            if (objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);
			int referenceIndex = 0;
			// Only placeholders are replaced; a point parsed inline keeps its coordinates.
			if (FillStyleTarget != null && FillStyleTarget.IsReference())
			{
				referenceIndex = FillStyleTarget.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					// Select-type placeholders are rebuilt as a new IfcPoint with the index and
					// resolved in turn.
					if (!FillStyleTarget.IsSelectType())
						FillStyleTarget = objectDictionary[referenceIndex] as IfcPoint;
					else
					{
						FillStyleTarget = new IfcPoint(referenceIndex);
                        FillStyleTarget.ResolveReferences(objectDictionary);
                    }
				}
				else
				{
					// A reference missing from the dictionary clears the target instead of leaving
					// an empty placeholder.
					FillStyleTarget = null;
				}
			}
			// The enumeration can also be a reference placeholder; it is resolved by the same
			// rules as the point.
			if (GlobalOrLocal != null && GlobalOrLocal.IsReference())
			{
				referenceIndex = GlobalOrLocal.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!GlobalOrLocal.IsSelectType())
						GlobalOrLocal = objectDictionary[referenceIndex] as IfcGlobalOrLocalEnum;
					else
					{
						GlobalOrLocal = new IfcGlobalOrLocalEnum(referenceIndex);
                        GlobalOrLocal.ResolveReferences(objectDictionary);
                    }
				}
				else
				{
					// A missing referenced enumeration becomes null, not EMPTY_STRING.
					GlobalOrLocal = null;
				}
			}
		}
        #endregion
    }
}
