/*
 * Parses an IFC plane, which adds no attributes of its own, and leaves member reading and
 * reference resolution to its elementary-surface base class. Only the static generator is specific
 * to this type, checking for this entity's name.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlane : IfcElementarySurface
    {
        public IfcPlane(int index = -1) : base(index) { }
        public IfcPlane(IFCObjectReference objectReference) : base(objectReference) { }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            // Every attribute read here belongs to the base class.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlaneFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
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
            // A token of this type is followed by its attribute list, so the name token is skipped
            // first.
            if(type == "IFCPLANE")
            {
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    // A reference yields a placeholder that the owner's ResolveReferences replaces
                    // later.
                    return(new IfcPlane(new IFCObjectReference(refIndex)));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if(tokenList == null)
            {
                // When the name matched, position has already moved past it. Otherwise position is
                // unchanged by this call.
                return null;
            }
            IfcPlane ret = new IfcPlane(index);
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
            // Only the base's members need resolving.
            base.ResolveReferences(objectDictionary);
        }
    }
}
