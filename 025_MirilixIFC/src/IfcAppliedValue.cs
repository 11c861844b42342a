/*
 * Holds an applied value record: a name, a description, a value of a select type, a unit basis and
 * two date selects. The static generator either returns a reference placeholder or builds an
 * instance and has GenerateMembersFromEntityTokens read the six attributes from its nested token
 * list. The reads run in record order and share one position. After all objects are in the
 * dictionary, ResolveReferences replaces each placeholder property with the object stored at its
 * index, with a new select wrapper, or with null. IfcAppliedValueRelationship builds its total and
 * its components through this class's generator.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    /// IfcAppliedValue
    /// </summary>
    public class IfcAppliedValue:IFCBasicObject
    {
        #region Properties

        /// <summary>
        /// name
        /// </summary>
        public IfcLabel Name { get; set; }	

        /// <summary>
        /// description
        /// </summary>
        public IfcText Description { get; set; }	

        /// <summary>
        /// appliedvalue
        /// </summary>
        public IfcAppliedValueSelect AppliedValue { get; set; }	

        /// <summary>
        /// unitbasis
        /// </summary>
        public IfcMeasureWithUnit UnitBasis { get; set; }	

        /// <summary>
        /// applicabledate
        /// </summary>
        public IfcDateTimeSelect ApplicableDate { get; set; }	

        /// <summary>
        /// fixeduntildate
        /// </summary>
        public IfcDateTimeSelect FixedUntilDate { get; set; }	

        #endregion		

        #region Constructors

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="index"></param>
        public IfcAppliedValue(int index = -1) : base(index)
        {
		
        }

        /// <summary>
        ///  Constructors with IFCObjectReference
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcAppliedValue(IFCObjectReference objectReference) : base(objectReference)
        {
		
        }

        #endregion
        
        #region Overrides

        /// <summary>
        /// Reads the base attributes first and then the six properties in record order. Every
        /// generator advances the shared position, so moving or removing one line would shift all
        /// the later values onto the wrong tokens.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            // The select-type value is read at the third position in the record, right after the
            // description.
            AppliedValue = (IfcAppliedValueSelect)IfcAppliedValueSelect.GenerateIfcAppliedValueSelectFromEntityTokenList(entityTokens, ref position);
            UnitBasis = (IfcMeasureWithUnit)IfcMeasureWithUnit.GenerateIfcMeasureWithUnitFromEntityTokenList(entityTokens, ref position);
            // ApplicableDate and FixedUntilDate use the same parser; only the order of these two
            // lines decides which token each one gets.
            ApplicableDate = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            FixedUntilDate = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
        }

        #endregion

        #region Static

        /// <summary>
        /// A null list, or a position at or past the count, returns null and leaves position
        /// unchanged. An optional token moves position by one and gives null. A reference token
        /// also moves position by one but returns a placeholder. Otherwise a nested list is parsed
        /// into a new instance.
        /// </summary>
        public static IFCBasicObject GenerateIfcAppliedValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            var item = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(item);
            // A token carrying this type name is skipped, so the next token is taken as the
            // attribute list.
            if (type == "IFCAPPLIEDVALUE")
            {
                position++;
            }
            else
            {
                // A non-negative index from GetReferenceIndex marks a reference. A negative one
                // falls through to the nested-list check with position unchanged.
                var reference = IFCDataTransformation.GetReferenceIndex(item);
                if (reference >= 0)
                {
                    position++;
                    return new IfcAppliedValue(new IFCObjectReference(reference));
                }
            }

            // If no nested list is found, the result is null and position is not moved.
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            var ifcObj = new IfcAppliedValue(index);
            position++;
            // The children are read from index 0 of the nested list, separately from the outer
            // position, which has already moved past the list.
            var newPosistion = 0;
            ifcObj.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosistion);
            return ifcObj;
        }

        #endregion

        #region Referencing
        /// <summary>
        /// Takes the dictionary of parsed objects keyed by reference index. It resolves the base
        /// references first, then checks each of the six properties one after another.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            // refIndex is reused by every property block below and holds only the index of the
            // block being handled.
            int refIndex = 0;

            if(Name != null && Name.IsReference())
            {
                refIndex = Name.ObjectReference.ReferenceIndex;
                // An index that is missing from the dictionary sets the property to null rather
                // than keeping the placeholder.
                if(objectDictionary.ContainsKey(refIndex))
                {
                    // A plain type takes the stored object directly; the as cast yields null if
                    // the stored object is of another type.
                    if(Name.IsSelectType() == false)
                    {
                        Name = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        // A select type gets a new wrapper built with the index, which resolves
                        // its own references from the same dictionary.
                        Name = new IfcLabel(refIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }

            // Description, AppliedValue, UnitBasis, ApplicableDate and FixedUntilDate follow the
            // same three outcomes as Name.
            if(Description != null && Description.IsReference())
            {
                refIndex = Description.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(Description.IsSelectType() == false)
                    {
                        Description = objectDictionary[refIndex] as IfcText;
                    }
                    else
                    {
                        Description = new IfcText(refIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Description = null;
                }
            }

            // If AppliedValue is a select type, it goes through the wrapper branch instead of
            // taking the stored object directly.
            if(AppliedValue != null && AppliedValue.IsReference())
            {
                refIndex = AppliedValue.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(AppliedValue.IsSelectType() == false)
                    {
                        AppliedValue = objectDictionary[refIndex] as IfcAppliedValueSelect;
                    }
                    else
                    {
                        AppliedValue = new IfcAppliedValueSelect(refIndex);
                        AppliedValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    AppliedValue = null;
                }
            }

            if(UnitBasis != null && UnitBasis.IsReference())
            {
                refIndex = UnitBasis.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(UnitBasis.IsSelectType() == false)
                    {
                        UnitBasis = objectDictionary[refIndex] as IfcMeasureWithUnit;
                    }
                    else
                    {
                        UnitBasis = new IfcMeasureWithUnit(refIndex);
                        UnitBasis.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    UnitBasis = null;
                }
            }

            // The two date properties are resolved separately, so one can become null while the
            // other resolves.
            if(ApplicableDate != null && ApplicableDate.IsReference())
            {
                refIndex = ApplicableDate.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(ApplicableDate.IsSelectType() == false)
                    {
                        ApplicableDate = objectDictionary[refIndex] as IfcDateTimeSelect;
                    }
                    else
                    {
                        ApplicableDate = new IfcDateTimeSelect(refIndex);
                        ApplicableDate.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApplicableDate = null;
                }
            }

            if(FixedUntilDate != null && FixedUntilDate.IsReference())
            {
                refIndex = FixedUntilDate.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(FixedUntilDate.IsSelectType() == false)
                    {
                        FixedUntilDate = objectDictionary[refIndex] as IfcDateTimeSelect;
                    }
                    else
                    {
                        FixedUntilDate = new IfcDateTimeSelect(refIndex);
                        FixedUntilDate.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FixedUntilDate = null;
                }
            }
        }
        #endregion
    }
}
