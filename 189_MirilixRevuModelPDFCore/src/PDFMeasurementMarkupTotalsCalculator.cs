/*
 * Totals measurement markups from a selection, one bucket per measurement kind, and copies the
 * results into a totals model and a formatter context. The constructor fills the nine buckets and
 * at once walks the selection, so all the work happens at construction. For each markup, a helper
 * from the rest of the partial class supplies a bucket key and value. The first markup in a bucket
 * becomes its primary, and later ones add to the total as long as their target units match the
 * primary's. CommitToTotalsModelAndSelectedMeasurementsContext then writes every bucket out.
 */
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.PDF.Core
{
    public partial class PDFMeasurementMarkupTotalsCalculator
    {
        /// <summary>
        /// Enumerated once, inside the constructor; later changes to the sequence are not seen.
        /// </summary>
        private readonly IEnumerable<AnnotationMarkup> _selectedAnnotations;
        /// <summary>
        /// Holds exactly the nine keys below; the key produced for a markup must be one of them, or
        /// the indexer lookup throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, AnnotationMeasurementInfo> _measurementsDict;

        private const string LENGTH_KEY = "Length";
        private const string AREA_KEY = "Area";
        private const string POLYLENGTH_KEY = "Polylength";
        private const string PERIMETER_KEY = "Perimeter";
        private const string DIAMETER_KEY = "Diameter";
        private const string ANGLE_KEY = "Angle";
        private const string RADIUS_KEY = "Radius";
        private const string VOLUME_KEY = "Volume";
        private const string COUNT_KEY = "Count";

        /// <summary>
        /// Per-kind accumulator. int.MinValue, stored as a float, marks a value that is not
        /// available, either because it was never set or because a unit mismatch cleared it.
        /// </summary>
        private class AnnotationMeasurementInfo
        {
            public AnnotationMeasurementInfo()
            {
                PrimaryMeasureValue = int.MinValue;
                TotalMeasureValue = int.MinValue;
            }

            /// <summary>
            /// Stays true once set, even after a mismatch clears the object, so a bucket gets only
            /// one primary per selection.
            /// </summary>
            public bool PrimaryMeasureFound { get; set; }
            public Measure PrimaryMeasureObject { get; set; }
            public float PrimaryMeasureValue { get; set; }
            public float TotalMeasureValue { get; set; }
        }

        public PDFMeasurementMarkupTotalsCalculator(IEnumerable<AnnotationMarkup> pSelectedAnnotations)
        {
            _selectedAnnotations = pSelectedAnnotations;

            _measurementsDict = new Dictionary<string, AnnotationMeasurementInfo>()
            {
                {LENGTH_KEY, new AnnotationMeasurementInfo()},
                {AREA_KEY, new AnnotationMeasurementInfo()},
                {POLYLENGTH_KEY, new AnnotationMeasurementInfo()},
                {PERIMETER_KEY, new AnnotationMeasurementInfo()},
                {DIAMETER_KEY, new AnnotationMeasurementInfo()},
                {ANGLE_KEY, new AnnotationMeasurementInfo()},
                {RADIUS_KEY, new AnnotationMeasurementInfo()},
                {VOLUME_KEY, new AnnotationMeasurementInfo()},
                {COUNT_KEY, new AnnotationMeasurementInfo()},
            };

            ProcessSelectedAnnotations();
        }

        private void ProcessSelectedAnnotations()
        {
            foreach (AnnotationMarkup annotation in _selectedAnnotations)
            {
                float value = float.NaN;
                string key = string.Empty;

                // A markup for which no key and value are produced is skipped and touches no
                // bucket.
                if (!TryGetMeasurementKeyAndValue(annotation, out key, out value))
                {
                    continue;
                }

                AnnotationMeasurementInfo measurementInfo = _measurementsDict[key];
                
                // For the first markup of this kind, its value becomes the current one and the
                // total restarts at 0, which the addition below brings up to that same value.
                if (!measurementInfo.PrimaryMeasureFound)
                {
                    measurementInfo.PrimaryMeasureFound = true;
                    measurementInfo.PrimaryMeasureValue = value;
                    measurementInfo.TotalMeasureValue = 0;
                    measurementInfo.PrimaryMeasureObject = annotation.Measure;

                    // Only the count markup that becomes the count bucket's primary feeds the area
                    // and volume buckets; later counts do not.
                    if (annotation is AnnotationMeasureCount)
                    {
                        UpdateMeasurementInfoForPrimaryCount(annotation as AnnotationMeasureCount);
                    }
                }
                else if (measurementInfo.PrimaryMeasureObject != null && !annotation.Measure.CompareTargetUnits(measurementInfo.PrimaryMeasureObject))
                {
                    measurementInfo.PrimaryMeasureValue = int.MinValue;
                    measurementInfo.TotalMeasureValue = int.MinValue;
                    measurementInfo.PrimaryMeasureObject = null;
                }

                // Only a bucket that still has a primary object adds the value, and this includes
                // the primary's own value on its first pass.
                if (measurementInfo.PrimaryMeasureObject != null)
                {
                    measurementInfo.TotalMeasureValue += value;
                }
            }
        }

        /// <summary>
        /// Sets the primary object of the area and volume buckets to the count's measure, and sets
        /// their primary value only when the count's area or volume is above 0; PrimaryMeasureFound
        /// and TotalMeasureValue of those buckets are left as they are.
        /// </summary>
        private void UpdateMeasurementInfoForPrimaryCount(AnnotationMeasureCount pCountMeasurement)
        {
            // IF there are count measurement objects selected their areas and volumes are part of the AREA KEY and VOLUME KEY respectively
            // AND these totals have priority when found
            AnnotationMeasurementInfo totalAreaMarkupInfo = _measurementsDict[AREA_KEY];
            totalAreaMarkupInfo.PrimaryMeasureObject = pCountMeasurement.Measure;
            float countMeasurementTotalArea = pCountMeasurement.GetArea();
            // A zero or negative area leaves the earlier primary value in place, which is
            // int.MinValue if no area markup has come first.
            if (countMeasurementTotalArea > 0)
            {
                totalAreaMarkupInfo.PrimaryMeasureValue = pCountMeasurement.GetArea();
            }

            AnnotationMeasurementInfo volumeMarkupInfo = _measurementsDict[VOLUME_KEY];
            volumeMarkupInfo.PrimaryMeasureObject = (pCountMeasurement as AnnotationMarkup).Measure;
            float totalVolume = pCountMeasurement.GetVolume();
            if (totalVolume > 0)
            {
                volumeMarkupInfo.PrimaryMeasureValue = totalVolume;
            }
        }

        /// <summary>
        /// Writes every bucket, including untouched ones, so a kind absent from the selection
        /// arrives as int.MinValue values with a null formatter; neither argument is checked for
        /// null.
        /// </summary>
        public void CommitToTotalsModelAndSelectedMeasurementsContext(MeasurementTotalsModel pMeasureTotalsModel, ISelectedMeasurementsContext pSelectedMeasurementsContext)
        {

            // Iteration order does not matter here because each key writes only to its own
            // properties.
            foreach (var kvp in _measurementsDict)
            {
                switch (kvp.Key)
                {
                    case LENGTH_KEY:
                        pMeasureTotalsModel.CurrentLength = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalLength = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.LengthFormatter = kvp.Value.PrimaryMeasureObject;

                        break;
                    case AREA_KEY:
                        pMeasureTotalsModel.CurrentArea = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalArea = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.AreaFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                    case PERIMETER_KEY:
                        pMeasureTotalsModel.CurrentPerimeter = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalPerimeter = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.PerimeterFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                    case POLYLENGTH_KEY:
                        pMeasureTotalsModel.CurrentPolyLength = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalPolylength = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.PolylengthFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                    case DIAMETER_KEY:
                        pMeasureTotalsModel.CurrentDiameter = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalDiameter = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.DiameterFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                    case ANGLE_KEY:
                        pMeasureTotalsModel.CurrentAngle = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalAngle = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.AngleFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                    case RADIUS_KEY:
                        pMeasureTotalsModel.CurrentRadius = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalRadius = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.RadiusFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                    case VOLUME_KEY:
                        pMeasureTotalsModel.CurrentVolume = kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalVolume = kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.VolumeFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                    // The float sentinel converts exactly to int.MinValue, so the count fields
                    // carry the same not-available marker as the other kinds.
                    case COUNT_KEY:
                        pMeasureTotalsModel.CurrentCount = (int)kvp.Value.PrimaryMeasureValue;
                        pMeasureTotalsModel.TotalCount = (int)kvp.Value.TotalMeasureValue;
                        pSelectedMeasurementsContext.CountFormatter = kvp.Value.PrimaryMeasureObject;
                        break;
                }
            }
        }
    }
}
