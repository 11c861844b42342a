using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// <para>An IfcTextStyleWithBoxCharacteristics defines the text layout characteristics for text literals</para>
    /// <para>Example: IFCTEXTSTYLEWITHBOXCHARACTERISTICS($,$,$,$,$)</para>
    /// </summary>
    public class IfcTextStyleWithBoxCharacteristics : IFCBasicObject
    {
        /// <summary>
        /// Constructor for the IfcTextStyleWithBoxCharacteristics entity.
        /// </summary>
        public IfcTextStyleWithBoxCharacteristics(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor for the IfcTextStyleWithBoxCharacteristics entity.
        /// </summary>
        public IfcTextStyleWithBoxCharacteristics(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Height of the character box (note that a character box may not be able to bound or fully contain a character, refer to the prose below for details).
        /// </summary>
        public IfcPositiveLengthMeasure BoxHeight { get; set; }

        /// <summary>
        /// Width of the character box.
        /// </summary>
        public IfcPositiveLengthMeasure BoxWidth { get; set; }

        /// <summary>
        /// Angle between the escapement of the baseline and the upward vertical of the character.
        /// </summary>
        public IfcPlaneAngleMeasure BoxSlantAngle { get; set; }

        /// <summary>
        /// 	representing the angle between the escapement of the baseline  and the upward vertical of the character bounding box.
        /// </summary>
        public IfcPlaneAngleMeasure BoxRotateAngle { get; set; }

        /// <summary>
        /// Specifies the additional space added between layout bounding boxes along the baseline.
        /// </summary>
        public IfcSizeSelect CharacterSpacing { get; set; }

        /// <summary>
        /// Generate Members From Entity Tokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {

            // A null token list leaves every box field unset.
            if (entityTokens == null) { return; }

            // The base attributes come first and advance position to the box height token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Order matters: height, width, slant, rotation and spacing are read in the order the
            // record lists them, and each call advances position.
            BoxHeight = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            BoxWidth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            BoxSlantAngle = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position);
            BoxRotateAngle = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position);
            CharacterSpacing = (IfcSizeSelect)IfcSizeSelect.GenerateIfcSizeSelectFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate Ifc Text Style With Box CHaracteristics From Entity Token List
        /// </summary>
        public static IFCBasicObject GenerateIfcTextStyleWithBoxCharacteristicsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {

            // Running past the end counts as an omitted value. Null is returned and position does
            // not move.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;//default the value to $
            }

            // An optional marker is used up and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //if the entity token is a reference to a new object
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // When the type name matches, it is skipped and the attribute list that follows is
            // parsed in place.
            if (type == "IFCTEXTSTYLEWITHBOXCHARACTERISTICS")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A non-negative index returns a placeholder that ResolveReferences later swaps
                // for the stored object.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTextStyleWithBoxCharacteristics(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned without advancing when no attribute list follows.
            if (entityTokenList == null) { return null; }

            IfcTextStyleWithBoxCharacteristics container = new IfcTextStyleWithBoxCharacteristics(index);
            position++;
            int subposition = 0;
            container.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subposition);
            return container;
        }

        /// <summary>
        /// <para>Any Ifc Object that have reference to the Ifc Object Dictionary will have to implement this method to make sure that all the reference are being resolved.</para>
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            int index = 0;
            // Each measure that is a placeholder is replaced with the stored object. A missing
            // dictionary entry sets it to null, and a type mismatch gives null through the as
            // cast.
            if (BoxHeight != null && BoxHeight.IsReference())
            {
                index = BoxHeight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!BoxHeight.IsSelectType())
                    {
                        BoxHeight = objectDictionary[index] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        BoxHeight = new IfcPositiveLengthMeasure(index);
                        BoxHeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    BoxHeight = null;
                }
            }

            if (BoxWidth != null && BoxWidth.IsReference())
            {
                index = BoxWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!BoxWidth.IsSelectType())
                    {
                        BoxWidth = objectDictionary[index] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        BoxWidth = new IfcPositiveLengthMeasure(index);
                        BoxWidth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    BoxWidth = null;
                }
            }

            if (BoxSlantAngle != null && BoxSlantAngle.IsReference())
            {
                index = BoxSlantAngle.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!BoxSlantAngle.IsSelectType())
                    {
                        BoxSlantAngle = objectDictionary[index] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        BoxSlantAngle = new IfcPlaneAngleMeasure(index);
                        BoxSlantAngle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    BoxSlantAngle = null;
                }
            }

            if (BoxRotateAngle != null && BoxRotateAngle.IsReference())
            {
                index = BoxRotateAngle.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!BoxRotateAngle.IsSelectType())
                    {
                        BoxRotateAngle = objectDictionary[index] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        BoxRotateAngle = new IfcPlaneAngleMeasure(index);
                        BoxRotateAngle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    BoxRotateAngle = null;
                }
            }

            // The spacing field may be a select type. In that case it is rebuilt around the index
            // and resolves itself.
            if (CharacterSpacing != null && CharacterSpacing.IsReference())
            {
                index = CharacterSpacing.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!CharacterSpacing.IsSelectType())
                    {
                        CharacterSpacing = objectDictionary[index] as IfcSizeSelect;
                    }
                    else
                    {
                        CharacterSpacing = new IfcSizeSelect(index);
                        CharacterSpacing.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    CharacterSpacing = null;
                }
            }
        }
    }
}
