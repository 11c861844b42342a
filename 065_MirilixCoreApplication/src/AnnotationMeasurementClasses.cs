/*
 * Picks a measurement type for an annotation by testing its concrete kind. Each small type class
 * returns two fixed constants through IMeasurementType. Several types share values: the single
 * value is 130 for perimeter, line, polylength and radius, and the all value is 255 for area and
 * volume. The factory builds a new instance on every call and returns null when no test matches.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Core.Application
{
    public class MeasurementTypeFactory
    {
        /// <summary>
        /// Tests run in order and the first match wins. An area-measure annotation yields a type
        /// only when its intent is area or volume; any other intent falls through to the later
        /// tests. A line yields a type only when its IsMeasure flag is set. Plain lines and
        /// unlisted kinds return null, so callers must handle a null result.
        /// </summary>
        public IMeasurementType CreateMeasurementType(Annotation pAnnotation)
        {
            // The as cast gives null for other kinds, which skips the intent checks.
            var aMArea = pAnnotation as AnnotationMeasureArea;

            if (aMArea != null)
            {
                if (aMArea.MeasureIntent == PolygonMeasureIntentEnum.MeasureArea)
                {
                    return new AreaMeasurementType();
                }

                if (aMArea.MeasureIntent == PolygonMeasureIntentEnum.MeasureVolume)
                {
                    return new VolumeMeasurementType();
                }
            }

            if (pAnnotation is AnnotationMeasurePolylength)
            {
                return new PolylengthMeasurementType();
            }

            if (pAnnotation is AnnotationMeasurePerimeter)
            {
                return new PerimeterMeasurementType();
            }

            if (pAnnotation is AnnotationMeasureDiameter)
            {
                return new DiameterMeasurementType();
            }

            if (pAnnotation is AnnotationMeasureRadius)
            {
                return new RadiusMeasurementType();
            }

            if (pAnnotation is AnnotationMeasureCount)
            {
                return new CountMeasurementType();
            }

            // The casts run only after the is test succeeds, because && short-circuits; IsMeasure
            // is read through AnnotationMarkup.
            if ((pAnnotation is AnnotationLine) && ((AnnotationMarkup)(AnnotationLine)pAnnotation).IsMeasure)
            {
                return new LineMeasurementType();
            }

            return null;
        }
    }

    /// <summary>
    /// These constants are fixed per type and do not depend on the annotation's contents.
    /// </summary>
    public class AreaMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 129u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 255u;
            }
        }
    }

    public class VolumeMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 132u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 255u;
            }
        }
    }

    public class PerimeterMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 130u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 154u;
            }
        }
    }

    public class LineMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 130u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 2202u;
            }
        }
    }

    public class CountMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 128u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 237u;
            }
        }
    }

    public class PolylengthMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 130u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 666u;
            }
        }
    }

    public class DiameterMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 384u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 415u;
            }
        }
    }

    public class RadiusMeasurementType : IMeasurementType
    {
        public uint SingleMeasurementValue
        {
            get { return 130u; }
        }

        public uint AllMeasurementsValue
        {
            get
            {
                return 5250u;
            }
        }
    }
}
