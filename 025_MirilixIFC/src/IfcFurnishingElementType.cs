/*
 * Represents a furnishing element type whose parsing and reference resolution are handled entirely
 * by IfcElementType. The static factory looks at the token at the shared cursor and returns null
 * for an optional marker and a placeholder for a reference. Otherwise it steps past an optional
 * IFCFURNISHINGELEMENTTYPE name, requires a list token, and builds the object from that list's
 * children with a cursor starting at 0.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcFurnishingElementType
    // ============================

    // INHERITS:
    // - "IfcElementType"
    // ============================
    public class IfcFurnishingElementType : IfcElementType
    {
        // CONSTRUCTOR

        public IfcFurnishingElementType(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Reference-only instance returned by the factory when the token names another object.
        /// </summary>
        public IfcFurnishingElementType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // Subclasses such as IfcFurnitureType call this first, so the base attributes are
            // consumed before their own.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        // ============================

        public static IFCBasicObject GenerateIfcFurnishingElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a cursor past the end returns null and leaves position as it was.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            if (type == "IFCFURNISHINGELEMENTTYPE")
            {
                position++;
            }
            else
            {
                // A non-negative index returned here makes the result a reference placeholder, and
                // only one token is consumed.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcFurnishingElementType(new IFCObjectReference(referenceIndex));
                }
            }

            // Copy over values
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A non-list token at this point gives null and no object.
            if (entityTokenList == null)
                return null;
            IfcFurnishingElementType result = new IfcFurnishingElementType(index);

            // The outer cursor moves past the list token before the children are parsed with their
            // own cursor from 0.
            position++;
            int newPosition = 0;
            result.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);

            return result;
        }

        // ============================
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Only the base class holds references, so resolution is delegated to it.
            base.ResolveReferences(objectDictionary);

        }


    }
}
