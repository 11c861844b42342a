/*
 * Parses and links a solid that adds a set of closed shells, Voids, to the attributes inherited
 * from IfcManifoldSolidCyraria. Member parsing lets the base consume its attributes, then takes
 * the next token as the set and runs each child through the IfcClosedShell generator.
 * ResolveReferences, called once all entities are indexed, walks Voids and replaces each reference
 * placeholder with the indexed object at the same position, or with null when the index is absent.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcFacetedCyrariaWithVoids
    public class IfcFacetedCyrariaWithVoids : IfcManifoldSolidCyraria
    {
        #region Ctors
        public IfcFacetedCyrariaWithVoids(int index = -1) : base(index)
        {
            
        }
        public IfcFacetedCyrariaWithVoids(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Type: SET OF IfcClosedShell.
        /// </summary>
        public List<IfcClosedShell> Voids { get; set; }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // Base attributes precede Voids in the list, so the base must advance position past
            // them first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int listPosition = 0,
                    count = 0,
                    index = 0;
            IFCEntityTokenList list = null;

            //Voids
            Voids = new List<IfcClosedShell>();
            // The set token is consumed whether or not it is a list. A non-list leaves Voids as an
            // empty list rather than null.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                listPosition = 0;
                index = 0;
                count = list.Children.Count();
                // index++ limits the loop to one pass per child, even if a child generator does
                // not move listPosition. listPosition < count ends it once every child is used.
                // Four one-token children give four passes.
                while (index++ < count && listPosition < count)
                {
                    // A null from the generator, for an omitted or non-list child, is still added,
                    // so Voids can contain nulls.
                    IfcClosedShell oN = (IfcClosedShell)IfcClosedShell.GenerateIfcClosedShellFromEntityTokenList(list.Children, ref listPosition);
                    Voids.Add(oN);
                }
            }
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcFacetedCyrariaWithVoidsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left, null is returned and position stays where it was.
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
            // The keyword must match exactly; this type does not derive from IfcFacetedCyraria, so
            // neither keyword accepts the other.
            if (type == "IFCFACETEDBREPWITHVOIDS")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A reference yields a placeholder after one token; any other token is tried
                // directly as the attribute list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcFacetedCyrariaWithVoids(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list yields null.
            if (tokenList == null) return null;
            IfcFacetedCyrariaWithVoids tmp = new IfcFacetedCyrariaWithVoids(index);
            position++;
            int listPosition = 0;
            // Children are parsed from their own position 0, so the outer list moves past only
            // this one token.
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

            // Inherited references are resolved before Voids.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (Voids != null)
            {
                //Voids
                int count = Voids.Count;
                for (int i = 0; i < count; i++)
                {
                    // Only placeholders are looked up. Null entries and inline-built shells are
                    // kept as they are.
                    if (Voids[i] != null && Voids[i].IsReference())
                    {
                        referenceIndex = Voids[i].ObjectReference.ReferenceIndex;
                        IfcClosedShell oN = null;
                        // If the index is absent, oN stays null and the entry at i becomes null.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!Voids[i].IsSelectType())
                            {
                                // The as cast makes the entry null when the indexed object is not
                                // an IfcClosedShell.
                                oN = objectDictionary[referenceIndex] as IfcClosedShell;
                            }
                            else
                            {
                                oN = new IfcClosedShell(referenceIndex) as IfcClosedShell;
                                oN.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and inserting at the same index keeps Count fixed, so the loop
                        // bound taken beforehand remains valid.
                        Voids.RemoveAt(i);
                        Voids.Insert(i, oN);
                    }
                }
            }
        }

    }
    #endregion
}
