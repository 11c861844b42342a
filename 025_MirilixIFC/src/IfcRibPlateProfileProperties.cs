/*
 * Describes a rib-plate profile through four length measures and a rib direction, built from
 * tokenized entity data and later linked to other parsed objects. The static factory reads a type
 * name or reference at the caller's position and then expects a list token. That token's children
 * feed GenerateMembersFromEntityTokens, which reads the inherited attributes and then the five own
 * attributes in order. Attributes still holding references are swapped for real objects by
 * ResolveReferences once a dictionary of parsed objects keyed by index exists, so resolution has
 * to follow parsing. A reference whose index is not in the dictionary leaves its attribute null.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// Note this automatically generated code from EXPRESS

namespace Mirilix.IFC
{
    /// <summary>
    /// Added to define a combined profile with a main profile, a rib type and its dimensions,
    /// and an optional fillet.
    /// 
    /// HISTORY New data type in IFC2x.
    /// </summary>
    public class IfcRibPlateProfileProperties : IfcProfileProperties
    {
        public IfcRibPlateProfileProperties(int index = -1) :
            base(index)
        {
        }

        public IfcRibPlateProfileProperties(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        /// <summary>
        /// Overall thickness or depth of the main plate in direction y.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure Thickness { get; set; }

        /// <summary>
        /// Height of the ribs.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure RibHeight { get; set; }

        /// <summary>
        /// Width of the ribs.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure RibWidth { get; set; }

        /// <summary>
        /// Spacing between the individual ribs.
        /// </summary>
        /// IfcPositiveLengthMeasure
        public IfcPositiveLengthMeasure RibSpacing { get; set; }

        /// <summary>
        /// Orientation of the ribs.
        /// </summary>
        /// IfcRibPlateDirectionEnum
        public IfcRibPlateDirectionEnum Direction { get; set; }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Inherited attributes are read first because they precede this type's own attributes
            // in the children list; reordering this call and the reads below would shift every
            // value to the wrong attribute.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // All five reads share one position passed by reference, so each starts where the
            // previous one stopped, and their order must match the token order: thickness, rib
            // height, rib width, rib spacing, direction.
            Thickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            RibHeight = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            RibWidth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            RibSpacing = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            // The direction factory returns null for an unset optional token and a reference-only
            // object for a reference token, which ResolveReferences later replaces.
            Direction = (IfcRibPlateDirectionEnum)IfcRibPlateDirectionEnum.GenerateIfcRibPlateDirectionEnumFromEntityTokenList(entityTokens, ref position, -1);

            return;
        }

        public static IFCBasicObject GenerateIfcRibPlateProfilePropertiesFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // if $, that means optional attribute is not initilized, return a null to indicate this
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // for select object, the first token is always the type name
            // if the first token is the object reference, set the objecReference property and return
            string stringBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(stringBuffer);
            // Both a type-named token and any token that is not a reference lead to the same list
            // check below; only the type name is skipped first, and there is no direct in-place
            // read as in the enumeration wrappers.
            if (type == "IFCRIBPLATEPROFILEPROPERTIES")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(stringBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference consumes one token and comes back as an unresolved placeholder
                    // that does not receive the index argument.
                    return new IfcRibPlateProfileProperties(new IFCObjectReference(referenceIndex));
                }
            }

            // check
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // With no list token here, null is returned and the position stays on that token,
            // already past the type name if one was present.
            if (tokenList == null)
                return null;

            // allocate the object
            IfcRibPlateProfileProperties created_object = new IfcRibPlateProfileProperties(index);

            // The whole list counts as one token for the caller, while its children are read with
            // a separate position from zero; tokens [IFCRIBPLATEPROFILEPROPERTIES, (...)] at
            // position 0 leave the caller at position 2.
            position++;

            int localPosition = 0;
            created_object.GenerateMembersFromEntityTokens(tokenList.Children, ref localPosition);

            return created_object;
        }

        /// <summary>
        /// For each own attribute that still holds a reference, looks up its index. A non-select
        /// attribute is replaced by the dictionary object, a select attribute is rebuilt as a new
        /// object carrying that index and resolved against the same dictionary, and a missing key
        /// sets the attribute to null. Attributes that are not references are left as they are.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Inherited attributes are resolved before this type's own.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (Thickness != null)
            {
                if (Thickness.IsReference())
                {
                    referenceIndex = Thickness.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        // The as-cast gives null when the object stored at this index is not an
                        // IfcPositiveLengthMeasure, so a reference to the wrong type also clears
                        // the attribute.
                        if (!Thickness.IsSelectType())
                            Thickness = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                        else
                        {
                            // The replacement gets the reference index as its own index and then
                            // has its references resolved against the same dictionary.
                            Thickness = new IfcPositiveLengthMeasure(referenceIndex);
                            Thickness.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Thickness = null;
                }
            }

            // Same lookup rule as for Thickness; a missing key sets RibHeight to null.
            if (RibHeight != null)
            {
                if (RibHeight.IsReference())
                {
                    referenceIndex = RibHeight.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!RibHeight.IsSelectType())
                            RibHeight = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                        else
                        {
                            RibHeight = new IfcPositiveLengthMeasure(referenceIndex);
                            RibHeight.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        RibHeight = null;
                }
            }

            // Same lookup rule again; a missing key sets RibWidth to null.
            if (RibWidth != null)
            {
                if (RibWidth.IsReference())
                {
                    referenceIndex = RibWidth.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!RibWidth.IsSelectType())
                            RibWidth = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                        else
                        {
                            RibWidth = new IfcPositiveLengthMeasure(referenceIndex);
                            RibWidth.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        RibWidth = null;
                }
            }

            // Same lookup rule again; a missing key sets RibSpacing to null.
            if (RibSpacing != null)
            {
                if (RibSpacing.IsReference())
                {
                    referenceIndex = RibSpacing.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!RibSpacing.IsSelectType())
                            RibSpacing = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                        else
                        {
                            RibSpacing = new IfcPositiveLengthMeasure(referenceIndex);
                            RibSpacing.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        RibSpacing = null;
                }
            }

            if (Direction != null)
            {
                if (Direction.IsReference())
                {
                    referenceIndex = Direction.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        // The as-cast gives null when the object stored at this index is not an
                        // IfcRibPlateDirectionEnum.
                        if (!Direction.IsSelectType())
                            Direction = objectDictionary[referenceIndex] as IfcRibPlateDirectionEnum;
                        else
                        {
                            // The int constructor sets Value to EMPTY_STRING, so this new object
                            // holds no direction until its own resolution step fills it.
                            Direction = new IfcRibPlateDirectionEnum(referenceIndex);
                            Direction.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Direction = null;
                }
            }
        }
    }
}
