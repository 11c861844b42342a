namespace DradeZa.PDFGraphics.ColorSpace
{
    using System.Drawing;
    using System.IO;

    using PDFGraphics.DrawImage;

    using DradeZa.PDFGraphics.ColorSpace.Patterns;
    using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFTypes;

    using Resources = Mirilix.Properties.Resources;

    /// <summary>
    /// A ColorSpace for handling Patterns.
    /// </summary>
    /// <remarks>
    /// CSPattern wraps both a primary color space and an APattern.  The primary color space will be non-
    /// null for uncolored tiling patterns, where the color space denotes the color of the pattern.
    /// </remarks>
    internal class CSPattern : AColorSpace
    {
        #region Public Enums

        /// <summary>
        /// Records which operator last set the base colour of an uncolored pattern; None until
        /// SetBaseColor or SetStrokeBaseColor runs.
        /// </summary>
        public enum BaseColorTypeEnu
        {
            None,
            Stroke,
            Fill
        }

        #endregion

        #region Private Class Members

        /// <summary>
        /// The doc this Color Space belongs to.
        /// </summary>
        private Document m_oDoc;

        /// <summary>
        /// The doc obj this Color Space belongs to...
        /// used to get proper doc ref for inline images.
        /// </summary>
        private DocObject m_oDocObj;

        /// <summary>
        /// Pattern object for this CSPattern - Could be a Tiling Pattern or a Shading Pattern.
        /// </summary>
        private APattern m_oPattern;

        /// <summary>
        /// Color Space that relates to fill colors.
        /// </summary>
        private AColorSpace m_oFillColorSpace;

        /// <summary>
        /// Color Space that relates to stroke colors.
        /// </summary>
        private AColorSpace m_oStrokeColorSpace;

        /// <summary>
        /// BaseColor Type for Uncolored tile patterns.
        /// </summary>
        private BaseColorTypeEnu m_oBaseColorType;

        /// <summary>
        /// Base color space for uncolored tile patterns.
        /// </summary>
        private AColorSpace m_oBaseColorSpace;

        /// <summary>
        /// Set only by SetBaseColor or SetStrokeBaseColor; before either runs it is the default
        /// Color value.
        /// </summary>
        private Color m_oBaseColor;

        #endregion

        #region Public Class Properties

        public override string Name
        {
            get { return "Pattern"; }
        }

        public AColorSpace BaseColorSpace
        {
            get
            {
                return m_oBaseColorSpace;
            }
        }

        public BaseColorTypeEnu BaseColorType
        {
            get 
            { 
                return m_oBaseColorType; 
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// pArray is the colour space array; element 0 is not read here, and an optional element 1
        /// gives the base colour space for uncolored tiling patterns.
        /// </summary>
        public CSPattern(Document pDoc, DocObject pDocObj, 
            PDFArray pArray)
            : base(null, null)
        {
            m_oDoc = pDoc;
            m_oDocObj = pDocObj;

            // base color space must have one component - an index
            m_iComponentCount = 1;

            m_oPattern = null;

            // pattern color space, not set until setting scn
            m_oFillColorSpace = null;

            // stroking color space, not set until setting SCN.
            m_oStrokeColorSpace = null;

            // patterns are never simple...though their underlying values may be
            m_bSimple = false;

            // Used for Uncolored tile patterns
            m_oBaseColorSpace = null;

            // A null array or a one-element array leaves the base colour space null until
            // SetBaseColor supplies one.
            if(pArray != null)
            {
                PDFObject baseObj = null;

                if(pArray.Length > 1)
                {
                    // Indirect references must be resolved before the colour space factory can
                    // inspect the object.
                    baseObj = m_oDoc.ResolveObject(pArray[1]);
                }

                if(baseObj != null)
                {
                    m_oBaseColorSpace = AColorSpace.FromPDFObject(pDoc,pDocObj,baseObj,null,8);

                    if(m_oBaseColorSpace != null)
                    {
                        // The base colour space is made simple with its own component count, so
                        // colours given to SetBaseColor are parsed against the base space's
                        // components, not the single component of this pattern space.
                        m_oBaseColorSpace.InitializeSimple(m_oBaseColorSpace.ComponentCount);
                    }
                }
            }            

            // Stays None until a base colour is set, so callers can tell an uncolored pattern with
            // no colour yet.
            m_oBaseColorType = BaseColorTypeEnu.None;
        }

        #endregion

        #region Pattern Color Space Methods

        public Color BaseColor
        {
            get
            {
                return m_oBaseColor;
            }
        }

        /// <summary>
        /// Color Space used for fill colors of the underlying pattern.
        /// </summary>
        public AColorSpace FillSpace
        {
            get
            {
                return m_oFillColorSpace;
            }
        }

        /// <summary>
        /// Color Space used for stroke colors of the underlying pattern.
        /// </summary>
        public AColorSpace StrokeSpace
        {
            get
            {
                return m_oStrokeColorSpace;
            }
        }

        /// <summary>
        /// Used for non-pattern color ops (cs and CS) that requires a nonesense call to scn to set the base Color.  Where the base
        /// Color can only be transparent.  Ugghh.
        /// </summary>
        /// <param name="notStupidColor"></param>
        internal void SetBaseColor(float[] notStupidColor, AColorSpace baseColorspace)
        {
            // A base space read from the colour space array takes priority; the passed space is
            // only a fallback and is never replaced once set.
            if(m_oBaseColorSpace == null)
            {
                m_oBaseColorSpace = baseColorspace;
            }

            // Throws if both the stored and the passed base colour space are null.
            m_oBaseColor = m_oBaseColorSpace.ParseColor(notStupidColor);

            // Both fill and stroke spaces point at the base space, so a later SetPatternColors
            // call replaces this pairing.
            m_oFillColorSpace = m_oBaseColorSpace;
            m_oStrokeColorSpace = m_oBaseColorSpace;

            m_oBaseColorType = BaseColorTypeEnu.Fill;
        }

        /// <summary>
        /// Same as SetBaseColor except that it marks the colour as belonging to stroking
        /// operations.
        /// </summary>
        internal void SetStrokeBaseColor(float[] notStupidColor, AColorSpace baseColorspace)
        {
            if (m_oBaseColorSpace == null)
            {
                m_oBaseColorSpace = baseColorspace;
            }

            this.m_oBaseColor = m_oBaseColorSpace.ParseColor(notStupidColor);
            this.m_oFillColorSpace = m_oBaseColorSpace;
            this.m_oStrokeColorSpace = m_oBaseColorSpace;
            this.m_oBaseColorType = BaseColorTypeEnu.Stroke;
        }

        /// <summary>
        /// Sets the Fill and Stroke ColorSpaces for this CSPattern
        /// </summary>
        /// <remarks>
        /// Ultimately, these are the colors for the underlying pattern.
        /// </remarks>
        /// <param name="pFillSpace">AColorSpace for fill colors</param>
        /// <param name="pStrokeSpace">AColorSpace for stroke colors</param>
        public void SetPatternColors(AColorSpace pFillSpace, AColorSpace pStrokeSpace)
        {
            m_oFillColorSpace = pFillSpace;
            m_oStrokeColorSpace = pStrokeSpace;
        }

        /// <summary>
        /// Sets the Pattern Dict and Pattern Object for this Color Space
        /// </summary>
        /// <remarks>
        /// Doesn't do much more here - it will create either a PatternTiling or a PatternShading (type 1 or type 2 patterns,
        /// respectively) and store them locally, to be drawn when this colorspace is used in a call to draw.
        /// </remarks>
        /// <param name="pDocObject">DocObj for the pattern being inflated</param>
        /// <param name="pName">Name of the Pattern being inflated</param>
        /// <param name="pReleaseStream"></param>
        public void SetPattern(DocObject pDocObject, PDFName pName, bool pReleaseStream)
        {
            // Pattern pa => pattern dict -or- pattern stream - PDFUnder 1.2, all are streams.
            PDFObject obj = pDocObject.FindResource("Pattern", pName.Value);

            // A pattern stream is also a dictionary here, so both dictionary-only and stream
            // patterns pass this test.
            PDFDictionary oPatternDict = obj as PDFDictionary;

            // A missing resource or a non-dictionary leaves any previously set pattern in place.
            if(oPatternDict != null)
            {
                PDFNumber number = oPatternDict["PatternType"] as PDFNumber;

                // Throws if PatternType is missing or not a number; any type other than 1 or 2
                // leaves the pattern unchanged.
                switch (number.ValueInt)
                {
                    // Tiling Pattern
                    case 1:
                    {
                        // Tiling patterns receive the DocObject that owns the resource, since
                        // their content stream draws with that object's resources.
                        m_oPattern = new PatternTiling(this, m_oDoc, pDocObject, obj, pReleaseStream);
                        break;
                    }

                        // Shading Pattern
                    case 2:
                    {
                        // Shading patterns receive the DocObject given to the constructor rather
                        // than pDocObject.
                        m_oPattern = new PatternShading(this, m_oDoc, m_oDocObj, obj);
                        break;
                    }
                }
            }
        }       
       
        /// <summary>
        /// Wraps a named Shading resource directly as a shading pattern, with an identity pattern
        /// matrix and no pattern dictionary.
        /// </summary>
        public void SetShading(DocObject pDocObject, PDFName pName)
        {
            PDFObject shading = pDocObject.FindResource("Shading", pName.Value);

            // A missing resource leaves the current pattern unchanged.
            if (shading != null)
            {
                 m_oPattern = new PatternShading(this, m_oDoc, m_oDocObj, shading,true);
            }
        }

        /// <summary>
        /// Instructs the underlying APattern to build itself for drawing.
        /// </summary>
        public void Build()
        {
            // Does nothing when no pattern has been set.
            if(m_oPattern != null)
            {
                m_oPattern.Build();
            }
        }

        /// <summary>
        /// Property to access the Underlying Pattern.
        /// </summary>
        public APattern Pattern
        {
            get
            {
                return m_oPattern;
            }
        }
        #endregion

        #region Public Class Methods

        public override ADrawImage GetImage(Page pPage, Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, 
            bool pAllowStripping, bool pInterpolate)
        {
            // Pattern spaces cannot colour image samples, so any image request throws.
            throw new System.InvalidOperationException(Resources.ErrMsgPatternNotSupportedByImage);
        }

        internal override ADrawImage GetImageIndexed(Page pPage, Stream pStream, PDFContent pPDFContent,  int pWidth, int pHeight, int pBitsPerComponent, 
            byte[] pLookup, bool pInterpolateColor, bool pAllowStripping, bool pInterpolateImage)
        {
            throw new System.InvalidOperationException(Resources.ErrMsgPatternNotSupportedByImage);
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            // -1 signals that no packed colour exists; the colour comes from the pattern when
            // painting.
            return -1;
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            throw new System.InvalidOperationException();
        }

        public override Color ParseColor(params float[] pComponents)
        {
            // Callers painting with this space get white as a placeholder; the real appearance is
            // drawn by the pattern.
            return Color.White;
        }

        public override Color ParseColor(params string[] pComponents)
        {
            return Color.White;
        }
        #endregion
    }
}
