/*
 * A goniometric light source extends IfcLightSource with a placement, a colour appearance, a
 * colour temperature, a luminous flux, an emission source kind and a distribution data source.
 * Their tokens are read strictly in that order after the inherited ones, and each generator
 * advances the shared position for the next. The static generator supplies the parameter list, or
 * a reference placeholder. ResolveReferences later swaps every placeholder attribute for the
 * dictionary object of its index, and attributes parsed inline stay as they are.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcLightSourceGoniometric : IfcLightSource
    {
        public IfcLightSourceGoniometric(int index = -1) :
            base(index)
        {
        }

        public IfcLightSourceGoniometric(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        /// <summary>
        /// Each of these may be null after parsing if its generator returned null, and may become
        /// null during resolution if its reference is not found.
        /// </summary>
        public IfcAxis2Placement3D Position { get; set; }
        public IfcColourRgb ColourAppearance { get; set; }
        public IfcThermodynamicTemperatureMeasure ColourTemperature { get; set; }
        public IfcLuminousFluxMeasure LuminousFlux { get; set; }
        public IfcLightEmissionSourceEnum LightEmissionSource { get; set; }
        public IfcLightDistributionDataSourceSelect LightDistributionDataSource { get; set; }

       protected  override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
       {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Position is the first of the own attributes; its tokens directly follow the
            // inherited intensity.
            Position = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position);
            ColourAppearance = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position);
            ColourTemperature = (IfcThermodynamicTemperatureMeasure)IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position);
            LuminousFlux = (IfcLuminousFluxMeasure)IfcLuminousFluxMeasure.GenerateIfcLuminousFluxMeasureFromEntityTokenList(entityTokens, ref position);
            // The emission source and the data source are read last, so changing the order or
            // number of the earlier reads shifts what these two receive.
            LightEmissionSource = (IfcLightEmissionSourceEnum)IfcLightEmissionSourceEnum.GenerateIfcLightEmissionSourceEnumFromEntityTokenList(entityTokens, ref position);
            LightDistributionDataSource = (IfcLightDistributionDataSourceSelect)IfcLightDistributionDataSourceSelect.GenerateIfcLightDistributionDataSourceSelectFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcLightSourceGoniometricFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or an exhausted list gives null with position unchanged, and an optional
            // token is stepped over and also gives null.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // Only the exact name IFCLIGHTSOURCEGONIOMETRIC counts as typed. Any other buffer is
            // tried as a reference, and failing that, it is taken as the start of an untyped
            // parameter list.
            if (entityType == "IFCLIGHTSOURCEGONIOMETRIC")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcLightSourceGoniometric(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenParams = entityTokens[position] as IFCEntityTokenList;
            // If no list is found, no object is created and null is returned.
            if (entityTokenParams == null) return null;

            IfcLightSourceGoniometric ifcLightSourceGoniometric = new IfcLightSourceGoniometric(index);
            position++;
            int tempPosition = 0;

            // The list's children are parsed from index 0, while the outer position has already
            // moved one past the list.
            ifcLightSourceGoniometric.GenerateMembersFromEntityTokens(entityTokenParams.Children, ref tempPosition);

            return ifcLightSourceGoniometric;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // The inherited attributes resolve before the six below. Each block touches only its
            // own attribute, so the blocks do not depend on one another's order.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // A placeholder Position with a known index takes the dictionary entry through an as
            // cast, so an entry of another type makes it null; an unknown index also makes it
            // null.
            if (Position != null && Position.IsReference())
            {
                referenceIndex = Position.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A select type is not taken from the dictionary directly: a new object
                    // carrying the same index is built and resolved against the dictionary.
                    if (!Position.IsSelectType())
                        Position = objectDictionary[referenceIndex] as IfcAxis2Placement3D;
                    else
                    {
                        Position = new IfcAxis2Placement3D(referenceIndex);
                        Position.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Position = null;
                }
            }

            // ColourAppearance, ColourTemperature and LuminousFlux repeat the same three outcomes
            // with their own types.
            if (ColourAppearance != null && ColourAppearance.IsReference())
            {
                referenceIndex = ColourAppearance.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ColourAppearance.IsSelectType())
                        ColourAppearance = objectDictionary[referenceIndex] as IfcColourRgb;
                    else
                    {
                        ColourAppearance = new IfcColourRgb(referenceIndex);
                        ColourAppearance.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ColourAppearance = null;
                }
            }

            if (ColourTemperature != null && ColourTemperature.IsReference())
            {
                referenceIndex = ColourTemperature.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ColourTemperature.IsSelectType())
                        ColourTemperature = objectDictionary[referenceIndex] as IfcThermodynamicTemperatureMeasure;
                    else
                    {
                        ColourTemperature = new IfcThermodynamicTemperatureMeasure(referenceIndex);
                        ColourTemperature.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ColourTemperature = null;
                }
            }

            if (LuminousFlux != null && LuminousFlux.IsReference())
            {
                referenceIndex = LuminousFlux.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!LuminousFlux.IsSelectType())
                        LuminousFlux = objectDictionary[referenceIndex] as IfcLuminousFluxMeasure;
                    else
                    {
                        LuminousFlux = new IfcLuminousFluxMeasure(referenceIndex);
                        LuminousFlux.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LuminousFlux = null;
                }
            }

            // The emission source kind follows the same rule, so once resolved it is whatever
            // object the dictionary holds for the index, cast to the enum class.
            if (LightEmissionSource != null && LightEmissionSource.IsReference())
            {
                referenceIndex = LightEmissionSource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!LightEmissionSource.IsSelectType())
                        LightEmissionSource = objectDictionary[referenceIndex] as IfcLightEmissionSourceEnum;
                    else
                    {
                        LightEmissionSource = new IfcLightEmissionSourceEnum(referenceIndex);
                        LightEmissionSource.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LightEmissionSource = null;
                }
            }

            // The data source takes the select-type branch whenever IsSelectType holds. It then
            // builds a fresh IfcLightDistributionDataSourceSelect with the referenced index and
            // resolves that object recursively.
            if (LightDistributionDataSource != null && LightDistributionDataSource.IsReference())
            {
                referenceIndex = LightDistributionDataSource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!LightDistributionDataSource.IsSelectType())
                        LightDistributionDataSource = objectDictionary[referenceIndex] as IfcLightDistributionDataSourceSelect;
                    else
                    {
                        LightDistributionDataSource = new IfcLightDistributionDataSourceSelect(referenceIndex);
                        LightDistributionDataSource.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LightDistributionDataSource = null;
                }
            }
        }
    }
}
