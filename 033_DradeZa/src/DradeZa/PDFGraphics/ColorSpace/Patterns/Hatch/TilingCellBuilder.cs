namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    using System.IO;

    using DradeZa.PDFTypes;

    /// <summary>
    /// The hatch pattern builder.
    /// </summary>
    internal class TilingCellBuilder : DocObject
    {
        /// <summary>
        /// The PDF stream.
        /// </summary>
        private PDFStream fStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="TilingCellBuilder"/> class.
        /// </summary>
        /// <param name="pDoc">
        /// the document
        /// </param>
        /// <param name="pDocObject">
        /// the document object
        /// </param>
        /// <param name="pStream">
        /// the stream
        /// </param>
        public TilingCellBuilder(Document pDoc, DocObject pDocObject, PDFStream pStream)
            : base(pDoc, pDocObject, pStream)
        {
            // The same stream is passed to the base class and kept here, so the pattern entries
            // below are written into the stream this object wraps.
            this.fStream = pStream;
        }

        /// <summary>
        /// Set content stream.
        /// </summary>
        /// <param name="pStream">
        /// the content stream
        /// </param>
        public void SetContentStream(Stream pStream)
        {
            // This marks the stream as a tiling pattern that carries its own colour, with constant
            // spacing. The resource dictionary is left empty because the content only uses path
            // operators.
            this.fStream["Type"] = new PDFName(RES_KEY_PATTERN, false);
            this.fStream["PatternType"] = new PDFNumber(1);
            this.fStream["PaintType"] = new PDFNumber(1);
            this.fStream["TilingType"] = new PDFNumber(1);
            this.fStream[KEY_RESOURCES] = new PDFDictionary();
            this.fStream.Compress(this.m_oDoc, pStream);
        }

        /// <summary>
        /// Set matrix.
        /// </summary>
        /// <param name="pA">
        /// the a component
        /// </param>
        /// <param name="pB">
        /// the b component
        /// </param>
        /// <param name="pC">
        /// the c component
        /// </param>
        /// <param name="pD">
        /// the d component
        /// </param>
        /// <param name="pE">
        /// the origin x
        /// </param>
        /// <param name="pF">
        /// the origin y
        /// </param>
        public void SetMatrix(float pA, float pB, float pC, float pD, float pE, float pF)
        {
            var matrix = new PDFArray();
            matrix.Add(pA);
            matrix.Add(pB);
            matrix.Add(pC);
            matrix.Add(pD);
            matrix.Add(pE);
            matrix.Add(pF);
            this.fStream["Matrix"] = matrix;
        }

        /// <summary>
        /// Set bbox.
        /// </summary>
        /// <param name="pWidth">
        /// the width
        /// </param>
        /// <param name="pHeight">
        /// the height
        /// </param>
        public void SetBBox(float pWidth, float pHeight)
        {
            // The cell runs from 0,0 to width,height, and the step equals the cell size, so copies
            // tile edge to edge with no overlap or gap.
            var bbox = new PDFArray();
            bbox.Add(0);
            bbox.Add(0);
            bbox.Add(pWidth);
            bbox.Add(pHeight);
            this.fStream["BBox"] = bbox;
            this.fStream["XStep"] = new PDFNumber(pWidth);
            this.fStream["YStep"] = new PDFNumber(pHeight);
        }
    }
}
