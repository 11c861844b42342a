/*
 * Represents a furniture standard, a control that adds no attributes to IfcControl, so its parsing
 * and reference resolution only pass through to the base. The static factory handles an optional
 * marker, a reference placeholder, and an argument list that may come with or without a preceding
 * IFCFURNITURESTANDARD name token. The list children are parsed with their own cursor from 0.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcFurnitureStandard
    // ============================

    // INHERITS:
    // - "IfcControl"

    // ATTRIBUTES
    // NONE
    // ============================
    public class IfcFurnitureStandard : IfcControl
    {
        // CONSTRUCTOR

        public IfcFurnitureStandard(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that carries only a reference; it is replaced during resolution by
        /// whatever object owns it.
        /// </summary>
        public IfcFurnitureStandard(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base call consumes every attribute, because this class declares none.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        // ============================

        public static IFCBasicObject GenerateIfcFurnitureStandardFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or an exhausted cursor returns null without advancing.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            if (type == "IFCFURNITURESTANDARD")
            {
                position++;
            }
            else
            {
                // When the name does not match, the token is first tried as a reference to another
                // instance before it is taken as an inline list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcFurnitureStandard(new IFCObjectReference(referenceIndex));
                }
            }

            // Copy over values
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Anything other than a list token yields null.
            if (entityTokenList == null)
                return null;
            IfcFurnitureStandard result = new IfcFurnitureStandard(index);

            // With the name at 7 and the list at 8, position ends at 9 and the children are read
            // from 0.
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

            // No own attributes exist, so only inherited references are resolved.
            base.ResolveReferences(objectDictionary);

        }


    }
}
