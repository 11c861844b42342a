/*
 * Parses an IfcColourRgb entity. After the inherited Name, it reads three normalised ratio
 * measures, Red, Green and Blue, in that order from the same child list. The static generator
 * returns a placeholder for a reference token, or steps into the bracketed list and parses it from
 * a fresh counter. ResolveReferences first resolves the inherited members, then handles each
 * channel separately: it swaps a placeholder for its dictionary entry, or clears the channel when
 * the index is unknown.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcColourRgb : IfcColourSpecification
    {
        public IfcColourRgb(int index = INVALID_INDEX) : base(index)
        {
        }
        
        public IfcColourRgb(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        ///<summary>
        ///Member of IfcColourRgb
        ///Intensity of red in color as a ratio in the range (0,1) 
        ///</summary>
        public IfcNormalisedRatioMeasure Red { get; set; }
        ///<summary>
        ///Member of IfcColourRgb
        ///Intensity of green in color as a ratio in the range (0,1) 
        ///</summary>
        public IfcNormalisedRatioMeasure Green { get; set; }
        ///<summary>
        ///Member of IfcColourRgb
        ///Intensity of blue in color as a ratio in the range (0,1) 
        ///</summary>
        public IfcNormalisedRatioMeasure Blue { get; set; }

        /// <summary>
        /// Members are read in a fixed order, and each one starts where the previous left position.
        /// Swapping two of these calls would put one channel's value into another.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            // The base call reads Name first, so the channels come after it in the child list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            #region * Red = 12

            // Whatever the measure generator returns, null included, becomes Red, and Green is
            // then read from the advanced position.
            Red = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);

            #endregion * Red        
            #region * Green = 13

            // Green starts at the position that Red's generator left behind.
            Green = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);

            #endregion * Green        
            #region * Blue = 14

            // Blue is last; nothing else is read from the child list after it.
            Blue = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);

            #endregion * Blue        
        }

        /// <summary>
        /// Returns null for a null list, an out-of-range position, an optional token or a missing
        /// child list. Returns a placeholder for a reference and a populated colour otherwise.
        /// </summary>
        public static IFCBasicObject GenerateIfcColourRgbFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted colour consumes its token and returns null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }           

            #region * check type and jump
           
            var reference = entityTokens[position].EntityTokenBuffer;            
            var type = IFCDataTransformation.GetType(reference);
            // A typed entity continues to the child list on the next token.
            if (type == "IFCCOLOURRGB")
            {
                position++;
            }
            else
            { 
                // A non-negative index marks the token as a link to another entity, to be resolved
                // later.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcColourRgb(new IFCObjectReference(indexValue));
                }
            }

            #endregion * check is reference

            // jump to s with content
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            // No child list means there are no channel values to read, so null is returned.
            if (null == tokenList)
            {
                return null;
            }
            

            // do the generation
            var rst = new IfcColourRgb(index);
            // Skips the child list in the outer token list; the channels are read inside it from
            // zero.
            position++; // from x tp ((xxx,yyy))
            int tempPosition = 0;
            rst.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPosition);

            #endregion * sanify check

            return rst;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            // Resolves Name through IfcColourSpecification before the channels.
            base.ResolveReferences(objectDictionary);

            int type_index = 0;

            #region * Member of IfcColourRgb

            #region * Red = 12
            // An inline value is not a reference, so only placeholders are looked up.
            if (Red != null && Red.IsReference())
            {
                type_index = Red.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(type_index))
                {
                    if (!Red.IsSelectType())
                    {
                        // The cast gives null when the stored object is not an
                        // IfcNormalisedRatioMeasure.
                        Red = objectDictionary[type_index] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        // For a select type, a new measure object carrying the index is created
                        // and resolved against the same dictionary.
                        Red = new IfcNormalisedRatioMeasure(type_index);
                        Red.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown index clears Red instead of keeping the placeholder.
                    Red = null;
                }
            }
            #endregion * Red
            #region * Green = 13
            // Each channel is handled on its own, so a missing Red does not affect Green.
            if (Green != null && Green.IsReference())
            {
                type_index = Green.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(type_index))
                {
                    if (!Green.IsSelectType())
                    {
                        Green = objectDictionary[type_index] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        Green = new IfcNormalisedRatioMeasure(type_index);
                        Green.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // Clears Green only; Blue is still checked below.
                    Green = null;
                }
            }
            #endregion * Green
            #region * Blue = 14
            // Blue follows the same rule: placeholders only, looked up by their own index.
            if (Blue != null && Blue.IsReference())
            {
                type_index = Blue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(type_index))
                {
                    if (!Blue.IsSelectType())
                    {
                        Blue = objectDictionary[type_index] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        Blue = new IfcNormalisedRatioMeasure(type_index);
                        Blue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown index leaves Blue null.
                    Blue = null;
                }
            }
            #endregion * Blue

            #endregion * Member of IfcColourRgb
        }  
    }
}
