/*
 * Models a relationship between two draughting callouts, with an optional label and text. Its four
 * attributes are read by position from the entity's child token list, after whatever the base
 * class consumes. The static parser accepts three shapes: an optional token, a reference token, or
 * a type-name token followed by a list. A later ResolveReferences pass turns reference
 * placeholders into objects from the shared dictionary, setting an attribute to null when its
 * index is missing.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcDraughtingCalloutRelationship : IFCBasicObject
    {
        public IfcDraughtingCalloutRelationship(int index = -1) : base(index)
        {
        }

        public IfcDraughtingCalloutRelationship(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        
        /// <summary>
        /// Each attribute is null when its token was optional or could not be parsed.
        /// </summary>
        public IfcLabel Name { get; set; }
        public IfcText Description { get; set; }
        public IfcDraughtingCallout RelatingDraughtingCallout { get; set; }
        public IfcDraughtingCallout RelatedDraughtingCallout { get; set; }
        
        /// <summary>
        /// The four calls share one position counter that each parser advances, so their order
        /// decides which token feeds which attribute.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
            Name = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
            Description = IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position) as IfcText;
            // The same parser runs twice: the first callout token becomes the relating callout and
            // the next one the related callout.
            RelatingDraughtingCallout = IfcDraughtingCallout.GenerateIfcDraughtingCalloutFromEntityTokenList(entityTokens, ref position) as IfcDraughtingCallout;
            RelatedDraughtingCallout = IfcDraughtingCallout.GenerateIfcDraughtingCalloutFromEntityTokenList(entityTokens, ref position) as IfcDraughtingCallout;
        }
        
        public static IFCBasicObject GenerateIfcDraughtingCalloutRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            
            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            string sToken = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sToken);
            // A matching type name is consumed, and the attribute list is expected in the next
            // token.
            if ("IFCDRAUGHTINGCALLOUTRELATIONSHIP" == sType)
            {
                position++;
            }
            else
            {
                // A token that is neither the type name nor a reference falls through, and the
                // current token itself is tried as the attribute list.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                if (iReferenceIndex >= 0)
                {
                    position++;

                    return new IfcDraughtingCalloutRelationship(new IFCObjectReference(iReferenceIndex));
                }
            }

            // If the token here is not a list, null is returned. The position has already moved
            // past a matched type name.
            var l = entityTokens[position] as IFCEntityTokenList;
            if (null == l)
            {
                return null;
            }

            var o = new IfcDraughtingCalloutRelationship(index);
            // The outer position steps past the whole list in one move, while the children are
            // parsed with their own counter starting at 0. A typed entity therefore always
            // advances the caller by two tokens.
            position++;
            int iPotision = 0;
            o.GenerateMembersFromEntityTokens(l.Children, ref iPotision);

            return o;
        }

        /// <summary>
        /// Each attribute is resolved on its own. For example, with Name referencing index 7: if
        /// the dictionary holds an IfcLabel at 7, Name becomes it; if it holds another type, the
        /// "as" cast gives null; if key 7 is absent, Name is set to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;
            if (null != Name && Name.IsReference())
            {
                iReferenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if (!Name.IsSelectType())
                    {
                        Name = objectDictionary[iReferenceIndex] as IfcLabel;
                    }
                    else
                    {
                        // A select type is not taken from the dictionary directly. A fresh object
                        // is built with the reference index as its own index and then resolves
                        // itself against the same dictionary.
                        Name = new IfcLabel(iReferenceIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }
            if (null != Description && Description.IsReference())
            {
                iReferenceIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if (!Description.IsSelectType())
                    {
                        Description = objectDictionary[iReferenceIndex] as IfcText;
                    }
                    else
                    {
                        Description = new IfcText(iReferenceIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Description = null;
                }
            }
            // Both callout attributes follow the same rule, so a dangling callout reference clears
            // the attribute instead of keeping the placeholder.
            if (null != RelatingDraughtingCallout && RelatingDraughtingCallout.IsReference())
            {
                iReferenceIndex = RelatingDraughtingCallout.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if (!RelatingDraughtingCallout.IsSelectType())
                    {
                        RelatingDraughtingCallout = objectDictionary[iReferenceIndex] as IfcDraughtingCallout;
                    }
                    else
                    {
                        RelatingDraughtingCallout = new IfcDraughtingCallout(iReferenceIndex);
                        RelatingDraughtingCallout.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingDraughtingCallout = null;
                }
            }
            if (null != RelatedDraughtingCallout && RelatedDraughtingCallout.IsReference())
            {
                iReferenceIndex = RelatedDraughtingCallout.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if (!RelatedDraughtingCallout.IsSelectType())
                    {
                        RelatedDraughtingCallout = objectDictionary[iReferenceIndex] as IfcDraughtingCallout;
                    }
                    else
                    {
                        RelatedDraughtingCallout = new IfcDraughtingCallout(iReferenceIndex);
                        RelatedDraughtingCallout.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatedDraughtingCallout = null;
                }
            }
        }
    }
}
