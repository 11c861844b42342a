/*
 * Reads an IfcRelDefinesByProperties relationship, which links objects to a property set
 * definition, and resolves its references. Parsing and resolution both go through IfcRelDefines
 * first, so RelatedObjects is handled before RelatingPropertyDefinition in either pass. The static
 * generator consumes the type token and the attribute list, and parses the list with a fresh
 * cursor.
 */
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcRelDefinesByProperties : IfcRelDefines
    {
        public IfcRelDefinesByProperties(int index = -1)
            : base(index)
        {
        }

        public IfcRelDefinesByProperties(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcPropertySetDefinition RelatingPropertyDefinition { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base reads the IfcRelationship attributes and the RelatedObjects list, leaving
            // position on the property definition token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RelatingPropertyDefinition = (IfcPropertySetDefinition)IfcPropertySetDefinition.GenerateIfcPropertySetDefinitionFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null for a null or exhausted stream, or for an optional token. A bare reference
        /// gives a placeholder carrying the index, which stays in place until the ResolveReferences
        /// of the object that holds it replaces it.
        /// </summary>
        public static Base.IFCBasicObject GenerateIfcRelDefinesByPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCRELDEFINESBYPROPERTIES")
                position++;
            else
            {
                int referenceId = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceId >= 0)
                {
                    position++;
                    return new IfcRelDefinesByProperties(new Data.IFCObjectReference(referenceId));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRelDefinesByProperties entityIfc = new IfcRelDefinesByProperties(index);

            position++;

            int term = 0;
            entityIfc.GenerateMembersFromEntityTokens(tokenList.Children, ref term);

            return entityIfc;
        }

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Only a placeholder is replaced. A plain reference becomes the dictionary entry, or
            // null if that entry is another type. A select-typed one becomes a new
            // IfcPropertySetDefinition built with the index and resolved in turn. An unknown index
            // sets the member to null.
            if (RelatingPropertyDefinition != null && RelatingPropertyDefinition.IsReference())
            {
                referenceIndex = RelatingPropertyDefinition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatingPropertyDefinition.IsSelectType())
                        RelatingPropertyDefinition = objectDictionary[referenceIndex] as IfcPropertySetDefinition;
                    else
                    {
                        RelatingPropertyDefinition = new IfcPropertySetDefinition(referenceIndex);
                        RelatingPropertyDefinition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingPropertyDefinition = null;
                }
            }
        }
    }
}
