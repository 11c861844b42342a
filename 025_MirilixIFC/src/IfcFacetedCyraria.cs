using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcFacetedCyraria
    /// <summary>
    /// Has only the attributes of IfcManifoldSolidCyraria; parsing and resolving defer entirely to it.
    /// </summary>
    public class IfcFacetedCyraria : IfcManifoldSolidCyraria
    {
        #region Ctors
        public IfcFacetedCyraria(int index = -1) : base(index)
        {
            
        }
        public IfcFacetedCyraria(Data.IFCObjectReference objectReference) : base(objectReference)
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

            // The base reads all of its attributes here; nothing follows them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcFacetedCyrariaFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or an exhausted position gives null.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            // An unset token is skipped and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // Only this exact keyword matches.
            if (type == "IFCFACETEDBREP")
            {
                position++;
            }
            else
            {
                // A non-matching token with a valid index becomes a placeholder.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcFacetedCyraria(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned without an attribute list.
            if (tokenList == null) return null;
            IfcFacetedCyraria tmp = new IfcFacetedCyraria(index);
            position++;
            int listPosition = 0;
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

            // All references are resolved by the base class.
            base.ResolveReferences(objectDictionary);
        }

    }
    #endregion
}
