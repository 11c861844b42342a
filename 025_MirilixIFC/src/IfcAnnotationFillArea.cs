/*
 * Parses a fill area made of one outer boundary curve and a list of inner boundary curves from an
 * entity token stream, then swaps reference placeholders for the objects they point to. The
 * factory checks for an optional marker, a reference token or the type token, and then parses the
 * members from the children of the following token list. Curve parsing and resolution are handed
 * to IfcCurve, and ResolveReferences relies on the dictionary already holding the objects keyed by
 * reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// This figure represents a sectional hatch ('fill') area within a given annotation context (annotation 2D by default). It becomes an annotation element by the IfcAnnotation products.
	/// </summary>
	public class IfcAnnotationFillArea : IfcGeometricRepresentationItem
	{
		#region Constructors

		public IfcAnnotationFillArea(int index = INVALID_INDEX)
			: base(index)
		{
		}

		public IfcAnnotationFillArea(IFCObjectReference objectReference)
			: base(objectReference)
		{
		}
		#endregion

        #region Fields
        /// <summary>
        /// The base curve that defines the fill area when filling is enabled. Either in outer boundary or boundaries defines allowed curves. Only or 2D curves allowed.
        /// </summary>
        public IfcCurve OuterBoundary { get; set; } //:  IfcCurve;
		/// <summary>
		/// List of inner boundaries.
		/// </summary>
		public List<IfcCurve> InnerBoundaries { get; set; } //:  OPTIONAL UNIQUE LIST [1:?] OF IfcCurve;
        #endregion

        #region Private IFC Stream Parsing Codes
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The outer boundary is read first and advances position, so the inner boundary list
			// is expected at the very next token.
			OuterBoundary = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);
			int pos = 0;
			int max = 0;
			int i = 0;
			IFCEntityTokenList tokenList = null;
			InnerBoundaries = new List<IfcCurve>();
			// The token after the outer boundary is always consumed; if it is not a list, such as
			// an optional marker, InnerBoundaries stays an empty list rather than null.
			tokenList = entityTokens[position++] as IFCEntityTokenList;
			if (tokenList != null && tokenList.Children != null)
			{
				pos = 0;
				i = 0;
				max = tokenList.Children.Count();
				// The i counter caps the loop at one pass per child, so it ends even if a child
				// parse does not advance pos; every result, null included, is appended.
				while (i++ < max && pos < max)
				{
					IfcCurve tmp = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(tokenList.Children, ref pos);
					InnerBoundaries.Add(tmp);
				}
			}
		}

		public static IFCBasicObject GenerateIfcAnnotationFillAreaFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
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
			if (entityType == "IFCANNOTATIONFILLAREA")
			{
				position++;
			}
			else
			{
				int refIdx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (refIdx >= 0)
				{
					position++;
					return new IfcAnnotationFillArea(new IFCObjectReference(refIdx));
				}
			}
			#endregion

			// A typed entity and an untyped, non-reference token both arrive here and must be a
			// token list; otherwise null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if (entityTokenList == null) { return null; }
			IfcAnnotationFillArea ifcEntity = new IfcAnnotationFillArea(index);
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
			if (OuterBoundary != null && OuterBoundary.IsReference())
			{
				referenceIndex = OuterBoundary.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!OuterBoundary.IsSelectType())
						OuterBoundary = objectDictionary[referenceIndex] as IfcCurve;
					else
					{
						// For a select type a new IfcCurve is built from the reference index and
						// resolved against the same dictionary instead of taking the stored
						// object.
						OuterBoundary = new IfcCurve(referenceIndex);
                        OuterBoundary.ResolveReferences(objectDictionary);
                    }
				}
				else
				{
					// A reference with no dictionary entry clears the outer boundary.
					OuterBoundary = null;
				}
			}
			if (InnerBoundaries != null)
			{
				int max = InnerBoundaries.Count;
				for (int i = 0; i < max; i++)
				{
					if (InnerBoundaries[i] != null && InnerBoundaries[i].IsReference())
					{
						referenceIndex = InnerBoundaries[i].ObjectReference.ReferenceIndex;
						IfcCurve tmp = null;
						if (objectDictionary.ContainsKey(referenceIndex))
						{
							if (!InnerBoundaries[i].IsSelectType())
								tmp = objectDictionary[referenceIndex] as IfcCurve;
							else
							{
                                tmp = new IfcCurve(referenceIndex);
                                tmp.ResolveReferences(objectDictionary);
                            }
						}
						// Replacing in place keeps order and count, so with inner references to 12
						// and 99 and only 12 in the dictionary the list becomes the curve for 12
						// followed by null.
						InnerBoundaries.RemoveAt(i);
						InnerBoundaries.Insert(i, tmp);
					}
				}
			}
		}
        #endregion
    }
}
