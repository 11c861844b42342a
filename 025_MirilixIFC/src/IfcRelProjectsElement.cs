/*
 * Parses a relationship linking an element to a feature element added to it, and later resolves
 * both links. After the base class reads its attributes, RelatingElement and then
 * RelatedFeatureElement are read from the entity's child tokens by their own type factories.
 * Either link may hold a placeholder until ResolveReferences swaps it for the dictionary object,
 * or clears it when the index is unknown. The static factory takes one of three paths: an optional
 * token gives null, a reference token gives a placeholder, and a type name followed by a parameter
 * list gives a full instance.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC {
    /// <summary>
    /// IfcRelProjectsElement
    /// For certain kinds of produ... (cont in xml)
    /// </summary>
    /// <inheritdoc />
    public  class IfcRelProjectsElement : IfcRelConnects {
        ///<inheritdoc/>
        public  IfcRelProjectsElement(int index = -1) : base(index) {
        }
        ///<inheritdoc/>
        public  IfcRelProjectsElement(IFCObjectReference objectReference) : base(objectReference) {
        }

        /// <summary>
        /// RelatingElement
        /// </summary>
        public IfcElement RelatingElement { get; set; }

        /// <summary>
        /// RelatedFeatureElement
        /// </summary>
        public IfcFeatureElementAddition RelatedFeatureElement { get; set; }


        #region Overrides 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The relating element must be read before the related feature element, matching the
            // order of the two attributes in the token list.
            RelatingElement = (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position); ;
            RelatedFeatureElement = (IfcFeatureElementAddition)IfcFeatureElementAddition.GenerateIfcFeatureElementAdditionFromEntityTokenList(entityTokens, ref position); ;
        }
        #endregion

        #region Statics 
        ///<inheritdoc/>
        public static IFCBasicObject GenerateIfcRelProjectsElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // Null input or an exhausted position returns null and leaves position unchanged.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }
            // An optional token consumes one position and stands for an absent entity.
            if (entityTokens[position].IsOptional()) {
                position += 1; 
                return null;
            }
            string tokenString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(tokenString);
            // An exact match on IFCRELPROJECTSELEMENT means the parameter list follows in the next
            // token.
            if (typeString == "IFCRELPROJECTSELEMENT") {
                position += 1;
            }
            else {
                int refIndex = IFCDataTransformation.GetReferenceIndex(tokenString);
                // A reference index of 0 or above yields a placeholder that consumes this one
                // token.
                if (refIndex >= 0) {
                    position += 1;
                    return new IfcRelProjectsElement(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) {
                return null;
            }
            IfcRelProjectsElement generatedEntity = new IfcRelProjectsElement(index);
            position += 1;
            int subPosition = 0;
            // The members are parsed from the list's children, starting at 0, without touching the
            // outer position.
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
            // Only placeholders are resolved; an attribute already holding a parsed object is
            // kept.
            if (RelatingElement != null && RelatingElement.IsReference()) {
                refIndex = RelatingElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (RelatingElement.IsSelectType() == false) {
                        RelatingElement = objectDictionary[refIndex] as IfcElement;
                    }
                    else {
                        // For a select type, a new element is built from the reference index and
                        // resolved in turn, instead of using the stored object.
                        RelatingElement = new IfcElement(refIndex);
                        RelatingElement.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // An index not in the dictionary leaves the relating element null.
                    RelatingElement = null;
                }
            }
            if (RelatedFeatureElement != null && RelatedFeatureElement.IsReference()) {
                refIndex = RelatedFeatureElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (RelatedFeatureElement.IsSelectType() == false) {
                        // The as cast yields null when the stored object is not an
                        // IfcFeatureElementAddition.
                        RelatedFeatureElement = objectDictionary[refIndex] as IfcFeatureElementAddition;
                    }
                    else {
                        RelatedFeatureElement = new IfcFeatureElementAddition(refIndex);
                        RelatedFeatureElement.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    RelatedFeatureElement = null;
                }
            }
        }
        #endregion
    } // IfcRelProjectsElement 
} // Mirilix.IFC
