/*
 * Parses sound properties: an IfcBoolean flag, a sound scale, and a list of sound values, all
 * stored after the inherited property-set attributes. The static factory finds the entity's
 * attribute list and passes its children to GenerateMembersFromEntityTokens, which reads the three
 * attributes in order. The sound values come from a nested list token, with a guard on the number
 * of loop iterations. ResolveReferences replaces placeholders for the flag, the scale and each
 * list entry, and keeps the list's length and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSoundProperties : IfcPropertySetDefinition
    {
        public IfcSoundProperties(int index = -1) : base(index)
        {
        }

        public IfcSoundProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // objects attributes
        public IfcBoolean IsAttenuating { get; set; }
        public IfcSoundScaleEnum SoundScale { get; set; }
        public List<IfcSoundValue> SoundValues { get; set; }

        /// <summary>
        /// The flag and the scale each take one parse call in order. The following token is then
        /// taken as the nested list of sound values.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.IsAttenuating = IfcBoolean.GenerateIfcBooleanFromEntityTokenList(entityTokens, ref position) as IfcBoolean;
            this.SoundScale = IfcSoundScaleEnum.GenerateIfcSoundScaleEnumFromEntityTokenList(entityTokens, ref position) as IfcSoundScaleEnum;
            // tokenIndex walks the nested list, while loopCount caps the iterations at the child
            // count, even if a parse call fails to advance tokenIndex.
            int tokenIndex = 0, loopCount = 0, tokenCount = 0;

            IFCEntityTokenList listToken = null;
            SoundValues = new List<IfcSoundValue>();
            // Position is advanced whether or not the token is a list, so a non-list token still
            // counts as the SoundValues attribute.
            listToken = entityTokens[position++] as IFCEntityTokenList;
            // If the token is not a list, SoundValues stays an empty list rather than null.
            if (listToken != null && listToken.Children != null)
            {
                tokenIndex = 0;
                loopCount = 0;
                tokenCount = listToken.Children.Count();
                // With three children, at most three parse calls run. The loop stops early once
                // tokenIndex reaches three.
                while (loopCount++ < tokenCount && tokenIndex < tokenCount)
                {
                    // A null result, for example from an optional child, is still added, so list
                    // positions follow the order of the tokens.
                    IfcSoundValue element = IfcSoundValue.GenerateIfcSoundValueFromEntityTokenList(listToken.Children, ref tokenIndex) as IfcSoundValue;
                    SoundValues.Add(element);
                }
            }
        }

        /// <summary>
        /// Returns null for a null or exhausted list, or an optional token. A reference token gives
        /// an IfcSoundProperties that only holds the reference.
        /// </summary>
        public static IFCBasicObject GenerateIfcSoundPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //get and check the token type
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            if (tokenType == "IFCSOUNDPROPERTIES")
            {
                //if token type is IFCSOUNDPROPERTIES, then create a new IfcSoundProperties object
                position++;
            }
            else
            {
                //if token type is reference type, then create object reference, and return it with position + 1
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSoundProperties(new IFCObjectReference(referenceIndex));
                }
            }

            // For the typed form position was moved past the type name, so this must be the
            // attribute list. Otherwise it returns null without moving position.
            IFCEntityTokenList rootToken = entityTokens[position] as IFCEntityTokenList;
            if (rootToken == null)
                return null;

            IfcSoundProperties objectInstance = new IfcSoundProperties(index);

            //other properties
            position++;
            int elementPosition = 0;
            objectInstance.GenerateMembersFromEntityTokens(rootToken.Children, ref elementPosition);
            return objectInstance;
        }

        /// <summary>
        /// Resolves the parent first, then the flag, the scale and each list entry. Each resolution
        /// is independent, and a null dictionary does nothing.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            //process parent
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            //reference object
            if (this.IsAttenuating != null && this.IsAttenuating.IsReference())
            {
                referenceIndex = this.IsAttenuating.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.IsAttenuating.IsSelectType())
                    {
                        this.IsAttenuating = objectDictionary[referenceIndex] as IfcBoolean;
                    }
                    else
                    {
                        this.IsAttenuating = new IfcBoolean(referenceIndex);
                        this.IsAttenuating.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.IsAttenuating = null;
            }

            //reference object
            if (this.SoundScale != null && this.SoundScale.IsReference())
            {
                referenceIndex = this.SoundScale.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.SoundScale.IsSelectType())
                    {
                        this.SoundScale = objectDictionary[referenceIndex] as IfcSoundScaleEnum;
                    }
                    else
                    {
                        this.SoundScale = new IfcSoundScaleEnum(referenceIndex);
                        this.SoundScale.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.SoundScale = null;
            }

            //reference objects
            if (this.SoundValues != null)
            {
                // The count is taken once. This is safe because each replacement below removes one
                // entry and inserts one, so the length never changes.
                int propertyCount = this.SoundValues.Count;
                for (int propertyIndex = 0; propertyIndex < propertyCount; propertyIndex++)
                {
                    // Entries that are null or already real objects are left untouched.
                    if (this.SoundValues[propertyIndex] != null && this.SoundValues[propertyIndex].IsReference())
                    {
                        //references
                        referenceIndex = this.SoundValues[propertyIndex].ObjectReference.ReferenceIndex;
                        IfcSoundValue references = null;
                        // If the key is missing, references stays null, so the unresolved entry is
                        // replaced by null and not removed.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!this.SoundValues[propertyIndex].IsSelectType())
                            {
                                references = objectDictionary[referenceIndex] as IfcSoundValue;
                            }
                            else
                            {
                                references = new IfcSoundValue(referenceIndex);
                                references.ResolveReferences(objectDictionary);
                            }
                        }
                        //delete old reference and insert the new reference
                        this.SoundValues.RemoveAt(propertyIndex);
                        // Inserting at the same index keeps the entries in their original order.
                        // For example, entry 1 referencing a missing entity becomes null at index
                        // 1.
                        this.SoundValues.Insert(propertyIndex, references);
                    }

                }
            }
        }
    }
}
