/*
 * Reads a connection described by two curves, one on the relating element and one on the related
 * element, from a tokenized entity list. The static factory handles three token forms: an optional
 * marker, a bare reference, or an inline attribute list. Only the inline list produces a populated
 * instance, by calling GenerateMembersFromEntityTokens on the list's children. Curves that arrive
 * as bare references remain placeholders until ResolveReferences runs with a dictionary of every
 * parsed object, keyed by reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcConnectionCurveGeometry : IfcConnectionGeometry
    {
        #region IfcConnectionCurveGeometry

        #region Constructor

        public IfcConnectionCurveGeometry(int index = -1) : base(index)
        {
        }

        public IfcConnectionCurveGeometry(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region Members

        public IfcCurveOrEdgeCurve CurveOnRelatingElement { get; set; }

        public IfcCurveOrEdgeCurve CurveOnRelatedElement { get; set; }

        #endregion

        #region Implements
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base attributes share this cursor and are read first. The curves therefore start
            // wherever the base parse stops, and reordering these calls would hand tokens to the
            // wrong members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Each factory call consumes its tokens and moves position forward, so the relating
			// curve must be read before the related one.
			CurveOnRelatingElement = (IfcCurveOrEdgeCurve)IfcCurveOrEdgeCurve.GenerateIfcCurveOrEdgeCurveFromEntityTokenList(entityTokens, ref position, -1);
			CurveOnRelatedElement = (IfcCurveOrEdgeCurve)IfcCurveOrEdgeCurve.GenerateIfcCurveOrEdgeCurveFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static Base.IFCBasicObject GenerateIfcConnectionCurveGeometryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list, or a cursor at or past the end, yields null and leaves the cursor
            // unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
			// An optional marker still consumes its token, so the caller's next attribute stays
			// aligned, but no object is produced.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}
     
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);
			if (type == "IFCCONNECTIONCURVEGEOMETRY")
			{
				++position;
			}
			else
			{
				// The token is not this type name. A non-negative reference index means it only
				// points at an entity defined elsewhere, so a placeholder carrying just that index
				// is returned for ResolveReferences to fill in later.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcConnectionCurveGeometry(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
				}						
			}

			// This point is reached after the type name was skipped, or directly when the token
			// was neither the name nor a reference. In both cases the current token must be the
			// parenthesized attribute list; otherwise null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if(entityTokenList == null)
				return null;
			IfcConnectionCurveGeometry ifcConnectionCurveGeometry = new IfcConnectionCurveGeometry(index);
			++position;
			// The children form a separate token list, so they are read with their own cursor
			// starting at 0. The outer position has already moved past the whole list.
			int position1 = 0;
			ifcConnectionCurveGeometry.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position1);
			return ifcConnectionCurveGeometry;
        }

        public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

			int key = 0;
			// Only members still holding a placeholder reference are looked up; curves parsed
			// inline are left as they are.
			if(CurveOnRelatingElement != null && CurveOnRelatingElement.IsReference())
			{
				key = CurveOnRelatingElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					// For an ordinary entity, the dictionary entry replaces the placeholder, and
					// the as-cast gives null if the entry has another type. For a select type, a
					// new wrapper is built from the key and resolves itself against the same
					// dictionary.
					if(!CurveOnRelatingElement.IsSelectType())
					{
 					    CurveOnRelatingElement = objectDictionary[key] as IfcCurveOrEdgeCurve;
					}
					else
					{
						CurveOnRelatingElement = new IfcCurveOrEdgeCurve(key);
						CurveOnRelatingElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					// A key that is not in the dictionary clears the member instead of keeping an
					// unresolved placeholder.
					CurveOnRelatingElement = null;
				}
			}			
			if(CurveOnRelatedElement != null && CurveOnRelatedElement.IsReference())
			{
				key = CurveOnRelatedElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!CurveOnRelatedElement.IsSelectType())
					{
 					    CurveOnRelatedElement = objectDictionary[key] as IfcCurveOrEdgeCurve;
					}
					else
					{
						CurveOnRelatedElement = new IfcCurveOrEdgeCurve(key);
						CurveOnRelatedElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					CurveOnRelatedElement = null;
				}
			}			
        }
        #endregion

        #endregion


    }
}
