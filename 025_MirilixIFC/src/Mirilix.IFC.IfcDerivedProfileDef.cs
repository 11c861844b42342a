/*
 * Reads a derived profile definition from a parsed token stream and later swaps its placeholder
 * links for the real objects. GenerateIfcDerivedProfileDefFromEntityTokenList either returns a
 * placeholder that holds only a reference index, or builds a full object. For a full object,
 * GenerateMembersFromEntityTokens reads the inherited attributes first and then the parent
 * profile, the 2D transformation operator and the label, in that fixed order. Once every entity
 * has been read into a dictionary keyed by reference index, ResolveReferences replaces each
 * placeholder member with its dictionary entry, or with null when the index is absent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcDerivedProfileDef : IfcProfileDef
    {
        public IfcDerivedProfileDef(int index = -1)
            : base(index)
        {
        }

        public IfcDerivedProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcProfileDef ParentProfile { get; set; }
        public IfcCartesianTransformationOperator2D Operator { get; set; }
        public IfcLabel Label { get; set; }

        #region methods

        /// <summary>
        /// Attributes are positional, so the base call must consume the inherited leading tokens
        /// before position can land on the parent profile. Each generator moves position past what
        /// it read. An optional token is skipped by one and gives null, which keeps the next
        /// attribute aligned.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) 
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.ParentProfile = IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(entityTokens, ref position, -1) as IfcProfileDef;

            this.Operator = IfcCartesianTransformationOperator2D.GenerateIfcCartesianTransformationOperator2DFromEntityTokenList(entityTokens, ref position, -1) as IfcCartesianTransformationOperator2D;

            this.Label = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;

        }

        /// <summary>
        /// Reads one value at position. An optional token is skipped and gives null. A token typed
        /// IFCDERIVEDPROFILEDEF is expected to be followed by a token list holding the attributes.
        /// Any other token whose reference index is zero or more becomes a placeholder carrying
        /// just that index. The index argument goes only to a fully built object.
        /// </summary>
        public new static IFCBasicObject GenerateIfcDerivedProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;


            //the entity's name is tagged in EntityTokenBuffer
            String enityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (enityType == "IFCDERIVEDPROFILEDEF")
            {
                position += 1;
            }
            else
            {
                // The type name did not match, so position has not moved; a token that is not a
                // reference falls through and is itself tried as the attribute list below.
                int reference = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (reference >= 0)
                {
                    position += 1;
                    return new IfcDerivedProfileDef(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityPropertyList = entityTokens[position] as IFCEntityTokenList;
            // A non-list token gives null and leaves position on that token.
            if (entityPropertyList == null)
                return null;


            IfcDerivedProfileDef ifcDerivedProfileDef = new IfcDerivedProfileDef(index);
            // Position moves past the whole list here, while its children are read with their own
            // cursor starting at zero, so the caller ends up just after this entity.
            position = position + 1;
            int childPosition = 0;
            ifcDerivedProfileDef.GenerateMembersFromEntityTokens(entityPropertyList.Children, ref childPosition);

            return ifcDerivedProfileDef;
        }

        /// <summary>
        /// Call only after every entity is in the dictionary. Each member that is still a
        /// placeholder is looked up by its reference index; members read in full are left as they
        /// are.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int index = 0;

            if (this.ParentProfile != null && this.ParentProfile.IsReference())
            {
                index = this.ParentProfile.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // A plain type takes the stored object directly, and the as cast yields null
                    // if that object is of another type. A select type is rebuilt as a new object
                    // with the same index, which then resolves its own members.
                    if (!this.ParentProfile.IsSelectType())
                    {
                        this.ParentProfile = objectDictionary[index] as IfcProfileDef;
                    }
                    else
                    {
                        this.ParentProfile = new IfcProfileDef(index);
                        this.ParentProfile.ResolveReferences(objectDictionary);
                    }
                    
                }
                else
                {
                    // An index missing from the dictionary leaves the member null rather than an
                    // unresolved placeholder.
                    this.ParentProfile = null;
                }
            }

            if (this.Operator != null && this.Operator.IsReference())
            {
                index = this.Operator.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!this.Operator.IsSelectType())
                    {
                        this.Operator = objectDictionary[index] as IfcCartesianTransformationOperator2D;
                    }
                    else
                    {
                        this.Operator = new IfcCartesianTransformationOperator2D(index);
                        this.Operator.ResolveReferences(objectDictionary);
                    }
                    
                }
                else
                {
                    this.Operator = null;
                }
            }

            if (this.Label != null && this.Label.IsReference())
            {
                index = this.Label.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!this.Label.IsSelectType())
                    {
                        this.Label = objectDictionary[index] as IfcLabel;

                    }
                    else
                    {
                        this.Label = new IfcLabel(index);
                        this.Label.ResolveReferences(objectDictionary);
                    }
                    
                }
                else
                {
                    this.Label = null;
                }
            }

        }

        #endregion

    }
}
