/*
 * Parses a space-occupancy relationship that adds no attributes of its own to the actor-assignment
 * base class. The static factory takes one of three paths: it skips an optional token, returns a
 * placeholder for a reference token, or builds an instance from the parameter list that follows
 * the type name. Member parsing and ResolveReferences both defer wholly to the base class, so the
 * attribute layout and its resolution rules are the base's.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC {
    /// <summary>
    /// IfcRelOccupiesSpaces
    /// This objectified relations... (cont in xml)
    /// </summary>
    /// <inheritdoc />
    public  class IfcRelOccupiesSpaces : IfcRelAssignsToActor {
        ///<inheritdoc/>
        public  IfcRelOccupiesSpaces(int index = -1) : base(index) {
        }
        ///<inheritdoc/>
        public  IfcRelOccupiesSpaces(IFCObjectReference objectReference) : base(objectReference) {
        }


        #region Overrides 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }
            // The base reads every attribute, advancing position past each token it consumes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        #endregion

        #region Statics 
        ///<inheritdoc/>
        public static IFCBasicObject GenerateIfcRelOccupiesSpacesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }
            if (entityTokens[position].IsOptional()) {
                position += 1; 
                return null;
            }
            string tokenString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(tokenString);
            // Only the exact string IFCRELOCCUPIESSPACES selects this type; a non-matching name is
            // tried as a reference next.
            if (typeString == "IFCRELOCCUPIESSPACES") {
                position += 1;
            }
            else {
                int refIndex = IFCDataTransformation.GetReferenceIndex(tokenString);
                if (refIndex >= 0) {
                    position += 1;
                    // A non-negative reference index produces a placeholder and consumes just this
                    // token.
                    return new IfcRelOccupiesSpaces(new IFCObjectReference(refIndex));
                }
            }
            // If the token here is not a list, null is returned and the surrounding caller
            // continues from the current position.
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) {
                return null;
            }
            IfcRelOccupiesSpaces generatedEntity = new IfcRelOccupiesSpaces(index);
            position += 1;
            int subPosition = 0;
            // Children are parsed from index 0 with their own counter, independent of the outer
            // position.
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
            // No attribute of this class needs resolving beyond the base.
            base.ResolveReferences(objectDictionary);
        }
        #endregion
    } // IfcRelOccupiesSpaces 
} // Mirilix.IFC
