using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.PathBuilder;

namespace DradeZa.Measurement.Vector
{
    /// <summary>
    /// Contains vector data parsed from a PDF annotation stream.
    /// </summary>
    public class PDFVectorLineSegments : APDFVectorData
    {
        /// <summary>
        /// Contains list of segments parsed from annotation stream.
        /// </summary>
        private List<PDFLineSegment> _segments;

        /// <summary>
        /// Determines if we need to perform a clip bounds check.
        /// </summary>
        private bool _checkClipBounds;

        /// <summary>
        /// The current clip bounds we need to check against.
        /// </summary>
        private BBRectangleF _clipBounds;

        /// <summary>
        /// Determines if we need to perform a min size check.
        /// </summary>
        private bool _checkMinSize;

        /// <summary>
        /// The minimum size we need to check against.
        /// </summary>
        private float _minSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFVectorLineSegments"/> class.
        /// </summary>
        public PDFVectorLineSegments()
        {
            _checkClipBounds = false;
            _checkMinSize = false;
            _segments = new List<PDFLineSegment>();
        }

        /// <summary>
        /// Parses the annotation content stream for vector data.
        /// </summary>
        /// <param name="stream">The AP stream.</param>
        /// <param name="pBaseMatrix">The base matrix to start with.</param>
        /// <param name="pClipBounds">The clip bounds.</param>
        /// <param name="pMinSize">The min size of any segment pushed to the backing list.</param>
        /// <returns>Whether the parse was successful.</returns>
        internal bool Parse(PDFContentStream stream, BBMatrix pBaseMatrix, BBRectangleF pClipBounds, float pMinSize = -1)
        {
            // An empty clip rectangle turns the clip test off rather than rejecting every path. A
            // min size of zero or less, including the default -1, turns the size test off.
            _checkClipBounds = !pClipBounds.IsEmpty;
            _clipBounds = pClipBounds;
            _checkMinSize = pMinSize > 0;
            _minSize = pMinSize;

            // The parser calls back into PushVector for each path, so the filter fields above must
            // be set before parsing starts.
            PDFContentParse p = new PDFContentParse(stream);
            return p.ParseVector(this, pBaseMatrix, CancellationToken.None);
        }

        /// <summary>
        /// Pushes the vector of a path to the internal list.
        /// </summary>
        /// <param name="pPath">The path to push the data for.</param>
        /// <param name="pCTM">The current transform matrix.</param>
        internal override void PushVector(PDFPath pPath, BBMatrix pCTM)
        {
            // Invalid path
            if (pPath.m_oElements == null)
                return;

            // Transform the path coordinates into device space.
            pPath.Transform(pCTM);

            // Bounds are computed only when at least one filter is on.
            if (_checkClipBounds || _checkMinSize)
            {
                // Bounds are taken after the transform, so the clip rectangle and min size are
                // compared in device space.
                var bounds = pPath.GetBounds();
                // Test for any kind of intersection - full or partial with the clip bounds.
                if (_checkClipBounds && !_clipBounds.IntersectsWith(bounds))
                    return;

                // Test if the minimum size rule is satisfied so that we are not walling on non measure markup.
                if (_checkMinSize && bounds.Width < _minSize && bounds.Height < _minSize)
                    return;
            }

            // Parse never clears this list, so parsing a second stream adds to the segments
            // already held.
            _segments.AddRange(pPath.GetLineSegments());
        }

        /// <summary>
        /// Updates the optional content flags in the owning markup.
        /// </summary>
        /// <param name="pOptionalContentList">The optional content list.</param>
        internal override void UpdateOptionalContentFlag(List<IOCGroup> pOptionalContentList)
        {
            // No Op
        }

        /// <summary>
        /// Gets the list of segments.
        /// </summary>
        /// <value>
        /// The segments.
        /// </value>
        public IReadOnlyList<PDFLineSegment> Segments
        {
            // The live list is returned, so a later RemoveShortSegments changes what earlier
            // callers see.
            get { return _segments; }
        }

        /// <summary>
        /// Removes the segments that are shorter than the threshold.
        /// </summary>
        /// <param name="lengthSqThreshold">The length squared threshold.</param>
        public void RemoveShortSegments(float lengthSqThreshold)
        {
            // Squared lengths avoid a square root. To drop segments shorter than 2 units, pass 4.
            // A segment from (0,0) to (1,1) has squared length 2 and is removed.
            _segments.RemoveAll(a => (a.X2 - a.X1) * (a.X2 - a.X1) + (a.Y2 - a.Y1) * (a.Y2 - a.Y1) < lengthSqThreshold);
        }
    }
}
