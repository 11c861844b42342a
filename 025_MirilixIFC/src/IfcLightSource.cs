/*
 * Adds four attributes to a geometric representation item, a name, a colour and two normalised
 * intensities, and parses them from the entity tokens in that order. The static generator locates
 * the parameter list after a matching type token or at the current token, or returns a reference
 * placeholder when the token is a reference. GenerateMembersFromEntityTokens lets the base read
 * its tokens first, and each attribute generator then consumes its own tokens from the shared
 * position. ResolveReferences later replaces each placeholder attribute with the object the
 * dictionary holds for its index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcLightSource : IfcGeometricRepresentationItem
    {
        public IfcLightSource(int index = -1)
            : base(index)
        {
        }

        public IfcLightSource(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        public IfcLabel Name { get; set; }
        public IfcColourRgb LightColour { get; set; }
        public IfcNormalisedRatioMeasure AmbientIntensity { get; set; }
        public IfcNormalisedRatioMeasure Intensity { get; set; }

      /// <summary>
      /// The ambient, directional, goniometric and positional subclasses call this before reading
      /// their own attributes, so their tokens follow these four.
      /// </summary>
      protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Each generator continues from the position the previous one left, so these reads
            // must follow the attribute order in the token list.
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            LightColour = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position);
            // AmbientIntensity and Intensity use the same generator, so only their position tells
            // them apart; swapping these two lines would swap the values.
            AmbientIntensity = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);
            Intensity = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcLightSourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a position past the end returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityType == "IFCLIGHTSOURCE")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcLightSource(new IFCObjectReference(referenceIndex));
                }
            }

            // The parameter list must sit at the current token whether or not a type token was
            // just skipped; otherwise the result is null and no object is made.
            IFCEntityTokenList entityTokenParams = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenParams == null) return null;

            IfcLightSource ifcLightSource = new IfcLightSource(index);
            position++;
            int tempPosition = 0;

            // Members are parsed from index 0 of the list's children, apart from the outer
            // position, which has already moved past the list.
            ifcLightSource.GenerateMembersFromEntityTokens(entityTokenParams.Children, ref tempPosition);

            return ifcLightSource;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // For a placeholder Name, a known index takes the dictionary entry, which the as cast
            // turns into null when it is not an IfcLabel. A select type instead gets a new
            // IfcLabel with that index, which resolves itself. An unknown index clears Name.
            if (Name != null && Name.IsReference())
            {
                referenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Name.IsSelectType())
                        Name = objectDictionary[referenceIndex] as IfcLabel;
                    else
                    {
                        Name = new IfcLabel(referenceIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }

            // The colour and both intensities follow the same three outcomes, and values that are
            // not placeholders are left untouched.
            if (LightColour != null && LightColour.IsReference())
            {
                referenceIndex = LightColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!LightColour.IsSelectType())
                        LightColour = objectDictionary[referenceIndex] as IfcColourRgb;
                    else
                    {
                        LightColour = new IfcColourRgb(referenceIndex);
                        LightColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LightColour = null;
                }
            }

            if (AmbientIntensity != null && AmbientIntensity.IsReference())
            {
                referenceIndex = AmbientIntensity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!AmbientIntensity.IsSelectType())
                        AmbientIntensity = objectDictionary[referenceIndex] as IfcNormalisedRatioMeasure;
                    else
                    {
                        AmbientIntensity = new IfcNormalisedRatioMeasure(referenceIndex);
                        AmbientIntensity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    AmbientIntensity = null;
                }
            }

            if (Intensity != null && Intensity.IsReference())
            {
                referenceIndex = Intensity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Intensity.IsSelectType())
                        Intensity = objectDictionary[referenceIndex] as IfcNormalisedRatioMeasure;
                    else
                    {
                        Intensity = new IfcNormalisedRatioMeasure(referenceIndex);
                        Intensity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Intensity = null;
                }
            }
        }
    }
}
