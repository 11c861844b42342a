/*
 * Extends the point connection geometry with three length offsets, along X, Y and Z. Parsing first
 * lets IfcConnectionPointGeometry read the two points, then reads the three offsets from the
 * tokens that follow, so the token order must match this attribute order. The factory returns a
 * placeholder for a bare reference and a full object only for an inline attribute list.
 * ResolveReferences lets the base resolve the points, then replaces each offset that still holds a
 * reference with its dictionary entry, or clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcConnectionPointEccentricity : IfcConnectionPointGeometry
    {
        #region IfcConnectionPointEccentricity

        #region Constructor

        public IfcConnectionPointEccentricity(int index = -1) : base(index)
        {
        }

        public IfcConnectionPointEccentricity(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region Members

        public IfcLengthMeasure EccentricityInX { get; set; }

        public IfcLengthMeasure EccentricityInY { get; set; }

        public IfcLengthMeasure EccentricityInZ { get; set; }

        #endregion

        #region Implements
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The inherited point members consume their tokens first; the offsets begin wherever
            // that parse leaves the cursor.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// X, Y and Z are read in that order from consecutive positions on the same cursor.
			EccentricityInX = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
			EccentricityInY = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
			EccentricityInZ = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static Base.IFCBasicObject GenerateIfcConnectionPointEccentricityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
			// An optional marker in place of the whole object is consumed and yields null.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}
     
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);
			if (type == "IFCCONNECTIONPOINTECCENTRICITY")
			{
				++position;
			}
			else
			{
				// Any token other than this type name is first tried as a reference. A
				// non-negative index returns an object carrying only that reference, with no
				// offsets set.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcConnectionPointEccentricity(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
				}						
			}

			// If the cursor is on anything other than a token list, null is returned and no
			// instance is created.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if(entityTokenList == null)
				return null;
			IfcConnectionPointEccentricity ifcConnectionPointEccentricity = new IfcConnectionPointEccentricity(index);
			++position;
			// A fresh cursor is used because the attribute values are indexed within the child
			// list.
			int position1 = 0;
			ifcConnectionPointEccentricity.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position1);
			return ifcConnectionPointEccentricity;
        }

        public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // The point members are resolved by the base before the offsets are handled here.
            base.ResolveReferences(objectDictionary);

			// key is reused for every offset and is always overwritten before it is read.
			int key = 0;
			// Each offset is resolved independently: a missing key for X clears only X and leaves
			// Y and Z untouched.
			if(EccentricityInX != null && EccentricityInX.IsReference())
			{
				key = EccentricityInX.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!EccentricityInX.IsSelectType())
					{
 					    // A dictionary entry that is not an IfcLengthMeasure turns into null
 					    // through the as-cast.
 					    EccentricityInX = objectDictionary[key] as IfcLengthMeasure;
					}
					else
					{
						// The select-type branch does not reuse the dictionary entry. It wraps the
						// key in a new IfcLengthMeasure and lets that object resolve its own
						// references.
						EccentricityInX = new IfcLengthMeasure(key);
						EccentricityInX.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					EccentricityInX = null;
				}
			}			
			if(EccentricityInY != null && EccentricityInY.IsReference())
			{
				key = EccentricityInY.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!EccentricityInY.IsSelectType())
					{
 					    EccentricityInY = objectDictionary[key] as IfcLengthMeasure;
					}
					else
					{
						EccentricityInY = new IfcLengthMeasure(key);
						EccentricityInY.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					EccentricityInY = null;
				}
			}			
			if(EccentricityInZ != null && EccentricityInZ.IsReference())
			{
				key = EccentricityInZ.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!EccentricityInZ.IsSelectType())
					{
 					    EccentricityInZ = objectDictionary[key] as IfcLengthMeasure;
					}
					else
					{
						EccentricityInZ = new IfcLengthMeasure(key);
						EccentricityInZ.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					EccentricityInZ = null;
				}
			}			
        }
        #endregion

        #endregion


    }
}
