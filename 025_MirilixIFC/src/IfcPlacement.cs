/*
 * Reads an IFC placement, whose only own attribute is a Cartesian point location, from the token
 * stream, and later replaces a referenced location with the parsed point it names. The static
 * generator consumes one token for a reference or optional value and otherwise the entity's
 * attribute list, handing member reading to GenerateMembersFromEntityTokens.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlacement : IfcGeometricRepresentationItem
    {
        public IfcPlacement(int index = -1) : base(index) { }
        public IfcPlacement(IFCObjectReference objectReference) : base(objectReference) { }
        public IfcCartesianPoint Location {set; get;} 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Location comes right after the inherited attributes. It may be a placeholder that
            // carries only a reference index until ResolveReferences runs.
            Location = (IfcCartesianPoint)IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlacementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count)
            {
                return(null);
            }
            // An optional token is consumed and yields null, so the caller's property stays null.
            if(entityTokens[position].IsOptional())
            {
                position++;
                return (null);
            }
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPLACEMENT")
            {
                // Skips the entity name token so that position lands on the attribute list that
                // follows it.
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPlacement(new IFCObjectReference(refIndex)));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // If no list follows, null is returned and position stays on that token.
            if(tokenList == null)
            {
                return null;
            }
            IfcPlacement ret = new IfcPlacement(index);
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
                Int32 refIndex = 0;
            if(Location != null && Location.IsReference())
            {
                refIndex = Location.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!Location.IsSelectType())
                    {
                        Location = objectDictionary[refIndex] as IfcCartesianPoint;
                        
                    }
                    else
                    {
                        // For a select type, a new point is created with the reference index as
                        // its own index and told to resolve itself against the same dictionary,
                        // instead of taking the stored object.
                        Location = new IfcCartesianPoint(refIndex);
                        Location.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    Location = null;
                }
            }
        }
    }
}
