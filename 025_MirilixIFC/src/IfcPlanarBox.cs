/*
 * Builds an IFC planar box, which is a planar extent plus an axis placement, from tokens, and
 * resolves that placement against objects that have already been parsed. Parsing reads the
 * inherited extent sizes through the base class before the placement. ResolveReferences likewise
 * lets the base resolve those sizes first.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlanarBox : IfcPlanarExtent
    {
        public IfcPlanarBox(int index = -1) : base(index) { }
        public IfcPlanarBox(IFCObjectReference objectReference) : base(objectReference) { }
        public IfcAxis2Placement Placement {set; get;} 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            // The base reads its own base attributes, then SizeInX and SizeInY, which leaves
            // position at the placement.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Placement = (IfcAxis2Placement)IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlanarBoxFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            // Returns null without moving position when the list is missing or already consumed.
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
            if(type == "IFCPLANARBOX")
            {
                position++;
            }
            else
            {
                // A non-negative reference index means the attribute points at another entity. One
                // token is consumed and a placeholder is returned.
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPlanarBox(new IFCObjectReference(refIndex)));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if(tokenList == null)
            {
                return null;
            }
            IfcPlanarBox ret = new IfcPlanarBox(index);
            position++;
            
            Int32 subPosition = 0;
            // The nested children are read with their own counter from 0. Only the single list
            // token is counted against the outer position.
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
                Int32 refIndex = 0;
            if(Placement != null && Placement.IsReference())
            {
                refIndex = Placement.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!Placement.IsSelectType())
                    {
                        // The as cast gives null when the stored object is not an
                        // IfcAxis2Placement, so a reference to an object of another type ends up
                        // as a null Placement.
                        Placement = objectDictionary[refIndex] as IfcAxis2Placement;
                        
                    }
                    else
                    {
                        Placement = new IfcAxis2Placement(refIndex);
                        Placement.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears Placement instead of keeping the
                    // placeholder.
                    Placement = null;
                }
            }
        }
    }
}
