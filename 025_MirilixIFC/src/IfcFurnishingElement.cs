/*
 * Represents a furnishing element that adds no attributes of its own to IfcElement, so parsing and
 * reference resolution only forward to the base class. The static factory reads a type-name token
 * followed by an argument list, also accepts a bare list, returns a reference placeholder for a
 * token that names another instance, and yields null for an optional marker or a token that is not
 * a list.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcFurnishingElement
    // ============================

    // INHERITS:
    // - "IfcElement"

    // ATTRIBUTES
    // NONE
    // ============================
    public class IfcFurnishingElement : IfcElement
    {
        // CONSTRUCTOR

        public IfcFurnishingElement(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Wraps a reference instead of parsed data; the factory returns such an object for a
        /// reference token.
        /// </summary>
        public IfcFurnishingElement(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // All attributes come from the base class, which advances position over them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        // ============================

        public static IFCBasicObject GenerateIfcFurnishingElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or an exhausted cursor returns null without moving position, while an
            // optional marker is skipped by one step.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            // A matching name moves position onto the list token; a reference returns at once, and
            // any other token is treated as the list itself.
            if (type == "IFCFURNISHINGELEMENT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcFurnishingElement(new IFCObjectReference(referenceIndex));
                }
            }

            // Copy over values
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;
            IfcFurnishingElement result = new IfcFurnishingElement(index);

            position++;
            int newPosition = 0;
            // Children are parsed from 0 with a separate cursor, so the outer position, already
            // past the list, does not depend on how many children there are.
            result.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);

            return result;
        }

        // ============================
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Only inherited references need resolving, because this class has no attributes of
            // its own to replace.
            base.ResolveReferences(objectDictionary);

        }


    }
}
