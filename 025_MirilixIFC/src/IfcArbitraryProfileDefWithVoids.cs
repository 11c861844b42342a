using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //The IfcArbitraryProfileDefWithVoids shall be used to define arbitrary profile defined by adding a number of internal voids to an outer boundary.
    //NOTE As an IfcArbitraryProfileDefWithVoids is defined by defining the outer closed curve, a horizontal projection of an element by the IfcArbitraryProfileDefWithVoids 
    //shall not contain holes unless it is a composite using a composite profile definition. There is no implied behaviour of adding, or filling, or subtracting elements
    //within a hole. They clearly represent an inner void.
    public class IfcArbitraryProfileDefWithVoids : IfcArbitraryClosedProfileDef
    {
        public IfcArbitraryProfileDefWithVoids(int index = -1)
            : base(index)
        {
        }

        public IfcArbitraryProfileDefWithVoids(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #region Attributes

        // The inner voids defining this profile. The lists of inner curves together with the outer boundary shall not overlap with each other.
        public List<IfcCurve> InnerCurves { get; set; } // SET [0:?] OF IfcCurve;

        #endregion

        /// <summary>
        /// Reads the inherited attributes first, then exactly one token, which must be a list of
        /// the inner curves. If that token is not a list, the position still advances past it and
        /// InnerCurves stays empty.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;              
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            int loopCount = 0;
            int LoopMemberCount = 0;
            int i = 0;
            
            IFCEntityTokenList eT = null;

            // Always set, even when no void list is found, so ResolveReferences sees an empty list
            // rather than null.
            InnerCurves = new List<IfcCurve>();

            eT = entityTokens[position++] as IFCEntityTokenList;
            if (eT != null && eT.Children != null)
            {
                i = 0;
                LoopMemberCount = 0;
                loopCount = eT.Children.Count();
                // The loop runs at most once per child, and it also stops when the curve parser
                // has moved i past the end. A child that the parser skips without producing a
                // curve still adds a null entry.
                while (LoopMemberCount++ < loopCount && i < loopCount)
                {
                    IfcCurve curve = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(eT.Children, ref i);
                    InnerCurves.Add(curve);
                }
            }
        }

        /// <summary>
        /// Returns null for an optional token, a bare reference object for a previously captured
        /// entity, or a fully parsed instance. The position always ends just past what was
        /// consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcArbitraryProfileDefWithVoidsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            // ***** Parse the header; Make sure that this is the right Entity type

            string tempString = entityTokens[position].EntityTokenBuffer;
            string strParseName = IFCDataTransformation.GetType(tempString);            
            if (strParseName == "IFCARBITRARYPROFILEDEFWITHVOIDS") position++;
            else
            {
                // ...and/or this Entity has been previously captured, the tempString may be reference Index to the previously captured entity,
                // sans IFCTYPE, in which case we can bank an instance of that Entity Type
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tempString);
                // A reference produces a placeholder holding only the index. ResolveReferences of
                // the owning object replaces it later.
                if(referenceIndex >= 0)
                {
                    position++; // use this instance of the token;
                    return new IfcArbitraryProfileDefWithVoids(new IFCObjectReference(referenceIndex));
                }
            }


            // The header token has been consumed here, so the next token must be the attribute
            // list. If the header matched neither the type name nor a reference, this reads the
            // current token as the list.
            IFCEntityTokenList eT = entityTokens[position] as IFCEntityTokenList;
            if (eT == null) return null;

            IfcArbitraryProfileDefWithVoids newObj = new IfcArbitraryProfileDefWithVoids(index);
            position++; 
            int i = 0;
            newObj.GenerateMembersFromEntityTokens(eT.Children, ref i);

            return newObj;
        }


        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int lookupIndex = 0;


            if (InnerCurves != null)
            {
                // The count is taken once before the loop. Each entry is replaced in place, so the
                // count stays the same and the other entries keep their order.
                for (int i = InnerCurves.Count, k = 0; k < i; k++)
                {
                    if (InnerCurves[k] != null && InnerCurves[k].IsReference())
                    {
                        lookupIndex = InnerCurves[k].ObjectReference.ReferenceIndex;
                        IfcCurve tempObj = null;
                        if (objectDictionary.ContainsKey(lookupIndex))
                        {
                            if (!InnerCurves[k].IsSelectType()) tempObj = objectDictionary[lookupIndex] as IfcCurve;
                            else
                            {
                                // A select type cannot be taken directly from the dictionary as
                                // IfcCurve, so a new wrapper is built and resolved against the
                                // same dictionary.
                                tempObj = new IfcCurve(lookupIndex);
                                tempObj.ResolveReferences(objectDictionary);
                            }
                        }
                        // An entry whose index is not in the dictionary becomes null instead of
                        // staying a reference.
                        InnerCurves.RemoveAt(k);
                        InnerCurves.Insert(k, tempObj);
                    }
                }
            }
        }
    }
}
