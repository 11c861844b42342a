/*
 * Describes one segment of a composite curve: a transition code, a same-sense flag and the curve
 * the segment follows. These attributes are read in that order, after the inherited ones, from a
 * shared position. The static generator returns null for an optional token, a placeholder for a
 * reference, or an instance parsed from the list token. Transition and ParentCurve may themselves
 * be placeholders until ResolveReferences swaps them for dictionary objects.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCompositeCurveSegment : IfcGeometricRepresentationItem //GeometricRepresentationItem
	{
		public IfcTransitionCode Transition
		{ get; set; }
		public bool SameSense
		{ get; set; }
		public IfcCurve ParentCurve
		{ get; set; }

		public IfcCompositeCurveSegment(int index = -1) : base(index) {}

		public IfcCompositeCurveSegment(IFCObjectReference objectReference) : base(objectReference) {}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The order matters: each generator advances position, so Transition, SameSense and
			// ParentCurve must be read in this sequence.
			Transition = (IfcTransitionCode) IfcTransitionCode.GenerateIfcTransitionCodeFromEntityTokenList(entityTokens, ref position);
			SameSense = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
			// ParentCurve is read through IfcCurve's generator, which gives a placeholder when the
			// token is a reference.
			ParentCurve = (IfcCurve) IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcCompositeCurveSegmentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null) return null;
			if (position >= entityTokens.Count) return null;
			// optional
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			string bufer = entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(bufer);

			// Only the type token is skipped; the attribute list that follows is read below, as it
			// is for a bare list.
			if (ifcType == "IFCCOMPOSITECURVESEGMENT") // IfcEntity
			{
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if (refIndex >= 0)
				{
					position++;
					return new IfcCompositeCurveSegment(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			// A token that is not a list gives null instead of an instance.
			if (entityList == null) return null;

			IfcCompositeCurveSegment ifcCompositeCurveSegment = new IfcCompositeCurveSegment(index);

			position++;
			int childPosition = 0;
			ifcCompositeCurveSegment.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);

			return ifcCompositeCurveSegment;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);

			int index = 0;

			if (Transition != null && Transition.IsReference())
			{
				index = Transition.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(index))
				{
					// A select type is rebuilt as a new IfcTransitionCode with the same index and
					// resolved in turn; otherwise the dictionary object is cast, which gives null
					// on a type mismatch, and a missing index clears Transition to null.
					if (!Transition.IsSelectType())
						Transition = objectDictionary[index] as IfcTransitionCode;
					else
					{
						Transition = new IfcTransitionCode(index);
						Transition.ResolveReferences(objectDictionary);
					}
				}
				else Transition = null;
			}

			// SameSense is a plain bool and needs no resolution.
			if (ParentCurve != null && ParentCurve.IsReference())
			{
				index = ParentCurve.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(index))
				{
					// ParentCurve follows the same rule: it is replaced from the dictionary,
					// rebuilt and resolved when it is a select type, and set to null when its
					// index is absent.
					if (!ParentCurve.IsSelectType())
						ParentCurve = objectDictionary[index] as IfcCurve;
					else
					{
						ParentCurve = new IfcCurve(index);
						ParentCurve.ResolveReferences(objectDictionary);
					}
				}
				else ParentCurve = null;
			}
		}
	}
}
