/*
 * Pairs a projection with a drawing. It carries a forward matrix and an inverse matrix as float
 * lists, an accuracy value and two flags, all set in one constructor.
 */
using System.Collections.Generic;

namespace Brirario.DomainModels.Matcing
{
    public class Matching
    {
        public string ProjectionId { get; set; }
        public string ProjectionName { get; set; }
        public string DrawingId { get; set; }
        public string DrawingName { get; set; }

        /// <summary>
        /// Nothing here checks the list lengths or that InverseMatrix inverts Matrix, so callers
        /// must keep the two consistent when either changes.
        /// </summary>
        public List<float> Matrix { get; set; }
        public List<float> InverseMatrix { get; set; }

        public float MatchingAccuracyPercentage { get; set; }
        public bool IsManual { get; set; }
        public bool IsSheetMatching { get; set; }

        public Matching(string projectionId, string projectionName, string drawingId, string drawingName, List<float> matrix, List<float> inverseMatrix, float matchingAccuracyPercentage, bool isManual, bool isSheetMatching)
        {
            ProjectionId = projectionId;
            ProjectionName = projectionName;
            DrawingId = drawingId;
            DrawingName = drawingName;
            Matrix = matrix;
            InverseMatrix = inverseMatrix;
            MatchingAccuracyPercentage = matchingAccuracyPercentage;
            IsManual = isManual;
            IsSheetMatching = isSheetMatching;
        }

    }
}
