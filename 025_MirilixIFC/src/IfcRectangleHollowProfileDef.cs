/*
 * Adds wall thickness and two fillet radii to the rectangle profile, each held as a positive
 * length measure object. Parsing runs the inherited rectangle parse first, so XDim and YDim are
 * consumed before these three attributes are read in order from the same children list. After the
 * whole model is read, ResolveReferences swaps any reference placeholder for the object found
 * under that index in the dictionary. A missing index leaves the member null. An absent optional
 * attribute becomes null at parse time and is left alone during resolution.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRectangleHollowProfileDef : IfcRectangleProfileDef
    {
        public IfcRectangleHollowProfileDef(int index = -1) : base(index)
        {
        }

        public IfcRectangleHollowProfileDef(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        
        // member definition
        public IfcPositiveLengthMeasure WallThickness { get; set; }
        /// <summary>
        /// Null when the token stream carries the optional marker for this attribute; the same
        /// holds for OuterFilletRadius.
        /// </summary>
        public IfcPositiveLengthMeasure InnerFilletRadius { get; set; } // optional
        public IfcPositiveLengthMeasure OuterFilletRadius { get; set; } // optional

        
        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
                
            // The base parse consumes the inherited attributes and leaves the position at the wall
            // thickness token; reading in another order would assign values to the wrong members.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);                

            // Each call may return a value object, a reference placeholder or null, and the cast
            // accepts all three; each call also advances the shared position.
            WallThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
            InnerFilletRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
            OuterFilletRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
        }

        public static IFCBasicObject GenerateIfcRectangleHollowProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // optional member, skip it and return null
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            
            string typeString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(typeString);
            
            if (type == "IFCRECTANGLEHOLLOWPROFILEDEF")
            {
                // Only the type token is skipped here; the attribute list is expected in the very
                // next token.
                ++position;                
            }
            else // try to resolve by reference or string/value
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeString);
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    // The placeholder has no members set; its reference is replaced by the real
                    // object when ResolveReferences runs on the owning object.
                    return new IfcRectangleHollowProfileDef(new Data.IFCObjectReference(referenceIndex));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            // Built only after the list is confirmed, so a malformed token produces null, not a
            // half-filled profile.
            IfcRectangleHollowProfileDef member = new IfcRectangleHollowProfileDef(index);            
            ++position;
            
            int subPosition = 0;
            member.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return member;
        }

        // override to resolve all references this type contains
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;            
            // Inherited members are resolved first; the three members below are then handled
            // independently in the same way.
            base.ResolveReferences(objectDictionary);

            // Reused for each member; it only holds the index of the placeholder currently being
            // replaced.
            int currentIndex = 0;
            if (this.WallThickness != null && this.WallThickness.IsReference())
            {
                currentIndex = this.WallThickness.ObjectReference.ReferenceIndex;
                // An index missing from the dictionary sets the member to null. An entry of
                // another type also ends up null, through the as cast below.
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    // Non-select references take the stored object itself, so several owners can
                    // end up sharing one instance.
                    if (!this.WallThickness.IsSelectType())
                        this.WallThickness = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        // For a select type a new instance carrying the index is made and asked to
                        // resolve itself against the same dictionary.
                        this.WallThickness = new IfcPositiveLengthMeasure(currentIndex);
                        this.WallThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.WallThickness = null;
            }
            if (this.InnerFilletRadius != null && this.InnerFilletRadius.IsReference())
            {
                currentIndex = this.InnerFilletRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    if (!this.InnerFilletRadius.IsSelectType())
                        this.InnerFilletRadius = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.InnerFilletRadius = new IfcPositiveLengthMeasure(currentIndex);
                        this.InnerFilletRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.InnerFilletRadius = null;
            }
            // The outer radius follows the same rule: it is replaced only when it is a
            // placeholder, while null or already concrete values are kept.
            if (this.OuterFilletRadius != null && this.OuterFilletRadius.IsReference())
            {
                currentIndex = this.OuterFilletRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    if (!this.OuterFilletRadius.IsSelectType())
                        this.OuterFilletRadius = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.OuterFilletRadius = new IfcPositiveLengthMeasure(currentIndex);
                        this.OuterFilletRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.OuterFilletRadius = null;
            }            
        }        
    }
}
