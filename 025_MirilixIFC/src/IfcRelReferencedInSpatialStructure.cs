/*
 * Parses a relationship between a list of products and the spatial structure element that
 * references them, and later resolves both sides. Member parsing first lets the base read its
 * attributes, then reads one aggregate token into RelatedElements, then reads RelatingStructure
 * from the next token. ResolveReferences swaps placeholders in the list in place and then resolves
 * the single structure link. The static factory recognises the exact type name or a reference
 * token and otherwise needs a parameter list at the current position.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC {
    /// <summary>
    /// IfcRelReferencedInSpatialS... (cont in xml)
    /// </summary>
    /// <inheritdoc />
    public  class IfcRelReferencedInSpatialStructure : IfcRelConnects {
        ///<inheritdoc/>
        public  IfcRelReferencedInSpatialStructure(int index = -1) : base(index) {
        }
        ///<inheritdoc/>
        public  IfcRelReferencedInSpatialStructure(IFCObjectReference objectReference) : base(objectReference) {
        }

        /// <summary>
        /// RelatedElements
        /// </summary>
        public List<IfcProduct> RelatedElements { get; set; }

        /// <summary>
        /// RelatingStructure
        /// Relating spatial element.
        /// </summary>
        public IfcSpatialStructureElement RelatingStructure { get; set; }


        #region Overrides 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int tokenPos = 0;
            int localCount = 0;
            int count = 0;
            IFCEntityTokenList tokenList = null;
            // The list is recreated on every parse, so earlier entries never survive.
            RelatedElements = new List<IfcProduct>();
            // The aggregate takes one outer token, consumed even when it is not a token list,
            // which leaves the list empty.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null) {
                tokenPos = 0;
                localCount = 0;
                count = tokenList.Children.Count();
                // tokenPos is advanced by each product factory call, while localCount stops the
                // loop after as many passes as there are children. For example, two children give
                // at most two entries.
                while (localCount++ < count && tokenPos < count) {
                    var generatedEntity = (IfcProduct)IfcProduct.GenerateIfcProductFromEntityTokenList(tokenList.Children, ref tokenPos);
                    // Null results, such as skipped optional children, are still added to the
                    // list.
                    RelatedElements.Add(generatedEntity);
                }
            }
            // Read after the aggregate, so position must already sit on the token after it.
            RelatingStructure = (IfcSpatialStructureElement)IfcSpatialStructureElement.GenerateIfcSpatialStructureElementFromEntityTokenList(entityTokens, ref position); ;
        }
        #endregion

        #region Statics 
        ///<inheritdoc/>
        public static IFCBasicObject GenerateIfcRelReferencedInSpatialStructureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }
            if (entityTokens[position].IsOptional()) {
                position += 1; 
                return null;
            }
            string tokenString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(tokenString);
            if (typeString == "IFCRELREFERENCEDINSPATIALSTRUCTURE") {
                position += 1;
            }
            else {
                int refIndex = IFCDataTransformation.GetReferenceIndex(tokenString);
                if (refIndex >= 0) {
                    position += 1;
                    // Consumes this single token and returns a placeholder carrying only the
                    // reference index.
                    return new IfcRelReferencedInSpatialStructure(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) {
                return null;
            }
            IfcRelReferencedInSpatialStructure generatedEntity = new IfcRelReferencedInSpatialStructure(index);
            position += 1;
            int subPosition = 0;
            generatedEntity.GenerateMembersFromEntityTokens(entityList.Children, ref subPosition);
            return generatedEntity;
        }
        #endregion

        #region Members 
        ///<inheritdoc/>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int refIndex = 0;
            if (RelatedElements != null) {
                // The starting count bounds the loop. Each replacement keeps the list length, so
                // every original index is visited once.
                for (int localCounter = RelatedElements.Count, j = 0; j < localCounter; j++) {
                    if (RelatedElements[j] != null && RelatedElements[j].IsReference()) {
                        refIndex = RelatedElements[j].ObjectReference.ReferenceIndex;
                        IfcProduct resolvedObject = null;
                        if (objectDictionary.ContainsKey(refIndex)) {
                            if (RelatedElements[j].IsSelectType() == false) {
                                resolvedObject = objectDictionary[refIndex] as IfcProduct;
                            }
                            else {
                                // For a select type, a new product is built from the reference
                                // index and resolved recursively.
                                resolvedObject = new IfcProduct(refIndex);
                                resolvedObject.ResolveReferences(objectDictionary);
                            }
                        }
                        // The entry at j is replaced in place. It becomes null when the index is
                        // missing from the dictionary or the stored object is not an IfcProduct.
                        RelatedElements.RemoveAt(j);
                        RelatedElements.Insert(j, resolvedObject);
                    }
                } 
            }
            // The structure link follows the same look-up, replace-or-clear sequence as the list
            // entries, but sets the property instead of a list slot.
            if (RelatingStructure != null && RelatingStructure.IsReference()) {
                refIndex = RelatingStructure.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (RelatingStructure.IsSelectType() == false) {
                        RelatingStructure = objectDictionary[refIndex] as IfcSpatialStructureElement;
                    }
                    else {
                        RelatingStructure = new IfcSpatialStructureElement(refIndex);
                        RelatingStructure.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // An unknown reference index clears the structure to null.
                    RelatingStructure = null;
                }
            }
        }
        #endregion
    } // IfcRelReferencedInSpatialStructure 
} // Mirilix.IFC
