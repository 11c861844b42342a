/*
 * Parses and links a face that adds a surface and a boolean sense to the Bounds set inherited from
 * IfcFace. Member parsing runs the IfcFace logic first, which consumes the inherited attributes
 * and the bounds set token, then reads FaceSurface and SameSense in that order. ResolveReferences
 * lets IfcFace resolve Bounds before replacing a FaceSurface placeholder with the indexed object.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcFaceSurface
    public class IfcFaceSurface : IfcFace
    {
        #region Ctors
        public IfcFaceSurface(int index = -1) : base(index)
        {
            
        }
        public IfcFaceSurface(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Type: IfcSurface.
        /// </summary>
        public IfcSurface FaceSurface { get; set; }
        /// <summary>
        /// Type: BOOLEAN.
        /// </summary>
        public bool SameSense { get; set; }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // IfcFace consumes its inherited attributes and the Bounds token here, leaving
            // position at FaceSurface.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // FaceSurface is read before SameSense from the shared position, which each call
            // advances by ref.
            FaceSurface = IfcSurface.GenerateIfcSurfaceFromEntityTokenList(entityTokens, ref position) as IfcSurface;
            // SameSense is a plain bool and is not part of reference resolution.
            SameSense = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcFaceSurfaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left, null is returned without moving position.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // Only IFCFACESURFACE is consumed here; the next token must be the attribute list.
            if (type == "IFCFACESURFACE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A reference index produces a placeholder and consumes one token; otherwise the
                // current token is tried as an inline list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcFaceSurface(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list gives null.
            if (tokenList == null) return null;
            IfcFaceSurface tmp = new IfcFaceSurface(index);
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

            // Bounds are resolved by IfcFace before FaceSurface.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if(FaceSurface != null && FaceSurface.IsReference())
            {
                referenceIndex = FaceSurface.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // The as cast yields null if the indexed entry is not an IfcSurface.
                    if (!FaceSurface.IsSelectType())
                    {
                        FaceSurface = objectDictionary[referenceIndex]  as IfcSurface;
                    }
                    else
                    {
                        // For a select type, a new IfcSurface is built with the reference index as
                        // its index argument and resolves its own references.
                        FaceSurface = new IfcSurface(referenceIndex) as IfcSurface;
                        FaceSurface.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears FaceSurface.
                    FaceSurface = null;
                }
            }
        }

    }
    #endregion
}
