/*
 * Holds one value chosen from 68 derived measure types, each kept in its own nullable field, and
 * carries it through parsing, reference resolution and access.
 * GenerateIfcDerivedMeasureValueFromEntityTokenList reads the token at the cursor. It returns null
 * for a missing list, an exhausted list, an optional token or an unknown type name, a wrapper
 * holding only a reference when the token names an index, and otherwise a value whose matching
 * field is filled by that member type's own generator. ResolveReferences, called later with the
 * dictionary of all parsed objects, swaps fields that still hold references for the objects they
 * point to and fills empty fields from the entry stored under this value's own index. SetValue
 * assigns every field whose type the object matches without clearing the others, and GetValue
 * returns the first non-null field in declaration order, so when several are set the earliest one
 * wins; Reset, which each constructor runs, empties every field.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>IfcDerivedMeasureValue is a select type that holds one of the derived measure values.</summary>
    public class IfcDerivedMeasureValue : IFCSelectType
    {
        #region Variables
        /// <summary>DerivedMeasureValue -> VolumetricFlowRateMeasure</summary>
        protected IfcVolumetricFlowRateMeasure m_oIfcVolumetricFlowRateMeasure;
        /// <summary>DerivedMeasureValue -> TimeStamp</summary>
        protected IfcTimeStamp m_oIfcTimeStamp;
        /// <summary>DerivedMeasureValue -> ThermalTransmittanceMeasure</summary>
        protected IfcThermalTransmittanceMeasure m_oIfcThermalTransmittanceMeasure;
        /// <summary>DerivedMeasureValue -> ThermalResistanceMeasure</summary>
        protected IfcThermalResistanceMeasure m_oIfcThermalResistanceMeasure;
        /// <summary>DerivedMeasureValue -> ThermalAdmittanceMeasure</summary>
        protected IfcThermalAdmittanceMeasure m_oIfcThermalAdmittanceMeasure;
        /// <summary>DerivedMeasureValue -> PressureMeasure</summary>
        protected IfcPressureMeasure m_oIfcPressureMeasure;
        /// <summary>DerivedMeasureValue -> PowerMeasure</summary>
        protected IfcPowerMeasure m_oIfcPowerMeasure;
        /// <summary>DerivedMeasureValue -> MassFlowRateMeasure</summary>
        protected IfcMassFlowRateMeasure m_oIfcMassFlowRateMeasure;
        /// <summary>DerivedMeasureValue -> MassDensityMeasure</summary>
        protected IfcMassDensityMeasure m_oIfcMassDensityMeasure;
        /// <summary>DerivedMeasureValue -> LinearVelocityMeasure</summary>
        protected IfcLinearVelocityMeasure m_oIfcLinearVelocityMeasure;
        /// <summary>DerivedMeasureValue -> KinematicViscosityMeasure</summary>
        protected IfcKinematicViscosityMeasure m_oIfcKinematicViscosityMeasure;
        /// <summary>DerivedMeasureValue -> IntegerCountRateMeasure</summary>
        protected IfcIntegerCountRateMeasure m_oIfcIntegerCountRateMeasure;
        /// <summary>DerivedMeasureValue -> HeatFluxDensityMeasure</summary>
        protected IfcHeatFluxDensityMeasure m_oIfcHeatFluxDensityMeasure;
        /// <summary>DerivedMeasureValue -> FrequencyMeasure</summary>
        protected IfcFrequencyMeasure m_oIfcFrequencyMeasure;
        /// <summary>DerivedMeasureValue -> EnergyMeasure</summary>
        protected IfcEnergyMeasure m_oIfcEnergyMeasure;
        /// <summary>DerivedMeasureValue -> ElectricVoltageMeasure</summary>
        protected IfcElectricVoltageMeasure m_oIfcElectricVoltageMeasure;
        /// <summary>DerivedMeasureValue -> DynamicViscosityMeasure</summary>
        protected IfcDynamicViscosityMeasure m_oIfcDynamicViscosityMeasure;
        /// <summary>DerivedMeasureValue -> CompoundPlaneAngleMeasure</summary>
        protected IfcCompoundPlaneAngleMeasure m_oIfcCompoundPlaneAngleMeasure;
        /// <summary>DerivedMeasureValue -> AngularVelocityMeasure</summary>
        protected IfcAngularVelocityMeasure m_oIfcAngularVelocityMeasure;
        /// <summary>DerivedMeasureValue -> ThermalConductivityMeasure</summary>
        protected IfcThermalConductivityMeasure m_oIfcThermalConductivityMeasure;
        /// <summary>DerivedMeasureValue -> MolecularWeightMeasure</summary>
        protected IfcMolecularWeightMeasure m_oIfcMolecularWeightMeasure;
        /// <summary>DerivedMeasureValue -> VaporPermeabilityMeasure</summary>
        protected IfcVaporPermeabilityMeasure m_oIfcVaporPermeabilityMeasure;
        /// <summary>DerivedMeasureValue -> MoistureDiffusivityMeasure</summary>
        protected IfcMoistureDiffusivityMeasure m_oIfcMoistureDiffusivityMeasure;
        /// <summary>DerivedMeasureValue -> IsothermalMoistureCapacityMeasure</summary>
        protected IfcIsothermalMoistureCapacityMeasure m_oIfcIsothermalMoistureCapacityMeasure;
        /// <summary>DerivedMeasureValue -> SpecificHeatCapacityMeasure</summary>
        protected IfcSpecificHeatCapacityMeasure m_oIfcSpecificHeatCapacityMeasure;
        /// <summary>DerivedMeasureValue -> MonetaryMeasure</summary>
        protected IfcMonetaryMeasure m_oIfcMonetaryMeasure;
        /// <summary>DerivedMeasureValue -> MagneticFluxDensityMeasure</summary>
        protected IfcMagneticFluxDensityMeasure m_oIfcMagneticFluxDensityMeasure;
        /// <summary>DerivedMeasureValue -> MagneticFluxMeasure</summary>
        protected IfcMagneticFluxMeasure m_oIfcMagneticFluxMeasure;
        /// <summary>DerivedMeasureValue -> LuminousFluxMeasure</summary>
        protected IfcLuminousFluxMeasure m_oIfcLuminousFluxMeasure;
        /// <summary>DerivedMeasureValue -> ForceMeasure</summary>
        protected IfcForceMeasure m_oIfcForceMeasure;
        /// <summary>DerivedMeasureValue -> InductanceMeasure</summary>
        protected IfcInductanceMeasure m_oIfcInductanceMeasure;
        /// <summary>DerivedMeasureValue -> IlluminanceMeasure</summary>
        protected IfcIlluminanceMeasure m_oIfcIlluminanceMeasure;
        /// <summary>DerivedMeasureValue -> ElectricResistanceMeasure</summary>
        protected IfcElectricResistanceMeasure m_oIfcElectricResistanceMeasure;
        /// <summary>DerivedMeasureValue -> ElectricConductanceMeasure</summary>
        protected IfcElectricConductanceMeasure m_oIfcElectricConductanceMeasure;
        /// <summary>DerivedMeasureValue -> ElectricChargeMeasure</summary>
        protected IfcElectricChargeMeasure m_oIfcElectricChargeMeasure;
        /// <summary>DerivedMeasureValue -> DoseEquivalentMeasure</summary>
        protected IfcDoseEquivalentMeasure m_oIfcDoseEquivalentMeasure;
        /// <summary>DerivedMeasureValue -> ElectricCapacitanceMeasure</summary>
        protected IfcElectricCapacitanceMeasure m_oIfcElectricCapacitanceMeasure;
        /// <summary>DerivedMeasureValue -> AbsorbedDoseMeasure</summary>
        protected IfcAbsorbedDoseMeasure m_oIfcAbsorbedDoseMeasure;
        /// <summary>DerivedMeasureValue -> RadioActivityMeasure</summary>
        protected IfcRadioActivityMeasure m_oIfcRadioActivityMeasure;
        /// <summary>DerivedMeasureValue -> RotationalFrequencyMeasure</summary>
        protected IfcRotationalFrequencyMeasure m_oIfcRotationalFrequencyMeasure;
        /// <summary>DerivedMeasureValue -> TorqueMeasure</summary>
        protected IfcTorqueMeasure m_oIfcTorqueMeasure;
        /// <summary>DerivedMeasureValue -> AccelerationMeasure</summary>
        protected IfcAccelerationMeasure m_oIfcAccelerationMeasure;
        /// <summary>DerivedMeasureValue -> LinearForceMeasure</summary>
        protected IfcLinearForceMeasure m_oIfcLinearForceMeasure;
        /// <summary>DerivedMeasureValue -> LinearStiffnessMeasure</summary>
        protected IfcLinearStiffnessMeasure m_oIfcLinearStiffnessMeasure;
        /// <summary>DerivedMeasureValue -> ModulusOfSubgradeReactionMeasure</summary>
        protected IfcModulusOfSubgradeReactionMeasure m_oIfcModulusOfSubgradeReactionMeasure;
        /// <summary>DerivedMeasureValue -> ModulusOfElasticityMeasure</summary>
        protected IfcModulusOfElasticityMeasure m_oIfcModulusOfElasticityMeasure;
        /// <summary>DerivedMeasureValue -> MomentOfInertiaMeasure</summary>
        protected IfcMomentOfInertiaMeasure m_oIfcMomentOfInertiaMeasure;
        /// <summary>DerivedMeasureValue -> PlanarForceMeasure</summary>
        protected IfcPlanarForceMeasure m_oIfcPlanarForceMeasure;
        /// <summary>DerivedMeasureValue -> RotationalStiffnessMeasure</summary>
        protected IfcRotationalStiffnessMeasure m_oIfcRotationalStiffnessMeasure;
        /// <summary>DerivedMeasureValue -> ShearModulusMeasure</summary>
        protected IfcShearModulusMeasure m_oIfcShearModulusMeasure;
        /// <summary>DerivedMeasureValue -> LinearMomentMeasure</summary>
        protected IfcLinearMomentMeasure m_oIfcLinearMomentMeasure;
        /// <summary>DerivedMeasureValue -> LuminousIntensityDistributionMeasure</summary>
        protected IfcLuminousIntensityDistributionMeasure m_oIfcLuminousIntensityDistributionMeasure;
        /// <summary>DerivedMeasureValue -> CurvatureMeasure</summary>
        protected IfcCurvatureMeasure m_oIfcCurvatureMeasure;
        /// <summary>DerivedMeasureValue -> MassPerLengthMeasure</summary>
        protected IfcMassPerLengthMeasure m_oIfcMassPerLengthMeasure;
        /// <summary>DerivedMeasureValue -> ModulusOfLinearSubgradeReactionMeasure</summary>
        protected IfcModulusOfLinearSubgradeReactionMeasure m_oIfcModulusOfLinearSubgradeReactionMeasure;
        /// <summary>DerivedMeasureValue -> ModulusOfRotationalSubgradeReactionMeasure</summary>
        protected IfcModulusOfRotationalSubgradeReactionMeasure m_oIfcModulusOfRotationalSubgradeReactionMeasure;
        /// <summary>DerivedMeasureValue -> RotationalMassMeasure</summary>
        protected IfcRotationalMassMeasure m_oIfcRotationalMassMeasure;
        /// <summary>DerivedMeasureValue -> SectionalAreaIntegralMeasure</summary>
        protected IfcSectionalAreaIntegralMeasure m_oIfcSectionalAreaIntegralMeasure;
        /// <summary>DerivedMeasureValue -> SectionModulusMeasure</summary>
        protected IfcSectionModulusMeasure m_oIfcSectionModulusMeasure;
        /// <summary>DerivedMeasureValue -> TemperatureGradientMeasure</summary>
        protected IfcTemperatureGradientMeasure m_oIfcTemperatureGradientMeasure;
        /// <summary>DerivedMeasureValue -> ThermalExpansionCoefficientMeasure</summary>
        protected IfcThermalExpansionCoefficientMeasure m_oIfcThermalExpansionCoefficientMeasure;
        /// <summary>DerivedMeasureValue -> WarpingConstantMeasure</summary>
        protected IfcWarpingConstantMeasure m_oIfcWarpingConstantMeasure;
        /// <summary>DerivedMeasureValue -> WarpingMomentMeasure</summary>
        protected IfcWarpingMomentMeasure m_oIfcWarpingMomentMeasure;
        /// <summary>DerivedMeasureValue -> SoundPowerMeasure</summary>
        protected IfcSoundPowerMeasure m_oIfcSoundPowerMeasure;
        /// <summary>DerivedMeasureValue -> SoundPressureMeasure</summary>
        protected IfcSoundPressureMeasure m_oIfcSoundPressureMeasure;
        /// <summary>DerivedMeasureValue -> HeatingValueMeasure</summary>
        protected IfcHeatingValueMeasure m_oIfcHeatingValueMeasure;
        /// <summary>DerivedMeasureValue -> PHMeasure</summary>
        protected IfcPHMeasure m_oIfcPHMeasure;
        /// <summary>DerivedMeasureValue -> IonConcentrationMeasure</summary>
        protected IfcIonConcentrationMeasure m_oIfcIonConcentrationMeasure;
        #endregion

        #region Constructors
        /// <summary>IfcDerivedMeasureValue Constructor</summary>
        /// <param name="index">Index</param>
        public IfcDerivedMeasureValue(int index = -1) : base(index)
        {
            // Reset empties every field, so a value built this way selects nothing until the
            // parser, SetValue or ResolveReferences fills one. The default index of -1 is handed
            // to the base unchanged.
            Reset();
        }

        /// <summary>IfcDerivedMeasureValue Constructor</summary>
        /// <param name="objectReference">Reference</param>
        public IfcDerivedMeasureValue(IFCObjectReference objectReference) : base(objectReference)
        {
            // Only the reference reaches the base; every field stays null, so GetValue on this
            // instance returns null. The target is known only through the reference the base
            // holds, and the object it points to has to be looked up in a dictionary of parsed
            // objects.
            Reset();
        }

        /// <summary>IfcDerivedMeasureValue Constructor</summary>
        /// <param name="obj">Object</param>
        /// <param name="index">Index</param>
        public IfcDerivedMeasureValue(IFCBasicObject obj, int index = -1) : base(index)
        {
            // Reset must run before SetValue. SetValue only assigns and never clears, so running
            // them in the reverse order would wipe out the value that had just been stored.
            Reset();
            // A null obj, or an object of none of the member types, fails every type test in
            // SetValue and leaves every field null, so GetValue then returns null.
            SetValue(obj);
        }
        #endregion

        #region Methods

        /// <summary>Generates a IfcDerivedMeasureValue from a list of ifc entities.</summary>
        /// <param name="entityTokens">a list of ifc entities.</param>
        /// <param name="position">The position in the list of ifc entities corresponding to this IfcDerivedMeasureValue.</param>
        /// <param name="index">Index</param>
        /// <returns>a IfcDerivedMeasureValue reference</returns>
        public static IFCBasicObject GenerateIfcDerivedMeasureValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // check the bounds
            if ((entityTokens == null) || (position >= entityTokens.Count))
            {
                // A null list, or a position at or past Count, gives null without moving the
                // cursor. For example, with 3 tokens and position 3 the method returns null and
                // position stays 3, so the caller still stands at the same place.
                return null;
            }

            //Check Optional
            if (entityTokens[position].IsOptional())
            {
                // An optional token stands for an absent value. Stepping past it lets the caller's
                // next read start at the following token instead of meeting the same placeholder
                // again.
                position++;
                // Null is also the result of the bounds check and of an unmatched type name. This
                // case differs from those two only in that the cursor has moved forward by one.
                return null;
            }

            // The entity is built with the caller's index before the reference check. Only the
            // type branches below return it; the reference branch returns a separate object and
            // this one is dropped.
            IfcDerivedMeasureValue entity = new IfcDerivedMeasureValue(index);
            // Upper-casing makes the name test case-insensitive: IfcPressureMeasure,
            // ifcpressuremeasure and IFCPRESSUREMEASURE all become IFCPRESSUREMEASURE and reach
            // the same branch. Each branch compares the whole buffer, so any further text in it
            // makes every comparison fail.
            string strEntityType = entityTokens[position].EntityTokenBuffer.ToUpper();
            
            //Check Reference
            int iReference = IFCDataTransformation.GetReferenceIndex(strEntityType);
            // Any result of 0 or more is taken as a reference index, 0 included. A negative result
            // sends the token on to the type-name comparisons below.
            if(iReference >= 0)
            {
                // The cursor moves here because no member generator runs on this path that could
                // move it past the reference token.
                position++;
                // The wrapper comes from the reference constructor, so the index argument is not
                // passed on and the entity built above is not used. With a reference index of 12,
                // the result holds new IFCObjectReference(12) and all of its fields are null.
                return new IfcDerivedMeasureValue(new IFCObjectReference(iReference));
            }

            // Each branch from here compares the upper-cased name with one member type name. On a
            // match it hands the same list, the unmoved position and the index to that type's
            // generator, which starts at the same token. This method does not advance the cursor
            // on these paths, so any move past the value is made through the ref parameter by that
            // generator.
            if (strEntityType == "IFCVOLUMETRICFLOWRATEMEASURE")
            {
                // The explicit cast throws InvalidCastException if the generator returns an object
                // of another type. A null result is stored as null, which leaves the field empty,
                // so GetValue on the returned entity gives null.
                entity.m_oIfcVolumetricFlowRateMeasure = (IfcVolumetricFlowRateMeasure)IfcVolumetricFlowRateMeasure.GenerateIfcVolumetricFlowRateMeasureFromEntityTokenList(entityTokens, ref position, index);
                // Returning at once means one parse fills at most one field. The names compared
                // are all different, so no token can match two branches.
                return entity;
            }
            if (strEntityType == "IFCTIMESTAMP")
            {
                // IFCTIMESTAMP is the only name compared here without the MEASURE suffix. A buffer
                // reading IFCTIMESTAMPMEASURE therefore matches no branch and the method returns
                // null.
                entity.m_oIfcTimeStamp = (IfcTimeStamp)IfcTimeStamp.GenerateIfcTimeStampFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            // The test is exact string equality on the whole name, not a prefix or substring test.
            // IFCTHERMALTRANSMITTANCEMEASURE is matched only in full; a longer or shorter spelling
            // falls through.
            if (strEntityType == "IFCTHERMALTRANSMITTANCEMEASURE")
            {
                // The member generator receives the same index argument that built the wrapper at
                // the top, which is -1 when the caller omits it.
                entity.m_oIfcThermalTransmittanceMeasure = (IfcThermalTransmittanceMeasure)IfcThermalTransmittanceMeasure.GenerateIfcThermalTransmittanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCTHERMALRESISTANCEMEASURE")
            {
                entity.m_oIfcThermalResistanceMeasure = (IfcThermalResistanceMeasure)IfcThermalResistanceMeasure.GenerateIfcThermalResistanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCTHERMALADMITTANCEMEASURE")
            {
                entity.m_oIfcThermalAdmittanceMeasure = (IfcThermalAdmittanceMeasure)IfcThermalAdmittanceMeasure.GenerateIfcThermalAdmittanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCPRESSUREMEASURE")
            {
                // Trace: with tokens [IFCPRESSUREMEASURE(...), ...] and position 0, the bounds and
                // optional checks pass and GetReferenceIndex gives a negative number. This branch
                // then matches, and IfcPressureMeasure's generator reads token 0. Because position
                // is passed by ref, whatever that generator advances is seen by the caller.
                entity.m_oIfcPressureMeasure = (IfcPressureMeasure)IfcPressureMeasure.GenerateIfcPressureMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCPOWERMEASURE")
            {
                entity.m_oIfcPowerMeasure = (IfcPowerMeasure)IfcPowerMeasure.GenerateIfcPowerMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMASSFLOWRATEMEASURE")
            {
                entity.m_oIfcMassFlowRateMeasure = (IfcMassFlowRateMeasure)IfcMassFlowRateMeasure.GenerateIfcMassFlowRateMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMASSDENSITYMEASURE")
            {
                entity.m_oIfcMassDensityMeasure = (IfcMassDensityMeasure)IfcMassDensityMeasure.GenerateIfcMassDensityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCLINEARVELOCITYMEASURE")
            {
                entity.m_oIfcLinearVelocityMeasure = (IfcLinearVelocityMeasure)IfcLinearVelocityMeasure.GenerateIfcLinearVelocityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCKINEMATICVISCOSITYMEASURE")
            {
                entity.m_oIfcKinematicViscosityMeasure = (IfcKinematicViscosityMeasure)IfcKinematicViscosityMeasure.GenerateIfcKinematicViscosityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCINTEGERCOUNTRATEMEASURE")
            {
                entity.m_oIfcIntegerCountRateMeasure = (IfcIntegerCountRateMeasure)IfcIntegerCountRateMeasure.GenerateIfcIntegerCountRateMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCHEATFLUXDENSITYMEASURE")
            {
                // The branches follow the field declaration order. Only one name can match a
                // token, so reordering the branches would not change which field a token fills,
                // unlike reordering the tests in GetValue.
                entity.m_oIfcHeatFluxDensityMeasure = (IfcHeatFluxDensityMeasure)IfcHeatFluxDensityMeasure.GenerateIfcHeatFluxDensityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCFREQUENCYMEASURE")
            {
                entity.m_oIfcFrequencyMeasure = (IfcFrequencyMeasure)IfcFrequencyMeasure.GenerateIfcFrequencyMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCENERGYMEASURE")
            {
                entity.m_oIfcEnergyMeasure = (IfcEnergyMeasure)IfcEnergyMeasure.GenerateIfcEnergyMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCELECTRICVOLTAGEMEASURE")
            {
                entity.m_oIfcElectricVoltageMeasure = (IfcElectricVoltageMeasure)IfcElectricVoltageMeasure.GenerateIfcElectricVoltageMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCDYNAMICVISCOSITYMEASURE")
            {
                entity.m_oIfcDynamicViscosityMeasure = (IfcDynamicViscosityMeasure)IfcDynamicViscosityMeasure.GenerateIfcDynamicViscosityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCCOMPOUNDPLANEANGLEMEASURE")
            {
                entity.m_oIfcCompoundPlaneAngleMeasure = (IfcCompoundPlaneAngleMeasure)IfcCompoundPlaneAngleMeasure.GenerateIfcCompoundPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCANGULARVELOCITYMEASURE")
            {
                entity.m_oIfcAngularVelocityMeasure = (IfcAngularVelocityMeasure)IfcAngularVelocityMeasure.GenerateIfcAngularVelocityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCTHERMALCONDUCTIVITYMEASURE")
            {
                entity.m_oIfcThermalConductivityMeasure = (IfcThermalConductivityMeasure)IfcThermalConductivityMeasure.GenerateIfcThermalConductivityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMOLECULARWEIGHTMEASURE")
            {
                entity.m_oIfcMolecularWeightMeasure = (IfcMolecularWeightMeasure)IfcMolecularWeightMeasure.GenerateIfcMolecularWeightMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCVAPORPERMEABILITYMEASURE")
            {
                entity.m_oIfcVaporPermeabilityMeasure = (IfcVaporPermeabilityMeasure)IfcVaporPermeabilityMeasure.GenerateIfcVaporPermeabilityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMOISTUREDIFFUSIVITYMEASURE")
            {
                entity.m_oIfcMoistureDiffusivityMeasure = (IfcMoistureDiffusivityMeasure)IfcMoistureDiffusivityMeasure.GenerateIfcMoistureDiffusivityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCISOTHERMALMOISTURECAPACITYMEASURE")
            {
                entity.m_oIfcIsothermalMoistureCapacityMeasure = (IfcIsothermalMoistureCapacityMeasure)IfcIsothermalMoistureCapacityMeasure.GenerateIfcIsothermalMoistureCapacityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCSPECIFICHEATCAPACITYMEASURE")
            {
                entity.m_oIfcSpecificHeatCapacityMeasure = (IfcSpecificHeatCapacityMeasure)IfcSpecificHeatCapacityMeasure.GenerateIfcSpecificHeatCapacityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMONETARYMEASURE")
            {
                entity.m_oIfcMonetaryMeasure = (IfcMonetaryMeasure)IfcMonetaryMeasure.GenerateIfcMonetaryMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMAGNETICFLUXDENSITYMEASURE")
            {
                entity.m_oIfcMagneticFluxDensityMeasure = (IfcMagneticFluxDensityMeasure)IfcMagneticFluxDensityMeasure.GenerateIfcMagneticFluxDensityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            // IFCMAGNETICFLUXMEASURE is tested after IFCMAGNETICFLUXDENSITYMEASURE. Because the
            // match is exact, neither name can catch the other's token, whichever order they come
            // in.
            if (strEntityType == "IFCMAGNETICFLUXMEASURE")
            {
                entity.m_oIfcMagneticFluxMeasure = (IfcMagneticFluxMeasure)IfcMagneticFluxMeasure.GenerateIfcMagneticFluxMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCLUMINOUSFLUXMEASURE")
            {
                entity.m_oIfcLuminousFluxMeasure = (IfcLuminousFluxMeasure)IfcLuminousFluxMeasure.GenerateIfcLuminousFluxMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCFORCEMEASURE")
            {
                entity.m_oIfcForceMeasure = (IfcForceMeasure)IfcForceMeasure.GenerateIfcForceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCINDUCTANCEMEASURE")
            {
                entity.m_oIfcInductanceMeasure = (IfcInductanceMeasure)IfcInductanceMeasure.GenerateIfcInductanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCILLUMINANCEMEASURE")
            {
                entity.m_oIfcIlluminanceMeasure = (IfcIlluminanceMeasure)IfcIlluminanceMeasure.GenerateIfcIlluminanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCELECTRICRESISTANCEMEASURE")
            {
                entity.m_oIfcElectricResistanceMeasure = (IfcElectricResistanceMeasure)IfcElectricResistanceMeasure.GenerateIfcElectricResistanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCELECTRICCONDUCTANCEMEASURE")
            {
                entity.m_oIfcElectricConductanceMeasure = (IfcElectricConductanceMeasure)IfcElectricConductanceMeasure.GenerateIfcElectricConductanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCELECTRICCHARGEMEASURE")
            {
                entity.m_oIfcElectricChargeMeasure = (IfcElectricChargeMeasure)IfcElectricChargeMeasure.GenerateIfcElectricChargeMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCDOSEEQUIVALENTMEASURE")
            {
                entity.m_oIfcDoseEquivalentMeasure = (IfcDoseEquivalentMeasure)IfcDoseEquivalentMeasure.GenerateIfcDoseEquivalentMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCELECTRICCAPACITANCEMEASURE")
            {
                entity.m_oIfcElectricCapacitanceMeasure = (IfcElectricCapacitanceMeasure)IfcElectricCapacitanceMeasure.GenerateIfcElectricCapacitanceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCABSORBEDDOSEMEASURE")
            {
                entity.m_oIfcAbsorbedDoseMeasure = (IfcAbsorbedDoseMeasure)IfcAbsorbedDoseMeasure.GenerateIfcAbsorbedDoseMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCRADIOACTIVITYMEASURE")
            {
                entity.m_oIfcRadioActivityMeasure = (IfcRadioActivityMeasure)IfcRadioActivityMeasure.GenerateIfcRadioActivityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCROTATIONALFREQUENCYMEASURE")
            {
                entity.m_oIfcRotationalFrequencyMeasure = (IfcRotationalFrequencyMeasure)IfcRotationalFrequencyMeasure.GenerateIfcRotationalFrequencyMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCTORQUEMEASURE")
            {
                entity.m_oIfcTorqueMeasure = (IfcTorqueMeasure)IfcTorqueMeasure.GenerateIfcTorqueMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCACCELERATIONMEASURE")
            {
                entity.m_oIfcAccelerationMeasure = (IfcAccelerationMeasure)IfcAccelerationMeasure.GenerateIfcAccelerationMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCLINEARFORCEMEASURE")
            {
                entity.m_oIfcLinearForceMeasure = (IfcLinearForceMeasure)IfcLinearForceMeasure.GenerateIfcLinearForceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCLINEARSTIFFNESSMEASURE")
            {
                entity.m_oIfcLinearStiffnessMeasure = (IfcLinearStiffnessMeasure)IfcLinearStiffnessMeasure.GenerateIfcLinearStiffnessMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMODULUSOFSUBGRADEREACTIONMEASURE")
            {
                entity.m_oIfcModulusOfSubgradeReactionMeasure = (IfcModulusOfSubgradeReactionMeasure)IfcModulusOfSubgradeReactionMeasure.GenerateIfcModulusOfSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMODULUSOFELASTICITYMEASURE")
            {
                entity.m_oIfcModulusOfElasticityMeasure = (IfcModulusOfElasticityMeasure)IfcModulusOfElasticityMeasure.GenerateIfcModulusOfElasticityMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMOMENTOFINERTIAMEASURE")
            {
                entity.m_oIfcMomentOfInertiaMeasure = (IfcMomentOfInertiaMeasure)IfcMomentOfInertiaMeasure.GenerateIfcMomentOfInertiaMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCPLANARFORCEMEASURE")
            {
                entity.m_oIfcPlanarForceMeasure = (IfcPlanarForceMeasure)IfcPlanarForceMeasure.GenerateIfcPlanarForceMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCROTATIONALSTIFFNESSMEASURE")
            {
                entity.m_oIfcRotationalStiffnessMeasure = (IfcRotationalStiffnessMeasure)IfcRotationalStiffnessMeasure.GenerateIfcRotationalStiffnessMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCSHEARMODULUSMEASURE")
            {
                entity.m_oIfcShearModulusMeasure = (IfcShearModulusMeasure)IfcShearModulusMeasure.GenerateIfcShearModulusMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCLINEARMOMENTMEASURE")
            {
                entity.m_oIfcLinearMomentMeasure = (IfcLinearMomentMeasure)IfcLinearMomentMeasure.GenerateIfcLinearMomentMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCLUMINOUSINTENSITYDISTRIBUTIONMEASURE")
            {
                entity.m_oIfcLuminousIntensityDistributionMeasure = (IfcLuminousIntensityDistributionMeasure)IfcLuminousIntensityDistributionMeasure.GenerateIfcLuminousIntensityDistributionMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCCURVATUREMEASURE")
            {
                entity.m_oIfcCurvatureMeasure = (IfcCurvatureMeasure)IfcCurvatureMeasure.GenerateIfcCurvatureMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMASSPERLENGTHMEASURE")
            {
                entity.m_oIfcMassPerLengthMeasure = (IfcMassPerLengthMeasure)IfcMassPerLengthMeasure.GenerateIfcMassPerLengthMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            // This name and the next share most of their letters with
            // IFCMODULUSOFSUBGRADEREACTIONMEASURE, which is tested earlier. Whole-string equality
            // keeps each of the three on its own branch.
            if (strEntityType == "IFCMODULUSOFLINEARSUBGRADEREACTIONMEASURE")
            {
                entity.m_oIfcModulusOfLinearSubgradeReactionMeasure = (IfcModulusOfLinearSubgradeReactionMeasure)IfcModulusOfLinearSubgradeReactionMeasure.GenerateIfcModulusOfLinearSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCMODULUSOFROTATIONALSUBGRADEREACTIONMEASURE")
            {
                entity.m_oIfcModulusOfRotationalSubgradeReactionMeasure = (IfcModulusOfRotationalSubgradeReactionMeasure)IfcModulusOfRotationalSubgradeReactionMeasure.GenerateIfcModulusOfRotationalSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCROTATIONALMASSMEASURE")
            {
                entity.m_oIfcRotationalMassMeasure = (IfcRotationalMassMeasure)IfcRotationalMassMeasure.GenerateIfcRotationalMassMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCSECTIONALAREAINTEGRALMEASURE")
            {
                entity.m_oIfcSectionalAreaIntegralMeasure = (IfcSectionalAreaIntegralMeasure)IfcSectionalAreaIntegralMeasure.GenerateIfcSectionalAreaIntegralMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCSECTIONMODULUSMEASURE")
            {
                entity.m_oIfcSectionModulusMeasure = (IfcSectionModulusMeasure)IfcSectionModulusMeasure.GenerateIfcSectionModulusMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCTEMPERATUREGRADIENTMEASURE")
            {
                entity.m_oIfcTemperatureGradientMeasure = (IfcTemperatureGradientMeasure)IfcTemperatureGradientMeasure.GenerateIfcTemperatureGradientMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCTHERMALEXPANSIONCOEFFICIENTMEASURE")
            {
                entity.m_oIfcThermalExpansionCoefficientMeasure = (IfcThermalExpansionCoefficientMeasure)IfcThermalExpansionCoefficientMeasure.GenerateIfcThermalExpansionCoefficientMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCWARPINGCONSTANTMEASURE")
            {
                entity.m_oIfcWarpingConstantMeasure = (IfcWarpingConstantMeasure)IfcWarpingConstantMeasure.GenerateIfcWarpingConstantMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCWARPINGMOMENTMEASURE")
            {
                entity.m_oIfcWarpingMomentMeasure = (IfcWarpingMomentMeasure)IfcWarpingMomentMeasure.GenerateIfcWarpingMomentMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCSOUNDPOWERMEASURE")
            {
                entity.m_oIfcSoundPowerMeasure = (IfcSoundPowerMeasure)IfcSoundPowerMeasure.GenerateIfcSoundPowerMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCSOUNDPRESSUREMEASURE")
            {
                entity.m_oIfcSoundPressureMeasure = (IfcSoundPressureMeasure)IfcSoundPressureMeasure.GenerateIfcSoundPressureMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCHEATINGVALUEMEASURE")
            {
                entity.m_oIfcHeatingValueMeasure = (IfcHeatingValueMeasure)IfcHeatingValueMeasure.GenerateIfcHeatingValueMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            // A buffer of IfcPHMeasure or IfcPhMeasure upper-cases to IFCPHMEASURE and lands here.
            if (strEntityType == "IFCPHMEASURE")
            {
                entity.m_oIfcPHMeasure = (IfcPHMeasure)IfcPHMeasure.GenerateIfcPHMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            if (strEntityType == "IFCIONCONCENTRATIONMEASURE")
            {
                // This is the last name compared. A token whose name gets past this branch is not
                // one of the derived measure names handled in this method.
                entity.m_oIfcIonConcentrationMeasure = (IfcIonConcentrationMeasure)IfcIonConcentrationMeasure.GenerateIfcIonConcentrationMeasureFromEntityTokenList(entityTokens, ref position, index);
                return entity;
            }
            // An unrecognised name gives null without advancing the cursor, and the entity built
            // above is dropped. The caller still points at the unread token.
            return null;
        }

        /// <summary>"Fills" all IfcDerivedMeasureValue's references</summary>
        /// <param name="objectDictionary">Dictionary containing all IFCObject with their index as key</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
			// A null dictionary ends the call before the base resolution runs, so neither base
			// state nor any field here changes.
			if (objectDictionary == null) {
				return;
			}

            // The base references are resolved first, before any field of this value is inspected.
            base.ResolveReferences(objectDictionary);

            int iIndex = 0;
            // m_iIndex is the index this value was built with. Its dictionary entry is the source
            // used to fill empty fields below.
            iIndex = m_iIndex;

            //Check if you're Forward Reference or Direct Implicated
			if (!objectDictionary.ContainsKey (iIndex)) {
				// Without an entry under this value's own index, the method stops and no field is
				// resolved, including fields that still hold references. This check also means the
				// dictionary indexer reads below cannot throw KeyNotFoundException.
				return;
			}

            //Derived Entity
            if (m_oIfcVolumetricFlowRateMeasure != null && m_oIfcVolumetricFlowRateMeasure.IsReference())
            {
                // A field that still holds a reference is replaced with the dictionary entry at
                // the referenced index, and keeps the reference if that index is missing. The
                // "as" cast sets the field to null if the entry has a different type.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcVolumetricFlowRateMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcVolumetricFlowRateMeasure = resolved as IfcVolumetricFlowRateMeasure;
            }
            else if (m_oIfcVolumetricFlowRateMeasure == null)
            {
                // An empty field takes the object stored under this value's own index if it is of
                // this field's type; otherwise the as cast gives null and the field stays empty. A
                // field that is set and is not a reference is left alone by both branches, so a
                // value already in place is never replaced here.
                m_oIfcVolumetricFlowRateMeasure = objectDictionary[iIndex] as IfcVolumetricFlowRateMeasure;
            }

            //Derived Entity
            if (m_oIfcTimeStamp != null && m_oIfcTimeStamp.IsReference())
            {
                IFCBasicObject resolved;
                // This branch looks up only the reference index held in the field's
                // ObjectReference. This value's own index plays no part in it.
                if (objectDictionary.TryGetValue(m_oIfcTimeStamp.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTimeStamp = resolved as IfcTimeStamp;
            }
            else if (m_oIfcTimeStamp == null)
            {
                // Each empty field tries the same entry under this value's own index, one after
                // another. Every field whose type that object has ends up holding it, and the rest
                // stay null.
                m_oIfcTimeStamp = objectDictionary[iIndex] as IfcTimeStamp;
            }

            //Derived Entity
            if (m_oIfcThermalTransmittanceMeasure != null && m_oIfcThermalTransmittanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcThermalTransmittanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcThermalTransmittanceMeasure = resolved as IfcThermalTransmittanceMeasure;
            }
            else if (m_oIfcThermalTransmittanceMeasure == null)
            {
                m_oIfcThermalTransmittanceMeasure = objectDictionary[iIndex] as IfcThermalTransmittanceMeasure;
            }

            //Derived Entity
            if (m_oIfcThermalResistanceMeasure != null && m_oIfcThermalResistanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcThermalResistanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcThermalResistanceMeasure = resolved as IfcThermalResistanceMeasure;
            }
            else if (m_oIfcThermalResistanceMeasure == null)
            {
                m_oIfcThermalResistanceMeasure = objectDictionary[iIndex] as IfcThermalResistanceMeasure;
            }

            //Derived Entity
            if (m_oIfcThermalAdmittanceMeasure != null && m_oIfcThermalAdmittanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcThermalAdmittanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcThermalAdmittanceMeasure = resolved as IfcThermalAdmittanceMeasure;
            }
            else if (m_oIfcThermalAdmittanceMeasure == null)
            {
                m_oIfcThermalAdmittanceMeasure = objectDictionary[iIndex] as IfcThermalAdmittanceMeasure;
            }

            //Derived Entity
            if (m_oIfcPressureMeasure != null && m_oIfcPressureMeasure.IsReference())
            {
                IFCBasicObject resolved;
                // Example: m_oIfcPressureMeasure holds a reference to 15 and the dictionary maps
                // 15 to an IfcPressureMeasure, so the field becomes that object. If 15 maps to an
                // IfcPowerMeasure instead, the as cast sets the field to null. It is not refilled
                // in this call, because the fallback below is an else branch that was skipped.
                if (objectDictionary.TryGetValue(m_oIfcPressureMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPressureMeasure = resolved as IfcPressureMeasure;
            }
            else if (m_oIfcPressureMeasure == null)
            {
                m_oIfcPressureMeasure = objectDictionary[iIndex] as IfcPressureMeasure;
            }

            //Derived Entity
            if (m_oIfcPowerMeasure != null && m_oIfcPowerMeasure.IsReference())
            {
                IFCBasicObject resolved;
                // If the reference index is absent, TryGetValue returns false and the field keeps
                // its reference. A later call with a dictionary that contains the index can still
                // resolve it.
                if (objectDictionary.TryGetValue(m_oIfcPowerMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPowerMeasure = resolved as IfcPowerMeasure;
            }
            else if (m_oIfcPowerMeasure == null)
            {
                m_oIfcPowerMeasure = objectDictionary[iIndex] as IfcPowerMeasure;
            }

            //Derived Entity
            if (m_oIfcMassFlowRateMeasure != null && m_oIfcMassFlowRateMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMassFlowRateMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMassFlowRateMeasure = resolved as IfcMassFlowRateMeasure;
            }
            else if (m_oIfcMassFlowRateMeasure == null)
            {
                m_oIfcMassFlowRateMeasure = objectDictionary[iIndex] as IfcMassFlowRateMeasure;
            }

            //Derived Entity
            if (m_oIfcMassDensityMeasure != null && m_oIfcMassDensityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMassDensityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMassDensityMeasure = resolved as IfcMassDensityMeasure;
            }
            else if (m_oIfcMassDensityMeasure == null)
            {
                m_oIfcMassDensityMeasure = objectDictionary[iIndex] as IfcMassDensityMeasure;
            }

            //Derived Entity
            if (m_oIfcLinearVelocityMeasure != null && m_oIfcLinearVelocityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLinearVelocityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLinearVelocityMeasure = resolved as IfcLinearVelocityMeasure;
            }
            else if (m_oIfcLinearVelocityMeasure == null)
            {
                // Example with m_iIndex 4 and an empty m_oIfcLinearVelocityMeasure: if entry 4 is
                // an IfcLinearVelocityMeasure, the field takes it. If entry 4 is some other type,
                // the field stays null and the next block tries entry 4 for its own type.
                m_oIfcLinearVelocityMeasure = objectDictionary[iIndex] as IfcLinearVelocityMeasure;
            }

            //Derived Entity
            if (m_oIfcKinematicViscosityMeasure != null && m_oIfcKinematicViscosityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcKinematicViscosityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcKinematicViscosityMeasure = resolved as IfcKinematicViscosityMeasure;
            }
            else if (m_oIfcKinematicViscosityMeasure == null)
            {
                m_oIfcKinematicViscosityMeasure = objectDictionary[iIndex] as IfcKinematicViscosityMeasure;
            }

            //Derived Entity
            if (m_oIfcIntegerCountRateMeasure != null && m_oIfcIntegerCountRateMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcIntegerCountRateMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcIntegerCountRateMeasure = resolved as IfcIntegerCountRateMeasure;
            }
            else if (m_oIfcIntegerCountRateMeasure == null)
            {
                m_oIfcIntegerCountRateMeasure = objectDictionary[iIndex] as IfcIntegerCountRateMeasure;
            }

            //Derived Entity
            if (m_oIfcHeatFluxDensityMeasure != null && m_oIfcHeatFluxDensityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcHeatFluxDensityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcHeatFluxDensityMeasure = resolved as IfcHeatFluxDensityMeasure;
            }
            else if (m_oIfcHeatFluxDensityMeasure == null)
            {
                m_oIfcHeatFluxDensityMeasure = objectDictionary[iIndex] as IfcHeatFluxDensityMeasure;
            }

            //Derived Entity
            if (m_oIfcFrequencyMeasure != null && m_oIfcFrequencyMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcFrequencyMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcFrequencyMeasure = resolved as IfcFrequencyMeasure;
            }
            else if (m_oIfcFrequencyMeasure == null)
            {
                m_oIfcFrequencyMeasure = objectDictionary[iIndex] as IfcFrequencyMeasure;
            }

            //Derived Entity
            if (m_oIfcEnergyMeasure != null && m_oIfcEnergyMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcEnergyMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcEnergyMeasure = resolved as IfcEnergyMeasure;
            }
            else if (m_oIfcEnergyMeasure == null)
            {
                m_oIfcEnergyMeasure = objectDictionary[iIndex] as IfcEnergyMeasure;
            }

            //Derived Entity
            if (m_oIfcElectricVoltageMeasure != null && m_oIfcElectricVoltageMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcElectricVoltageMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcElectricVoltageMeasure = resolved as IfcElectricVoltageMeasure;
            }
            else if (m_oIfcElectricVoltageMeasure == null)
            {
                m_oIfcElectricVoltageMeasure = objectDictionary[iIndex] as IfcElectricVoltageMeasure;
            }

            //Derived Entity
            if (m_oIfcDynamicViscosityMeasure != null && m_oIfcDynamicViscosityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcDynamicViscosityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDynamicViscosityMeasure = resolved as IfcDynamicViscosityMeasure;
            }
            else if (m_oIfcDynamicViscosityMeasure == null)
            {
                m_oIfcDynamicViscosityMeasure = objectDictionary[iIndex] as IfcDynamicViscosityMeasure;
            }

            //Derived Entity
            if (m_oIfcCompoundPlaneAngleMeasure != null && m_oIfcCompoundPlaneAngleMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCompoundPlaneAngleMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCompoundPlaneAngleMeasure = resolved as IfcCompoundPlaneAngleMeasure;
            }
            else if (m_oIfcCompoundPlaneAngleMeasure == null)
            {
                m_oIfcCompoundPlaneAngleMeasure = objectDictionary[iIndex] as IfcCompoundPlaneAngleMeasure;
            }

            //Derived Entity
            if (m_oIfcAngularVelocityMeasure != null && m_oIfcAngularVelocityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcAngularVelocityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcAngularVelocityMeasure = resolved as IfcAngularVelocityMeasure;
            }
            else if (m_oIfcAngularVelocityMeasure == null)
            {
                m_oIfcAngularVelocityMeasure = objectDictionary[iIndex] as IfcAngularVelocityMeasure;
            }

            //Derived Entity
            if (m_oIfcThermalConductivityMeasure != null && m_oIfcThermalConductivityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcThermalConductivityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcThermalConductivityMeasure = resolved as IfcThermalConductivityMeasure;
            }
            else if (m_oIfcThermalConductivityMeasure == null)
            {
                // The blocks do not depend on each other. What one field resolves to, or fails to
                // resolve to, has no effect on the blocks that follow.
                m_oIfcThermalConductivityMeasure = objectDictionary[iIndex] as IfcThermalConductivityMeasure;
            }

            //Derived Entity
            if (m_oIfcMolecularWeightMeasure != null && m_oIfcMolecularWeightMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMolecularWeightMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMolecularWeightMeasure = resolved as IfcMolecularWeightMeasure;
            }
            else if (m_oIfcMolecularWeightMeasure == null)
            {
                m_oIfcMolecularWeightMeasure = objectDictionary[iIndex] as IfcMolecularWeightMeasure;
            }

            //Derived Entity
            if (m_oIfcVaporPermeabilityMeasure != null && m_oIfcVaporPermeabilityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcVaporPermeabilityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcVaporPermeabilityMeasure = resolved as IfcVaporPermeabilityMeasure;
            }
            else if (m_oIfcVaporPermeabilityMeasure == null)
            {
                m_oIfcVaporPermeabilityMeasure = objectDictionary[iIndex] as IfcVaporPermeabilityMeasure;
            }

            //Derived Entity
            if (m_oIfcMoistureDiffusivityMeasure != null && m_oIfcMoistureDiffusivityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMoistureDiffusivityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMoistureDiffusivityMeasure = resolved as IfcMoistureDiffusivityMeasure;
            }
            else if (m_oIfcMoistureDiffusivityMeasure == null)
            {
                m_oIfcMoistureDiffusivityMeasure = objectDictionary[iIndex] as IfcMoistureDiffusivityMeasure;
            }

            //Derived Entity
            if (m_oIfcIsothermalMoistureCapacityMeasure != null && m_oIfcIsothermalMoistureCapacityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcIsothermalMoistureCapacityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcIsothermalMoistureCapacityMeasure = resolved as IfcIsothermalMoistureCapacityMeasure;
            }
            else if (m_oIfcIsothermalMoistureCapacityMeasure == null)
            {
                m_oIfcIsothermalMoistureCapacityMeasure = objectDictionary[iIndex] as IfcIsothermalMoistureCapacityMeasure;
            }

            //Derived Entity
            if (m_oIfcSpecificHeatCapacityMeasure != null && m_oIfcSpecificHeatCapacityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSpecificHeatCapacityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSpecificHeatCapacityMeasure = resolved as IfcSpecificHeatCapacityMeasure;
            }
            else if (m_oIfcSpecificHeatCapacityMeasure == null)
            {
                m_oIfcSpecificHeatCapacityMeasure = objectDictionary[iIndex] as IfcSpecificHeatCapacityMeasure;
            }

            //Derived Entity
            if (m_oIfcMonetaryMeasure != null && m_oIfcMonetaryMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMonetaryMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMonetaryMeasure = resolved as IfcMonetaryMeasure;
            }
            else if (m_oIfcMonetaryMeasure == null)
            {
                m_oIfcMonetaryMeasure = objectDictionary[iIndex] as IfcMonetaryMeasure;
            }

            //Derived Entity
            if (m_oIfcMagneticFluxDensityMeasure != null && m_oIfcMagneticFluxDensityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMagneticFluxDensityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMagneticFluxDensityMeasure = resolved as IfcMagneticFluxDensityMeasure;
            }
            else if (m_oIfcMagneticFluxDensityMeasure == null)
            {
                m_oIfcMagneticFluxDensityMeasure = objectDictionary[iIndex] as IfcMagneticFluxDensityMeasure;
            }

            //Derived Entity
            if (m_oIfcMagneticFluxMeasure != null && m_oIfcMagneticFluxMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMagneticFluxMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMagneticFluxMeasure = resolved as IfcMagneticFluxMeasure;
            }
            else if (m_oIfcMagneticFluxMeasure == null)
            {
                m_oIfcMagneticFluxMeasure = objectDictionary[iIndex] as IfcMagneticFluxMeasure;
            }

            //Derived Entity
            if (m_oIfcLuminousFluxMeasure != null && m_oIfcLuminousFluxMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLuminousFluxMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLuminousFluxMeasure = resolved as IfcLuminousFluxMeasure;
            }
            else if (m_oIfcLuminousFluxMeasure == null)
            {
                m_oIfcLuminousFluxMeasure = objectDictionary[iIndex] as IfcLuminousFluxMeasure;
            }

            //Derived Entity
            if (m_oIfcForceMeasure != null && m_oIfcForceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcForceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcForceMeasure = resolved as IfcForceMeasure;
            }
            else if (m_oIfcForceMeasure == null)
            {
                m_oIfcForceMeasure = objectDictionary[iIndex] as IfcForceMeasure;
            }

            //Derived Entity
            if (m_oIfcInductanceMeasure != null && m_oIfcInductanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcInductanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcInductanceMeasure = resolved as IfcInductanceMeasure;
            }
            else if (m_oIfcInductanceMeasure == null)
            {
                m_oIfcInductanceMeasure = objectDictionary[iIndex] as IfcInductanceMeasure;
            }

            //Derived Entity
            if (m_oIfcIlluminanceMeasure != null && m_oIfcIlluminanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcIlluminanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcIlluminanceMeasure = resolved as IfcIlluminanceMeasure;
            }
            else if (m_oIfcIlluminanceMeasure == null)
            {
                m_oIfcIlluminanceMeasure = objectDictionary[iIndex] as IfcIlluminanceMeasure;
            }

            //Derived Entity
            if (m_oIfcElectricResistanceMeasure != null && m_oIfcElectricResistanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcElectricResistanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcElectricResistanceMeasure = resolved as IfcElectricResistanceMeasure;
            }
            else if (m_oIfcElectricResistanceMeasure == null)
            {
                m_oIfcElectricResistanceMeasure = objectDictionary[iIndex] as IfcElectricResistanceMeasure;
            }

            //Derived Entity
            if (m_oIfcElectricConductanceMeasure != null && m_oIfcElectricConductanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcElectricConductanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcElectricConductanceMeasure = resolved as IfcElectricConductanceMeasure;
            }
            else if (m_oIfcElectricConductanceMeasure == null)
            {
                m_oIfcElectricConductanceMeasure = objectDictionary[iIndex] as IfcElectricConductanceMeasure;
            }

            //Derived Entity
            if (m_oIfcElectricChargeMeasure != null && m_oIfcElectricChargeMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcElectricChargeMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcElectricChargeMeasure = resolved as IfcElectricChargeMeasure;
            }
            else if (m_oIfcElectricChargeMeasure == null)
            {
                m_oIfcElectricChargeMeasure = objectDictionary[iIndex] as IfcElectricChargeMeasure;
            }

            //Derived Entity
            if (m_oIfcDoseEquivalentMeasure != null && m_oIfcDoseEquivalentMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcDoseEquivalentMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDoseEquivalentMeasure = resolved as IfcDoseEquivalentMeasure;
            }
            else if (m_oIfcDoseEquivalentMeasure == null)
            {
                m_oIfcDoseEquivalentMeasure = objectDictionary[iIndex] as IfcDoseEquivalentMeasure;
            }

            //Derived Entity
            if (m_oIfcElectricCapacitanceMeasure != null && m_oIfcElectricCapacitanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcElectricCapacitanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcElectricCapacitanceMeasure = resolved as IfcElectricCapacitanceMeasure;
            }
            else if (m_oIfcElectricCapacitanceMeasure == null)
            {
                m_oIfcElectricCapacitanceMeasure = objectDictionary[iIndex] as IfcElectricCapacitanceMeasure;
            }

            //Derived Entity
            if (m_oIfcAbsorbedDoseMeasure != null && m_oIfcAbsorbedDoseMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcAbsorbedDoseMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcAbsorbedDoseMeasure = resolved as IfcAbsorbedDoseMeasure;
            }
            else if (m_oIfcAbsorbedDoseMeasure == null)
            {
                m_oIfcAbsorbedDoseMeasure = objectDictionary[iIndex] as IfcAbsorbedDoseMeasure;
            }

            //Derived Entity
            if (m_oIfcRadioActivityMeasure != null && m_oIfcRadioActivityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcRadioActivityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcRadioActivityMeasure = resolved as IfcRadioActivityMeasure;
            }
            else if (m_oIfcRadioActivityMeasure == null)
            {
                m_oIfcRadioActivityMeasure = objectDictionary[iIndex] as IfcRadioActivityMeasure;
            }

            //Derived Entity
            if (m_oIfcRotationalFrequencyMeasure != null && m_oIfcRotationalFrequencyMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcRotationalFrequencyMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcRotationalFrequencyMeasure = resolved as IfcRotationalFrequencyMeasure;
            }
            else if (m_oIfcRotationalFrequencyMeasure == null)
            {
                m_oIfcRotationalFrequencyMeasure = objectDictionary[iIndex] as IfcRotationalFrequencyMeasure;
            }

            //Derived Entity
            if (m_oIfcTorqueMeasure != null && m_oIfcTorqueMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcTorqueMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTorqueMeasure = resolved as IfcTorqueMeasure;
            }
            else if (m_oIfcTorqueMeasure == null)
            {
                m_oIfcTorqueMeasure = objectDictionary[iIndex] as IfcTorqueMeasure;
            }

            //Derived Entity
            if (m_oIfcAccelerationMeasure != null && m_oIfcAccelerationMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcAccelerationMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcAccelerationMeasure = resolved as IfcAccelerationMeasure;
            }
            else if (m_oIfcAccelerationMeasure == null)
            {
                m_oIfcAccelerationMeasure = objectDictionary[iIndex] as IfcAccelerationMeasure;
            }

            //Derived Entity
            if (m_oIfcLinearForceMeasure != null && m_oIfcLinearForceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLinearForceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLinearForceMeasure = resolved as IfcLinearForceMeasure;
            }
            else if (m_oIfcLinearForceMeasure == null)
            {
                m_oIfcLinearForceMeasure = objectDictionary[iIndex] as IfcLinearForceMeasure;
            }

            //Derived Entity
            if (m_oIfcLinearStiffnessMeasure != null && m_oIfcLinearStiffnessMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLinearStiffnessMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLinearStiffnessMeasure = resolved as IfcLinearStiffnessMeasure;
            }
            else if (m_oIfcLinearStiffnessMeasure == null)
            {
                m_oIfcLinearStiffnessMeasure = objectDictionary[iIndex] as IfcLinearStiffnessMeasure;
            }

            //Derived Entity
            if (m_oIfcModulusOfSubgradeReactionMeasure != null && m_oIfcModulusOfSubgradeReactionMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcModulusOfSubgradeReactionMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcModulusOfSubgradeReactionMeasure = resolved as IfcModulusOfSubgradeReactionMeasure;
            }
            else if (m_oIfcModulusOfSubgradeReactionMeasure == null)
            {
                m_oIfcModulusOfSubgradeReactionMeasure = objectDictionary[iIndex] as IfcModulusOfSubgradeReactionMeasure;
            }

            //Derived Entity
            if (m_oIfcModulusOfElasticityMeasure != null && m_oIfcModulusOfElasticityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcModulusOfElasticityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcModulusOfElasticityMeasure = resolved as IfcModulusOfElasticityMeasure;
            }
            else if (m_oIfcModulusOfElasticityMeasure == null)
            {
                // A second call after a successful first one is harmless for resolved fields,
                // since they are neither null nor references. Fields still empty after the first
                // call repeat the same test against the entry under this value's own index.
                m_oIfcModulusOfElasticityMeasure = objectDictionary[iIndex] as IfcModulusOfElasticityMeasure;
            }

            //Derived Entity
            if (m_oIfcMomentOfInertiaMeasure != null && m_oIfcMomentOfInertiaMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMomentOfInertiaMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMomentOfInertiaMeasure = resolved as IfcMomentOfInertiaMeasure;
            }
            else if (m_oIfcMomentOfInertiaMeasure == null)
            {
                m_oIfcMomentOfInertiaMeasure = objectDictionary[iIndex] as IfcMomentOfInertiaMeasure;
            }

            //Derived Entity
            if (m_oIfcPlanarForceMeasure != null && m_oIfcPlanarForceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcPlanarForceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPlanarForceMeasure = resolved as IfcPlanarForceMeasure;
            }
            else if (m_oIfcPlanarForceMeasure == null)
            {
                m_oIfcPlanarForceMeasure = objectDictionary[iIndex] as IfcPlanarForceMeasure;
            }

            //Derived Entity
            if (m_oIfcRotationalStiffnessMeasure != null && m_oIfcRotationalStiffnessMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcRotationalStiffnessMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcRotationalStiffnessMeasure = resolved as IfcRotationalStiffnessMeasure;
            }
            else if (m_oIfcRotationalStiffnessMeasure == null)
            {
                m_oIfcRotationalStiffnessMeasure = objectDictionary[iIndex] as IfcRotationalStiffnessMeasure;
            }

            //Derived Entity
            if (m_oIfcShearModulusMeasure != null && m_oIfcShearModulusMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcShearModulusMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcShearModulusMeasure = resolved as IfcShearModulusMeasure;
            }
            else if (m_oIfcShearModulusMeasure == null)
            {
                m_oIfcShearModulusMeasure = objectDictionary[iIndex] as IfcShearModulusMeasure;
            }

            //Derived Entity
            if (m_oIfcLinearMomentMeasure != null && m_oIfcLinearMomentMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLinearMomentMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLinearMomentMeasure = resolved as IfcLinearMomentMeasure;
            }
            else if (m_oIfcLinearMomentMeasure == null)
            {
                m_oIfcLinearMomentMeasure = objectDictionary[iIndex] as IfcLinearMomentMeasure;
            }

            //Derived Entity
            if (m_oIfcLuminousIntensityDistributionMeasure != null && m_oIfcLuminousIntensityDistributionMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLuminousIntensityDistributionMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLuminousIntensityDistributionMeasure = resolved as IfcLuminousIntensityDistributionMeasure;
            }
            else if (m_oIfcLuminousIntensityDistributionMeasure == null)
            {
                m_oIfcLuminousIntensityDistributionMeasure = objectDictionary[iIndex] as IfcLuminousIntensityDistributionMeasure;
            }

            //Derived Entity
            if (m_oIfcCurvatureMeasure != null && m_oIfcCurvatureMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCurvatureMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCurvatureMeasure = resolved as IfcCurvatureMeasure;
            }
            else if (m_oIfcCurvatureMeasure == null)
            {
                m_oIfcCurvatureMeasure = objectDictionary[iIndex] as IfcCurvatureMeasure;
            }

            //Derived Entity
            if (m_oIfcMassPerLengthMeasure != null && m_oIfcMassPerLengthMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcMassPerLengthMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcMassPerLengthMeasure = resolved as IfcMassPerLengthMeasure;
            }
            else if (m_oIfcMassPerLengthMeasure == null)
            {
                m_oIfcMassPerLengthMeasure = objectDictionary[iIndex] as IfcMassPerLengthMeasure;
            }

            //Derived Entity
            if (m_oIfcModulusOfLinearSubgradeReactionMeasure != null && m_oIfcModulusOfLinearSubgradeReactionMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcModulusOfLinearSubgradeReactionMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcModulusOfLinearSubgradeReactionMeasure = resolved as IfcModulusOfLinearSubgradeReactionMeasure;
            }
            else if (m_oIfcModulusOfLinearSubgradeReactionMeasure == null)
            {
                m_oIfcModulusOfLinearSubgradeReactionMeasure = objectDictionary[iIndex] as IfcModulusOfLinearSubgradeReactionMeasure;
            }

            //Derived Entity
            if (m_oIfcModulusOfRotationalSubgradeReactionMeasure != null && m_oIfcModulusOfRotationalSubgradeReactionMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcModulusOfRotationalSubgradeReactionMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcModulusOfRotationalSubgradeReactionMeasure = resolved as IfcModulusOfRotationalSubgradeReactionMeasure;
            }
            else if (m_oIfcModulusOfRotationalSubgradeReactionMeasure == null)
            {
                m_oIfcModulusOfRotationalSubgradeReactionMeasure = objectDictionary[iIndex] as IfcModulusOfRotationalSubgradeReactionMeasure;
            }

            //Derived Entity
            if (m_oIfcRotationalMassMeasure != null && m_oIfcRotationalMassMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcRotationalMassMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcRotationalMassMeasure = resolved as IfcRotationalMassMeasure;
            }
            else if (m_oIfcRotationalMassMeasure == null)
            {
                m_oIfcRotationalMassMeasure = objectDictionary[iIndex] as IfcRotationalMassMeasure;
            }

            //Derived Entity
            if (m_oIfcSectionalAreaIntegralMeasure != null && m_oIfcSectionalAreaIntegralMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSectionalAreaIntegralMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSectionalAreaIntegralMeasure = resolved as IfcSectionalAreaIntegralMeasure;
            }
            else if (m_oIfcSectionalAreaIntegralMeasure == null)
            {
                m_oIfcSectionalAreaIntegralMeasure = objectDictionary[iIndex] as IfcSectionalAreaIntegralMeasure;
            }

            //Derived Entity
            if (m_oIfcSectionModulusMeasure != null && m_oIfcSectionModulusMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSectionModulusMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSectionModulusMeasure = resolved as IfcSectionModulusMeasure;
            }
            else if (m_oIfcSectionModulusMeasure == null)
            {
                m_oIfcSectionModulusMeasure = objectDictionary[iIndex] as IfcSectionModulusMeasure;
            }

            //Derived Entity
            if (m_oIfcTemperatureGradientMeasure != null && m_oIfcTemperatureGradientMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcTemperatureGradientMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTemperatureGradientMeasure = resolved as IfcTemperatureGradientMeasure;
            }
            else if (m_oIfcTemperatureGradientMeasure == null)
            {
                m_oIfcTemperatureGradientMeasure = objectDictionary[iIndex] as IfcTemperatureGradientMeasure;
            }

            //Derived Entity
            if (m_oIfcThermalExpansionCoefficientMeasure != null && m_oIfcThermalExpansionCoefficientMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcThermalExpansionCoefficientMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcThermalExpansionCoefficientMeasure = resolved as IfcThermalExpansionCoefficientMeasure;
            }
            else if (m_oIfcThermalExpansionCoefficientMeasure == null)
            {
                m_oIfcThermalExpansionCoefficientMeasure = objectDictionary[iIndex] as IfcThermalExpansionCoefficientMeasure;
            }

            //Derived Entity
            if (m_oIfcWarpingConstantMeasure != null && m_oIfcWarpingConstantMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcWarpingConstantMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcWarpingConstantMeasure = resolved as IfcWarpingConstantMeasure;
            }
            else if (m_oIfcWarpingConstantMeasure == null)
            {
                m_oIfcWarpingConstantMeasure = objectDictionary[iIndex] as IfcWarpingConstantMeasure;
            }

            //Derived Entity
            if (m_oIfcWarpingMomentMeasure != null && m_oIfcWarpingMomentMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcWarpingMomentMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcWarpingMomentMeasure = resolved as IfcWarpingMomentMeasure;
            }
            else if (m_oIfcWarpingMomentMeasure == null)
            {
                m_oIfcWarpingMomentMeasure = objectDictionary[iIndex] as IfcWarpingMomentMeasure;
            }

            //Derived Entity
            if (m_oIfcSoundPowerMeasure != null && m_oIfcSoundPowerMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSoundPowerMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSoundPowerMeasure = resolved as IfcSoundPowerMeasure;
            }
            else if (m_oIfcSoundPowerMeasure == null)
            {
                m_oIfcSoundPowerMeasure = objectDictionary[iIndex] as IfcSoundPowerMeasure;
            }

            //Derived Entity
            if (m_oIfcSoundPressureMeasure != null && m_oIfcSoundPressureMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSoundPressureMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSoundPressureMeasure = resolved as IfcSoundPressureMeasure;
            }
            else if (m_oIfcSoundPressureMeasure == null)
            {
                m_oIfcSoundPressureMeasure = objectDictionary[iIndex] as IfcSoundPressureMeasure;
            }

            //Derived Entity
            if (m_oIfcHeatingValueMeasure != null && m_oIfcHeatingValueMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcHeatingValueMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcHeatingValueMeasure = resolved as IfcHeatingValueMeasure;
            }
            else if (m_oIfcHeatingValueMeasure == null)
            {
                m_oIfcHeatingValueMeasure = objectDictionary[iIndex] as IfcHeatingValueMeasure;
            }

            //Derived Entity
            if (m_oIfcPHMeasure != null && m_oIfcPHMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcPHMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPHMeasure = resolved as IfcPHMeasure;
            }
            else if (m_oIfcPHMeasure == null)
            {
                m_oIfcPHMeasure = objectDictionary[iIndex] as IfcPHMeasure;
            }

            //Derived Entity
            if (m_oIfcIonConcentrationMeasure != null && m_oIfcIonConcentrationMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcIonConcentrationMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcIonConcentrationMeasure = resolved as IfcIonConcentrationMeasure;
            }
            else if (m_oIfcIonConcentrationMeasure == null)
            {
                // This is the last block. Once it has run, GetValue picks the first non-null field
                // in the same order the blocks ran, so if several fields were filled, the one
                // declared earliest is what callers receive.
                m_oIfcIonConcentrationMeasure = objectDictionary[iIndex] as IfcIonConcentrationMeasure;
            }
        }

        /// <summary>Sets the direct implemented IfcDerivedMeasureValue Attributes</summary>
        /// <param name="obj">Object which can contains an IfcDerivedMeasureValue</param>
        public override void SetValue(IFCBasicObject obj)
        {
            // The checks are separate if statements rather than else-if, so each one runs on every
            // call. A null obj fails every is test and changes nothing.
            if (obj is IfcVolumetricFlowRateMeasure)
            {
                // No other field is cleared. SetValue with an IfcPowerMeasure followed by SetValue
                // with an IfcVolumetricFlowRateMeasure leaves both fields set, and GetValue then
                // returns the flow rate, because its field is tested first.
                m_oIfcVolumetricFlowRateMeasure = obj as IfcVolumetricFlowRateMeasure;
            }
            if (obj is IfcTimeStamp)
            {
                // Example: SetValue with an IfcPressureMeasure and then with an IfcTimeStamp
                // leaves both fields set. GetValue returns the timestamp, since it is tested
                // second and pressure sixth.
                m_oIfcTimeStamp = obj as IfcTimeStamp;
            }
            // If one object were of several member types at once, one call would set each matching
            // field, because no test stops the ones after it.
            if (obj is IfcThermalTransmittanceMeasure)
            {
                m_oIfcThermalTransmittanceMeasure = obj as IfcThermalTransmittanceMeasure;
            }
            if (obj is IfcThermalResistanceMeasure)
            {
                m_oIfcThermalResistanceMeasure = obj as IfcThermalResistanceMeasure;
            }
            if (obj is IfcThermalAdmittanceMeasure)
            {
                m_oIfcThermalAdmittanceMeasure = obj as IfcThermalAdmittanceMeasure;
            }
            if (obj is IfcPressureMeasure)
            {
                // SetValue does not check IsReference. A matching object that is still a reference
                // is stored like any other value and is later handled by the reference branch of
                // ResolveReferences.
                m_oIfcPressureMeasure = obj as IfcPressureMeasure;
            }
            if (obj is IfcPowerMeasure)
            {
                // After a successful is test, the as cast cannot give null, so the field receives
                // the object passed in.
                m_oIfcPowerMeasure = obj as IfcPowerMeasure;
            }
            if (obj is IfcMassFlowRateMeasure)
            {
                m_oIfcMassFlowRateMeasure = obj as IfcMassFlowRateMeasure;
            }
            if (obj is IfcMassDensityMeasure)
            {
                m_oIfcMassDensityMeasure = obj as IfcMassDensityMeasure;
            }
            if (obj is IfcLinearVelocityMeasure)
            {
                m_oIfcLinearVelocityMeasure = obj as IfcLinearVelocityMeasure;
            }
            if (obj is IfcKinematicViscosityMeasure)
            {
                m_oIfcKinematicViscosityMeasure = obj as IfcKinematicViscosityMeasure;
            }
            if (obj is IfcIntegerCountRateMeasure)
            {
                m_oIfcIntegerCountRateMeasure = obj as IfcIntegerCountRateMeasure;
            }
            if (obj is IfcHeatFluxDensityMeasure)
            {
                m_oIfcHeatFluxDensityMeasure = obj as IfcHeatFluxDensityMeasure;
            }
            if (obj is IfcFrequencyMeasure)
            {
                m_oIfcFrequencyMeasure = obj as IfcFrequencyMeasure;
            }
            if (obj is IfcEnergyMeasure)
            {
                m_oIfcEnergyMeasure = obj as IfcEnergyMeasure;
            }
            if (obj is IfcElectricVoltageMeasure)
            {
                m_oIfcElectricVoltageMeasure = obj as IfcElectricVoltageMeasure;
            }
            if (obj is IfcDynamicViscosityMeasure)
            {
                m_oIfcDynamicViscosityMeasure = obj as IfcDynamicViscosityMeasure;
            }
            if (obj is IfcCompoundPlaneAngleMeasure)
            {
                m_oIfcCompoundPlaneAngleMeasure = obj as IfcCompoundPlaneAngleMeasure;
            }
            if (obj is IfcAngularVelocityMeasure)
            {
                m_oIfcAngularVelocityMeasure = obj as IfcAngularVelocityMeasure;
            }
            if (obj is IfcThermalConductivityMeasure)
            {
                m_oIfcThermalConductivityMeasure = obj as IfcThermalConductivityMeasure;
            }
            if (obj is IfcMolecularWeightMeasure)
            {
                m_oIfcMolecularWeightMeasure = obj as IfcMolecularWeightMeasure;
            }
            if (obj is IfcVaporPermeabilityMeasure)
            {
                m_oIfcVaporPermeabilityMeasure = obj as IfcVaporPermeabilityMeasure;
            }
            if (obj is IfcMoistureDiffusivityMeasure)
            {
                m_oIfcMoistureDiffusivityMeasure = obj as IfcMoistureDiffusivityMeasure;
            }
            if (obj is IfcIsothermalMoistureCapacityMeasure)
            {
                m_oIfcIsothermalMoistureCapacityMeasure = obj as IfcIsothermalMoistureCapacityMeasure;
            }
            if (obj is IfcSpecificHeatCapacityMeasure)
            {
                m_oIfcSpecificHeatCapacityMeasure = obj as IfcSpecificHeatCapacityMeasure;
            }
            if (obj is IfcMonetaryMeasure)
            {
                m_oIfcMonetaryMeasure = obj as IfcMonetaryMeasure;
            }
            if (obj is IfcMagneticFluxDensityMeasure)
            {
                m_oIfcMagneticFluxDensityMeasure = obj as IfcMagneticFluxDensityMeasure;
            }
            if (obj is IfcMagneticFluxMeasure)
            {
                m_oIfcMagneticFluxMeasure = obj as IfcMagneticFluxMeasure;
            }
            if (obj is IfcLuminousFluxMeasure)
            {
                m_oIfcLuminousFluxMeasure = obj as IfcLuminousFluxMeasure;
            }
            if (obj is IfcForceMeasure)
            {
                m_oIfcForceMeasure = obj as IfcForceMeasure;
            }
            if (obj is IfcInductanceMeasure)
            {
                m_oIfcInductanceMeasure = obj as IfcInductanceMeasure;
            }
            if (obj is IfcIlluminanceMeasure)
            {
                m_oIfcIlluminanceMeasure = obj as IfcIlluminanceMeasure;
            }
            if (obj is IfcElectricResistanceMeasure)
            {
                m_oIfcElectricResistanceMeasure = obj as IfcElectricResistanceMeasure;
            }
            if (obj is IfcElectricConductanceMeasure)
            {
                m_oIfcElectricConductanceMeasure = obj as IfcElectricConductanceMeasure;
            }
            if (obj is IfcElectricChargeMeasure)
            {
                m_oIfcElectricChargeMeasure = obj as IfcElectricChargeMeasure;
            }
            if (obj is IfcDoseEquivalentMeasure)
            {
                m_oIfcDoseEquivalentMeasure = obj as IfcDoseEquivalentMeasure;
            }
            if (obj is IfcElectricCapacitanceMeasure)
            {
                m_oIfcElectricCapacitanceMeasure = obj as IfcElectricCapacitanceMeasure;
            }
            if (obj is IfcAbsorbedDoseMeasure)
            {
                m_oIfcAbsorbedDoseMeasure = obj as IfcAbsorbedDoseMeasure;
            }
            if (obj is IfcRadioActivityMeasure)
            {
                m_oIfcRadioActivityMeasure = obj as IfcRadioActivityMeasure;
            }
            if (obj is IfcRotationalFrequencyMeasure)
            {
                m_oIfcRotationalFrequencyMeasure = obj as IfcRotationalFrequencyMeasure;
            }
            if (obj is IfcTorqueMeasure)
            {
                m_oIfcTorqueMeasure = obj as IfcTorqueMeasure;
            }
            if (obj is IfcAccelerationMeasure)
            {
                m_oIfcAccelerationMeasure = obj as IfcAccelerationMeasure;
            }
            if (obj is IfcLinearForceMeasure)
            {
                m_oIfcLinearForceMeasure = obj as IfcLinearForceMeasure;
            }
            if (obj is IfcLinearStiffnessMeasure)
            {
                m_oIfcLinearStiffnessMeasure = obj as IfcLinearStiffnessMeasure;
            }
            if (obj is IfcModulusOfSubgradeReactionMeasure)
            {
                m_oIfcModulusOfSubgradeReactionMeasure = obj as IfcModulusOfSubgradeReactionMeasure;
            }
            if (obj is IfcModulusOfElasticityMeasure)
            {
                m_oIfcModulusOfElasticityMeasure = obj as IfcModulusOfElasticityMeasure;
            }
            if (obj is IfcMomentOfInertiaMeasure)
            {
                m_oIfcMomentOfInertiaMeasure = obj as IfcMomentOfInertiaMeasure;
            }
            if (obj is IfcPlanarForceMeasure)
            {
                m_oIfcPlanarForceMeasure = obj as IfcPlanarForceMeasure;
            }
            if (obj is IfcRotationalStiffnessMeasure)
            {
                m_oIfcRotationalStiffnessMeasure = obj as IfcRotationalStiffnessMeasure;
            }
            if (obj is IfcShearModulusMeasure)
            {
                m_oIfcShearModulusMeasure = obj as IfcShearModulusMeasure;
            }
            if (obj is IfcLinearMomentMeasure)
            {
                m_oIfcLinearMomentMeasure = obj as IfcLinearMomentMeasure;
            }
            if (obj is IfcLuminousIntensityDistributionMeasure)
            {
                m_oIfcLuminousIntensityDistributionMeasure = obj as IfcLuminousIntensityDistributionMeasure;
            }
            if (obj is IfcCurvatureMeasure)
            {
                m_oIfcCurvatureMeasure = obj as IfcCurvatureMeasure;
            }
            if (obj is IfcMassPerLengthMeasure)
            {
                m_oIfcMassPerLengthMeasure = obj as IfcMassPerLengthMeasure;
            }
            if (obj is IfcModulusOfLinearSubgradeReactionMeasure)
            {
                m_oIfcModulusOfLinearSubgradeReactionMeasure = obj as IfcModulusOfLinearSubgradeReactionMeasure;
            }
            if (obj is IfcModulusOfRotationalSubgradeReactionMeasure)
            {
                m_oIfcModulusOfRotationalSubgradeReactionMeasure = obj as IfcModulusOfRotationalSubgradeReactionMeasure;
            }
            if (obj is IfcRotationalMassMeasure)
            {
                m_oIfcRotationalMassMeasure = obj as IfcRotationalMassMeasure;
            }
            if (obj is IfcSectionalAreaIntegralMeasure)
            {
                m_oIfcSectionalAreaIntegralMeasure = obj as IfcSectionalAreaIntegralMeasure;
            }
            if (obj is IfcSectionModulusMeasure)
            {
                m_oIfcSectionModulusMeasure = obj as IfcSectionModulusMeasure;
            }
            if (obj is IfcTemperatureGradientMeasure)
            {
                m_oIfcTemperatureGradientMeasure = obj as IfcTemperatureGradientMeasure;
            }
            if (obj is IfcThermalExpansionCoefficientMeasure)
            {
                m_oIfcThermalExpansionCoefficientMeasure = obj as IfcThermalExpansionCoefficientMeasure;
            }
            if (obj is IfcWarpingConstantMeasure)
            {
                m_oIfcWarpingConstantMeasure = obj as IfcWarpingConstantMeasure;
            }
            if (obj is IfcWarpingMomentMeasure)
            {
                m_oIfcWarpingMomentMeasure = obj as IfcWarpingMomentMeasure;
            }
            if (obj is IfcSoundPowerMeasure)
            {
                m_oIfcSoundPowerMeasure = obj as IfcSoundPowerMeasure;
            }
            if (obj is IfcSoundPressureMeasure)
            {
                m_oIfcSoundPressureMeasure = obj as IfcSoundPressureMeasure;
            }
            if (obj is IfcHeatingValueMeasure)
            {
                m_oIfcHeatingValueMeasure = obj as IfcHeatingValueMeasure;
            }
            if (obj is IfcPHMeasure)
            {
                m_oIfcPHMeasure = obj as IfcPHMeasure;
            }
            if (obj is IfcIonConcentrationMeasure)
            {
                // To replace a value of one type with a value of another, rather than add to it,
                // Reset has to run first. Reset is protected, so only this class and classes
                // derived from it can call it.
                m_oIfcIonConcentrationMeasure = obj as IfcIonConcentrationMeasure;
            }
        }

        /// <summary>Gets the direct implemented IfcDerivedMeasureValue Attributes</summary>
        /// <returns>IFCBasicObject</returns>
        public override IFCBasicObject GetValue()
        {
            // The fields are tested in declaration order and the first non-null one is returned.
            // The order of these tests is therefore the priority among several set fields, and
            // reordering them changes what callers see.
            if (m_oIfcVolumetricFlowRateMeasure != null)
            {
                // The field may still hold an unresolved reference if ResolveReferences has not
                // run or did not find the index. It is returned as it is, without checking
                // IsReference.
                return m_oIfcVolumetricFlowRateMeasure;
            }
            if (m_oIfcTimeStamp != null)
            {
                return m_oIfcTimeStamp;
            }
            if (m_oIfcThermalTransmittanceMeasure != null)
            {
                return m_oIfcThermalTransmittanceMeasure;
            }
            if (m_oIfcThermalResistanceMeasure != null)
            {
                return m_oIfcThermalResistanceMeasure;
            }
            if (m_oIfcThermalAdmittanceMeasure != null)
            {
                return m_oIfcThermalAdmittanceMeasure;
            }
            if (m_oIfcPressureMeasure != null)
            {
                // This field is returned only when the five fields tested above are null. A
                // pressure value set together with, for example, a thermal resistance value is
                // hidden by that value.
                return m_oIfcPressureMeasure;
            }
            if (m_oIfcPowerMeasure != null)
            {
                return m_oIfcPowerMeasure;
            }
            if (m_oIfcMassFlowRateMeasure != null)
            {
                return m_oIfcMassFlowRateMeasure;
            }
            if (m_oIfcMassDensityMeasure != null)
            {
                return m_oIfcMassDensityMeasure;
            }
            if (m_oIfcLinearVelocityMeasure != null)
            {
                return m_oIfcLinearVelocityMeasure;
            }
            if (m_oIfcKinematicViscosityMeasure != null)
            {
                return m_oIfcKinematicViscosityMeasure;
            }
            if (m_oIfcIntegerCountRateMeasure != null)
            {
                return m_oIfcIntegerCountRateMeasure;
            }
            if (m_oIfcHeatFluxDensityMeasure != null)
            {
                return m_oIfcHeatFluxDensityMeasure;
            }
            if (m_oIfcFrequencyMeasure != null)
            {
                return m_oIfcFrequencyMeasure;
            }
            if (m_oIfcEnergyMeasure != null)
            {
                return m_oIfcEnergyMeasure;
            }
            if (m_oIfcElectricVoltageMeasure != null)
            {
                return m_oIfcElectricVoltageMeasure;
            }
            if (m_oIfcDynamicViscosityMeasure != null)
            {
                return m_oIfcDynamicViscosityMeasure;
            }
            if (m_oIfcCompoundPlaneAngleMeasure != null)
            {
                return m_oIfcCompoundPlaneAngleMeasure;
            }
            if (m_oIfcAngularVelocityMeasure != null)
            {
                return m_oIfcAngularVelocityMeasure;
            }
            if (m_oIfcThermalConductivityMeasure != null)
            {
                return m_oIfcThermalConductivityMeasure;
            }
            if (m_oIfcMolecularWeightMeasure != null)
            {
                return m_oIfcMolecularWeightMeasure;
            }
            if (m_oIfcVaporPermeabilityMeasure != null)
            {
                return m_oIfcVaporPermeabilityMeasure;
            }
            if (m_oIfcMoistureDiffusivityMeasure != null)
            {
                return m_oIfcMoistureDiffusivityMeasure;
            }
            if (m_oIfcIsothermalMoistureCapacityMeasure != null)
            {
                return m_oIfcIsothermalMoistureCapacityMeasure;
            }
            if (m_oIfcSpecificHeatCapacityMeasure != null)
            {
                return m_oIfcSpecificHeatCapacityMeasure;
            }
            if (m_oIfcMonetaryMeasure != null)
            {
                return m_oIfcMonetaryMeasure;
            }
            if (m_oIfcMagneticFluxDensityMeasure != null)
            {
                return m_oIfcMagneticFluxDensityMeasure;
            }
            if (m_oIfcMagneticFluxMeasure != null)
            {
                return m_oIfcMagneticFluxMeasure;
            }
            if (m_oIfcLuminousFluxMeasure != null)
            {
                return m_oIfcLuminousFluxMeasure;
            }
            if (m_oIfcForceMeasure != null)
            {
                // Force is the thirtieth of the 68 tests, so any of the twenty-nine fields above
                // it that is set takes precedence over it.
                return m_oIfcForceMeasure;
            }
            if (m_oIfcInductanceMeasure != null)
            {
                return m_oIfcInductanceMeasure;
            }
            if (m_oIfcIlluminanceMeasure != null)
            {
                return m_oIfcIlluminanceMeasure;
            }
            if (m_oIfcElectricResistanceMeasure != null)
            {
                return m_oIfcElectricResistanceMeasure;
            }
            if (m_oIfcElectricConductanceMeasure != null)
            {
                return m_oIfcElectricConductanceMeasure;
            }
            if (m_oIfcElectricChargeMeasure != null)
            {
                return m_oIfcElectricChargeMeasure;
            }
            if (m_oIfcDoseEquivalentMeasure != null)
            {
                return m_oIfcDoseEquivalentMeasure;
            }
            if (m_oIfcElectricCapacitanceMeasure != null)
            {
                return m_oIfcElectricCapacitanceMeasure;
            }
            if (m_oIfcAbsorbedDoseMeasure != null)
            {
                return m_oIfcAbsorbedDoseMeasure;
            }
            if (m_oIfcRadioActivityMeasure != null)
            {
                return m_oIfcRadioActivityMeasure;
            }
            if (m_oIfcRotationalFrequencyMeasure != null)
            {
                return m_oIfcRotationalFrequencyMeasure;
            }
            if (m_oIfcTorqueMeasure != null)
            {
                return m_oIfcTorqueMeasure;
            }
            if (m_oIfcAccelerationMeasure != null)
            {
                return m_oIfcAccelerationMeasure;
            }
            if (m_oIfcLinearForceMeasure != null)
            {
                return m_oIfcLinearForceMeasure;
            }
            if (m_oIfcLinearStiffnessMeasure != null)
            {
                return m_oIfcLinearStiffnessMeasure;
            }
            if (m_oIfcModulusOfSubgradeReactionMeasure != null)
            {
                return m_oIfcModulusOfSubgradeReactionMeasure;
            }
            if (m_oIfcModulusOfElasticityMeasure != null)
            {
                return m_oIfcModulusOfElasticityMeasure;
            }
            if (m_oIfcMomentOfInertiaMeasure != null)
            {
                return m_oIfcMomentOfInertiaMeasure;
            }
            if (m_oIfcPlanarForceMeasure != null)
            {
                return m_oIfcPlanarForceMeasure;
            }
            if (m_oIfcRotationalStiffnessMeasure != null)
            {
                return m_oIfcRotationalStiffnessMeasure;
            }
            if (m_oIfcShearModulusMeasure != null)
            {
                return m_oIfcShearModulusMeasure;
            }
            if (m_oIfcLinearMomentMeasure != null)
            {
                return m_oIfcLinearMomentMeasure;
            }
            if (m_oIfcLuminousIntensityDistributionMeasure != null)
            {
                return m_oIfcLuminousIntensityDistributionMeasure;
            }
            if (m_oIfcCurvatureMeasure != null)
            {
                return m_oIfcCurvatureMeasure;
            }
            if (m_oIfcMassPerLengthMeasure != null)
            {
                return m_oIfcMassPerLengthMeasure;
            }
            if (m_oIfcModulusOfLinearSubgradeReactionMeasure != null)
            {
                return m_oIfcModulusOfLinearSubgradeReactionMeasure;
            }
            if (m_oIfcModulusOfRotationalSubgradeReactionMeasure != null)
            {
                return m_oIfcModulusOfRotationalSubgradeReactionMeasure;
            }
            if (m_oIfcRotationalMassMeasure != null)
            {
                return m_oIfcRotationalMassMeasure;
            }
            if (m_oIfcSectionalAreaIntegralMeasure != null)
            {
                return m_oIfcSectionalAreaIntegralMeasure;
            }
            if (m_oIfcSectionModulusMeasure != null)
            {
                return m_oIfcSectionModulusMeasure;
            }
            if (m_oIfcTemperatureGradientMeasure != null)
            {
                return m_oIfcTemperatureGradientMeasure;
            }
            if (m_oIfcThermalExpansionCoefficientMeasure != null)
            {
                return m_oIfcThermalExpansionCoefficientMeasure;
            }
            if (m_oIfcWarpingConstantMeasure != null)
            {
                return m_oIfcWarpingConstantMeasure;
            }
            if (m_oIfcWarpingMomentMeasure != null)
            {
                return m_oIfcWarpingMomentMeasure;
            }
            if (m_oIfcSoundPowerMeasure != null)
            {
                return m_oIfcSoundPowerMeasure;
            }
            if (m_oIfcSoundPressureMeasure != null)
            {
                return m_oIfcSoundPressureMeasure;
            }
            if (m_oIfcHeatingValueMeasure != null)
            {
                return m_oIfcHeatingValueMeasure;
            }
            if (m_oIfcPHMeasure != null)
            {
                return m_oIfcPHMeasure;
            }
            if (m_oIfcIonConcentrationMeasure != null)
            {
                // Ion concentration is tested last, so it is returned only when all 67 other
                // fields are null.
                return m_oIfcIonConcentrationMeasure;
            }
            // Null comes back when no field is set. This happens, for example, on an instance made
            // by the reference constructor, after SetValue with an object of no member type, or
            // when a member generator returned null during parsing.
            return null;
        }

        /// <summary>This function resets all references to null.</summary>
        protected void Reset()
        {
            // Each field is set to null, one line per field in declaration order. A field added to
            // the class is handled only where a line for it is also added here and in the parser,
            // ResolveReferences, SetValue and GetValue.
            m_oIfcVolumetricFlowRateMeasure = null;
            m_oIfcTimeStamp = null;
            m_oIfcThermalTransmittanceMeasure = null;
            m_oIfcThermalResistanceMeasure = null;
            m_oIfcThermalAdmittanceMeasure = null;
            m_oIfcPressureMeasure = null;
            m_oIfcPowerMeasure = null;
            m_oIfcMassFlowRateMeasure = null;
            m_oIfcMassDensityMeasure = null;
            m_oIfcLinearVelocityMeasure = null;
            m_oIfcKinematicViscosityMeasure = null;
            m_oIfcIntegerCountRateMeasure = null;
            m_oIfcHeatFluxDensityMeasure = null;
            m_oIfcFrequencyMeasure = null;
            m_oIfcEnergyMeasure = null;
            m_oIfcElectricVoltageMeasure = null;
            m_oIfcDynamicViscosityMeasure = null;
            m_oIfcCompoundPlaneAngleMeasure = null;
            m_oIfcAngularVelocityMeasure = null;
            m_oIfcThermalConductivityMeasure = null;
            m_oIfcMolecularWeightMeasure = null;
            m_oIfcVaporPermeabilityMeasure = null;
            m_oIfcMoistureDiffusivityMeasure = null;
            m_oIfcIsothermalMoistureCapacityMeasure = null;
            m_oIfcSpecificHeatCapacityMeasure = null;
            m_oIfcMonetaryMeasure = null;
            m_oIfcMagneticFluxDensityMeasure = null;
            m_oIfcMagneticFluxMeasure = null;
            m_oIfcLuminousFluxMeasure = null;
            m_oIfcForceMeasure = null;
            m_oIfcInductanceMeasure = null;
            m_oIfcIlluminanceMeasure = null;
            m_oIfcElectricResistanceMeasure = null;
            m_oIfcElectricConductanceMeasure = null;
            m_oIfcElectricChargeMeasure = null;
            m_oIfcDoseEquivalentMeasure = null;
            m_oIfcElectricCapacitanceMeasure = null;
            m_oIfcAbsorbedDoseMeasure = null;
            m_oIfcRadioActivityMeasure = null;
            m_oIfcRotationalFrequencyMeasure = null;
            m_oIfcTorqueMeasure = null;
            m_oIfcAccelerationMeasure = null;
            m_oIfcLinearForceMeasure = null;
            m_oIfcLinearStiffnessMeasure = null;
            m_oIfcModulusOfSubgradeReactionMeasure = null;
            m_oIfcModulusOfElasticityMeasure = null;
            m_oIfcMomentOfInertiaMeasure = null;
            m_oIfcPlanarForceMeasure = null;
            m_oIfcRotationalStiffnessMeasure = null;
            m_oIfcShearModulusMeasure = null;
            m_oIfcLinearMomentMeasure = null;
            m_oIfcLuminousIntensityDistributionMeasure = null;
            m_oIfcCurvatureMeasure = null;
            m_oIfcMassPerLengthMeasure = null;
            m_oIfcModulusOfLinearSubgradeReactionMeasure = null;
            m_oIfcModulusOfRotationalSubgradeReactionMeasure = null;
            m_oIfcRotationalMassMeasure = null;
            m_oIfcSectionalAreaIntegralMeasure = null;
            m_oIfcSectionModulusMeasure = null;
            m_oIfcTemperatureGradientMeasure = null;
            m_oIfcThermalExpansionCoefficientMeasure = null;
            m_oIfcWarpingConstantMeasure = null;
            m_oIfcWarpingMomentMeasure = null;
            m_oIfcSoundPowerMeasure = null;
            m_oIfcSoundPressureMeasure = null;
            m_oIfcHeatingValueMeasure = null;
            m_oIfcPHMeasure = null;
            // After this last assignment GetValue returns null. A following ResolveReferences
            // tries every field against the entry under this value's own index, as long as that
            // entry exists.
            m_oIfcIonConcentrationMeasure = null;

        }
        #endregion
    }
}
