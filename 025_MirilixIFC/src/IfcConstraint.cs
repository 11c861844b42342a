/*
 * Reads a constraint entity from a parsed token stream and later swaps its reference placeholders
 * for the real objects. The static generator looks at the current token and takes one of three
 * paths. A reference becomes a placeholder. An explicit type name followed by an attribute list,
 * or a bare attribute list, becomes a full object built by calling GenerateMembersFromEntityTokens
 * on the list's children. That method fills the seven attributes in a fixed order by passing one
 * position counter through each attribute type's own generator. ResolveReferences runs afterwards,
 * once a dictionary of all parsed objects keyed by index exists, and replaces each attribute that
 * still holds only a reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcConstraint : IFCBasicObject
    {
        /// <summary>
        /// Builds an object carrying the given index, defaulting to -1; the generator passes its
        /// own index argument through here when it parses a full object.
        /// </summary>
        public IfcConstraint(int index = -1) : base(index)
        {
        }
        /// <summary>
        /// Builds a placeholder that holds only a reference to another entity; its attributes stay
        /// unset until the owning object's ResolveReferences replaces it.
        /// </summary>
        public IfcConstraint(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        /// <summary>
        /// Any of these attributes can be null after parsing when its generator returned nothing,
        /// and again after resolving when a reference could not be found.
        /// </summary>
        public IfcLabel Name { get; set; }
        public IfcText Description { get; set; }
        public IfcConstraintEnum ConstraintGrade { get; set; }
        public IfcLabel ConstraintSource { get; set; }
        public IfcActorSelect CreatingActor { get; set; }
        public IfcDateTimeSelect CreationTime { get; set; }
        public IfcLabel UserDefinedGrade { get; set; }
        /// <summary>
        /// Reads attributes in the exact order they appear in the list: each generator consumes its
        /// tokens and advances position, so reordering these assignments would shift every later
        /// attribute onto the wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // Whatever the base class reads comes first, so Name starts on the token after the
            // base's attributes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            ConstraintGrade = (IfcConstraintEnum)IfcConstraintEnum.GenerateIfcConstraintEnumFromEntityTokenList(entityTokens, ref position);
            ConstraintSource = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            CreatingActor = (IfcActorSelect)IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
            CreationTime = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            UserDefinedGrade = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Returns null without moving when position is already past the end, so a caller that
        /// loops on this result has to bound the loop itself.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstraintFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional token is consumed so the next attribute starts on the following token,
            // and null marks this attribute as absent.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            string entityTokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenValue);
            // A matching type name only moves past the name; the attribute list is expected as the
            // next token. Example: tokens [IFCCONSTRAINT, (list)] at position 0 end with position
            // 2.
            if (type == "IFCCONSTRAINT")
            {
                ++position;
            }
            else
            {
                // Not the type name: if the token reads as a reference (index 0 or above), a
                // placeholder is returned after one token; otherwise the token itself is tried as
                // the attribute list below.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenValue);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcConstraint(new IFCObjectReference(referenceIndex));
                }
            }
            // If no list is found here, null is returned and position is not advanced past this
            // token.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            IfcConstraint obj = new IfcConstraint(index);
            ++position;
            // The children form their own list, so they are read with a fresh counter from 0; the
            // outer position has already moved one past the whole list.
            int pos = 0;
            obj.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return obj;
        }
        /// <summary>
        /// Must run after every object is in objectDictionary. For each attribute still holding a
        /// reference, a missing key sets it to null. A select type gets a fresh instance built from
        /// the index and resolved recursively. Anything else takes the stored object cast with as,
        /// which also gives null when the stored object has another type.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Base references are resolved before this type's own attributes.
            base.ResolveReferences(objectDictionary);
            int referenceIndex;
            if ((Name != null) && Name.IsReference())
            {
                referenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (Name.IsSelectType())
                    {
                        Name = new IfcLabel(referenceIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        Name = objectDictionary[referenceIndex] as IfcLabel;
                    }
                }
                else
                {
                    // A reference whose index is absent from the dictionary is dropped rather than
                    // kept as a placeholder.
                    Name = null;
                }
            }
            if ((Description != null) && Description.IsReference())
            {
                referenceIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (Description.IsSelectType())
                    {
                        Description = new IfcText(referenceIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        Description = objectDictionary[referenceIndex] as IfcText;
                    }
                }
                else
                {
                    Description = null;
                }
            }
            if ((ConstraintGrade != null) && ConstraintGrade.IsReference())
            {
                referenceIndex = ConstraintGrade.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (ConstraintGrade.IsSelectType())
                    {
                        ConstraintGrade = new IfcConstraintEnum(referenceIndex);
                        ConstraintGrade.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        ConstraintGrade = objectDictionary[referenceIndex] as IfcConstraintEnum;
                    }
                }
                else
                {
                    ConstraintGrade = null;
                }
            }
            if ((ConstraintSource != null) && ConstraintSource.IsReference())
            {
                referenceIndex = ConstraintSource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (ConstraintSource.IsSelectType())
                    {
                        ConstraintSource = new IfcLabel(referenceIndex);
                        ConstraintSource.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        ConstraintSource = objectDictionary[referenceIndex] as IfcLabel;
                    }
                }
                else
                {
                    ConstraintSource = null;
                }
            }
            if ((CreatingActor != null) && CreatingActor.IsReference())
            {
                referenceIndex = CreatingActor.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (CreatingActor.IsSelectType())
                    {
                        // Here the dictionary entry isn't taken directly; a new IfcActorSelect
                        // made from the index resolves itself against the same dictionary.
                        CreatingActor = new IfcActorSelect(referenceIndex);
                        CreatingActor.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        CreatingActor = objectDictionary[referenceIndex] as IfcActorSelect;
                    }
                }
                else
                {
                    CreatingActor = null;
                }
            }
            if ((CreationTime != null) && CreationTime.IsReference())
            {
                referenceIndex = CreationTime.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (CreationTime.IsSelectType())
                    {
                        CreationTime = new IfcDateTimeSelect(referenceIndex);
                        CreationTime.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        CreationTime = objectDictionary[referenceIndex] as IfcDateTimeSelect;
                    }
                }
                else
                {
                    CreationTime = null;
                }
            }
            if ((UserDefinedGrade != null) && UserDefinedGrade.IsReference())
            {
                referenceIndex = UserDefinedGrade.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (UserDefinedGrade.IsSelectType())
                    {
                        UserDefinedGrade = new IfcLabel(referenceIndex);
                        UserDefinedGrade.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        UserDefinedGrade = objectDictionary[referenceIndex] as IfcLabel;
                    }
                }
                else
                {
                    UserDefinedGrade = null;
                }
            }
        }
    }
}
