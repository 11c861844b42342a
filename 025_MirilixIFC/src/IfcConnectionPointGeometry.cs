/*
 * Reads a connection described by two points, one on each connected element, and is itself the
 * base for the eccentricity variant. GenerateMembersFromEntityTokens reads the base attributes and
 * then the relating and related points from consecutive tokens on a shared cursor. The static
 * factory gives null for an optional marker, a placeholder for a bare reference, and a populated
 * instance for an inline attribute list. Points that were only references are swapped for real
 * objects in ResolveReferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcConnectionPointGeometry : IfcConnectionGeometry
    {
        #region IfcConnectionPointGeometry

        #region Constructor

        public IfcConnectionPointGeometry(int index = -1) : base(index)
        {
        }

        public IfcConnectionPointGeometry(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region Members

        public IfcPointOrVertexPoint PointOnRelatingElement { get; set; }

        public IfcPointOrVertexPoint PointOnRelatedElement { get; set; }

        #endregion

        #region Implements
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // Subclasses call this method before reading their own attributes, so the points sit
            // right after the base attributes and before any subclass values.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The relating point is read before the related one; swapping these lines would swap
			// the two values.
			PointOnRelatingElement = (IfcPointOrVertexPoint)IfcPointOrVertexPoint.GenerateIfcPointOrVertexPointFromEntityTokenList(entityTokens, ref position, -1);
			PointOnRelatedElement = (IfcPointOrVertexPoint)IfcPointOrVertexPoint.GenerateIfcPointOrVertexPointFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static Base.IFCBasicObject GenerateIfcConnectionPointGeometryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
			// Skipping the optional token keeps the caller's cursor in step with the attribute
			// positions.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}
     
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);
			if (type == "IFCCONNECTIONPOINTGEOMETRY")
			{
				++position;
			}
			else
			{
				// A non-negative reference index returns a placeholder with no points filled in;
				// its members stay null until resolution.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcConnectionPointGeometry(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
				}						
			}

			// This expects the parenthesized attribute list right after the type name, or at the
			// current token when there was neither a name nor a reference.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if(entityTokenList == null)
				return null;
			IfcConnectionPointGeometry ifcConnectionPointGeometry = new IfcConnectionPointGeometry(index);
			++position;
			// The outer cursor already points past the list; the children are parsed from index 0
			// of their own list.
			int position1 = 0;
			ifcConnectionPointGeometry.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position1);
			return ifcConnectionPointGeometry;
        }

        public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // The base is resolved first, matching the order in which attributes were parsed.
            base.ResolveReferences(objectDictionary);

			int key = 0;
			// Points parsed inline are not references and are skipped.
			if(PointOnRelatingElement != null && PointOnRelatingElement.IsReference())
			{
				key = PointOnRelatingElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!PointOnRelatingElement.IsSelectType())
					{
 					    // The entry is used directly for a non-select type. If it is not an
 					    // IfcPointOrVertexPoint, the as-cast leaves null.
 					    PointOnRelatingElement = objectDictionary[key] as IfcPointOrVertexPoint;
					}
					else
					{
						// For a select type, a fresh wrapper is built from the key and resolves
						// itself against the same dictionary.
						PointOnRelatingElement = new IfcPointOrVertexPoint(key);
						PointOnRelatingElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					// An unknown key clears the point, so no unresolved placeholder survives this
					// call.
					PointOnRelatingElement = null;
				}
			}			
			if(PointOnRelatedElement != null && PointOnRelatedElement.IsReference())
			{
				key = PointOnRelatedElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!PointOnRelatedElement.IsSelectType())
					{
 					    PointOnRelatedElement = objectDictionary[key] as IfcPointOrVertexPoint;
					}
					else
					{
						PointOnRelatedElement = new IfcPointOrVertexPoint(key);
						PointOnRelatedElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					PointOnRelatedElement = null;
				}
			}			
        }
        #endregion

        #endregion


    }
}
