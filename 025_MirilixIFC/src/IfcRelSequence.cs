/*
 * Parses a sequence relationship between two processes, with a lag time and a sequence type, and
 * later resolves all four attributes. After the base class reads its attributes, RelatingProcess,
 * RelatedProcess, TimeLag and SequenceType are read in that order, each by its own type factory
 * advancing the shared position. ResolveReferences swaps every attribute that is still a
 * placeholder for its dictionary object, or for null when the reference index is unknown. The
 * static factory takes one of three paths: it returns null for an optional token, a placeholder
 * for a reference token, or a full instance built from the parameter list that follows the type
 * name.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC {
    /// <summary>
    /// IfcRelSequence
    /// Instances of IfcRelSequenc... (cont in xml)
    /// </summary>
    /// <inheritdoc />
    public  class IfcRelSequence : IfcRelConnects {
        ///<inheritdoc/>
        public  IfcRelSequence(int index = -1) : base(index) {
        }
        ///<inheritdoc/>
        public  IfcRelSequence(IFCObjectReference objectReference) : base(objectReference) {
        }

        /// <summary>
        /// RelatingProcess
        /// </summary>
        public IfcProcess RelatingProcess { get; set; }

        /// <summary>
        /// RelatedProcess
        /// </summary>
        public IfcProcess RelatedProcess { get; set; }

        /// <summary>
        /// TimeLag
        /// Reports the actual lag time ... (cont in xml)
        /// </summary>
        public IfcTimeMeasure TimeLag { get; set; }

        /// <summary>
        /// SequenceType
        /// Reports the sequence type ... (cont in xml)
        /// </summary>
        public IfcSequenceEnum SequenceType { get; set; }


        #region Overrides 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }
            // Base attributes come first in the token list, so the base must read them before this
            // class's attributes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // RelatingProcess and RelatedProcess use the same factory, and only their order tells
            // them apart. Swapping these two lines would swap the processes.
            RelatingProcess = (IfcProcess)IfcProcess.GenerateIfcProcessFromEntityTokenList(entityTokens, ref position); ;
            RelatedProcess = (IfcProcess)IfcProcess.GenerateIfcProcessFromEntityTokenList(entityTokens, ref position); ;
            // TimeLag and SequenceType are read from the positions left by the processes, so each
            // must follow the one before it.
            TimeLag = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position); ;
            SequenceType = (IfcSequenceEnum)IfcSequenceEnum.GenerateIfcSequenceEnumFromEntityTokenList(entityTokens, ref position); ;
        }
        #endregion

        #region Statics 
        ///<inheritdoc/>
        public static IFCBasicObject GenerateIfcRelSequenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }
            // An optional token is stepped over and read as an absent sequence.
            if (entityTokens[position].IsOptional()) {
                position += 1; 
                return null;
            }
            string tokenString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(tokenString);
            // An exact match on IFCRELSEQUENCE means the next token holds the parameter list.
            if (typeString == "IFCRELSEQUENCE") {
                position += 1;
            }
            else {
                int refIndex = IFCDataTransformation.GetReferenceIndex(tokenString);
                if (refIndex >= 0) {
                    position += 1;
                    // For example, a token with reference index 7 yields an empty instance holding
                    // reference 7, to be replaced during resolution.
                    return new IfcRelSequence(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) {
                // Without a token list at this position, no instance is built.
                return null;
            }
            IfcRelSequence generatedEntity = new IfcRelSequence(index);
            position += 1;
            int subPosition = 0;
            // The attributes are read from the list's children with their own counter starting at
            // 0.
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
            // Each attribute is resolved only while it is still a placeholder; parsed objects are
            // left as they are.
            if (RelatingProcess != null && RelatingProcess.IsReference()) {
                refIndex = RelatingProcess.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (RelatingProcess.IsSelectType() == false) {
                        RelatingProcess = objectDictionary[refIndex] as IfcProcess;
                    }
                    else {
                        // For a select type, a new process is created from the reference index and
                        // resolved in turn.
                        RelatingProcess = new IfcProcess(refIndex);
                        RelatingProcess.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // An index missing from the dictionary sets the relating process to null.
                    RelatingProcess = null;
                }
            }
            if (RelatedProcess != null && RelatedProcess.IsReference()) {
                refIndex = RelatedProcess.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (RelatedProcess.IsSelectType() == false) {
                        RelatedProcess = objectDictionary[refIndex] as IfcProcess;
                    }
                    else {
                        RelatedProcess = new IfcProcess(refIndex);
                        RelatedProcess.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    RelatedProcess = null;
                }
            }
            // The lag time is looked up and replaced or cleared in the same way as the processes.
            if (TimeLag != null && TimeLag.IsReference()) {
                refIndex = TimeLag.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (TimeLag.IsSelectType() == false) {
                        TimeLag = objectDictionary[refIndex] as IfcTimeMeasure;
                    }
                    else {
                        TimeLag = new IfcTimeMeasure(refIndex);
                        TimeLag.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    TimeLag = null;
                }
            }
            // SequenceType is an object that can be null or a placeholder, so it goes through the
            // same resolution as the other attributes.
            if (SequenceType != null && SequenceType.IsReference()) {
                refIndex = SequenceType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex)) {
                    if (SequenceType.IsSelectType() == false) {
                        // The as cast yields null when the stored object is not an
                        // IfcSequenceEnum.
                        SequenceType = objectDictionary[refIndex] as IfcSequenceEnum;
                    }
                    else {
                        SequenceType = new IfcSequenceEnum(refIndex);
                        SequenceType.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // An unknown reference index leaves the sequence type null.
                    SequenceType = null;
                }
            }
        }
        #endregion
    } // IfcRelSequence 
} // Mirilix.IFC
