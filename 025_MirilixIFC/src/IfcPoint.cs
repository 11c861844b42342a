/*
 * Parses an IFC point, which adds no attributes to its geometric representation item base. The
 * static generator sorts the current token into the optional, reference or attribute-list case,
 * and only the last one builds a full object.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPoint : IfcGeometricRepresentationItem
    {
        public IfcPoint(int index = -1) : base(index) { }
        public IfcPoint(IFCObjectReference objectReference) : base(objectReference) { }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            // All members come from the base class.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPointFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count)
            {
                return(null);
            }
            // Optional input consumes its token and returns null.
            if(entityTokens[position].IsOptional())
            {
                position++;
                return (null);
            }
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPOINT")
            {
                // Steps past the name to reach the attribute list.
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    // One token is consumed, and the placeholder holds only the index for later
                    // lookup.
                    return(new IfcPoint(new IFCObjectReference(refIndex)));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // Null here means no list was found, and position is not moved past that token.
            if(tokenList == null)
            {
                return null;
            }
            IfcPoint ret = new IfcPoint(index);
            position++;
            
            Int32 subPosition = 0;
            // The list's children are parsed from 0, separately from the outer position.
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return ret;
        }
        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
        {
            if(objectDictionary == null)
            {
                return;
            }
            // Only the base class members can hold references to resolve.
            base.ResolveReferences(objectDictionary);
        }
    }
}
