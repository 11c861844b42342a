using Mirilix.Core.Graphics;

namespace DradeZa.Fonts.TextData
{
	/// <summary>
	/// A structure that holds the segment of the selected text and the bounding polygon of it.
	/// </summary>
	public struct PDFTextSegment
	{
		public readonly string Text;
		public readonly BBPointF[] QuadPoints;

        internal PDFTextSegment( TextCommand.APDFTextCommand pCommand, BBMatrix pPageTransform )
        {
            Text = pCommand.Text;
            // The four corners are copied into a new array so that transforming them into page
            // space does not change the command's own points.
            QuadPoints = new BBPointF[ 4 ];
            System.Array.Copy( pCommand.QuadPoints, QuadPoints, 4 );
            pPageTransform.TransformPoints( QuadPoints );
        }

	    /// <summary>
	    /// The box is axis-aligned around the transformed corners and can be larger than the
	    /// polygon when it is rotated.
	    /// </summary>
	    public BBRectangleF GetBBox() => BBRectangleF.FindBoundingBox( QuadPoints );
	}
}
