/*
 * Reads an association of objects with one document selection and links it to the parsed model.
 * The factory either returns a placeholder for a reference token or reads the attribute list after
 * the type name. In that list, inherited attributes and related objects come first and
 * RelatingDocument is the final token. ResolveReferences resolves the inherited list, then
 * replaces a placeholder RelatingDocument using the dictionary keyed by entity index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssociatesDocument : IfcRelAssociates
    {
        public IfcRelAssociatesDocument(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssociatesDocument(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatingDocument
        //! This member is mandatory.
        public IfcDocumentSelect RelatingDocument { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Takes the token after the related-object list; the select parser's result, possibly
            // null or a placeholder, is stored unchanged.
            RelatingDocument = (IfcDocumentSelect)IfcDocumentSelect.GenerateIfcDocumentSelectFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesDocumentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // The optional token is consumed so that a caller parsing several attributes in
            // sequence stays in step.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            if (type == "IFCRELASSOCIATESDOCUMENT")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociatesDocument(new IFCObjectReference(reference));
                }
            }

            // Reached after a type-name match, or when the token is neither a match nor a
            // reference; either way the current token must be a list.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssociatesDocument ifcRelAssociatesDocument = new IfcRelAssociatesDocument(index);

            position++;

            int posn = 0;
            ifcRelAssociatesDocument.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociatesDocument;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            // Worked case: a placeholder with index 9, with key 9 present, becomes entry 9 cast to
            // IfcDocumentSelect. If it reports a select type, it instead becomes a fresh
            // IfcDocumentSelect built from 9 and resolved. With key 9 absent, the member is null.
            if (RelatingDocument != null && RelatingDocument.IsReference())
            {
                contentReference = RelatingDocument.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingDocument.IsSelectType())
                        RelatingDocument = objectDictionary[contentReference] as IfcDocumentSelect;
                    else
                    {
                        RelatingDocument = new IfcDocumentSelect(contentReference);
                        RelatingDocument.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingDocument = null;
            }
        }
        #endregion
    }
}
