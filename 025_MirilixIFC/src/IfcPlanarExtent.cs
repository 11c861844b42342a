/*
 * Parses an IFC planar extent, two length measures giving sizes in X and Y, and resolves either
 * size that arrived as a reference. GenerateIfcPlanarExtentFromEntityTokenList picks between the
 * optional, reference and attribute-list cases. GenerateMembersFromEntityTokens reads the base
 * attributes, then SizeInX and then SizeInY. ResolveReferences handles each size on its own with
 * the same lookup rules.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlanarExtent : IfcGeometricRepresentationItem
    {
        public IfcPlanarExtent(int index = -1) : base(index) { }
        public IfcPlanarExtent(IFCObjectReference objectReference) : base(objectReference) { }
        /// <summary>
        /// SizeInX and SizeInY are read in declaration order, so swapping the two parse lines would
        /// swap the axes.
        /// </summary>
        public IfcLengthMeasure SizeInX {set; get;} 
        public IfcLengthMeasure SizeInY {set; get;} 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            SizeInX = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
            // Each call moves position past what it consumed, so SizeInY starts where SizeInX
            // ended. An optional SizeInX consumes one token and stays null.
            SizeInY = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlanarExtentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count)
            {
                return(null);
            }
            if(entityTokens[position].IsOptional())
            {
                position++;
                return (null);
            }
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPLANAREXTENT")
            {
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPlanarExtent(new IFCObjectReference(refIndex)));
                }
            }
            
            // Reached both after a matched name and when the token is neither a name nor a
            // reference. In the second case the current token itself must be the list.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if(tokenList == null)
            {
                return null;
            }
            // The new object gets the index the caller supplied, which is -1 by default.
            IfcPlanarExtent ret = new IfcPlanarExtent(index);
            position++;
            
            Int32 subPosition = 0;
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return ret;
        }
        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
        {
            if(objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
                // refIndex is shared by both sizes, and each block sets it before use.
                Int32 refIndex = 0;
            if(SizeInX != null && SizeInX.IsReference())
            {
                refIndex = SizeInX.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!SizeInX.IsSelectType())
                    {
                        // A stored object of another type turns SizeInX into null through the as
                        // cast.
                        SizeInX = objectDictionary[refIndex] as IfcLengthMeasure;
                        
                    }
                    else
                    {
                        SizeInX = new IfcLengthMeasure(refIndex);
                        SizeInX.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // A missing index sets the size to null rather than leaving an unresolved
                    // placeholder. SizeInY is then handled the same way, whatever happened to
                    // SizeInX.
                    SizeInX = null;
                }
            }
            if(SizeInY != null && SizeInY.IsReference())
            {
                refIndex = SizeInY.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!SizeInY.IsSelectType())
                    {
                        SizeInY = objectDictionary[refIndex] as IfcLengthMeasure;
                        
                    }
                    else
                    {
                        SizeInY = new IfcLengthMeasure(refIndex);
                        SizeInY.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    SizeInY = null;
                }
            }
        }
    }
}
