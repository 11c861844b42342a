/*
 * Parses and links an external reference entity with three optional attributes, which are read in
 * the order Location, ItemReference and Name. The static generator looks at the current token and
 * treats it as an omitted value, a reference to another entity, or an inline attribute list. Only
 * an inline list produces a filled object, through GenerateMembersFromEntityTokens. Placeholders
 * that carry only a reference index are swapped for real objects by ResolveReferences, which needs
 * a dictionary holding every parsed entity keyed by its index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcExternalReference
    public class IfcExternalReference : IFCBasicObject
    {
        #region Ctors
        /// <summary>
        /// The default of -1 is what the static generator passes on when its caller gives no index.
        /// </summary>
        public IfcExternalReference(int index = -1) : base(index)
        {
            
        }
        /// <summary>
        /// Builds an unfilled placeholder that carries only a reference index; ResolveReferences on
        /// the owning object later replaces it.
        /// </summary>
        public IfcExternalReference(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Type: IfcLabel.
        /// </summary>
        public IfcLabel Location { get; set; }
        /// <summary>
        /// Type: IfcIdentifier.
        /// </summary>
        public IfcIdentifier ItemReference { get; set; }
        /// <summary>
        /// Type: IfcLabel.
        /// </summary>
        public IfcLabel Name { get; set; }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // Base attributes come first in the token list, so the base must consume them before
            // the three own attributes are read from the same position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each generator receives position by ref, so these three reads must stay in this
            // order to line up with the attribute order.
            Location = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
            ItemReference = IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position) as IfcIdentifier;
            Name = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcExternalReferenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left to read, null is returned and position does not move.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            // An omitted attribute still occupies one token, so that token is skipped before null
            // is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // An exact keyword match consumes the keyword, and the attribute list is expected in
            // the next token. Keywords of derived entities do not match this comparison.
            if (type == "IFCEXTERNALREFERENCE")
            {
                position++;
            }
            else
            {
                // Without the keyword, a non-negative reference index makes this a link to another
                // entity. It is returned as a placeholder after one token is consumed. Otherwise
                // the current token itself is tried as the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcExternalReference(new Data.IFCObjectReference(referenceIndex));
                }
            }
            // A token that is not a list yields null. After a keyword match the keyword stays
            // consumed, but the list token does not.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;
            IfcExternalReference tmp = new IfcExternalReference(index);
            position++;
            // Members are read from the list's own children, so the inner position starts at 0
            // while the outer position moves past just this one token.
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
            if(Location != null && Location.IsReference())
            {
                referenceIndex = Location.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A non-select placeholder is swapped for the stored object. The as cast turns
                    // it into null if that object is not an IfcLabel.
                    if (!Location.IsSelectType())
                    {
                        Location = objectDictionary[referenceIndex]  as IfcLabel;
                    }
                    else
                    {
                        // For a select type, a new IfcLabel is built with the reference index as
                        // its index argument and then resolves its own references.
                        Location = new IfcLabel(referenceIndex) as IfcLabel;
                        Location.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // A reference with no entry in the dictionary leaves Location null.
                    Location = null;
                }
            }
            if(ItemReference != null && ItemReference.IsReference())
            {
                referenceIndex = ItemReference.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ItemReference.IsSelectType())
                    {
                        ItemReference = objectDictionary[referenceIndex]  as IfcIdentifier;
                    }
                    else
                    {
                        ItemReference = new IfcIdentifier(referenceIndex) as IfcIdentifier;
                        ItemReference.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    ItemReference = null;
                }
            }
            if(Name != null && Name.IsReference())
            {
                referenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Name.IsSelectType())
                    {
                        Name = objectDictionary[referenceIndex]  as IfcLabel;
                    }
                    else
                    {
                        Name = new IfcLabel(referenceIndex) as IfcLabel;
                        Name.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }
        }

    }
    #endregion
}
