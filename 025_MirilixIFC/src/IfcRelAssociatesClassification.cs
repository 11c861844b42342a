/*
 * Reads an association of objects with one classification notation and resolves it against other
 * parsed entities. The factory produces either a reference placeholder or a full instance built
 * from the attribute list that follows the type name. Members are read in order: base attributes
 * and related objects first, RelatingClassification last. ResolveReferences runs the base pass
 * over RelatedObjects, then replaces a placeholder RelatingClassification with the dictionary
 * entry for its index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssociatesClassification : IfcRelAssociates
    {
        public IfcRelAssociatesClassification(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssociatesClassification(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatingClassification
        public IfcClassificationNotationSelect RelatingClassification { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Read last because it is the final attribute; the select parser advances position
            // past what it consumes.
            RelatingClassification = (IfcClassificationNotationSelect)IfcClassificationNotationSelect.GenerateIfcClassificationNotationSelectFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesClassificationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // If the token's type is IFCRELASSOCIATESCLASSIFICATION, position advances to the
            // attribute list that follows. If the token instead refers to entity 12, a placeholder
            // with index 12 is returned and position has moved by one.
            if (type == "IFCRELASSOCIATESCLASSIFICATION")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociatesClassification(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssociatesClassification ifcRelAssociatesClassification = new IfcRelAssociatesClassification(index);

            position++;

            int posn = 0;
            // The returned instance carries the caller-supplied index, while nested members are
            // parsed with their own cursor.
            ifcRelAssociatesClassification.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociatesClassification;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            // Only a placeholder is looked up. For a select-type placeholder, a new
            // IfcClassificationNotationSelect is built from the index and resolved against the
            // same dictionary instead of taking the entry directly. A missing index clears the
            // member.
            if (RelatingClassification != null && RelatingClassification.IsReference())
            {
                contentReference = RelatingClassification.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingClassification.IsSelectType())
                        RelatingClassification = objectDictionary[contentReference] as IfcClassificationNotationSelect;
                    else
                    {
                        RelatingClassification = new IfcClassificationNotationSelect(contentReference);
                        RelatingClassification.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingClassification = null;
            }
        }
        #endregion
    }
}
