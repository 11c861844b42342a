/*
 * Parses a beam entity from the token stream and later resolves its references. It adds no
 * attributes of its own, so member reading and reference resolution both defer to
 * IfcBuildingElement. The static factory moves a shared cursor over the token list. It returns
 * null, a placeholder that carries only a reference index, or an object filled from a nested
 * attribute list. Placeholders are swapped for real objects later, when ResolveReferences runs
 * with a dictionary of parsed objects keyed by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;


namespace Mirilix.IFC
{
    /////////////////////////////////////////////////////////////////////
    public class IfcBeam : IfcBuildingElement
    {
        public IfcBeam(int index = -1) : base(index)
        {
        }

        public IfcBeam(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token moves the cursor by one and gives null, and a reference also moves it
        /// by one. A typed entity consumes two tokens, the IFCBEAM type token and the attribute
        /// list after it; for example, starting at 0 on [IFCBEAM, (...)] leaves position at 2.
        /// </summary>
        public static IFCBasicObject GenerateIfcBeamFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            if (IFCDataTransformation.GetType(entityTokenBuffer) == "IFCBEAM")
            {
                position++;
            }
            else
            {
                // In this case, entityToken is a reference
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBeam(new Data.IFCObjectReference(referenceIndex1));
                }
            }

            // The cursor is here either on the list after the type token or, when the token was
            // neither that type nor a reference, still on that same token, which is then read as
            // the list itself.
            IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
            if (entity == null)
                return null;

            IfcBeam returnObject = new IfcBeam(index);

            position++;
            int i = 0;
            // The children are parsed with their own cursor starting at 0, independent of the
            // outer position.
            returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
            return returnObject;
        }// public static IFCBasicObject GenerateIfcBeamFromEntityTokenList()

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Note: The ancestor function call should be the first
            base.ResolveReferences(objectDictionary);
        }

    }//public class IfcBeam : IfcBuildingElement
}
