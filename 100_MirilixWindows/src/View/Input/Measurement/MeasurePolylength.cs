using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa.Annotations;

using Mirilix.Revu.Model.Core.Interfaces;

using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Measurement
{
    /// <summary>
    /// Measures an open multi-segment line; the reported length is the summed segment lengths plus
    /// the annotation's rise/drop value.
    /// </summary>
    public class MeasurePolylength : MeasurePerimeter
    {
        /// <summary>
        /// A polylength is an open line, so rectangle drawing is never offered.
        /// </summary>
        protected override bool AllowRectangle { get { return false; } }

        public MeasurePolylength(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager,
            string pKey, IMeasurementCreationContextModel pCreationContextModel)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, pCreationContextModel, MeasurementDisplayType.PolyLength)
        {
            _annotationType = AnnotationTypeEnu.Polyline;
        }

        protected override bool DoCloseInteraction()
        {
            // When less than 2 points exist, just cancel the measurement since
            // a line of 0 length only the -1 vertex at the time of calling makes no sense
            if (m_oPDFVerts.Count <= 1)
            {
                base.DoCloseInteraction();
                return true;
            }

            // Marked complete before the finish check, so a close with two or more points always
            // ends the interaction, whether or not FinishDrawing runs.
            IsComplete = true;

            // allow finishing the drawing only when not inside pixel tolerance
            if( PointCountRequired < 0 && !FilterLastPoint( m_oPDFVerts[0].Point ))
            {
                // Finish drawing
            FinishDrawing();
            }

            return true;
        }

        public override float CalculatePolyPerimeter(IList<PolyPointItem> pVertices, AnnotationMeasurePerimeter pAnnotation)
        {
            // For a polylength, the rise drop needs to be considered as well
            float fRiseDrop = 0;
            // Annotations of any other type add no rise/drop, so only the segment lengths are
            // returned.
            AnnotationMeasurePolylength oAnnot = pAnnotation as AnnotationMeasurePolylength;
            if (oAnnot != null)
            {
                fRiseDrop = oAnnot.RiseDrop;
            }
            // Example: segments of 3 and 4 with a rise/drop of 2 give 9.
            return base.CalculatePolyPerimeter(pVertices, pAnnotation) + fRiseDrop;
        }
    }
}
