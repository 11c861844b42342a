/*
 * Parses and links a face whose only own attribute is a set of bounds, held in a nested token
 * list. GenerateMembersFromEntityTokens lets the IfcTopologicalRepresentationItem base consume its
 * attributes first. It then takes the next token as the set and parses each child through the
 * IfcFaceBound generator. ResolveReferences walks the parsed list once all entities are indexed
 * and replaces each reference placeholder in place.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcFace
    public class IfcFace : IfcTopologicalRepresentationItem
    {
        #region Ctors
        public IfcFace(int index = -1) : base(index)
        {
            
        }
        public IfcFace(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Type: SET OF IfcFaceBound.
        /// </summary>
        public List<IfcFaceBound> Bounds { get; set; }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int listPosition = 0,
                    count = 0,
                    index = 0;
            IFCEntityTokenList list = null;

            //Bounds
            Bounds = new List<IfcFaceBound>();
            // The set occupies one token, which is consumed whether or not it is a list. A
            // non-list leaves Bounds empty, never null.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                listPosition = 0;
                index = 0;
                count = list.Children.Count();
                // index++ caps the loop at one pass per child even when a child generator does not
                // advance, and listPosition < count stops it once all children are used. For
                // example, 3 children that each consume one token give 3 passes.
                while (index++ < count && listPosition < count)
                {
                    // A child that the generator returns as null, such as an omitted one, is still
                    // added, so Bounds can hold null entries.
                    IfcFaceBound oN = (IfcFaceBound)IfcFaceBound.GenerateIfcFaceBoundFromEntityTokenList(list.Children, ref listPosition);
                    Bounds.Add(oN);
                }
            }
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcFaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // IFCFACE must match exactly, so a derived keyword such as IFCFACESURFACE is not
            // consumed here.
            if (type == "IFCFACE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A reference yields a placeholder after consuming one token; otherwise the
                // current token is tried as the attribute list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcFace(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list yields null.
            if (tokenList == null) return null;
            IfcFace tmp = new IfcFace(index);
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

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (Bounds != null)
            {
                //Bounds
                int count = Bounds.Count;
                for (int i = 0; i < count; i++)
                {
                    // Null entries and entries that are already full objects are left as they are.
                    if (Bounds[i] != null && Bounds[i].IsReference())
                    {
                        referenceIndex = Bounds[i].ObjectReference.ReferenceIndex;
                        IfcFaceBound oN = null;
                        // If the index is missing, oN stays null, so the entry becomes null rather
                        // than being removed.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!Bounds[i].IsSelectType())
                            {
                                oN = objectDictionary[referenceIndex] as IfcFaceBound;
                            }
                            else
                            {
                                oN = new IfcFaceBound(referenceIndex) as IfcFaceBound;
                                oN.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and inserting at the same index keeps Count unchanged, so the
                        // count taken before the loop stays a valid bound.
                        Bounds.RemoveAt(i);
                        Bounds.Insert(i, oN);
                    }
                }
            }
        }

    }
    #endregion
}
