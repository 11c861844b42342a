/*
 * Builds an IfcTrapeziumProfileDef from parsed tokens and later resolves its four dimension
 * attributes. GenerateIfcTrapeziumProfileDefFromEntityTokenList accepts a type-name token followed
 * by an attribute list, a bare list, or a reference index. For a list it walks the children with
 * GenerateMembersFromEntityTokens: the base profile attributes come first, then BottomXDim,
 * TopXDim, YDim and TopXOffset in that fixed order. ResolveReferences then replaces any attribute
 * that is still a reference with the object of that index from the dictionary, or with null if
 * none exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC { 
    // ENTITY DEFINITION
    public class IfcTrapeziumProfileDef : IfcParameterizedProfileDef {
        //Constructors
        public IfcTrapeziumProfileDef(Int32 index = -1) : base(index) { }
        /// <summary>
        /// Reference placeholder. All four dimensions stay unset on it.
        /// </summary>
        public IfcTrapeziumProfileDef(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// BottomXDim, TopXDim and YDim are all read as IfcPositiveLengthMeasure. Swapping their
        /// order in the parser would silently assign one dimension's token to another.
        /// </summary>
        public IfcPositiveLengthMeasure BottomXDim { get; set; }
        public IfcPositiveLengthMeasure TopXDim { get; set; }
        public IfcPositiveLengthMeasure YDim { get; set; }
        /// <summary>
        /// Unlike the three dimensions above, TopXOffset is read as the general IfcLengthMeasure
        /// rather than the positive variant.
        /// </summary>
        public IfcLengthMeasure TopXOffset { get; set; }

        //Populate this entity with data
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) return;
            // Base attributes must be read first. After them the four dimension tokens follow in
            // order, each Generate call moving position forward. An optional-marked token sets
            // that dimension to null and uses one token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            BottomXDim = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            TopXDim = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            YDim = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            // TopXOffset is read last, so it takes the token right after YDim.
            TopXOffset = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }
        //Returns an entity based on the current position, and increments the position to point to the next element in the token list.  Implement as static function
        public static IFCBasicObject GenerateIfcTrapeziumProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1) {
            if((entityTokens == null) || (position >= entityTokens.Count)) return null;
            // An optional-marked token means the profile itself is absent: null is returned and
            // one token is used.
            if(entityTokens[position].IsOptional()) { position ++; return null; }
            string nextEntityTokenName = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(nextEntityTokenName); 
            // A matching type name is skipped so the following token is read as the list.
            // Otherwise, if no reference is found, the current token must already be the list.
            if(type == "IFCTRAPEZIUMPROFILEDEF")
                position ++;
            else {
                int objTokenIndex = IFCDataTransformation.GetReferenceIndex(nextEntityTokenName);
                // A reference index of 0 or more returns a placeholder and uses only that one
                // token.
                if(objTokenIndex >= 0) { position ++; return new IfcTrapeziumProfileDef(new IFCObjectReference(objTokenIndex)); }
            }
            IFCEntityTokenList subList = entityTokens[position] as IFCEntityTokenList;
            if(subList == null) return null;
            IfcTrapeziumProfileDef newIfcTrapeziumProfileDef = new IfcTrapeziumProfileDef(index);
            // Only the list token is used from the outer list. Its children are walked with
            // anotherpos from 0, so the outer position moves by one regardless of how many
            // attributes the list holds.
            position ++;
            int anotherpos = 0;
            newIfcTrapeziumProfileDef.GenerateMembersFromEntityTokens(subList.Children, ref anotherpos);
            return newIfcTrapeziumProfileDef;
        }
        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) return;
            // Base references are resolved first, then the four dimensions in declaration order.
            // Each dimension is handled independently, so a failed lookup clears only that
            // dimension.
            base.ResolveReferences(objectDictionary);
            Int32 refIndex = 0;
            if (BottomXDim != null && BottomXDim.IsReference()) {
                refIndex = BottomXDim.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex)) {
                    // A non-select dimension takes the dictionary object through an as cast,
                    // giving null if that object is of another type. A select-type dimension is
                    // rebuilt with the index and resolved recursively.
                    if(!BottomXDim.IsSelectType()) BottomXDim = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    else { BottomXDim = new IfcPositiveLengthMeasure(refIndex); BottomXDim.ResolveReferences(objectDictionary); }
                }
                else BottomXDim = null;
            }
            if (TopXDim != null && TopXDim.IsReference()) {
                refIndex = TopXDim.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex)) {
                    if(!TopXDim.IsSelectType()) TopXDim = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    else { TopXDim = new IfcPositiveLengthMeasure(refIndex); TopXDim.ResolveReferences(objectDictionary); }
                }
                else TopXDim = null;
            }
            if (YDim != null && YDim.IsReference()) {
                refIndex = YDim.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex)) {
                    if(!YDim.IsSelectType()) YDim = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    else { YDim = new IfcPositiveLengthMeasure(refIndex); YDim.ResolveReferences(objectDictionary); }
                }
                else YDim = null;
            }
            // TopXOffset is looked up and cast as IfcLengthMeasure, matching the type it was
            // parsed with.
            if (TopXOffset != null && TopXOffset.IsReference()) {
                refIndex = TopXOffset.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex)) {
                    if(!TopXOffset.IsSelectType()) TopXOffset = objectDictionary[refIndex] as IfcLengthMeasure;
                    else { TopXOffset = new IfcLengthMeasure(refIndex); TopXOffset.ResolveReferences(objectDictionary); }
                }
                else TopXOffset = null;
            }
        }
    }
}
