/*
 * Reads a schedule time control from parsed tokens: eighteen timing attributes that follow those
 * of the inherited control. It then resolves the object-valued attributes against the
 * parsed-object dictionary. The static factory yields either a reference placeholder or a new
 * instance filled from the children of an attribute list. GenerateMembersFromEntityTokens walks
 * those children strictly in order, one helper per attribute. ResolveReferences runs after all
 * objects are parsed and handles each of the seventeen object properties separately, so one
 * dangling reference clears only its own property.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.IFC;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcScheduleTimeControl : IfcControl
    {
        /// <summary>
        /// Index -1 is the default when the caller gives none.
        /// </summary>
        public IfcScheduleTimeControl(int index = -1) : base(index) { }
            
        /// <summary>
        /// Builds a placeholder that knows only which object it refers to.
        /// </summary>
        public IfcScheduleTimeControl(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The eight date-time select properties from ActualStart to ScheduleFinish are the first
        /// attributes after the inherited ones, in this order.
        /// </summary>
        public IfcDateTimeSelect ActualStart { get; set; }

        public IfcDateTimeSelect EarlyStart { get; set; }

        public IfcDateTimeSelect LateStart { get; set; }

        public IfcDateTimeSelect ScheduleStart { get; set; }

        public IfcDateTimeSelect ActualFinish { get; set; }

        public IfcDateTimeSelect EarlyFinish { get; set; }

        public IfcDateTimeSelect LateFinish { get; set; }

        public IfcDateTimeSelect ScheduleFinish { get; set; }

        /// <summary>
        /// ScheduleDuration through TotalFloat are the five time measures that follow the
        /// date-times; StartFloat and FinishFloat come later, after StatusTime.
        /// </summary>
        public IfcTimeMeasure ScheduleDuration { get; set; }

        public IfcTimeMeasure ActualDuration { get; set; }

        public IfcTimeMeasure RemainingTime { get; set; }

        public IfcTimeMeasure FreeFloat { get; set; }

        public IfcTimeMeasure TotalFloat { get; set; }

        /// <summary>
        /// IsCritical is the only value-type property, so it can never be null and takes no part in
        /// ResolveReferences.
        /// </summary>
        public bool IsCritical { get; set; }

        public IfcDateTimeSelect StatusTime { get; set; }

        public IfcTimeMeasure StartFloat { get; set; }

        public IfcTimeMeasure FinishFloat { get; set; }

        /// <summary>
        /// Completion is the last attribute read and is a positive ratio measure rather than a time
        /// measure.
        /// </summary>
        public IfcPositiveRatioMeasure Completion { get; set; }

        /// <summary>
        /// Each statement reads from the current position and advances it, so the statement order
        /// is the attribute order; moving or dropping one shifts every later attribute onto the
        /// wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // The inherited control attributes are read first, leaving position on ActualStart.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Each cast requires the helper to return the named type or null; any other object
            // type would throw InvalidCastException here.
            ActualStart = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            EarlyStart = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            LateStart = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            ScheduleStart = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            ActualFinish = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            EarlyFinish = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            LateFinish = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            ScheduleFinish = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            // From the ninth attribute on, durations and floats are read as time measures.
            ScheduleDuration = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
            ActualDuration = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
            RemainingTime = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
            FreeFloat = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
            TotalFloat = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
            // The boolean sits between TotalFloat and StatusTime and is read through the shared
            // converter rather than a type factory.
            IsCritical = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            // After the boolean the order returns to a date-time select, then two more time
            // measures.
            StatusTime = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            StartFloat = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
            FinishFloat = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
            // Tokens left after Completion are not read by this method.
            Completion = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Returns null at the end of the list or for an optional token, a placeholder for a
        /// reference, or a fully read instance; position ends after whatever was consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcScheduleTimeControlFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null, so an omitted schedule time control
            // still takes up one token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(buffer);

            // A matching type name is consumed so the next token can be taken as the attribute
            // list.
            if (type == "IFCSCHEDULETIMECONTROL")
            {
                position++;
            }
            else
            {
                // Reached for any other type name as well; only a non-negative reference index
                // counts as a reference.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position ++;

                    // The placeholder carries only the reference index; its object properties are
                    // all null and IsCritical is false.
                    return new IfcScheduleTimeControl(new IFCObjectReference(referenceIndex));
                }
            }

            // Reached either after a type-name match or when the token was neither type name nor
            // reference; in both cases it must be a list.
            var tokenList = entityTokens[position] as IFCEntityTokenList;

            if (tokenList == null)
            {
                // Null here when no list follows, so the caller gets no object for this attribute.
                return null;
            }

            // Created only after the list is confirmed, with the caller's index as its own.
            var value = new IfcScheduleTimeControl(index);

            // The outer position moves past the whole list in one step; the attributes inside are
            // walked with a separate counter.
            position++;

            int innerPosition = 0;

            // Children are read from index zero, and the base class reads from the same child list
            // and position.
            value.GenerateMembersFromEntityTokens(tokenList.Children, ref innerPosition);

            return value;
        }
        /// <summary>
        /// Replaces each object property that is still a reference placeholder with the dictionary
        /// entry of that index. The base control properties are resolved first. Properties parsed
        /// inline and null properties are left as they are.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // A scratch variable reused by every block below; each block sets it before use.
            int index = 0;

            // Every block follows the same rule. If the index is found and the placeholder is not
            // a select, the entry is taken by an as cast, so an entry of another type becomes
            // null. If it is a select, a new select object with that index resolves itself. If the
            // index is not found, the property is cleared.
            if (ActualStart != null && ActualStart.IsReference())
            {
                index = ActualStart.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // The branch is chosen by the placeholder's own IsSelectType answer, before
                    // the dictionary entry is looked at.
                    if(!ActualStart.IsSelectType())
                    {
                        // If the entry at that index is not an IfcDateTimeSelect, ActualStart
                        // becomes null here.
                        ActualStart = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        // Builds a fresh select object whose own index is the referenced one and
                        // has it resolve against the same dictionary.
                        ActualStart = new IfcDateTimeSelect(index);
                        ActualStart.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference to an index absent from the dictionary ends as null, not as a
                    // placeholder.
                    ActualStart = null;
                }
            }

            // EarlyStart through ScheduleFinish repeat the ActualStart block with the same cast
            // target.
            if (EarlyStart != null && EarlyStart.IsReference())
            {
                index = EarlyStart.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!EarlyStart.IsSelectType())
                    {
                        EarlyStart = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        EarlyStart = new IfcDateTimeSelect(index);
                        EarlyStart.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    EarlyStart = null;
                }
            }

            if (LateStart != null && LateStart.IsReference())
            {
                index = LateStart.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!LateStart.IsSelectType())
                    {
                        LateStart = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        LateStart = new IfcDateTimeSelect(index);
                        LateStart.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LateStart = null;
                }
            }

            if (ScheduleStart != null && ScheduleStart.IsReference())
            {
                index = ScheduleStart.ObjectReference.ReferenceIndex;
                // Each block looks up its own index independently, so in the plain case two
                // properties pointing at the same entry end up sharing that object.
                if (objectDictionary.ContainsKey(index))
                {
                    if(!ScheduleStart.IsSelectType())
                    {
                        ScheduleStart = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        ScheduleStart = new IfcDateTimeSelect(index);
                        ScheduleStart.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ScheduleStart = null;
                }
            }

            if (ActualFinish != null && ActualFinish.IsReference())
            {
                index = ActualFinish.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!ActualFinish.IsSelectType())
                    {
                        ActualFinish = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        ActualFinish = new IfcDateTimeSelect(index);
                        ActualFinish.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ActualFinish = null;
                }
            }

            if (EarlyFinish != null && EarlyFinish.IsReference())
            {
                index = EarlyFinish.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!EarlyFinish.IsSelectType())
                    {
                        EarlyFinish = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        EarlyFinish = new IfcDateTimeSelect(index);
                        EarlyFinish.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    EarlyFinish = null;
                }
            }

            if (LateFinish != null && LateFinish.IsReference())
            {
                index = LateFinish.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!LateFinish.IsSelectType())
                    {
                        LateFinish = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        LateFinish = new IfcDateTimeSelect(index);
                        LateFinish.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LateFinish = null;
                }
            }

            if (ScheduleFinish != null && ScheduleFinish.IsReference())
            {
                index = ScheduleFinish.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!ScheduleFinish.IsSelectType())
                    {
                        ScheduleFinish = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        ScheduleFinish = new IfcDateTimeSelect(index);
                        ScheduleFinish.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // Clearing ScheduleFinish leaves the start dates already resolved above
                    // unchanged.
                    ScheduleFinish = null;
                }
            }

            // The five time measure blocks that begin here differ only in building and casting to
            // IfcTimeMeasure.
            if (ScheduleDuration != null && ScheduleDuration.IsReference())
            {
                index = ScheduleDuration.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!ScheduleDuration.IsSelectType())
                    {
                        // A dictionary entry of a type other than IfcTimeMeasure turns
                        // ScheduleDuration into null.
                        ScheduleDuration = objectDictionary[index] as IfcTimeMeasure;                        
                    }
                    else
                    {
                        ScheduleDuration = new IfcTimeMeasure(index);
                        ScheduleDuration.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ScheduleDuration = null;
                }
            }

            if (ActualDuration != null && ActualDuration.IsReference())
            {
                index = ActualDuration.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!ActualDuration.IsSelectType())
                    {
                        ActualDuration = objectDictionary[index] as IfcTimeMeasure;                        
                    }
                    else
                    {
                        ActualDuration = new IfcTimeMeasure(index);
                        ActualDuration.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ActualDuration = null;
                }
            }

            if (RemainingTime != null && RemainingTime.IsReference())
            {
                index = RemainingTime.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!RemainingTime.IsSelectType())
                    {
                        RemainingTime = objectDictionary[index] as IfcTimeMeasure;                        
                    }
                    else
                    {
                        RemainingTime = new IfcTimeMeasure(index);
                        // The new time measure resolves itself against the same dictionary passed
                        // to this method.
                        RemainingTime.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RemainingTime = null;
                }
            }

            if (FreeFloat != null && FreeFloat.IsReference())
            {
                index = FreeFloat.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!FreeFloat.IsSelectType())
                    {
                        FreeFloat = objectDictionary[index] as IfcTimeMeasure;                        
                    }
                    else
                    {
                        FreeFloat = new IfcTimeMeasure(index);
                        FreeFloat.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // FreeFloat and TotalFloat are resolved independently; clearing one leaves the
                    // other.
                    FreeFloat = null;
                }
            }

            if (TotalFloat != null && TotalFloat.IsReference())
            {
                index = TotalFloat.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!TotalFloat.IsSelectType())
                    {
                        TotalFloat = objectDictionary[index] as IfcTimeMeasure;                        
                    }
                    else
                    {
                        TotalFloat = new IfcTimeMeasure(index);
                        TotalFloat.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TotalFloat = null;
                }
            }

            // StatusTime goes back to IfcDateTimeSelect; IsCritical, before it in parse order, has
            // no block because a bool holds no reference.
            if (StatusTime != null && StatusTime.IsReference())
            {
                index = StatusTime.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!StatusTime.IsSelectType())
                    {
                        StatusTime = objectDictionary[index] as IfcDateTimeSelect;                        
                    }
                    else
                    {
                        StatusTime = new IfcDateTimeSelect(index);
                        StatusTime.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    StatusTime = null;
                }
            }

            // StartFloat and FinishFloat resolve as time measures, like the durations above.
            if (StartFloat != null && StartFloat.IsReference())
            {
                index = StartFloat.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!StartFloat.IsSelectType())
                    {
                        StartFloat = objectDictionary[index] as IfcTimeMeasure;                        
                    }
                    else
                    {
                        StartFloat = new IfcTimeMeasure(index);
                        StartFloat.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // StartFloat is cleared when its index is absent, and FinishFloat is still
                    // processed after it.
                    StartFloat = null;
                }
            }

            if (FinishFloat != null && FinishFloat.IsReference())
            {
                index = FinishFloat.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!FinishFloat.IsSelectType())
                    {
                        FinishFloat = objectDictionary[index] as IfcTimeMeasure;                        
                    }
                    else
                    {
                        FinishFloat = new IfcTimeMeasure(index);
                        FinishFloat.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FinishFloat = null;
                }
            }

            // Completion is resolved last and uses IfcPositiveRatioMeasure for both the as cast
            // and the select case.
            if (Completion != null && Completion.IsReference())
            {
                index = Completion.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!Completion.IsSelectType())
                    {
                        Completion = objectDictionary[index] as IfcPositiveRatioMeasure;                        
                    }
                    else
                    {
                        Completion = new IfcPositiveRatioMeasure(index);
                        Completion.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A dangling Completion reference ends the method with Completion null.
                    Completion = null;
                }
            }
        }
    }
}
