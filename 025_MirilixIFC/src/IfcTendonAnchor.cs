/*
 * A tendon anchor element with no attributes of its own: parsing and reference resolution hand
 * everything to the inherited reinforcing-element code. The factory still matches its own type
 * name, and it is the entry point that produces this class rather than the base.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcTendonAnchor : IfcReinforcingElement
    { 
        public IfcTendonAnchor(int index = -1) : base(index)
        {
             
        }
        public IfcTendonAnchor(IFCObjectReference objectReference) : base(objectReference)
        {
           
        }
     
        /// <summary>
        /// Only inherited attributes are read, so position ends where the base read left it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

        }

        public static IFCBasicObject GenerateIfcTendonAnchorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var tokenBuffer = entityTokens[position].EntityTokenBuffer;
            var theType = IFCDataTransformation.GetType(tokenBuffer);

            IFCEntityTokenList childNode;
            // The typed form consumes the type name and then the attribute list. A reference token
            // consumes one token and yields a placeholder to be resolved later.
            if (theType == "IFCTENDONANCHOR")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTendonAnchor(new IFCObjectReference(referenceIndex));
                }
            }
            childNode = entityTokens[position] as IFCEntityTokenList;
            if (childNode == null) return null;
            var objectData = new IfcTendonAnchor(index);

            position++;
            var subPosition = 0;
            objectData.GenerateMembersFromEntityTokens(childNode.Children, ref subPosition);
            return objectData;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            // Only inherited fields need resolving.
            base.ResolveReferences(objectDictionary);

        }
    }
}
