/*
 * Describes a rectangular profile by two positive length measures, XDim and YDim, read after the
 * inherited parameterized profile attributes. The factory either returns a reference placeholder
 * or finds the attribute token list and parses its children from position 0. ResolveReferences
 * later replaces each dimension that is a placeholder with the object stored under its index. For
 * example, a placeholder for index 12 becomes dictionary[12] when that entry is a positive length
 * measure, and becomes null otherwise.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRectangleProfileDef : IfcParameterizedProfileDef
    {
        public IfcRectangleProfileDef(int index = -1) : base(index)
        {
        }

        public IfcRectangleProfileDef(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        
        // member definition
        public IfcPositiveLengthMeasure XDim { get; set; }
        /// <summary>
        /// Together with XDim, read directly after the inherited attributes; subclasses such as the
        /// hollow profile rely on these two being consumed here.
        /// </summary>
        public IfcPositiveLengthMeasure YDim { get; set; }

        
        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
                
            // Inherited attributes precede the dimensions in the children list, so the base parse
            // must run first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);                

            // Each factory call moves position past what it reads, so XDim and YDim take
            // consecutive attributes; an optional marker here gives a null dimension.
            XDim = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
            YDim = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
        }

        public static IFCBasicObject GenerateIfcRectangleProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            
            // The matching type token is skipped so the following token, the attribute list, can
            // be unpacked.
            if (type == "IFCRECTANGLEPROFILEDEF")
            {
                ++position;                
            }
            else // try to resolve by reference or string/value
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeString);
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    // The dimensions are filled only after references are resolved; until then
                    // this object has only its reference.
                    return new IfcRectangleProfileDef(new Data.IFCObjectReference(referenceIndex));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a list there is nothing to parse, so null is returned and no instance is
            // created.
            if (tokenList == null)
                return null;

            IfcRectangleProfileDef member = new IfcRectangleProfileDef(index);            
            ++position;
            
            int subPosition = 0;
            // subPosition is local, so the outer position has already moved past the whole list
            // regardless of how many children are read.
            member.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return member;
        }

        // override to resolve all references this type contains
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;            
            // Base members are resolved first; then each dimension is resolved on its own, so one
            // failure does not affect the other.
            base.ResolveReferences(objectDictionary);

            int currentIndex = 0;
            if (this.XDim != null && this.XDim.IsReference())
            {
                currentIndex = this.XDim.ObjectReference.ReferenceIndex;
                // A lookup miss clears the dimension to null, not leaving the unresolved
                // placeholder in place.
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    // The as cast yields null if the stored object is of another type.
                    if (!this.XDim.IsSelectType())
                        this.XDim = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.XDim = new IfcPositiveLengthMeasure(currentIndex);
                        this.XDim.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.XDim = null;
            }
            // YDim goes through the same steps as XDim, using the shared currentIndex.
            if (this.YDim != null && this.YDim.IsReference())
            {
                currentIndex = this.YDim.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    if (!this.YDim.IsSelectType())
                        this.YDim = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.YDim = new IfcPositiveLengthMeasure(currentIndex);
                        this.YDim.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.YDim = null;
            }            
        }        
    }
}
