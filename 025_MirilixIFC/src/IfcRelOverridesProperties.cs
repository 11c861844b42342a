/*
 * Parses a property-definition relationship extended with a list of overriding properties, and
 * later resolves that list in place. Member parsing lets the base read its attributes, then treats
 * the next token as an aggregate and builds one entry per child through the property factory.
 * ResolveReferences visits each entry and swaps any reference placeholder for the stored object,
 * or for null when the lookup fails. After member parsing passes the base attributes,
 * OverridingProperties is a list, empty when the aggregate token is not a token list.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC {
    /// <summary>
    /// IfcRelOverridesProperties
    /// This object is a derived cla... (cont in xml)
    /// </summary>
    /// <inheritdoc />
    public  class IfcRelOverridesProperties : IfcRelDefinesByProperties {
        ///<inheritdoc/>
        public  IfcRelOverridesProperties(int index = -1) : base(index) {
        }
        ///<inheritdoc/>
        public  IfcRelOverridesProperties(IFCObjectReference objectReference) : base(objectReference) {
        }

        /// <summary>
        /// OverridingProperties
        /// defines a set of propertie... (cont in xml)
        /// </summary>
        public List<IfcProperty> OverridingProperties { get; set; }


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
            // A fresh list replaces any earlier contents before the aggregate is read.
            OverridingProperties = new List<IfcProperty>();
            // The aggregate takes exactly one outer token, which is consumed whether or not it is
            // a token list.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null) {
                tokenPos = 0;
                localCount = 0;
                count = tokenList.Children.Count();
                // Each pass lets the property factory move tokenPos, while localCount caps the
                // number of passes at the child count. For example, three children give at most
                // three entries even if a factory call leaves tokenPos unchanged.
                while (localCount++ < count && tokenPos < count) {
                    var generatedEntity = (IfcProperty)IfcProperty.GenerateIfcPropertyFromEntityTokenList(tokenList.Children, ref tokenPos);
                    // A null result from the factory is still added to the list.
                    OverridingProperties.Add(generatedEntity);
                }
            }
        }
        #endregion

        #region Statics 
        ///<inheritdoc/>
        public static IFCBasicObject GenerateIfcRelOverridesPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }
            if (entityTokens[position].IsOptional()) {
                position += 1; 
                return null;
            }
            string tokenString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(tokenString);
            if (typeString == "IFCRELOVERRIDESPROPERTIES") {
                position += 1;
            }
            else {
                int refIndex = IFCDataTransformation.GetReferenceIndex(tokenString);
                if (refIndex >= 0) {
                    position += 1;
                    return new IfcRelOverridesProperties(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) {
                return null;
            }
            IfcRelOverridesProperties generatedEntity = new IfcRelOverridesProperties(index);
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
            if (OverridingProperties != null) {
                // The bound is fixed at the starting count. The loop body swaps one entry for one
                // entry and leaves the count unchanged, so each index is visited exactly once.
                for (int localCounter = OverridingProperties.Count, j = 0; j < localCounter; j++) {
                    if (OverridingProperties[j] != null && OverridingProperties[j].IsReference()) {
                        refIndex = OverridingProperties[j].ObjectReference.ReferenceIndex;
                        IfcProperty resolvedObject = null;
                        if (objectDictionary.ContainsKey(refIndex)) {
                            if (OverridingProperties[j].IsSelectType() == false) {
                                resolvedObject = objectDictionary[refIndex] as IfcProperty;
                            }
                            else {
                                // For a select type, a new property is built with the reference
                                // index as its index and resolved recursively.
                                resolvedObject = new IfcProperty(refIndex);
                                resolvedObject.ResolveReferences(objectDictionary);
                            }
                        }
                        // RemoveAt followed by Insert keeps the replacement at index j. When the
                        // reference index is absent, or the stored object is not an IfcProperty,
                        // null takes the entry's place.
                        OverridingProperties.RemoveAt(j);
                        OverridingProperties.Insert(j, resolvedObject);
                    }
                } 
            }
        }
        #endregion
    } // IfcRelOverridesProperties 
} // Mirilix.IFC
