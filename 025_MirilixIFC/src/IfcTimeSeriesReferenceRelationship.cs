/*
 * Reads an IFC time-series reference relationship from parsed entity tokens and later swaps its
 * placeholder references for the real objects. The static factory checks the token at the shared
 * position and returns one of three things: nothing for an optional token, a reference-only object
 * for an instance reference, or a fully parsed object. A full parse reads the inherited attributes
 * first, then the referenced time series, then a nested list of document selects.
 * ResolveReferences must run after every object is in the index-keyed dictionary, because it looks
 * up each reference index there.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using System.Linq;
using System;

namespace Mirilix.IFC
{
    public class IfcTimeSeriesReferenceRelationship : IFCBasicObject
    {

        public IfcTimeSeriesReferenceRelationship(int index = -1) : base(index) { }
        public IfcTimeSeriesReferenceRelationship(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcTimeSeries ReferencedTimeSeries { get; set; }

        public List<IfcDocumentSelect> TimeSeriesReferences { get; set; }


        /// <summary>
        /// Attributes are read in declaration order from the shared position: base attributes
        /// first, then ReferencedTimeSeries, then the list token, so reordering these calls would
        /// shift every later attribute.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The time-series factory advances position past whatever it consumes, including a
            // single optional token, in which case ReferencedTimeSeries stays null.
            ReferencedTimeSeries = (IfcTimeSeries)IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position);

            int count = 0;
            int subCount = 0;
            int tempCount = 0;

            IFCEntityTokenList list = null;

            TimeSeriesReferences = new List<IfcDocumentSelect>();

            // Position moves past this token even when it is not a list, so a non-list token
            // leaves TimeSeriesReferences empty rather than null.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                count = 0;
                tempCount = 0;
                subCount = list.Children.Count();
                // The child factory advances count, and tempCount caps the loop at one pass per
                // child so it ends even if a call leaves count unchanged; e.g. three one-token
                // children move count 0→1→2→3 and add three entries.
                while((tempCount++ < subCount) && (count < subCount))
                {
                    // An optional child makes the factory return null, which is still added so
                    // that entries keep their positions.
                    IfcDocumentSelect temp = (IfcDocumentSelect)IfcDocumentSelect.GenerateIfcDocumentSelectFromEntityTokenList(list.Children,ref count);
                    TimeSeriesReferences.Add(temp);
                }
                
            }
            
        }



        public static IFCBasicObject GenerateIfcTimeSeriesReferenceRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a position past the end returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);

            if (typeStr == "IFCTIMESERIESREFERENCERELATIONSHIP")
            {
                position++;
            }
            else
            {
                // When the token is not this type's name but carries a reference index of zero or
                // more, only a placeholder holding that index is returned; ResolveReferences
                // replaces it later.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTimeSeriesReferenceRelationship(new IFCObjectReference(referenceIndex));
                }
            }


            // When the token is neither the type name nor a reference, the current token itself is
            // tried as the attribute list; if it is not a list, null is returned and position is
            // not advanced.
            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) { return null; }

            IfcTimeSeriesReferenceRelationship retStruct = new IfcTimeSeriesReferenceRelationship(index);
            position++;
            int count = 0;
            // Members are read from the list's children with a fresh index starting at 0, while
            // the outer position has already stepped past the whole list.
            retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
            return retStruct;
        }



        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int referIndex = 0;


            if (ReferencedTimeSeries != null && ReferencedTimeSeries.IsReference())
            {
                referIndex = ReferencedTimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referIndex))
                {
                    // A non-select reference is taken straight from the dictionary; a select-type
                    // reference gets a new instance with that index, which then resolves its own
                    // members.
                    if (!ReferencedTimeSeries.IsSelectType())
                    {
                        ReferencedTimeSeries = objectDictionary[referIndex] as IfcTimeSeries;
                    }
                    else
                    {
                        ReferencedTimeSeries = new IfcTimeSeries(referIndex);
                        ReferencedTimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference index missing from the dictionary clears the field to null
                    // instead of keeping the placeholder.
                    ReferencedTimeSeries = null;
                }
            }


            if (TimeSeriesReferences != null)
            { 
                
                for (int i = TimeSeriesReferences.Count, count = 0; count < i; count++)
                {
                    
                    if (TimeSeriesReferences[count] != null && TimeSeriesReferences[count].IsReference())
                    {
                        
                        referIndex = TimeSeriesReferences[count].ObjectReference.ReferenceIndex;
                                IfcDocumentSelect tempIfcDocumentSelect = null;
                        if (objectDictionary.ContainsKey(referIndex))
                        { 
                            if (!TimeSeriesReferences[count].IsSelectType())
                            {
                                tempIfcDocumentSelect = objectDictionary[referIndex] as IfcDocumentSelect;
                            }
                            else
                            {
                                tempIfcDocumentSelect = new IfcDocumentSelect(referIndex);
                                tempIfcDocumentSelect.ResolveReferences(objectDictionary);
                            }
                        }

                        // Each entry is replaced at the same index, so order and count stay the
                        // same and the bound i taken before the loop stays valid; an unresolved
                        // reference becomes a null entry.
                        TimeSeriesReferences.RemoveAt(count);
                        TimeSeriesReferences.Insert(count, tempIfcDocumentSelect);
                    }
                }
            } 
        }


    }
}
