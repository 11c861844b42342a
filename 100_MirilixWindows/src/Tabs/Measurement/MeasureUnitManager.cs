using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using DradeZa.Measurement;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Tabs.Measurement
{
    /// <summary>
    /// The measurement tab's units and precisions: the unit lists and the region defaults of
    /// MeasureUnitHelper, the precision chosen for each target unit (kept in the user settings),
    /// and a page measure read into or written from scale definitions.
    /// </summary>
    public class MeasureUnitManager
    {
        private const string PRECISION_NODE = "Precision";
        private const string PRECISION_UNIT = "Unit";
        private const string PRECISION_INDEX = "Index";

        private readonly Dictionary<string, int> mPrecisionIndexes = new Dictionary<string, int>();

        public MeasureUnit DefaultBase
        {
            get { return MeasureUnitHelper.DefaultBaseMeasureUnit; }
        }

        public MeasureUnit DefaultTarget
        {
            get { return MeasureUnitHelper.DefaultTargetMeasureUnit; }
        }

        public MeasureUnit DefaultMetricBase
        {
            get { return MeasureUnitHelper.DefaultBaseMeasureUnitMetric; }
        }

        public MeasureUnit DefaultMetricTarget
        {
            get { return MeasureUnitHelper.DefaultTargetMeasureUnitMetric; }
        }

        public List<MeasureUnit> MeasureUnitsBase
        {
            get { return MeasureUnitHelper.BaseMeasureUnits; }
        }

        public List<MeasureUnit> MeasureUnitsTarget
        {
            get { return MeasureUnitHelper.TargetMeasureUnits; }
        }

        /// <summary>
        /// Fills the combo with every precision, decimal ones first.
        /// </summary>
        public void PopulatePrecisionComboBox(ComboBox pComboBox)
        {
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            pComboBox.Items.AddRange(MeasureUnitHelper.PrecisionsDecimal.ToArray());
            pComboBox.Items.AddRange(MeasureUnitHelper.PrecisionsFraction.ToArray());
            pComboBox.EndUpdate();
        }

        /// <summary>
        /// Fills the combo with the precisions of a fractional or of a decimal unit.
        /// </summary>
        public void PopulatePrecisionComboBox(ComboBox pComboBox, bool pFraction)
        {
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            pComboBox.Items.AddRange((pFraction ? MeasureUnitHelper.PrecisionsFraction : MeasureUnitHelper.PrecisionsDecimal).ToArray());
            pComboBox.EndUpdate();
        }

        public void PopulateTargetComboBox(ComboBox pComboBox)
        {
            PopulateComboBox(pComboBox, MeasureUnitHelper.TargetMeasureUnits);
        }

        public void PopulateAreaUnitComboBox(ComboBox pComboBox)
        {
            PopulateComboBox(pComboBox, MeasureUnitHelper.AreaMeasureUnits);
        }

        public void PopulateVolumeUnitComboBox(ComboBox pComboBox)
        {
            PopulateComboBox(pComboBox, MeasureUnitHelper.VolumeMeasureUnits);
        }

        private static void PopulateComboBox(ComboBox pComboBox, List<MeasureUnit> pUnits)
        {
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            pComboBox.Items.AddRange(pUnits.ToArray());
            pComboBox.EndUpdate();
        }

        /// <summary>
        /// The index, in the precision list of the unit's kind, of the precision last chosen for
        /// the unit; the unit's own default when none was chosen.
        /// </summary>
        public int LookupPrecisionIndex(MeasureUnit pUnit)
        {
            int index;
            if (mPrecisionIndexes.TryGetValue(pUnit.ToStringCultureInvariant(), out index))
            {
                return index;
            }

            return pUnit.DefaultPrecisionIndex;
        }

        public void StorePrecisionIndex(MeasureUnit pUnit, int pIndex)
        {
            if (pUnit == null || pIndex < 0)
            {
                return;
            }

            mPrecisionIndexes[pUnit.ToStringCultureInvariant()] = pIndex;
        }

        /// <summary>
        /// A length in the base unit as the calibration shows it; without a precision the unit's
        /// own is used.
        /// </summary>
        public string FormatBaseLength(MeasureUnit pUnit, APrecision pPrecision, float pLength)
        {
            APrecision precision = pPrecision ?? pUnit.Precision;
            return pUnit.Format(pLength, precision.Precision);
        }

        /// <summary>
        /// "1 in = 4 ft", as a measure's ratio is written.
        /// </summary>
        public string FormatDisplayRatio(MeasureUnit pBaseUnit, MeasureUnit pTargetUnit, string pBaseValue, string pTargetValue)
        {
            return Measure.BuildDisplayRatio(pBaseUnit, pTargetUnit, pBaseValue, pTargetValue);
        }

        /// <summary>
        /// A measure's X and Y scales (the Y ones null without a separate vertical scale), its
        /// precision, and the units of its area and volume labels (null where they are not in the
        /// unit lists).
        /// </summary>
        public void ParseMeasure(Measure pMeasure, out MeasureUnit pBaseUnit, out MeasureUnit pTargetUnit, out string pBaseValue, out string pTargetValue,
            out MeasureUnit pBaseUnitY, out MeasureUnit pTargetUnitY, out string pBaseValueY, out string pTargetValueY, out APrecision pPrecision,
            out MeasureUnit pAreaUnit, out MeasureUnit pVolumeUnit)
        {
            MeasureUnit distanceUnit;
            MeasureUnit angularUnit;
            MeasureParser.ParseMeasure(pMeasure, out pBaseUnit, out pTargetUnit, out pBaseValue, out pTargetValue,
                out pBaseUnitY, out pTargetUnitY, out pBaseValueY, out pTargetValueY, out pPrecision,
                out distanceUnit, out angularUnit, out pVolumeUnit);
            pAreaUnit = (pMeasure?.AreaFormat == null || pMeasure.AreaFormat.Count == 0 || pMeasure.AreaFormat[0] == null) ? null
                : MeasureUnitHelper.FindMatchingUnit(pMeasure.AreaFormat[0].Units, MeasureUnitHelper.AreaMeasureUnits);
        }

        /// <summary>
        /// Writes the scales into the measure; area and volume units given replace the ones that
        /// follow from the target unit.
        /// </summary>
        public bool PopulateMeasure(Measure pMeasure, MeasureDefinition pMeasureDefX, MeasureDefinition pMeasureDefY = null, MeasureUnit pAreaUnit = null, MeasureUnit pVolumeUnit = null)
        {
            return Measure.PopulateMeasure(pMeasure, pMeasureDefX, pMeasureDefY, null, pAreaUnit, pVolumeUnit);
        }

        /// <summary>
        /// The length a typed measurement stands for in the measure's first distance unit.
        /// </summary>
        public float RemeasureLength(Measure pMeasure, string pNewMeasurement)
        {
            return MeasureParser.RemeasureLength(pMeasure, pNewMeasurement);
        }

        public MeasureUnit ParseBaseUnit(string pUnit)
        {
            return MeasureUnitHelper.FindMatchingUnit(pUnit, MeasureUnitHelper.BaseMeasureUnits) ?? DefaultUnit(DefaultBase, DefaultMetricBase);
        }

        public MeasureUnit ParseTargetUnit(string pUnit)
        {
            return MeasureUnitHelper.FindMatchingUnit(pUnit, MeasureUnitHelper.TargetMeasureUnits) ?? DefaultUnit(DefaultTarget, DefaultMetricTarget);
        }

        public MeasureUnit ParseAreaUnit(string pUnit)
        {
            return MeasureUnitHelper.FindMatchingUnit(pUnit, MeasureUnitHelper.AreaMeasureUnits);
        }

        public MeasureUnit ParseVolumeUnit(string pUnit)
        {
            return MeasureUnitHelper.FindMatchingUnit(pUnit, MeasureUnitHelper.VolumeMeasureUnits);
        }

        private static MeasureUnit DefaultUnit(MeasureUnit pUnit, MeasureUnit pMetricUnit)
        {
            return RegionInfo.CurrentRegion.IsMetric ? pMetricUnit : pUnit;
        }

        /// <summary>
        /// Reads the precision chosen for each target unit: one Precision element a unit.
        /// </summary>
        public void LoadUserSettings(XmlNode pXmlNode)
        {
            mPrecisionIndexes.Clear();
            foreach (XmlNode node in pXmlNode.SelectNodes(PRECISION_NODE))
            {
                XmlNode unit = node.Attributes?.GetNamedItem(PRECISION_UNIT);
                XmlNode index = node.Attributes?.GetNamedItem(PRECISION_INDEX);
                int value;
                if (unit != null && index != null && int.TryParse(index.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    mPrecisionIndexes[unit.Value] = value;
                }
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            foreach (KeyValuePair<string, int> precision in mPrecisionIndexes)
            {
                pXmlTextWriter.WriteStartElement(PRECISION_NODE);
                pXmlTextWriter.WriteAttributeString(PRECISION_UNIT, precision.Key);
                pXmlTextWriter.WriteAttributeString(PRECISION_INDEX, precision.Value.ToString(CultureInfo.InvariantCulture));
                pXmlTextWriter.WriteEndElement();
            }
        }
    }
}
