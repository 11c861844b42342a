/*
 * Models a rectangular pyramid primitive by three positive length measures: XLength, YLength and
 * Height. The factory either returns a reference placeholder or unpacks the token list of
 * attributes. GenerateMembersFromEntityTokens reads the inherited solid primitive attributes first
 * and then the three lengths in declaration order. ResolveReferences then swaps each length that
 * is still a reference placeholder for the dictionary entry under its index, or null when there is
 * none.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRectangularPyramid : IfcCsgPrimitive3D
    {
        public IfcRectangularPyramid(int index = -1) : base(index)
        {
        }

        public IfcRectangularPyramid(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        
        // member definition
        public IfcPositiveLengthMeasure XLength { get; set; }
        public IfcPositiveLengthMeasure YLength { get; set; }
        /// <summary>
        /// Read last of the three; the order XLength, YLength, Height matches the order of
        /// attributes in the token list.
        /// </summary>
        public IfcPositiveLengthMeasure Height { get; set; }

        
        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
                
            // Inherited primitive attributes come before the lengths, so the base parse has to
            // move position past them before the lengths are read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);                

            // Position advances through the children with each call. An optional marker gives null
            // for that length and consumes one token, so later lengths still line up.
            XLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
            YLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
            Height = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index: -1);
        }

        public static IFCBasicObject GenerateIfcRectangularPyramidFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            
            // Only a matching type token is skipped; any other token that is not a reference must
            // itself be the attribute list.
            if (type == "IFCRECTANGULARPYRAMID")
            {
                ++position;                
            }
            else // try to resolve by reference or string/value
            {
                // A non-negative result means a reference index; a negative one means the token is
                // parsed as the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeString);
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    // Returns early with only the reference set; the three lengths stay null until
                    // the real object replaces this one.
                    return new IfcRectangularPyramid(new Data.IFCObjectReference(referenceIndex));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A non-list token ends parsing with null, having consumed at most the type token.
            if (tokenList == null)
                return null;

            IfcRectangularPyramid member = new IfcRectangularPyramid(index);            
            // Advances past the list once; its children are walked separately with subPosition.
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
            // Base resolution handles inherited members; the three lengths below follow one
            // pattern and are resolved independently.
            base.ResolveReferences(objectDictionary);

            // Holds the reference index of whichever length is being resolved and is overwritten
            // for each.
            int currentIndex = 0;
            if (this.XLength != null && this.XLength.IsReference())
            {
                currentIndex = this.XLength.ObjectReference.ReferenceIndex;
                // Success requires the index to be present. If it is absent, the length becomes
                // null; if the stored object is not a positive length measure, the cast makes it
                // null.
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    if (!this.XLength.IsSelectType())
                        this.XLength = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        // Select types get a fresh instance with that index, which then resolves
                        // against the same dictionary.
                        this.XLength = new IfcPositiveLengthMeasure(currentIndex);
                        this.XLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.XLength = null;
            }
            // YLength repeats the XLength steps; its value is replaced only when it is a
            // placeholder.
            if (this.YLength != null && this.YLength.IsReference())
            {
                currentIndex = this.YLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    if (!this.YLength.IsSelectType())
                        this.YLength = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.YLength = new IfcPositiveLengthMeasure(currentIndex);
                        this.YLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.YLength = null;
            }
            // Height is handled last in the same way; a concrete or null Height is left unchanged.
            if (this.Height != null && this.Height.IsReference())
            {
                currentIndex = this.Height.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(currentIndex))
                {
                    if (!this.Height.IsSelectType())
                        this.Height = objectDictionary[currentIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.Height = new IfcPositiveLengthMeasure(currentIndex);
                        this.Height.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Height = null;
            }            
        }        
    }
}
