/*
 * Reads an interaction-requirements relationship from a parsed token stream and later swaps its
 * reference placeholders for the objects they point to. The static factory returns one of three
 * results: null, a bare placeholder holding only a reference index, or a full instance. For a full
 * instance, GenerateMembersFromEntityTokens fills the five attributes from the entity's child
 * tokens after the base class has taken its own leading attributes. ResolveReferences looks each
 * placeholder up by its reference index, so it can only succeed once the dictionary holds the
 * parsed entities.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC {
    /// <summary>
    /// IfcRelInteractionRequirements
    /// This object is a derived cla... (cont in xml)
    /// </summary>
    /// <inheritdoc />
    public  class IfcRelInteractionRequirements : IfcRelConnects {
        ///<inheritdoc/>
        public  IfcRelInteractionRequirements(int index = -1) : base(index) {
        }
        ///<inheritdoc/>
        public  IfcRelInteractionRequirements(IFCObjectReference objectReference) : base(objectReference) {
        }

        /// <summary>
        /// DailyInteraction
        /// The number of times of... (cont in xml)
        /// </summary>
        public IfcCountMeasure DailyInteraction { get; set; }

        /// <summary>
        /// ImportanceRating
        /// The relative importance ... (cont in xml)
        /// </summary>
        public IfcNormalisedRatioMeasure ImportanceRating { get; set; }

        /// <summary>
        /// LocationOfInteraction
        /// The location of the spati... (cont in xml)
        /// </summary>
        public IfcSpatialStructureElement LocationOfInteraction { get; set; }

        /// <summary>
        /// RelatedSpaceProgram
        /// The space program that re... (cont in xml)
        /// </summary>
        public IfcSpaceProgram RelatedSpaceProgram { get; set; }

        /// <summary>
        /// RelatingSpaceProgram
        /// The space program that de... (cont in xml)
        /// </summary>
        public IfcSpaceProgram RelatingSpaceProgram { get; set; }


        #region Overrides 
        /// <summary>
        /// Consumes attribute tokens in a fixed order: the base class's first, then the five
        /// attributes below. Each factory call moves position past what it read, so reordering
        /// these calls would hand tokens to the wrong attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            DailyInteraction = (IfcCountMeasure)IfcCountMeasure.GenerateIfcCountMeasureFromEntityTokenList(entityTokens, ref position); ;
            ImportanceRating = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position); ;
            LocationOfInteraction = (IfcSpatialStructureElement)IfcSpatialStructureElement.GenerateIfcSpatialStructureElementFromEntityTokenList(entityTokens, ref position); ;
            RelatedSpaceProgram = (IfcSpaceProgram)IfcSpaceProgram.GenerateIfcSpaceProgramFromEntityTokenList(entityTokens, ref position); ;
            RelatingSpaceProgram = (IfcSpaceProgram)IfcSpaceProgram.GenerateIfcSpaceProgramFromEntityTokenList(entityTokens, ref position); ;
        }
        #endregion

        #region Statics 
        ///<inheritdoc/>
        public static IFCBasicObject GenerateIfcRelInteractionRequirementsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // A null list, or a position at or past the end, yields null without moving position.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }
            // An optional-marked token stands for an absent value. It is stepped over and null is
            // returned, so a caller reading consecutive attributes stays aligned.
            if (entityTokens[position].IsOptional()) {
                position += 1; 
                return null;
            }
            string tokenString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(tokenString);
            // A matching type name means the parameter list is the following token, so position
            // steps past the name before the list is examined.
            if (typeString == "IFCRELINTERACTIONREQUIREMENTS") {
                position += 1;
            }
            else {
                // Otherwise the token is tried as a reference. For example, a token whose
                // reference index is 12 yields an empty instance holding reference 12 and consumes
                // just that one token. ResolveReferences later replaces it.
                int refIndex = IFCDataTransformation.GetReferenceIndex(tokenString);
                if (refIndex >= 0) {
                    position += 1;
                    return new IfcRelInteractionRequirements(new IFCObjectReference(refIndex));
                }
            }
            // When neither branch returned, the token at position must be a token list. That token
            // is either the one after the type name or the unmatched token itself. Anything else
            // gives null.
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) {
                return null;
            }
            IfcRelInteractionRequirements generatedEntity = new IfcRelInteractionRequirements(index);
            position += 1;
            int subPosition = 0;
            // Children are read with their own counter starting at 0. The outer position therefore
            // advances by one for the whole list, however many attributes it holds.
            generatedEntity.GenerateMembersFromEntityTokens(entityList.Children, ref subPosition);
            return generatedEntity;
        }
        #endregion

        #region Members 
        ///<inheritdoc/>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
            // With no dictionary, every attribute is left as it is, placeholders included.
            if (objectDictionary == null) {
                return;
            }
            // Base attributes are resolved first. Then each attribute of this class that is still
            // a placeholder is looked up by its reference index.
            base.ResolveReferences(objectDictionary);
            int refIndex = 0;
            // A non-select hit takes the stored object itself. The as cast yields null if that
            // object is of a different type.
            if (DailyInteraction != null && DailyInteraction.IsReference()) {
                refIndex = DailyInteraction.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (DailyInteraction.IsSelectType() == false) {
                        DailyInteraction = objectDictionary[refIndex] as IfcCountMeasure;
                    }
                    else {
                        // For a select type, a fresh instance is built with the reference index as
                        // its index and then resolved in turn, instead of taking the stored
                        // object.
                        DailyInteraction = new IfcCountMeasure(refIndex);
                        DailyInteraction.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // A reference index missing from the dictionary clears the attribute to null.
                    DailyInteraction = null;
                }
            }
            // The same look-up, replace-or-clear sequence repeats for each remaining attribute,
            // reusing refIndex.
            if (ImportanceRating != null && ImportanceRating.IsReference()) {
                refIndex = ImportanceRating.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (ImportanceRating.IsSelectType() == false) {
                        ImportanceRating = objectDictionary[refIndex] as IfcNormalisedRatioMeasure;
                    }
                    else {
                        ImportanceRating = new IfcNormalisedRatioMeasure(refIndex);
                        ImportanceRating.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    ImportanceRating = null;
                }
            }
            if (LocationOfInteraction != null && LocationOfInteraction.IsReference()) {
                refIndex = LocationOfInteraction.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (LocationOfInteraction.IsSelectType() == false) {
                        LocationOfInteraction = objectDictionary[refIndex] as IfcSpatialStructureElement;
                    }
                    else {
                        LocationOfInteraction = new IfcSpatialStructureElement(refIndex);
                        LocationOfInteraction.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    LocationOfInteraction = null;
                }
            }
            if (RelatedSpaceProgram != null && RelatedSpaceProgram.IsReference()) {
                refIndex = RelatedSpaceProgram.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (RelatedSpaceProgram.IsSelectType() == false) {
                        RelatedSpaceProgram = objectDictionary[refIndex] as IfcSpaceProgram;
                    }
                    else {
                        RelatedSpaceProgram = new IfcSpaceProgram(refIndex);
                        RelatedSpaceProgram.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    RelatedSpaceProgram = null;
                }
            }
            if (RelatingSpaceProgram != null && RelatingSpaceProgram.IsReference()) {
                refIndex = RelatingSpaceProgram.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (RelatingSpaceProgram.IsSelectType() == false) {
                        RelatingSpaceProgram = objectDictionary[refIndex] as IfcSpaceProgram;
                    }
                    else {
                        RelatingSpaceProgram = new IfcSpaceProgram(refIndex);
                        RelatingSpaceProgram.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    RelatingSpaceProgram = null;
                }
            }
        }
        #endregion
    } // IfcRelInteractionRequirements 
} // Mirilix.IFC
