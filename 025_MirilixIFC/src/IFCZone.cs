/*
 * Maps an IFCZONE entity onto IfcZone, an IfcGroup that adds no members of its own. The static
 * generator reads at a shared token position and returns an object parsed inline or a placeholder
 * holding an IFCObjectReference, and ResolveReferences passes the dictionary on to IfcGroup after
 * a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcZone : Mirilix.IFC.IfcGroup
    {
        public IfcZone(int index = -1) : base(index)
        {

        }
        public IfcZone(IFCObjectReference objectReference): base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        /// <summary>
        /// A "$" or empty token yields null, and a reference yields a placeholder, each consuming
        /// one token. When the type token is "IFCZONE" it is skipped and the argument list must
        /// follow; otherwise the list must be the current token. Without a list the result is null,
        /// even though a matched type token was consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcZoneFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(token);

            IFCEntityTokenList tokenList;

            if (tokenType == "IFCZONE")
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcZone(new IFCObjectReference(refIndex));
                }
            }

            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcZone ret = new IfcZone(index);
            position++;
            int pos = 0;
            // Parsing runs over the list's children from 0 with a separate counter, and the outer
            // position moves on by exactly one for the list.
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return ret;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
        }
    }
}
