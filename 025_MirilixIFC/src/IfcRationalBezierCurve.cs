/*
 * Extends the Bezier curve parse with a list of weights read as doubles. The factory either
 * returns a reference placeholder or locates the token list holding the entity's attributes and
 * hands its children to GenerateMembersFromEntityTokens. That method reads the inherited members
 * first and then the weights list. Reference resolution adds nothing of its own, because the
 * weights are plain numbers.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRationalBezierCurve : IfcBezierCurve
    {
        public IfcRationalBezierCurve(int index = -1) : base(index)
        {
        }

        public IfcRationalBezierCurve(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        
        // member definition
        public List<double> WeightsData { get; set; } // list member

        
        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
                
            // Inherited curve members come first in the children, and the weights list is the
            // token right after them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);                
            
            // list member
            int startPosition = 0;
            int memberCountInList = 0;
            int maxMemberCount = 0;
            IFCEntityTokenList tokenList = null;

            // Replaced on every parse, so an earlier list is never appended to; it stays empty if
            // the token is not a list.
            WeightsData = new List<double>();

            // The position moves on by one even when this token is not a list, so any later reads
            // stay aligned.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            
            if (tokenList != null && tokenList.Children != null)
            {
                startPosition = 0;
                memberCountInList = 0;
                maxMemberCount = tokenList.Children.Count();
                // memberCountInList caps the loop at the child count, even if Convert2Double fails
                // to move startPosition. With three children, at most three weights are read, and
                // reading stops early once startPosition reaches the end.
                while (memberCountInList++ < maxMemberCount && startPosition < maxMemberCount)
                {
                    double tempValue = IFCDataTransformation.Convert2Double(tokenList.Children, ref startPosition);
                    WeightsData.Add(tempValue);
                }
            }
        }

        public static IFCBasicObject GenerateIfcRationalBezierCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            
            // With a matching type token the attribute list follows it; otherwise, unless it is a
            // reference, the current token itself must be the list.
            if (type == "IFCRATIONALBEZIERCURVE")
            {
                ++position;                
            }
            else // try to resolve by reference or string/value
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeString);
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    return new IfcRationalBezierCurve(new Data.IFCObjectReference(referenceIndex));
                }
            }
            
            // A non-list token yields null, and no instance is built; only the type token, if
            // present, has been consumed.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRationalBezierCurve member = new IfcRationalBezierCurve(index);            
            // The outer position steps past the list as a whole; the attributes inside are walked
            // with subPosition, starting at 0.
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
            // Only inherited members can hold references; WeightsData needs no resolution.
            base.ResolveReferences(objectDictionary);        
        }
    }
}
