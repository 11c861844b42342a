/*
 * Parses a sound value entity from a tokenised record, and later swaps reference placeholders in
 * its three attributes for the parsed objects they point to. The static generator returns either a
 * placeholder that holds only a reference number, or an instance filled from the child tokens of
 * an attribute list. Filling reads the inherited attributes first, then the time series, the
 * frequency and the single value, in that order. ResolveReferences must run after every record has
 * been parsed into a dictionary keyed by reference number.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSoundValue : IfcPropertySetDefinition
    {
        /// <summary>
        /// The index defaults to -1 and is handed to the base class; the generator passes its own
        /// index argument through here.
        /// </summary>
        public IfcSoundValue(int index = -1) : base(index)
        {

        }
        /// <summary>
        /// Builds an unresolved placeholder that carries only a reference; ResolveReferences on the
        /// owning object later replaces it.
        /// </summary>
        public IfcSoundValue(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcTimeSeries SoundLevelTimeSeries { get; set; }

        public IfcFrequencyMeasure Frequency { get; set; }

        public IfcDerivedMeasureValue SoundLevelSingleValue { get; set; }

        /// <summary>
        /// Each generator call reads from position and advances it past the tokens it consumes, so
        /// the calls must follow the record's attribute order, with the base class attributes
        /// first; a null list leaves every attribute unchanged.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            SoundLevelTimeSeries = (IfcTimeSeries) IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position );
            Frequency = (IfcFrequencyMeasure) IfcFrequencyMeasure.GenerateIfcFrequencyMeasureFromEntityTokenList(entityTokens, ref position );
            SoundLevelSingleValue = (IfcDerivedMeasureValue) IfcDerivedMeasureValue.GenerateIfcDerivedMeasureValueFromEntityTokenList(entityTokens, ref position );
        }

        public static IFCBasicObject GenerateIfcSoundValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null or exhausted list returns null and leaves position unchanged.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            //OPTIONAL
            if (entityTokens[position].IsOptional())
            {
                // An optional token is consumed, so the caller's next attribute starts at the
                // following token.
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);


            // A token naming this entity type is skipped, so the token after it is read as the
            // attribute list.
            if (type == "IFCSOUNDVALUE")
            {
                position++;
                
            }
            else
            {
                //Has Reference
                        int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                        // Any other token that carries a reference number of 0 or more is consumed
                        // and returned as a placeholder to be resolved later.
                        if (refIndex >= 0)
                        {
                            position++;
                            return new IfcSoundValue(new IFCObjectReference(refIndex));
                        }
            }


            // When the type did not match and there was no reference, the current token itself is
            // tried as the attribute list.
            IFCEntityTokenList refTokenListBase = entityTokens[position] as IFCEntityTokenList;

            if (refTokenListBase == null)
            {
                // A token that is not a list yields null, and this step does not move position.
                return null;
            }
            IfcSoundValue returnObject = new IfcSoundValue(index);
            position++;
            // The child tokens are indexed from zero on their own, while the outer position moves
            // past the whole list in one step.
            int newPosition = 0;

            returnObject.GenerateMembersFromEntityTokens(refTokenListBase.Children, ref newPosition);
            return returnObject;

        }

        /// <summary>
        /// Returns at once for a null dictionary; otherwise, after the inherited attributes, each
        /// attribute that is still a reference placeholder is replaced in turn.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);
            int refNumber = 0;

                    if (SoundLevelTimeSeries != null && SoundLevelTimeSeries.IsReference())
        {
            refNumber = SoundLevelTimeSeries.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                // For a non-select type the dictionary entry is taken directly; the as cast yields
                // null when that entry is of another type.
                if(!SoundLevelTimeSeries.IsSelectType()){
                    SoundLevelTimeSeries = objectDictionary[refNumber] as IfcTimeSeries;
                }
                else{
                    // A select type instead gets a fresh instance built with the reference number
                    // as its index, and that instance then resolves its own references.
                    SoundLevelTimeSeries = new IfcTimeSeries(refNumber) ;
                    SoundLevelTimeSeries.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                // A reference number absent from the dictionary clears the attribute to null.
                SoundLevelTimeSeries = null;
            }
        }
                    if (Frequency != null && Frequency.IsReference())
        {
            refNumber = Frequency.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                if(!Frequency.IsSelectType()){
                    Frequency = objectDictionary[refNumber] as IfcFrequencyMeasure;
                }
                else{
                    Frequency = new IfcFrequencyMeasure(refNumber) ;
                    Frequency.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                Frequency = null;
            }
        }
                    if (SoundLevelSingleValue != null && SoundLevelSingleValue.IsReference())
        {
            refNumber = SoundLevelSingleValue.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                if(!SoundLevelSingleValue.IsSelectType()){
                    SoundLevelSingleValue = objectDictionary[refNumber] as IfcDerivedMeasureValue;
                }
                else{
                    SoundLevelSingleValue = new IfcDerivedMeasureValue(refNumber) ;
                    SoundLevelSingleValue.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                SoundLevelSingleValue = null;
            }
        }
        }
    }
}
