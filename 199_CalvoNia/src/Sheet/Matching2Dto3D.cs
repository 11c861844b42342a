/*
 * Holds the result of matching one projection to the model: an id, three file names, a forward and
 * an inverse transform as float lists, and an SVG view box as doubles; the constructor stores each
 * argument as given, so the lists are shared by reference with the caller.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Numerics;

namespace CalvoNia.Sheet
{
    public class Matching2Dto3D
     {
        public string ProjectionId { get; set; }
        public string ProjectionImageFileName { get; set; }
        public string ShapeImageFileName { get; set; }
        public string ProjectionImageRasterFileName { get; set; }
        /// <summary>
        /// Stored as passed, with no check on its length or that it and InverseTransformation are
        /// really inverses of each other.
        /// </summary>
        public List<float> Transformation { get; set; }
        public List<float> InverseTransformation { get; set; }
        public List<double> ProjectionSvgViewBox { get; set; }

        public Matching2Dto3D(
            string projectionId,
            string projectionImageFileName,
            string shapeImageFileName,
            string projectionImageRasterFileName,
            List<float> transformation,
            List<float> inverseTransformation,
            List<double> projectionSvgViewBox)
        {
            ProjectionId = projectionId;
            ProjectionImageFileName = projectionImageFileName;
            ShapeImageFileName = shapeImageFileName;
            ProjectionImageRasterFileName = projectionImageRasterFileName;
            Transformation = transformation;
            InverseTransformation = inverseTransformation;
            ProjectionSvgViewBox = projectionSvgViewBox;
        }
     }
}
