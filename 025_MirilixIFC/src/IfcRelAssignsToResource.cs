/*
 * Reads a relationship that assigns objects to one resource from a flat token list, then links it
 * to the rest of the model. The static factory consumes one reference token to give an index-only
 * placeholder, or consumes the type name and its attribute list to build a full instance. The
 * list's children are parsed in order, inherited attributes first and RelatingResource last.
 * ResolveReferences takes a dictionary of parsed entities keyed by index and swaps a placeholder
 * RelatingResource for its entry.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssignsToResource : IfcRelAssigns
    {
        public IfcRelAssignsToResource(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssignsToResource(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatingResource
        //! This member is mandatory.
        public IfcResource RelatingResource { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The resource parser advances position itself. Its result is stored as is: a null
            // stays null, and a reference result stays a placeholder until ResolveReferences.
            RelatingResource = (IfcResource)IfcResource.GenerateIfcResourceFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssignsToResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            // The string comparison is ordinal, so only an exact match of GetType's result counts
            // as this entity.
            if (type == "IFCRELASSIGNSTORESOURCE")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                // Any non-negative index counts as a reference, including zero; a negative result
                // falls through to the list check below.
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssignsToResource(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssignsToResource ifcRelAssignsToResource = new IfcRelAssignsToResource(index);

            position++;

            int posn = 0;
            ifcRelAssignsToResource.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssignsToResource;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            // Skipped when RelatingResource is null or already a full object. Otherwise, say for
            // index 7, a non-select placeholder is replaced by dictionary entry 7 cast to
            // IfcResource, and a select placeholder is rebuilt from the index and resolved
            // recursively. A missing key leaves null.
            if (RelatingResource != null && RelatingResource.IsReference())
            {
                contentReference = RelatingResource.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingResource.IsSelectType())
                        RelatingResource = objectDictionary[contentReference] as IfcResource;
                    else
                    {
                        RelatingResource = new IfcResource(contentReference);
                        RelatingResource.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingResource = null;
            }
        }
        #endregion
    }
}
