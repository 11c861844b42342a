/*
 * Parses one general profile properties record from a list of entity tokens, then later swaps its
 * placeholder members for the real objects. The static factory decides whether the token at the
 * current position is an inline record, a bare reference or an omitted value. For an inline record
 * it builds an instance, and GenerateMembersFromEntityTokens reads the supertype attributes and
 * then the five measures in declaration order from the record's child tokens, with each reader
 * advancing one shared position. Any member read as a reference stays a placeholder until
 * ResolveReferences is called with the dictionary of all parsed objects, so the whole file must be
 * parsed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /*
        ENTITY IfcGeneralProfileProperties
             SUBTYPE OF  (IfcProfileProperties);
                 PhysicalWeight : OPTIONAL IfcMassPerLengthMeasure;
                 Perimeter : OPTIONAL IfcPositiveLengthMeasure;
                 MinimumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
                 MaximumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
                 CrossSectionArea : OPTIONAL IfcAreaMeasure;
             END_ENTITY; -- IfcGeneralProfileProperties (line:15074 file:ifcproject_wall_.ifc)

    IfcProfileProperties = ENTITY (2D/3D)
             SUBTYPE OF (IfcExtendedProperties);
                 ProfileDefinition  : IfcProfileDef;
             END_ENTITY; -- IfcProfileProperties (line:18705 file:ifcsectionalityexchange323.ifc)

    IfcExtendedProperties = ENTITY1:IfcPropertySet2:IfcElementQuantity (2D/3D)
             SUBTYPE OF (IfcPropertyAbstraction);
                 Name                 : IfcLabel;
                 Description          : OPTIONAL IfcText;
                 Properties           : SET [1:?] OF IfcProperty;
             END_ENTITY; -- IfcExtendedProperties (line:2412 file:ifcproject_wall_.ifc)

    IfcPropertyAbstraction = ENTITY (2D/3D) ABSTRACT;
             END_ENTITY; -- IfcPropertyAbstraction (line:12340 file:ifcproject_wall_.ifc)
                 REMARK: no attribute explicitly defineded in IfcPropertyAbstraction
    */
    public class IfcGeneralProfileProperties : IfcProfileProperties
    {
        /// <summary>
        /// The index is passed unchanged to the base; the factory passes its own index argument
        /// here, which also defaults to -1.
        /// </summary>
        public IfcGeneralProfileProperties(int index = -1) : base(index) { }

        /// <summary>
        /// Builds a placeholder that only carries a reference index; the factory returns one for a
        /// bare reference token, and ResolveReferences on the owning object replaces it with the
        /// dictionary entry.
        /// </summary>
        public IfcGeneralProfileProperties(IFCObjectReference objectReference) : base(objectReference) { }

        #region Ifc exposed properties

        //  SELF\IfcGeneralProfileProperties.PhysicalWeight : OPTIONAL IfcMassPerLengthMeasure;
        public IfcMassPerLengthMeasure PhysicalWeight { get; set; }

        //  SELF\IfcGeneralProfileProperties.Perimeter : OPTIONAL IfcPositiveLengthMeasure;
        public IfcPositiveLengthMeasure Perimeter { get; set; }

        //  SELF\IfcGeneralProfileProperties.MinimumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
        public IfcPositiveLengthMeasure MinimumPlateThickness { get; set; }

        //  SELF\IfcGeneralProfileProperties.MaximumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
        public IfcPositiveLengthMeasure MaximumPlateThickness { get; set; }

        //  SELF\IfcGeneralProfileProperties.CrossSectionArea : OPTIONAL IfcAreaMeasure;
        public IfcAreaMeasure CrossSectionArea { get; set; }

        #endregion

        /// <summary>
        /// Reads the attributes in the order the record lists them: the supertype's first through
        /// the base call, then the five measures. Each reader advances position past what it
        /// consumed, so reordering these statements shifts every later attribute onto the wrong
        /// token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            // With no tokens nothing is read and position is left unchanged.
            if (entityTokens == null)
                return;

            // Must run first because the inherited attributes precede this type's own attributes
            // in the token list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            // SELF\IfcGeneralProfileProperties.PhysicalWeight : OPTIONAL IfcMassPerLengthMeasure;
            PhysicalWeight =
                (IfcMassPerLengthMeasure)
                    IfcMassPerLengthMeasure.GenerateIfcMassPerLengthMeasureFromEntityTokenList(entityTokens,
                        ref position);


            // SELF\IfcGeneralProfileProperties.Perimeter : OPTIONAL IfcPositiveLengthMeasure;
            Perimeter =
                (IfcPositiveLengthMeasure)
                    IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens,
                        ref position);


            // SELF\IfcGeneralProfileProperties.MinimumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
            MinimumPlateThickness =
                (IfcPositiveLengthMeasure)
                    IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens,
                        ref position);


            // SELF\IfcGeneralProfileProperties.MaximumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
            MaximumPlateThickness =
                (IfcPositiveLengthMeasure)
                    IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens,
                        ref position);


            // SELF\IfcGeneralProfileProperties.CrossSectionArea : OPTIONAL IfcAreaMeasure;
            CrossSectionArea =
                (IfcAreaMeasure)
                    IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens,
                        ref position);

        }

        /// <summary>
        /// Returns null for a null list, a position past the end, an omitted value, or a non-list
        /// token where the attribute list should be; otherwise it returns a reference placeholder
        /// or a fully parsed instance. Example: with a type name token at position 4 and its
        /// attribute list at 5, position ends at 6; with a bare reference or an omitted value at 4,
        /// position ends at 5.
        /// </summary>
        public static IFCBasicObject GenerateIfcGeneralProfilePropertiesFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Position is not advanced here, so a caller reading past the end gets null for every
            // further attribute.
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            // An omitted optional value still occupies one token, so it is skipped to keep later
            // attributes aligned.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(token);

            // A matching type name is a token of its own, and the attribute list follows it.
            if (typeName == "IFCGENERALPROFILEPROPERTIES")
            {
                ++position;
            }
            else
            {
                // If this is just an index, that index may not have been assigned yet so create a reference object
                // which will be resolved at a later time (see IfcObjectDefinition.ResolveReferences).
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A negative result means the token is not a reference, and control falls through
                // to try the same token as an attribute list.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcGeneralProfileProperties(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList;
            IfcGeneralProfileProperties generalProfileProperties;
            int subTokenPosition;

            // The attribute list arrives as a single token whose Children hold the attribute
            // tokens; any other token kind yields null without advancing position.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // The new instance gets the caller's index. Position then moves past the list as one
            // token, while the attributes are read from the children with a separate counter that
            // starts at 0.
            generalProfileProperties = new IfcGeneralProfileProperties(index);
            ++position;
            subTokenPosition = 0;
            generalProfileProperties.GenerateMembersFromEntityTokens(entityTokenList.Children,
                ref subTokenPosition);

            return generalProfileProperties;
        }


        /// <summary>
        /// Replaces each member that is still a reference placeholder with the dictionary entry for
        /// that index, or with null if no entry exists; members parsed inline are left as they are.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary no member is touched, including the inherited ones.
            if (objectDictionary == null)
                return;


            // Inherited members are resolved before this type's own members.
            base.ResolveReferences(objectDictionary);

            // Holds each member's reference index in turn.
            int objectIndex = 0;

            // SELF\IfcGeneralProfileProperties.PhysicalWeight : OPTIONAL IfcMassPerLengthMeasure;
            if ((PhysicalWeight != null) && PhysicalWeight.IsReference())
            {
                objectIndex = PhysicalWeight.ObjectReference.ReferenceIndex;
                // An index missing from the dictionary sets the member to null rather than leaving
                // the placeholder in place.
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // A plain type takes the dictionary object itself, and the as cast yields null
                    // if that object is of another type. A select type instead gets a new instance
                    // built with the index, which then resolves its own references against the
                    // same dictionary.
                    if (!PhysicalWeight.IsSelectType())
                        PhysicalWeight = objectDictionary[objectIndex] as IfcMassPerLengthMeasure;
                    else
                    {
                        PhysicalWeight = new IfcMassPerLengthMeasure(objectIndex);
                        PhysicalWeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PhysicalWeight = null;
            }

            // SELF\IfcGeneralProfileProperties.Perimeter : OPTIONAL IfcPositiveLengthMeasure;
            if ((Perimeter != null) && Perimeter.IsReference())
            {
                // Perimeter and the three measures after it follow the same replacement rule as
                // PhysicalWeight, each with its own index.
                objectIndex = Perimeter.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!Perimeter.IsSelectType())
                        Perimeter = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        Perimeter = new IfcPositiveLengthMeasure(objectIndex);
                        Perimeter.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Perimeter = null;
            }

            // SELF\IfcGeneralProfileProperties.MinimumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
            if ((MinimumPlateThickness != null) && MinimumPlateThickness.IsReference())
            {
                objectIndex = MinimumPlateThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!MinimumPlateThickness.IsSelectType())
                        MinimumPlateThickness = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        MinimumPlateThickness = new IfcPositiveLengthMeasure(objectIndex);
                        MinimumPlateThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                    MinimumPlateThickness = null;
            }

            // SELF\IfcGeneralProfileProperties.MaximumPlateThickness : OPTIONAL IfcPositiveLengthMeasure;
            if ((MaximumPlateThickness != null) && MaximumPlateThickness.IsReference())
            {
                objectIndex = MaximumPlateThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!MaximumPlateThickness.IsSelectType())
                        MaximumPlateThickness = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        MaximumPlateThickness = new IfcPositiveLengthMeasure(objectIndex);
                        MaximumPlateThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                    MaximumPlateThickness = null;
            }

            // SELF\IfcGeneralProfileProperties.CrossSectionArea : OPTIONAL IfcAreaMeasure;
            if ((CrossSectionArea != null) && CrossSectionArea.IsReference())
            {
                objectIndex = CrossSectionArea.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!CrossSectionArea.IsSelectType())
                        CrossSectionArea = objectDictionary[objectIndex] as IfcAreaMeasure;
                    else
                    {
                        CrossSectionArea = new IfcAreaMeasure(objectIndex);
                        // After this call the member is the newly built area measure, not the
                        // object stored in the dictionary.
                        CrossSectionArea.ResolveReferences(objectDictionary);
                    }
                }
                else
                    CrossSectionArea = null;
            }

        }
    }
}
