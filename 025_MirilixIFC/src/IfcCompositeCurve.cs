/*
 * Describes a curve built from an ordered list of segments plus a self-intersection flag, parsed
 * from tokens and then linked up by reference resolution. After the inherited attributes, one list
 * token supplies the segments and the token after it supplies the flag. The static generator
 * returns null, a reference placeholder, or a fully parsed instance. Placeholders in Segments
 * remain until ResolveReferences replaces them from the dictionary keyed by index.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCompositeCurve : IfcBoundedCurve
	{
		public List<IfcCompositeCurveSegment> Segments
		{ get; set; }
		public bool SelfIntersect
		{ get; set; }

		public IfcCompositeCurve(int index = -1) : base(index) {}

		public IfcCompositeCurve(IFCObjectReference objectReference) : base(objectReference) {}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			int j = 0;
			int count = 0;
			int k = 0;
			IFCEntityTokenList tokenList = null;
			Segments = new List<IfcCompositeCurveSegment>();
			// The segment list token is consumed even if it is not a list, so SelfIntersect is
			// still read from the token after it.
			tokenList = entityTokens[position++] as IFCEntityTokenList;
			if (tokenList != null && tokenList.Children != null)
			{
				j = 0;
				k = 0;
				count = tokenList.Children.Count();
				// With two child entries of one token each, j goes from 0 to 1 to 2 and the loop
				// stops after two segments; k ends the loop after count passes if j stalls.
				while (k++ < count && j < count)
				{
					IfcCompositeCurveSegment value = (IfcCompositeCurveSegment) IfcCompositeCurveSegment.GenerateIfcCompositeCurveSegmentFromEntityTokenList(tokenList.Children, ref j);
					Segments.Add(value);
				}
			}
			// The flag follows the list token, and Convert2Bool advances position past what it
			// reads.
			SelfIntersect = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcCompositeCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			// Only the type token is skipped here; the list after it is parsed below.
			if (ifcType == "IFCCOMPOSITECURVE") // IfcEntity
			{
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if (refIndex >= 0)
				{
					position++;
					// A reference yields an instance with no segments of its own; the owner
					// replaces it with the dictionary entry when it resolves references.
					return new IfcCompositeCurve(new IFCObjectReference(refIndex));
				}
			}

			IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
			if (entityList == null) return null;

			IfcCompositeCurve ifcCompositeCurve = new IfcCompositeCurve(index);

			position++;
			int childPosition = 0;
			ifcCompositeCurve.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);

			return ifcCompositeCurve;
		}

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);

			int index = 0;

			if (Segments != null)
				for (int i = 0, count = Segments.Count; i < count; i++)
				{
					// Only placeholders are replaced; segments already parsed inline are left as
					// they are.
					if (Segments[i] != null && Segments[i].IsReference())
					{
						index = Segments[i].ObjectReference.ReferenceIndex;
						IfcCompositeCurveSegment newObject = null;
						if (objectDictionary.ContainsKey(index))
						{
							if (!Segments[i].IsSelectType())
								newObject = objectDictionary[index] as IfcCompositeCurveSegment;
							else
							{
								newObject = new IfcCompositeCurveSegment(index);
								newObject.ResolveReferences(objectDictionary);
							}
						}
						// An index with no dictionary entry, or one whose object is not a segment,
						// leaves null in that slot, so the positions of later segments do not
						// change.
						Segments.RemoveAt(i);
						Segments.Insert(i, newObject);
					}
				}
		}
	}
}
