/*
 * Parses and links an entity that adds no attributes to IfcExternalReference, so member parsing
 * and reference resolution hand the inherited Location, ItemReference and Name straight to the
 * base class. Only the static generator differs: it accepts this type's own keyword and creates
 * objects of this type for placeholders and inline lists.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcExternallyDefinedTextFont
    public class IfcExternallyDefinedTextFont : IfcExternalReference
    {
        #region Ctors
        public IfcExternallyDefinedTextFont(int index = -1) : base(index)
        {
            
        }
        public IfcExternallyDefinedTextFont(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // The base reads all three inherited attributes from the shared position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcExternallyDefinedTextFontFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left, null is returned and position is unchanged.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // Only this type's own keyword is accepted here. A plain IfcExternalReference keyword
            // falls through to the reference check instead.
            if (type == "IFCEXTERNALLYDEFINEDTEXTFONT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference becomes a placeholder of this type, so code that casts to
                    // IfcExternallyDefinedTextFont works even before resolution.
                    return new IfcExternallyDefinedTextFont(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list yields null, and after a keyword match the keyword has
            // already been consumed.
            if (tokenList == null) return null;
            IfcExternallyDefinedTextFont tmp = new IfcExternallyDefinedTextFont(index);
            position++;
            int listPosition = 0;
            // The children list is read with its own position starting at 0.
            tmp.GenerateMembersFromEntityTokens(tokenList.Children, ref listPosition);
            return tmp;
        }

        #endregion
        /// <summary>
        /// Internally used resolve references. It resolves references to object for all IFCSelect and IFCObject references.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            // There are no own references, so resolving ends with the base.
            base.ResolveReferences(objectDictionary);
        }

    }
    #endregion
}
