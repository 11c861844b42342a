/*
 * Four quantity entities (length, time, volume and weight) are each built from a tokenized entity
 * description and then linked to the objects they reference. A static generator per class looks at
 * the token at the current position. An optional marker yields null, and a reference yields a
 * placeholder that holds only the reference index. A nested token list yields a new object whose
 * members GenerateMembersFromEntityTokens fills, base attributes first and the class's own measure
 * last. ResolveReferences later replaces a measure that is still a reference with the matching
 * dictionary object, or with null when the index is absent. The four classes share these steps and
 * differ only in the measure type and the type name they match.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// IfcQuantityLength
    /// </summary>
    public class IfcQuantityLength : IfcPhysicalSimpleQuantity
    {
        /// <summary>
        /// The generator passes its own index argument through this constructor; -1 is used when
        /// the caller gives none.
        /// </summary>
        public IfcQuantityLength(int index = -1)
            : base(index) { }

        /// <summary>
        /// Builds a placeholder that carries only an object reference; the generator returns one
        /// when the current token is a reference rather than an inline entity.
        /// </summary>
        public IfcQuantityLength(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// Gets or sets the length value.
        /// </summary>
        /// <value>
        /// The length value.
        /// </value>
        public IfcLengthMeasure LengthValue { get; set; }

        /// <summary>
        /// Attributes are read in order from one shared position: the base consumes its attributes
        /// first, so LengthValue is read from wherever the base leaves position, and reversing the
        /// two calls would misalign every attribute.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // With no token list the method returns before calling the base, so both base members
            // and LengthValue keep their defaults.
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The measure generator returns IFCBasicObject; the explicit cast throws if it
            // produces another type, while a null result (list exhausted or optional marker)
            // simply leaves LengthValue null.
            LengthValue = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Position is passed by reference and, on success, ends just past the consumed entity so
        /// the caller can read its next attribute from the same list; for tokens IFCQUANTITYLENGTH
        /// followed by a nested list starting at 0, position becomes 1 after the type name and 2
        /// after the list.
        /// </summary>
        public static IFCBasicObject GenerateIfcQuantityLengthFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A missing or exhausted list gives null without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // The optional marker consumes exactly one token and stands for an absent quantity.
            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);

            // A matching type name is consumed here, and the nested attribute list is then
            // expected at the next token.
            if (typeString == "IFCQUANTITYLENGTH")
            {
                position++;
            }
            else
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                // A token that GetReferenceIndex maps to a non-negative index, say 12, is consumed
                // on its own and becomes a placeholder holding reference 12 instead of parsed
                // attributes.
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcQuantityLength(new IFCObjectReference(refIndex));
                }            
            }

            // Reached after a matched type name, or when the token is neither that type nor a
            // reference, in which case the current token itself must be the nested list; if it is
            // not a list, null is returned and position stays where it is.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcQuantityLength IfcQuantityLengthObj = new IfcQuantityLength(index);

            // The outer position steps over the whole nested list as one token while childPos
            // walks its children from 0, so the number of attributes inside never changes how far
            // the caller's position moves.
            position++;
            int childPos = 0;
            IfcQuantityLengthObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcQuantityLengthObj;
        }

 

        /// <summary>
        /// Resolve references.
        /// </summary>
        /// <param name="objectDictionary">Dictionary that maps object reference index to object.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary returns before the base is reached, so no reference at any level
            // is resolved.
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            // Only a measure that still holds a reference is changed; null or an inline value is
            // left alone, and refIndex's initial 0 is overwritten before any lookup uses it.
            if (LengthValue != null && LengthValue.IsReference())
            {
                refIndex = LengthValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    // For a non-select measure the dictionary object replaces the placeholder
                    // directly; the as-cast yields null if that object is not an IfcLengthMeasure.
                    if (LengthValue.IsSelectType() == false)
                    {
                        LengthValue = objectDictionary[refIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        // For a select type, a new measure is built from the index and resolves
                        // its own references against the same dictionary, instead of taking the
                        // dictionary entry itself.
                        LengthValue = new IfcLengthMeasure(refIndex);
                        LengthValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index with no entry, for example 12 when the dictionary has no key 12,
                    // clears LengthValue to null rather than keeping the unresolved placeholder.
                    LengthValue = null;
                }
            }
        }
    }

    /// <summary>
    /// IfcQuantityTime
    /// </summary>
    public class IfcQuantityTime : IfcPhysicalSimpleQuantity
    {
        public IfcQuantityTime(int index = -1)
            : base(index) { }

        public IfcQuantityTime(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// Gets or sets the time value.
        /// </summary>
        /// <value>
        /// The time value.
        /// </value>
        public IfcTimeMeasure TimeValue { get; set; }


        /// <summary>
        /// Same order rule as the length quantity: base attributes first, then TimeValue from the
        /// next position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }


            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // A non-time result from the measure generator makes this cast throw; null passes
            // through.
            TimeValue = (IfcTimeMeasure)IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Follows the same token steps as the length generator, matching the type name
        /// IFCQUANTITYTIME and creating an IfcQuantityTime.
        /// </summary>
        public static IFCBasicObject GenerateIfcQuantityTimeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);

            if (typeString == "IFCQUANTITYTIME")
            {
                position++;
            }
            else
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                // A reference token costs one token and yields a placeholder with no time value
                // parsed.
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcQuantityTime(new IFCObjectReference(refIndex));
                }

            }

            // A token that is not a nested list ends parsing with null and no further advance.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcQuantityTime IfcQuantityTimeObj = new IfcQuantityTime(index);

            position++;
            int childPos = 0;
            // Children are read from index 0 of the nested list, independent of the outer
            // position.
            IfcQuantityTimeObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcQuantityTimeObj;
        }

 

        /// <summary>
        /// Resolve references.
        /// </summary>
        /// <param name="objectDictionary">Dictionary that maps object reference index to object.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            // Only a time value that is still a reference is looked up.
            if (TimeValue != null && TimeValue.IsReference())
            {
                refIndex = TimeValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (TimeValue.IsSelectType() == false)
                    {
                        // The as-cast gives null when the dictionary entry is not an
                        // IfcTimeMeasure.
                        TimeValue = objectDictionary[refIndex] as IfcTimeMeasure;
                    }
                    else
                    {
                        TimeValue = new IfcTimeMeasure(refIndex);
                        TimeValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference index absent from the dictionary leaves TimeValue null.
                    TimeValue = null;
                }
            }
        }
    }

    /// <summary>
    /// IfcQuantityVolume
    /// </summary>
    public class IfcQuantityVolume : IfcPhysicalSimpleQuantity
    {
        public IfcQuantityVolume(int index = -1)
            : base(index) { }

        public IfcQuantityVolume(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// Gets or sets the volume value.
        /// </summary>
        /// <value>
        /// The volume value.
        /// </value>
        public IfcVolumeMeasure VolumeValue { get; set; }

        /// <summary>
        /// Base attributes are consumed before VolumeValue is read from the next position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The cast throws for a non-volume result; null stays null.
            VolumeValue = (IfcVolumeMeasure)IfcVolumeMeasure.GenerateIfcVolumeMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcQuantityVolumeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);

            // Only IFCQUANTITYVOLUME counts as an inline volume quantity; anything else is tried
            // as a reference and then as a bare nested list.
            if (typeString == "IFCQUANTITYVOLUME")
            {
                position++;
            }
            else
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                if (refIndex >= 0)
                {
                    position++;
                    return new IfcQuantityVolume(new IFCObjectReference(refIndex));
                }

            }

            // Without a nested list at this position the generator returns null.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcQuantityVolume IfcQuantityVolumeObj = new IfcQuantityVolume(index);

            position++;
            int childPos = 0;
            // Members are filled from the nested list's own children starting at 0.
            IfcQuantityVolumeObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcQuantityVolumeObj;
        }

 

        /// <summary>
        /// Resolve references.
        /// </summary>
        /// <param name="objectDictionary">Dictionary that maps object reference index to object.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            // Null or inline volume values are left untouched.
            if (VolumeValue != null && VolumeValue.IsReference())
            {
                refIndex = VolumeValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (VolumeValue.IsSelectType() == false)
                    {
                        // An entry of another type turns into null through the as-cast.
                        VolumeValue = objectDictionary[refIndex] as IfcVolumeMeasure;
                    }
                    else
                    {
                        VolumeValue = new IfcVolumeMeasure(refIndex);
                        VolumeValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A missing index clears VolumeValue to null.
                    VolumeValue = null;
                }
            }
        }
    }

    /// <summary>
    /// IfcQuantityWeight
    /// </summary>
    public class IfcQuantityWeight : IfcPhysicalSimpleQuantity
    {
        public IfcQuantityWeight(int index = -1)
            : base(index) { }

        public IfcQuantityWeight(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// Gets or sets the weight value.
        /// </summary>
        /// <value>
        /// The weight value.
        /// </value>
        public IfcMassMeasure WeightValue { get; set; }

        /// <summary>
        /// Base attributes come first and WeightValue is read last, from the token after them.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // A mass measure fills WeightValue; any other object type makes the cast throw.
            WeightValue = (IfcMassMeasure)IfcMassMeasure.GenerateIfcMassMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcQuantityWeightFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);

            // The type name IFCQUANTITYWEIGHT is consumed before the nested list is read.
            if (typeString == "IFCQUANTITYWEIGHT")
            {
                position++;
            }
            else
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                if (refIndex >= 0)
                {
                    position++;
                    return new IfcQuantityWeight(new IFCObjectReference(refIndex));
                }

            }

            // A token here that is not a nested list stops parsing with null.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcQuantityWeight IfcQuantityWeightObj = new IfcQuantityWeight(index);

            position++;
            int childPos = 0;
            IfcQuantityWeightObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcQuantityWeightObj;
        }

 

        /// <summary>
        /// Resolve references.
        /// </summary>
        /// <param name="objectDictionary">Dictionary that maps object reference index to object.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            // Only a weight value that still carries a reference is resolved.
            if (WeightValue != null && WeightValue.IsReference())
            {
                refIndex = WeightValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (WeightValue.IsSelectType() == false)
                    {
                        // The as-cast yields null if the entry is not an IfcMassMeasure.
                        WeightValue = objectDictionary[refIndex] as IfcMassMeasure;
                    }
                    else
                    {
                        WeightValue = new IfcMassMeasure(refIndex);
                        WeightValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // Without a dictionary entry for the index, WeightValue is cleared to null.
                    WeightValue = null;
                }
            }
        }
    }

}
