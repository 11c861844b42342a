/*
 * Reads an association of objects with one material selection from tokens and links it afterwards.
 * Creation starts in the static factory, which returns a reference placeholder or a full instance.
 * The full path parses the attribute list's children from zero: base attributes and related
 * objects first, then RelatingMaterial. ResolveReferences is given the dictionary of parsed
 * entities and, after the base, replaces a placeholder RelatingMaterial with the entry for its
 * index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssociatesMaterial : IfcRelAssociates
    {
        public IfcRelAssociatesMaterial(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssociatesMaterial(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatingMaterial
        //! This member is mandatory.
        public IfcMaterialSelect RelatingMaterial { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes the final attribute token, after everything the base read.
            RelatingMaterial = (IfcMaterialSelect)IfcMaterialSelect.GenerateIfcMaterialSelectFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesMaterialFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // A match skips the type-name token; a reference token instead ends parsing here with
            // a placeholder, after one step.
            if (type == "IFCRELASSOCIATESMATERIAL")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociatesMaterial(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssociatesMaterial ifcRelAssociatesMaterial = new IfcRelAssociatesMaterial(index);

            position++;

            int posn = 0;
            // The new instance fills its members from the list's children with a local cursor,
            // leaving the outer position one past the list.
            ifcRelAssociatesMaterial.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociatesMaterial;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            // Placeholder with index 5: if key 5 is present, it becomes entry 5 as
            // IfcMaterialSelect, or null if the entry is another type; for a select type, it
            // becomes a new object built from 5 and resolved. If key 5 is absent, it becomes null.
            if (RelatingMaterial != null && RelatingMaterial.IsReference())
            {
                contentReference = RelatingMaterial.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingMaterial.IsSelectType())
                        RelatingMaterial = objectDictionary[contentReference] as IfcMaterialSelect;
                    else
                    {
                        RelatingMaterial = new IfcMaterialSelect(contentReference);
                        RelatingMaterial.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingMaterial = null;
            }
        }
        #endregion
    }
}
