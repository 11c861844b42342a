/*
 * Parses and links a face bound that adds no attributes to IfcFaceBound, so Bound and Orientation
 * are read and resolved entirely by the base. Only the static generator is its own: it accepts the
 * IFCFACEOUTERBOUND keyword and creates this type for reference placeholders and inline lists.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcFaceOuterBound
    public class IfcFaceOuterBound : IfcFaceBound
    {
        #region Ctors
        public IfcFaceOuterBound(int index = -1) : base(index)
        {
            
        }
        public IfcFaceOuterBound(Data.IFCObjectReference objectReference) : base(objectReference)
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

            // The base reads Bound and then Orientation from the shared position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcFaceOuterBoundFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left, null is returned and position is unchanged.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            // An omitted value consumes its token and returns null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // The keyword must be exactly IFCFACEOUTERBOUND; IFCFACEBOUND tokens fall through to
            // the reference check.
            if (type == "IFCFACEOUTERBOUND")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    // The placeholder is of this derived type, so it still counts as an
                    // IfcFaceBound where one is expected.
                    return new IfcFaceOuterBound(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list yields null.
            if (tokenList == null) return null;
            IfcFaceOuterBound tmp = new IfcFaceOuterBound(index);
            position++;
            int listPosition = 0;
            // The nested children are read from position 0, independent of the outer list.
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

            // There are no own references, so resolution ends with the base's Bound.
            base.ResolveReferences(objectDictionary);
        }

    }
    #endregion
}
