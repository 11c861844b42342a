/*
 * Parses and links a face bound made of a loop and a boolean orientation, read in that order after
 * the base attributes. IfcFace and IfcFaceBasedSurfaceModel-style set parsing calls the static
 * generator once per child of a set. The generator returns null, a reference placeholder, or an
 * object filled from a nested list. ResolveReferences later replaces a Bound placeholder with the
 * indexed object; Orientation has no reference to resolve.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcFaceBound
    public class IfcFaceBound : IfcTopologicalRepresentationItem
    {
        #region Ctors
        public IfcFaceBound(int index = -1) : base(index)
        {
            
        }
        public IfcFaceBound(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Type: IfcLoop.
        /// </summary>
        public IfcLoop Bound { get; set; }
        /// <summary>
        /// Type: BOOLEAN.
        /// </summary>
        public bool Orientation { get; set; }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // Inherited attributes are consumed first so that Bound and Orientation line up with
            // their positions in the list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Bound is read before Orientation from the shared position, which each call receives
            // by ref.
            Bound = IfcLoop.GenerateIfcLoopFromEntityTokenList(entityTokens, ref position) as IfcLoop;
            // Orientation is a plain bool, so ResolveReferences never touches it.
            Orientation = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcFaceBoundFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left, null is returned without moving position; a set loop that calls
            // this still counts the pass.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            // An omitted bound uses up its token and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // Only the exact IFCFACEBOUND keyword is consumed; IFCFACEOUTERBOUND is not matched
            // here.
            if (type == "IFCFACEBOUND")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A reference yields a placeholder after one token; otherwise the current token is
                // tried as the attribute list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcFaceBound(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list gives null.
            if (tokenList == null) return null;
            IfcFaceBound tmp = new IfcFaceBound(index);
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
            if(Bound != null && Bound.IsReference())
            {
                referenceIndex = Bound.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A non-select placeholder is swapped for the indexed object, which the as
                    // cast turns into null if it is not an IfcLoop.
                    if (!Bound.IsSelectType())
                    {
                        Bound = objectDictionary[referenceIndex]  as IfcLoop;
                    }
                    else
                    {
                        // For a select type, a new IfcLoop is built with the reference index as
                        // its index argument and resolves its own references.
                        Bound = new IfcLoop(referenceIndex) as IfcLoop;
                        Bound.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // A reference missing from the dictionary clears Bound.
                    Bound = null;
                }
            }
        }

    }
    #endregion
}
