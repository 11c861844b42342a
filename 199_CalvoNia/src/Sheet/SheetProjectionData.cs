/*
 * Carries one projection's file names, a System.Drawing affine Matrix and a view box, and stamps
 * each new instance with a freshly generated GUID string as its id.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace CalvoNia.Sheet
{
    public class SheetProjectionData
    {
        public string ProjectionId { get; private set; }
        public string ProjectionImageFileName { get; set; }
        public string ProjectionImageRasterFileName { get; set; }
        public string ShapeImageFileName { get; set; }
        /// <summary>
        /// GetSheetToProjectionMatching clones this matrix before multiplying, so that call leaves
        /// the stored instance unchanged.
        /// </summary>
        public Matrix Transformation { get; set; }
        public List<double> ViewBox { get; set; }

        public SheetProjectionData(string projectionImageFileName, string shapeImageFileName, string projectionImageRasterFileName, Matrix transformation,List<double> viewBox)
        {
            ProjectionId = Guid.NewGuid().ToString();
            ProjectionImageFileName = projectionImageFileName;
            ShapeImageFileName = shapeImageFileName;
            ProjectionImageRasterFileName = projectionImageRasterFileName;
            Transformation = transformation;
            ViewBox = viewBox;
        }
    }
}
