namespace DradeZa.PDFGraphics.ColorSpace.Patterns
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using DradeZa.PDFGraphics.Rendering;
    using Rendering.PDFGraphicsTypes;
    using DradeZa.PDFTypes;
    using System.Collections.Generic;

    /// <summary>
    /// Base Class for Color Space Patterns.  These are loaded by the PDF's resources and take the CSPattern as a base color space.  More info can
    /// be seen at http://www.pdfa.org/wp-content/uploads/2013/08/pdfreference_1_7.pdf page 227 (261 of 716).
    /// </summary>
    /// <remarks>
    /// Every Pattern has associated with it a Dictionary and optionally a PDF Stream. In addition, each pattern has a PatternType, which is an infact a PDFNumber
    /// which denotes what type of pattern a certain dictionary is describing.  I.E. a PatternType of 1 would mean that the dictionary is describing a Tiling Pattern.
    /// </remarks>
    internal abstract class APattern
    {
        #region Constants

        protected internal const string KEY_TYPE = "Type";
        protected internal const string KEY_PATTERN = "Pattern";
        protected internal const string KEY_PATTERNTYPE = "PatternType";
        protected internal const string KEY_MATRIX = "Matrix";

        #endregion
        
        #region CTX Members

        protected Document m_oDoc;
        protected DocObject m_oDocObject;
        protected PDFDictionary m_oDict;
        protected PDFStream m_oPDFStream;

        protected Matrix m_oMatrix;
        #endregion

        #region For use in Text Rendering

        /// <summary>
        /// Defines the origin used to draw patterns during rendering of Tz mode text.  Only
        /// used for Tiling Pattern drawing and ignored for all other Pattern types.
        /// </summary>
        protected PointF m_oOffset;
        protected bool m_bUseOffset;

        public PDFDictionary Dict
        {
            get
            {
                return this.m_oDict;
            }
        }

        public PointF Offset
        {
            get { return m_oOffset; }
            // An offset of (0,0) counts as empty, so assigning it turns offset drawing off.
            set { m_oOffset = value; m_bUseOffset = !m_oOffset.IsEmpty; }
        }
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Abstract method to be overridden to handle and additional build routines necessary to a certain pattern type.
        /// </summary>
        public abstract void Build();

        /// <summary>
        /// Abstract method to be overridden to handle filling a path using a Color or Shading Pattern.
        /// </summary>
        /// <remarks>
        /// Should be overridden to handle filling a graphics path.  The specific instantiation of this method should handle
        /// rendering to the provided IPDFGraphics using the provided IPDFGraphicsPath.
        /// </remarks>
        /// <param name="g">Abstraction of a Graphics Surface that the pattern should be filled onto</param>
        /// <param name="pBaseMatrix">PDF Base Matrix used</param>
        /// <param name="pGraphicsPath">Graphics Path to be filled</param>
        public abstract void FillPath(APDFGraphics g, Matrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue);

        /// <summary>
        /// Abstract method to be overridden to handle drawing a clip path using a Pattern Color Space
        /// </summary>
        /// <param name="g">Abstraction of a Graphics Surface that the pattern should be filled onto</param>
        /// <param name="pBaseMatrix">PDF Base Matrix used</param>
        /// <param name="pGraphicsPath">path that serves as a clip region in which to draw the pattern into</param>
        public abstract void FillPath(APDFGraphics g, Matrix pBaseMatrix, IPDFClipPath pGraphicsPath, bool pDim, byte pDimValue);
        #endregion

        #region Constructors

        /// <summary>
        /// Basic Constructor which requires a DocObject, PDFObject, and Document to build the underlying
        /// Pattern.  The PDFObject may be a PDFStream or a PDFDictionary.
        /// </summary>
        /// <param name="pDoc">Document the pattern belongs to</param>        
        /// <param name="pDocObj">DocObject the pattern belongs to</param>
        /// <param name="pObj">PDF Representation of the Pattern</param>
        public APattern(Document pDoc, DocObject pDocObj, PDFObject pObj)
        {
            // The offset stays off until the Offset setter gets a non-empty point.
            m_bUseOffset = false;
            m_oDoc = pDoc;
            m_oDocObject = pDocObj;

            // Exactly one of these casts may succeed depending on the object type; Parse below
            // relies on m_oDict not being null.
            m_oDict = pObj as PDFDictionary;
            m_oPDFStream = pObj as PDFStream;
            // Parse is virtual, so a subclass override runs before that subclass's own constructor
            // body.
            Parse();
        }

        /// <summary>
        /// Used when no pattern dictionary exists; the identity matrix stands in for Matrix because
        /// Parse is never called.
        /// </summary>
        public APattern(Document pDoc, DocObject pDocObj)
        {
            m_oDoc = pDoc;
            m_oDocObject = pDocObj;            
            m_oDict = null;
            m_oPDFStream = null;

            m_oMatrix = new Matrix();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Throws if the dictionary is null or if the Matrix array holds fewer than six numbers or
        /// a non-number entry.
        /// </summary>
        public virtual void Parse()
        {
            PDFObject matrix = m_oDoc.ResolveObject(m_oDict[KEY_MATRIX]);
            
            PDFArray matrixArray = matrix as PDFArray;

            //take array out
            if (matrixArray != null)
            {
                // The six entries are a, b, c, d, e, f of the pattern-to-parent transform; e and f
                // are the translation.
                float MatA = (matrixArray[0] as PDFNumber).ValueFloat;
                float MatB = (matrixArray[1] as PDFNumber).ValueFloat;
                float MatC = (matrixArray[2] as PDFNumber).ValueFloat;
                float MatD = (matrixArray[3] as PDFNumber).ValueFloat;
                float MatE = (matrixArray[4] as PDFNumber).ValueFloat;
                float MatF = (matrixArray[5] as PDFNumber).ValueFloat;

                m_oMatrix = new Matrix(MatA, MatB, MatC, MatD, MatE, MatF);
            }
            else //or create new
            {
                // An absent or non-array Matrix means identity, so pattern space equals the base
                // space.
                m_oMatrix = new Matrix();
            }
        }
        #endregion
    }
}
