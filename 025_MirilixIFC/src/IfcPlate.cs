/*
 * Parses an IFC plate, a building element with no attributes of its own. Member reading and
 * reference resolution both pass straight to the base class, while the static generator handles
 * the name, reference, optional and list cases.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlate : IfcBuildingElement
    {
        public IfcPlate(int index = -1) : base(index) { }
        public IfcPlate(IFCObjectReference objectReference) : base(objectReference) { }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            // Every attribute a plate carries is read by the building element base.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlateFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count)
            {
                return(null);
            }
            // An optional token is consumed and returns null.
            if(entityTokens[position].IsOptional())
            {
                position++;
                return (null);
            }
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPLATE")
            {
                position++;
            }
            else
            {
                // A non-negative index taken from the token means a reference to another entity.
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPlate(new IFCObjectReference(refIndex)));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if(tokenList == null)
            {
                return null;
            }
            // Only this path creates a full object, using the caller's index.
            IfcPlate ret = new IfcPlate(index);
            position++;
            
            Int32 subPosition = 0;
            // The children are read with a fresh counter, so the outer position moves by one for
            // the whole list.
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
        }
    }
}
