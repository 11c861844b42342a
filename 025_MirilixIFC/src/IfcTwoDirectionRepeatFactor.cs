/*
 * Extends the one-direction repeat factor with a second repeat vector. The generator skips a
 * matching header or returns a reference placeholder, creates the object from the member list, and
 * passes the list's children to GenerateMembersFromEntityTokens. That method lets the base read
 * the inherited attributes before reading SecondRepeatFactor. ResolveReferences, called once all
 * objects are indexed in a dictionary, replaces a reference placeholder in SecondRepeatFactor with
 * the stored vector.
 */
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcTwoDirectionRepeatFactor = ENTITY
    ///                                IfcOneDirectionRepeatFactor
    /// SUBTYPE OF(IfcOneDirectionRepeatFactor);
    ///  SecondRepeatFactor : IfcVector;
    /// END_ENTITY; { 1 2 4 = IFCTWODIRECTIONREPEATFACTOR(IFCVECTOR(IFCDIRECTION((0.953198879263689,0.302512489323839),2.),1.05549490279111),IFCVECTOR(IFCDIRECTION((0.3025125,0.9531989),2.),1.47571690562746));
    /// </summary>
    public class IfcTwoDirectionRepeatFactor : IfcOneDirectionRepeatFactor
    {
        #region Constructors

        public IfcTwoDirectionRepeatFactor(int index = -1)
            : base(index)
        {
        }

        public IfcTwoDirectionRepeatFactor(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion Constructors

        #region Attributes

        /// <summary>
        /// Holds the parsed vector, a placeholder until resolution, or null when the value was
        /// absent or unresolved.
        /// </summary>
        public IfcVector SecondRepeatFactor { get; set; }

        #endregion Attributes

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // The second vector follows every inherited attribute in the list, so the base call
            // must come first and leave position on it.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // IfcOneDirectionRepeatFactor

            // SecondRepeatFactor:IfcVector;
            SecondRepeatFactor = IfcVector.GenerateIfcVectorFromEntityTokenList(entityTokens, ref position) as IfcVector;
        }

        /// <summary>
        /// Returns null at the end of the list or for a non-list member token; an optional token is
        /// consumed and also gives null. Example: with a header at 2 and the list at 3, position
        /// ends at 4 and the result carries index.
        /// </summary>
        public static new IFCBasicObject GenerateIfcTwoDirectionRepeatFactorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);
            if (tokenType == @"IFCTWODIRECTIONREPEATFACTOR")
            { // skip the token, it is just the header
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTwoDirectionRepeatFactor(new IFCObjectReference(referenceIndex));
                }
            }

            // Generate the member list
            IFCEntityTokenList members = entityTokens[position] as IFCEntityTokenList;
            // Position stays on the non-list token, after any header that was skipped.
            if (null == members)
            {
                return null;
            }

            IfcTwoDirectionRepeatFactor ret = new IfcTwoDirectionRepeatFactor(index);
            position++;

            // The list's children get their own counter, so vectors nested inside them do not move
            // the outer position.
            int memberPosition = 0;
            ret.GenerateMembersFromEntityTokens(members.Children, ref memberPosition);

            return ret;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // Only atom / enumeration class hold a m_oObjectReference member
            // and thus requires resolving. All non-atom / non-enum classes
            // only hold the actual typed members.
            int referenceIndex = 0;
            // Only placeholders are touched; a vector parsed inline keeps its value.
            if (null != SecondRepeatFactor && SecondRepeatFactor.IsReference())
            {
                referenceIndex = SecondRepeatFactor.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!SecondRepeatFactor.IsSelectType())
                    {
                        // An entry of another type becomes null through the as cast.
                        SecondRepeatFactor = objectDictionary[referenceIndex] as IfcVector;
                    }
                    else
                    {
                        SecondRepeatFactor = new IfcVector(referenceIndex);
                        SecondRepeatFactor.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index with no dictionary entry clears the attribute rather than keeping
                    // the placeholder.
                    SecondRepeatFactor = null;
                }
            }
        }
    }
}
