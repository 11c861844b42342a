/*
 * Reads an association of objects with one library selection, extending IfcRelAssociates with
 * RelatingLibrary. The static factory skips optional tokens, returns a placeholder for a
 * reference, or builds an instance from the attribute list that follows the type name. Members
 * come out of that list in order, the base ones before RelatingLibrary. After parsing,
 * ResolveReferences takes the dictionary of entities by index, resolves the inherited references,
 * then RelatingLibrary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssociatesLibrary : IfcRelAssociates
    {
        public IfcRelAssociatesLibrary(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssociatesLibrary(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatingLibrary
        //! This member is mandatory.
        public IfcLibrarySelect RelatingLibrary { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // After this call, position points at the library token, since the base has read the
            // relationship attributes and related objects.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RelatingLibrary = (IfcLibrarySelect)IfcLibrarySelect.GenerateIfcLibrarySelectFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesLibraryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or an exhausted cursor returns null and leaves position alone.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            if (type == "IFCRELASSOCIATESLIBRARY")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                // Zero is accepted as a reference; only a negative index from GetReferenceIndex
                // falls through.
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociatesLibrary(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            // The caller's index is kept on the new instance; the placeholder path above does not
            // use it.
            IfcRelAssociatesLibrary ifcRelAssociatesLibrary = new IfcRelAssociatesLibrary(index);

            position++;

            int posn = 0;
            ifcRelAssociatesLibrary.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociatesLibrary;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            // Inline values skip resolution. A placeholder whose index is missing from the
            // dictionary becomes null. One that is present is replaced directly, or, for a select
            // type, by a new IfcLibrarySelect built from the index that resolves itself
            // recursively.
            if (RelatingLibrary != null && RelatingLibrary.IsReference())
            {
                contentReference = RelatingLibrary.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingLibrary.IsSelectType())
                        RelatingLibrary = objectDictionary[contentReference] as IfcLibrarySelect;
                    else
                    {
                        RelatingLibrary = new IfcLibrarySelect(contentReference);
                        RelatingLibrary.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingLibrary = null;
            }
        }
        #endregion
    }
}
