/*
 * Holds one value of a measure select with 22 alternatives, each in its own field, and carries it
 * through parsing, reference resolution and reading. The static generator reads the token at the
 * current position. It returns null for an optional or unknown token, and a reference-only wrapper
 * for a reference token. Otherwise it returns a wrapper whose one matching field was filled by
 * that alternative's own generator. ResolveReferences then replaces member references with parsed
 * objects from a dictionary keyed by index, and fills empty fields from this object's own entry.
 * GetValue and GetValueString read the first non-null field in declaration order, so when SetValue
 * or resolution leaves several fields set, the earlier field wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    /// The base is built from either an index or an object reference, and each constructor clears
    /// every field before anything else is set.
    /// </summary>
    public class IfcMeasureValue : IFCSelectType
    {
        /// <summary>
        /// One field per alternative of the select. Parsing fills at most one of them, but SetValue
        /// and ResolveReferences can fill several, and GetValue tests them in exactly this
        /// declaration order.
        /// </summary>
        protected IfcVolumeMeasure m_oIfcVolumeMeasure;
        protected IfcTimeMeasure m_oIfcTimeMeasure;
        protected IfcThermodynamicTemperatureMeasure m_oIfcThermodynamicTemperatureMeasure;
        protected IfcSolidAngleMeasure m_oIfcSolidAngleMeasure;
        protected IfcPositiveRatioMeasure m_oIfcPositiveRatioMeasure;
        protected IfcRatioMeasure m_oIfcRatioMeasure;
        protected IfcPositivePlaneAngleMeasure m_oIfcPositivePlaneAngleMeasure;
        protected IfcPlaneAngleMeasure m_oIfcPlaneAngleMeasure;
        protected IfcParameterValue m_oIfcParameterValue;
        protected IfcNumericMeasure m_oIfcNumericMeasure;
        protected IfcMassMeasure m_oIfcMassMeasure;
        protected IfcPositiveLengthMeasure m_oIfcPositiveLengthMeasure;
        protected IfcLengthMeasure m_oIfcLengthMeasure;
        protected IfcElectricCurrentMeasure m_oIfcElectricCurrentMeasure;
        protected IfcDescriptiveMeasure m_oIfcDescriptiveMeasure;
        protected IfcCountMeasure m_oIfcCountMeasure;
        protected IfcContextDependentMeasure m_oIfcContextDependentMeasure;
        protected IfcAreaMeasure m_oIfcAreaMeasure;
        protected IfcAmountOfSubstanceMeasure m_oIfcAmountOfSubstanceMeasure;
        protected IfcLuminousIntensityMeasure m_oIfcLuminousIntensityMeasure;
        protected IfcNormalisedRatioMeasure m_oIfcNormalisedRatioMeasure;
        protected IfcComplexNumber m_oIfcComplexNumber;

        /// <summary>
        /// When the caller gives no index, -1 is passed to the base; all fields start cleared.
        /// </summary>
        public IfcMeasureValue(int index = -1) : base(index)
        {
            this.Reset();
        }

        /// <summary>
        /// Builds a wrapper that stands only for a reference met while parsing; every field stays
        /// null.
        /// </summary>
        public IfcMeasureValue(IFCObjectReference objectReference) : base(objectReference)
        {
            this.Reset();
        }

        /// <summary>
        /// Reset runs before SetValue, so only the fields whose type obj matches end up set; a null
        /// obj leaves every field null.
        /// </summary>
        public IfcMeasureValue(IFCBasicObject obj, int index = -1) : base(index)
        {
            this.Reset();
            this.SetValue(obj);
        }

        /// <summary>
        /// Parses one value starting at position, which is passed by ref and is left past the
        /// tokens consumed. A null list, or a position at or beyond the end of the list, returns
        /// null without moving position.
        /// </summary>
        public static IFCBasicObject GenerateIfcMeasureValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            // An optional token is consumed and yields null, so the caller continues with the next
            // token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // The wrapper takes the caller's index, and only the type-name branches below return
            // it.
            IfcMeasureValue ifcReturn = new IfcMeasureValue(index);
            // Uppercasing makes the name tests below case-insensitive, e.g. a buffer reading
            // IfcLengthMeasure becomes IFCLENGTHMEASURE and matches that branch.
            string strEntityTokenType = entityTokens[position].EntityTokenBuffer.ToUpper();
            // Any non-negative result is treated as a reference, and this test runs before any
            // type name is compared.
            int nReferenceIndex = IFCDataTransformation.GetReferenceIndex(strEntityTokenType);
            if (nReferenceIndex >= 0)
            {
                // The reference token is consumed here. The returned wrapper is built from the
                // reference alone, so the index argument is not applied to it and all its fields
                // stay null.
                position++;
                return new IfcMeasureValue(new IFCObjectReference(nReferenceIndex));
            }
            // Position is not advanced before delegating. Each alternative's generator starts at
            // this same type-name token and moves position past whatever it reads.
            if (strEntityTokenType == "IFCVOLUMEMEASURE")
            {
                // The result is cast with as, so if the generator returns null or another type the
                // field stays null, yet the wrapper is still returned and its GetValue is then
                // null.
                ifcReturn.m_oIfcVolumeMeasure = IfcVolumeMeasure.GenerateIfcVolumeMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcVolumeMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCTIMEMEASURE")
            {
                ifcReturn.m_oIfcTimeMeasure = IfcTimeMeasure.GenerateIfcTimeMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcTimeMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCTHERMODYNAMICTEMPERATUREMEASURE")
            {
                ifcReturn.m_oIfcThermodynamicTemperatureMeasure = IfcThermodynamicTemperatureMeasure.GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcThermodynamicTemperatureMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCSOLIDANGLEMEASURE")
            {
                ifcReturn.m_oIfcSolidAngleMeasure = IfcSolidAngleMeasure.GenerateIfcSolidAngleMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcSolidAngleMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCPOSITIVERATIOMEASURE")
            {
                ifcReturn.m_oIfcPositiveRatioMeasure = IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcPositiveRatioMeasure;
                return ifcReturn;
            }
            // Each test is exact equality on the uppercased name, so the order of the tests never
            // changes which branch matches; IFCPOSITIVERATIOMEASURE is caught above and cannot
            // reach this branch.
            if (strEntityTokenType == "IFCRATIOMEASURE")
            {
                ifcReturn.m_oIfcRatioMeasure = IfcRatioMeasure.GenerateIfcRatioMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcRatioMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCPOSITIVEPLANEANGLEMEASURE")
            {
                ifcReturn.m_oIfcPositivePlaneAngleMeasure = IfcPositivePlaneAngleMeasure.GenerateIfcPositivePlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcPositivePlaneAngleMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCPLANEANGLEMEASURE")
            {
                ifcReturn.m_oIfcPlaneAngleMeasure = IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcPlaneAngleMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCPARAMETERVALUE")
            {
                ifcReturn.m_oIfcParameterValue = IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position, index) as IfcParameterValue;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCNUMERICMEASURE")
            {
                ifcReturn.m_oIfcNumericMeasure = IfcNumericMeasure.GenerateIfcNumericMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcNumericMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCMASSMEASURE")
            {
                ifcReturn.m_oIfcMassMeasure = IfcMassMeasure.GenerateIfcMassMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcMassMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCPOSITIVELENGTHMEASURE")
            {
                ifcReturn.m_oIfcPositiveLengthMeasure = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcPositiveLengthMeasure;
                return ifcReturn;
            }
            // As with the ratio pair, IFCPOSITIVELENGTHMEASURE only ever matches its own branch
            // above, because the comparison is for the whole string.
            if (strEntityTokenType == "IFCLENGTHMEASURE")
            {
                ifcReturn.m_oIfcLengthMeasure = IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcLengthMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCELECTRICCURRENTMEASURE")
            {
                ifcReturn.m_oIfcElectricCurrentMeasure = IfcElectricCurrentMeasure.GenerateIfcElectricCurrentMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcElectricCurrentMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCDESCRIPTIVEMEASURE")
            {
                ifcReturn.m_oIfcDescriptiveMeasure = IfcDescriptiveMeasure.GenerateIfcDescriptiveMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcDescriptiveMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCCOUNTMEASURE")
            {
                ifcReturn.m_oIfcCountMeasure = IfcCountMeasure.GenerateIfcCountMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcCountMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCCONTEXTDEPENDENTMEASURE")
            {
                ifcReturn.m_oIfcContextDependentMeasure = IfcContextDependentMeasure.GenerateIfcContextDependentMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcContextDependentMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCAREAMEASURE")
            {
                ifcReturn.m_oIfcAreaMeasure = IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcAreaMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCAMOUNTOFSUBSTANCEMEASURE")
            {
                ifcReturn.m_oIfcAmountOfSubstanceMeasure = IfcAmountOfSubstanceMeasure.GenerateIfcAmountOfSubstanceMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcAmountOfSubstanceMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCLUMINOUSINTENSITYMEASURE")
            {
                ifcReturn.m_oIfcLuminousIntensityMeasure = IfcLuminousIntensityMeasure.GenerateIfcLuminousIntensityMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcLuminousIntensityMeasure;
                return ifcReturn;
            }
            if (strEntityTokenType == "IFCNORMALISEDRATIOMEASURE")
            {
                ifcReturn.m_oIfcNormalisedRatioMeasure = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position, index) as IfcNormalisedRatioMeasure;
                return ifcReturn;
            }
            // The last alternative checked; it is reached only when every name above differed.
            if (strEntityTokenType == "IFCCOMPLEXNUMBER")
            {
                ifcReturn.m_oIfcComplexNumber = IfcComplexNumber.GenerateIfcComplexNumberFromEntityTokenList(entityTokens, ref position, index) as IfcComplexNumber;
                return ifcReturn;
            }
            
			// No alternative matched: null is returned and position is left on the unread token,
			// so the caller sees the same token again.
			return null;
        }

        /// <summary>
        /// Links this select value to parsed objects. Nothing happens unless this object's own
        /// index is a key in the dictionary. Members holding a reference are replaced by the entry
        /// at their reference index, and keep the reference if that index is absent. Null members
        /// are filled from the entry at nIndex, cast with "as", so only members whose type the
        /// entry can be cast to receive it.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary returns before the base call, so neither the base nor any field is
            // resolved.
            if (objectDictionary == null) return;

            // The base resolves first, so whatever it changes is in place before the fields are
            // visited.
            base.ResolveReferences(objectDictionary);

            int nIndex = 0;
            // The index comes from the base field m_iIndex, which is -1 for a wrapper built
            // without an index.
            nIndex = this.m_iIndex;
            // nIndex is this object's index. Member references are looked up by their own index,
            // so the null-member fills below all read this index.
            if (!objectDictionary.ContainsKey(nIndex)) return;
            // Every member is visited in this fixed order; no step changes nIndex for the steps
            // after it.
            if (this.m_oIfcVolumeMeasure != null && this.m_oIfcVolumeMeasure.IsReference())
            {
                // A fresh local per block, filled by TryGetValue only when the key exists.
                IFCBasicObject resolved;
                // TryGetValue is used instead of the indexer, so a reference index missing from
                // the dictionary leaves the field holding its reference rather than throwing.
                if (objectDictionary.TryGetValue(this.m_oIfcVolumeMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcVolumeMeasure = resolved as IfcVolumeMeasure;
            }
            else if (this.m_oIfcVolumeMeasure == null)
            {
                // The indexer cannot throw here because the key was checked above. Example: this
                // object's index is 7 and entry 7 is not an IfcVolumeMeasure, so as yields null
                // and the field stays null.
                this.m_oIfcVolumeMeasure = objectDictionary[nIndex] as IfcVolumeMeasure;
            }
            // A field that is set and is not a reference passes neither branch, so a value
            // produced by parsing is kept as it is.
            if (this.m_oIfcTimeMeasure != null && this.m_oIfcTimeMeasure.IsReference())
            {
                IFCBasicObject resolved;
                // Example: the field refers to index 12, and entry 12 exists but is not an
                // IfcTimeMeasure. Then as yields null, so the field loses its reference and
                // becomes null.
                if (objectDictionary.TryGetValue(this.m_oIfcTimeMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcTimeMeasure = resolved as IfcTimeMeasure;
            }
            else if (this.m_oIfcTimeMeasure == null)
            {
                // Because this is an else-if, a field just resolved from its reference is not also
                // filled from this object's own entry in the same pass.
                this.m_oIfcTimeMeasure = objectDictionary[nIndex] as IfcTimeMeasure;
            }
            if (this.m_oIfcThermodynamicTemperatureMeasure != null && this.m_oIfcThermodynamicTemperatureMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcThermodynamicTemperatureMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcThermodynamicTemperatureMeasure = resolved as IfcThermodynamicTemperatureMeasure;
            }
            else if (this.m_oIfcThermodynamicTemperatureMeasure == null)
            {
                this.m_oIfcThermodynamicTemperatureMeasure = objectDictionary[nIndex] as IfcThermodynamicTemperatureMeasure;
            }
            if (this.m_oIfcSolidAngleMeasure != null && this.m_oIfcSolidAngleMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcSolidAngleMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcSolidAngleMeasure = resolved as IfcSolidAngleMeasure;
            }
            else if (this.m_oIfcSolidAngleMeasure == null)
            {
                this.m_oIfcSolidAngleMeasure = objectDictionary[nIndex] as IfcSolidAngleMeasure;
            }
            if (this.m_oIfcPositiveRatioMeasure != null && this.m_oIfcPositiveRatioMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcPositiveRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcPositiveRatioMeasure = resolved as IfcPositiveRatioMeasure;
            }
            else if (this.m_oIfcPositiveRatioMeasure == null)
            {
                // Each null field gets its own cast of the same entry, so an entry that can be
                // cast to several field types fills all of them. GetValue then returns the
                // earliest of those fields.
                this.m_oIfcPositiveRatioMeasure = objectDictionary[nIndex] as IfcPositiveRatioMeasure;
            }
            if (this.m_oIfcRatioMeasure != null && this.m_oIfcRatioMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcRatioMeasure = resolved as IfcRatioMeasure;
            }
            else if (this.m_oIfcRatioMeasure == null)
            {
                this.m_oIfcRatioMeasure = objectDictionary[nIndex] as IfcRatioMeasure;
            }
            if (this.m_oIfcPositivePlaneAngleMeasure != null && this.m_oIfcPositivePlaneAngleMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcPositivePlaneAngleMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcPositivePlaneAngleMeasure = resolved as IfcPositivePlaneAngleMeasure;
            }
            else if (this.m_oIfcPositivePlaneAngleMeasure == null)
            {
                this.m_oIfcPositivePlaneAngleMeasure = objectDictionary[nIndex] as IfcPositivePlaneAngleMeasure;
            }
            if (this.m_oIfcPlaneAngleMeasure != null && this.m_oIfcPlaneAngleMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcPlaneAngleMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcPlaneAngleMeasure = resolved as IfcPlaneAngleMeasure;
            }
            else if (this.m_oIfcPlaneAngleMeasure == null)
            {
                this.m_oIfcPlaneAngleMeasure = objectDictionary[nIndex] as IfcPlaneAngleMeasure;
            }
            if (this.m_oIfcParameterValue != null && this.m_oIfcParameterValue.IsReference())
            {
                IFCBasicObject resolved;
                // Only a key match changes the field; a reference whose index is absent survives,
                // and a later call with a fuller dictionary can still resolve it.
                if (objectDictionary.TryGetValue(this.m_oIfcParameterValue.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcParameterValue = resolved as IfcParameterValue;
            }
            else if (this.m_oIfcParameterValue == null)
            {
                this.m_oIfcParameterValue = objectDictionary[nIndex] as IfcParameterValue;
            }
            if (this.m_oIfcNumericMeasure != null && this.m_oIfcNumericMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcNumericMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcNumericMeasure = resolved as IfcNumericMeasure;
            }
            else if (this.m_oIfcNumericMeasure == null)
            {
                this.m_oIfcNumericMeasure = objectDictionary[nIndex] as IfcNumericMeasure;
            }
            if (this.m_oIfcMassMeasure != null && this.m_oIfcMassMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcMassMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcMassMeasure = resolved as IfcMassMeasure;
            }
            else if (this.m_oIfcMassMeasure == null)
            {
                this.m_oIfcMassMeasure = objectDictionary[nIndex] as IfcMassMeasure;
            }
            if (this.m_oIfcPositiveLengthMeasure != null && this.m_oIfcPositiveLengthMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcPositiveLengthMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcPositiveLengthMeasure = resolved as IfcPositiveLengthMeasure;
            }
            else if (this.m_oIfcPositiveLengthMeasure == null)
            {
                this.m_oIfcPositiveLengthMeasure = objectDictionary[nIndex] as IfcPositiveLengthMeasure;
            }
            if (this.m_oIfcLengthMeasure != null && this.m_oIfcLengthMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcLengthMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcLengthMeasure = resolved as IfcLengthMeasure;
            }
            else if (this.m_oIfcLengthMeasure == null)
            {
                // Filling from nIndex only touches null fields, so running this method twice does
                // not overwrite a field set by the first run.
                this.m_oIfcLengthMeasure = objectDictionary[nIndex] as IfcLengthMeasure;
            }
            if (this.m_oIfcElectricCurrentMeasure != null && this.m_oIfcElectricCurrentMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcElectricCurrentMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcElectricCurrentMeasure = resolved as IfcElectricCurrentMeasure;
            }
            else if (this.m_oIfcElectricCurrentMeasure == null)
            {
                this.m_oIfcElectricCurrentMeasure = objectDictionary[nIndex] as IfcElectricCurrentMeasure;
            }
            if (this.m_oIfcDescriptiveMeasure != null && this.m_oIfcDescriptiveMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcDescriptiveMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcDescriptiveMeasure = resolved as IfcDescriptiveMeasure;
            }
            else if (this.m_oIfcDescriptiveMeasure == null)
            {
                this.m_oIfcDescriptiveMeasure = objectDictionary[nIndex] as IfcDescriptiveMeasure;
            }
            if (this.m_oIfcCountMeasure != null && this.m_oIfcCountMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcCountMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcCountMeasure = resolved as IfcCountMeasure;
            }
            else if (this.m_oIfcCountMeasure == null)
            {
                this.m_oIfcCountMeasure = objectDictionary[nIndex] as IfcCountMeasure;
            }
            if (this.m_oIfcContextDependentMeasure != null && this.m_oIfcContextDependentMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcContextDependentMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcContextDependentMeasure = resolved as IfcContextDependentMeasure;
            }
            else if (this.m_oIfcContextDependentMeasure == null)
            {
                this.m_oIfcContextDependentMeasure = objectDictionary[nIndex] as IfcContextDependentMeasure;
            }
            if (this.m_oIfcAreaMeasure != null && this.m_oIfcAreaMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcAreaMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcAreaMeasure = resolved as IfcAreaMeasure;
            }
            else if (this.m_oIfcAreaMeasure == null)
            {
                this.m_oIfcAreaMeasure = objectDictionary[nIndex] as IfcAreaMeasure;
            }
            if (this.m_oIfcAmountOfSubstanceMeasure != null && this.m_oIfcAmountOfSubstanceMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcAmountOfSubstanceMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcAmountOfSubstanceMeasure = resolved as IfcAmountOfSubstanceMeasure;
            }
            else if (this.m_oIfcAmountOfSubstanceMeasure == null)
            {
                // The same two cases apply to every field: resolve a held reference by its own
                // index, or fill an empty field from this object's own entry.
                this.m_oIfcAmountOfSubstanceMeasure = objectDictionary[nIndex] as IfcAmountOfSubstanceMeasure;
            }
            if (this.m_oIfcLuminousIntensityMeasure != null && this.m_oIfcLuminousIntensityMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcLuminousIntensityMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcLuminousIntensityMeasure = resolved as IfcLuminousIntensityMeasure;
            }
            else if (this.m_oIfcLuminousIntensityMeasure == null)
            {
                this.m_oIfcLuminousIntensityMeasure = objectDictionary[nIndex] as IfcLuminousIntensityMeasure;
            }
            if (this.m_oIfcNormalisedRatioMeasure != null && this.m_oIfcNormalisedRatioMeasure.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcNormalisedRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcNormalisedRatioMeasure = resolved as IfcNormalisedRatioMeasure;
            }
            else if (this.m_oIfcNormalisedRatioMeasure == null)
            {
                this.m_oIfcNormalisedRatioMeasure = objectDictionary[nIndex] as IfcNormalisedRatioMeasure;
            }
            if (this.m_oIfcComplexNumber != null && this.m_oIfcComplexNumber.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcComplexNumber.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcComplexNumber = resolved as IfcComplexNumber;
            }
            else if (this.m_oIfcComplexNumber == null)
            {
                // After this last step, every null field whose type the entry at nIndex can be
                // cast to has been set. So a wrapper that held one parsed value may now also carry
                // that entry in other fields.
                this.m_oIfcComplexNumber = objectDictionary[nIndex] as IfcComplexNumber;
            }
        }

        /// <summary>
        /// Each test is independent rather than else-if, so an object that passes several is checks
        /// is stored in every matching field. Fields it does not match keep their earlier values,
        /// and a null obj matches nothing because is is false for null.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcVolumeMeasure) this.m_oIfcVolumeMeasure = obj as IfcVolumeMeasure;
            if (obj is IfcTimeMeasure) this.m_oIfcTimeMeasure = obj as IfcTimeMeasure;
            if (obj is IfcThermodynamicTemperatureMeasure) this.m_oIfcThermodynamicTemperatureMeasure = obj as IfcThermodynamicTemperatureMeasure;
            if (obj is IfcSolidAngleMeasure) this.m_oIfcSolidAngleMeasure = obj as IfcSolidAngleMeasure;
            if (obj is IfcPositiveRatioMeasure) this.m_oIfcPositiveRatioMeasure = obj as IfcPositiveRatioMeasure;
            if (obj is IfcRatioMeasure) this.m_oIfcRatioMeasure = obj as IfcRatioMeasure;
            if (obj is IfcPositivePlaneAngleMeasure) this.m_oIfcPositivePlaneAngleMeasure = obj as IfcPositivePlaneAngleMeasure;
            if (obj is IfcPlaneAngleMeasure) this.m_oIfcPlaneAngleMeasure = obj as IfcPlaneAngleMeasure;
            if (obj is IfcParameterValue) this.m_oIfcParameterValue = obj as IfcParameterValue;
            if (obj is IfcNumericMeasure) this.m_oIfcNumericMeasure = obj as IfcNumericMeasure;
            if (obj is IfcMassMeasure) this.m_oIfcMassMeasure = obj as IfcMassMeasure;
            if (obj is IfcPositiveLengthMeasure) this.m_oIfcPositiveLengthMeasure = obj as IfcPositiveLengthMeasure;
            if (obj is IfcLengthMeasure) this.m_oIfcLengthMeasure = obj as IfcLengthMeasure;
            if (obj is IfcElectricCurrentMeasure) this.m_oIfcElectricCurrentMeasure = obj as IfcElectricCurrentMeasure;
            if (obj is IfcDescriptiveMeasure) this.m_oIfcDescriptiveMeasure = obj as IfcDescriptiveMeasure;
            if (obj is IfcCountMeasure) this.m_oIfcCountMeasure = obj as IfcCountMeasure;
            if (obj is IfcContextDependentMeasure) this.m_oIfcContextDependentMeasure = obj as IfcContextDependentMeasure;
            if (obj is IfcAreaMeasure) this.m_oIfcAreaMeasure = obj as IfcAreaMeasure;
            if (obj is IfcAmountOfSubstanceMeasure) this.m_oIfcAmountOfSubstanceMeasure = obj as IfcAmountOfSubstanceMeasure;
            if (obj is IfcLuminousIntensityMeasure) this.m_oIfcLuminousIntensityMeasure = obj as IfcLuminousIntensityMeasure;
            if (obj is IfcNormalisedRatioMeasure) this.m_oIfcNormalisedRatioMeasure = obj as IfcNormalisedRatioMeasure;
            if (obj is IfcComplexNumber) this.m_oIfcComplexNumber = obj as IfcComplexNumber;
        }

        /// <summary>
        /// Returns the first non-null field in declaration order, and null when every field is
        /// null. Example: with both m_oIfcRatioMeasure and m_oIfcLengthMeasure set, the ratio field
        /// is returned because it is tested earlier.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (this.m_oIfcVolumeMeasure != null) return this.m_oIfcVolumeMeasure;
            if (this.m_oIfcTimeMeasure != null) return this.m_oIfcTimeMeasure;
            if (this.m_oIfcThermodynamicTemperatureMeasure != null) return this.m_oIfcThermodynamicTemperatureMeasure;
            if (this.m_oIfcSolidAngleMeasure != null) return this.m_oIfcSolidAngleMeasure;
            if (this.m_oIfcPositiveRatioMeasure != null) return this.m_oIfcPositiveRatioMeasure;
            if (this.m_oIfcRatioMeasure != null) return this.m_oIfcRatioMeasure;
            if (this.m_oIfcPositivePlaneAngleMeasure != null) return this.m_oIfcPositivePlaneAngleMeasure;
            if (this.m_oIfcPlaneAngleMeasure != null) return this.m_oIfcPlaneAngleMeasure;
            if (this.m_oIfcParameterValue != null) return this.m_oIfcParameterValue;
            if (this.m_oIfcNumericMeasure != null) return this.m_oIfcNumericMeasure;
            if (this.m_oIfcMassMeasure != null) return this.m_oIfcMassMeasure;
            if (this.m_oIfcPositiveLengthMeasure != null) return this.m_oIfcPositiveLengthMeasure;
            if (this.m_oIfcLengthMeasure != null) return this.m_oIfcLengthMeasure;
            if (this.m_oIfcElectricCurrentMeasure != null) return this.m_oIfcElectricCurrentMeasure;
            if (this.m_oIfcDescriptiveMeasure != null) return this.m_oIfcDescriptiveMeasure;
            if (this.m_oIfcCountMeasure != null) return this.m_oIfcCountMeasure;
            if (this.m_oIfcContextDependentMeasure != null) return this.m_oIfcContextDependentMeasure;
            if (this.m_oIfcAreaMeasure != null) return this.m_oIfcAreaMeasure;
            if (this.m_oIfcAmountOfSubstanceMeasure != null) return this.m_oIfcAmountOfSubstanceMeasure;
            if (this.m_oIfcLuminousIntensityMeasure != null) return this.m_oIfcLuminousIntensityMeasure;
            if (this.m_oIfcNormalisedRatioMeasure != null) return this.m_oIfcNormalisedRatioMeasure;
            if (this.m_oIfcComplexNumber != null) return this.m_oIfcComplexNumber;
            return null;
        }

        public override string GetValueString()
        {
            // The ?. operator yields null when GetValue finds no field set; otherwise the chosen
            // field supplies its own string.
            return GetValue()?.GetValueString();
        }

        /// <summary>
        /// Clears every field. Constructors call it before SetValue so that SetValue starts from an
        /// empty wrapper; calling it later drops any parsed, set or resolved value.
        /// </summary>
        protected void Reset()
        {
            this.m_oIfcVolumeMeasure = null;
            this.m_oIfcTimeMeasure = null;
            this.m_oIfcThermodynamicTemperatureMeasure = null;
            this.m_oIfcSolidAngleMeasure = null;
            this.m_oIfcPositiveRatioMeasure = null;
            this.m_oIfcRatioMeasure = null;
            this.m_oIfcPositivePlaneAngleMeasure = null;
            this.m_oIfcPlaneAngleMeasure = null;
            this.m_oIfcParameterValue = null;
            this.m_oIfcNumericMeasure = null;
            this.m_oIfcMassMeasure = null;
            this.m_oIfcPositiveLengthMeasure = null;
            this.m_oIfcLengthMeasure = null;
            this.m_oIfcElectricCurrentMeasure = null;
            this.m_oIfcDescriptiveMeasure = null;
            this.m_oIfcCountMeasure = null;
            this.m_oIfcContextDependentMeasure = null;
            this.m_oIfcAreaMeasure = null;
            this.m_oIfcAmountOfSubstanceMeasure = null;
            this.m_oIfcLuminousIntensityMeasure = null;
            this.m_oIfcNormalisedRatioMeasure = null;
            this.m_oIfcComplexNumber = null;
        }
    }
}
