namespace DradeZa.PDFGraphics.ColorSpace.Patterns
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;
    using DradeZa.PDFGraphics.Rendering;
    using Rendering.PDFGraphicsTypes;
    using DradeZa.PDFTypes;
    using System.Collections.Generic;

    internal class PatternShading : APattern
    {
        #region Private Class Members

        /// <summary>
        /// Underlying Shading being inflated
        /// </summary>
        private AShading m_oShading;

        #endregion

        #region Constructors

        /// <summary>
        /// Standard Construction method - Applies the Dictionary, DocObject, and UnderlyingColorSpace to the internal
        /// Members of APattern.  The Dictionary is not expected to be a stream.
        /// </summary>
        /// <param name="pCSPattern">Base color space that "owns" this Pattern</param>
        /// <param name="pDoc">PDF Document that "owns" this Pattern</param>
        /// <param name="pDocObj">PDF DocObject that "owns" this Pattern</param>
        /// <param name="pObj">PDFObject that denotes the pattern's dictionary</param>
        public PatternShading(CSPattern pCSPattern, Document pDoc, DocObject pDocObj, PDFObject pObj)
            : base(pDoc, pDocObj, pObj)
        {
            
        }

        /// <summary>
        /// pShading only selects this overload; its value is never read.
        /// </summary>
        public PatternShading(CSPattern pCSPattern, Document pDoc, DocObject pDocObj, PDFObject pShadingObj,bool pShading)
            : base(pDoc, pDocObj)
        {
            // Built straight from a shading object with no pattern dictionary, so Dict stays null
            // and the matrix is identity.
            m_oShading = AShading.FromPDFObject(m_oDoc,m_oDocObject,pShadingObj);
        }

        public PatternShading(Document pDoc, DocObject pDocObj, AShading pShading)
            : base(pDoc, pDocObj)
        {
            m_oShading = pShading;
            // Synthesises a type 2 pattern dictionary so Dict can be written back with the shading
            // it wraps.
            m_oDict = new PDFDictionary();
            m_oDict[KEY_TYPE] = new PDFName(KEY_PATTERN, false);                
            m_oDict[KEY_PATTERNTYPE] = new PDFNumber(2);
            m_oDict["Shading"] = m_oShading.Dict;
        }

        #endregion

        #region Public Methods        

        public AShading Shading
        {
            get 
            {
                return m_oShading; 
            }
        }

        /// <summary>
        /// Throws if no shading was created.
        /// </summary>
        public List<Color> GetColors()
        {
            return m_oShading.GetColors();
        }

        public void SetColors(Color pColorStart, Color pColorEnd)
        {
            m_oShading.SetColors(pColorStart, pColorEnd);
        }
        #endregion

        #region APattern Implementations
        /// <summary>
        /// Shadings need no build step; they render from their own definition on each fill.
        /// </summary>
        public override void Build()
        {
        }

        public override void Parse()
        {
            // Sets m_oMatrix before the shading is read.
            base.Parse();

            //Shading is always a name
            PDFObject shading = m_oDoc.ResolveObject(m_oDict["Shading"]);

            // A shading the factory cannot build leaves m_oShading null, and both FillPath
            // overloads then draw nothing.
            m_oShading = AShading.FromPDFObject(m_oDoc, m_oDocObject, shading);
        }
        /// <summary>
        /// Paints a Shading Pattern into the provided Graphics using back-to-front rendering.
        /// </summary>
        /// <param name="g">APDFGraphics to paint the shading into.</param>
        /// <param name="pBaseMatrix">Current PDF Base Transform</param>
        /// <param name="pRegion">Clip Path to use for constraining the shading</param>
        public override void FillPath(APDFGraphics g, Matrix pBaseMatrix, IPDFClipPath pRegion, bool pDim, byte pDimValue)
        {
            // The clip region is passed straight to the shading without any change to the
            // transform or clip.
            if (m_oShading != null)
            {
                m_oShading.FillPath(g, pBaseMatrix, pRegion, pDim, pDimValue);
            }
        }       

        /// <summary>
        /// Paints a Shading Pattern into the provided Graphics using front-to-back rendering.
        /// </summary>
        /// <remarks>
        /// This instantiation handles the conversion of the graphics context as well as the path used to clip the rendering,
        /// so that when the provided Shading is rendered, it can render back to front.
        /// </remarks>
        /// <param name="g">APDFGraphics to paint the shading into.</param>        
        /// <param name="pGraphicsPath">Path of the shape that you are filling</param>
        public override void FillPath(APDFGraphics g, Matrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue)
        {
            // Save our current transform, and replace it with pBaseMatrix for processing.
            Matrix transformSave = pBaseMatrix.Clone();

            // m_oMatrix is the matrix for the pattern
            transformSave.Multiply(m_oMatrix);

            IPDFClipPath oldClipPath = g.ClipPath;

            // Current transformation matrix, restored when done.
            Matrix active = g.Transform;
            // Current transform followed by the inverse base matrix gives the mapping from user
            // space to base space.
            Matrix transformInverse = g.Transform.Clone();
            Matrix transformnewBase = pBaseMatrix.Clone();
            transformnewBase.Invert();
            transformInverse.Multiply(transformnewBase, MatrixOrder.Append);

            IPDFGraphicsPath clipPathpathTransform = pGraphicsPath.Clone();
            IPDFClipPath oldRegion = oldClipPath.Clone();
            // Clip and transform are cleared before new ones are applied, so the old clip cannot
            // intersect with the new one.
            g.ResetClip();
            g.ResetTransform();           
            g.Transform = pBaseMatrix;
            // The fill path and the old clip are moved into base space, then below into pattern
            // space, so both line up with the shading's coordinates.
            clipPathpathTransform.Transform(transformInverse);
            oldRegion.Transform(transformInverse);
            

            Matrix inv = m_oMatrix.Clone();
            inv.Invert();
            g.Transform = transformSave;
            clipPathpathTransform.Transform(inv);
            oldRegion.Transform(inv);

            clipPathpathTransform.GetBounds();
            IPDFClipPath clipPath = g.CreateClipPath(clipPathpathTransform);
            // The shading stays inside both the shape being filled and the clip that was active
            // before.
            clipPath.Intersect(oldRegion);
            
            g.ClipPath = clipPath;

            if (m_oShading != null)
            {
                m_oShading.FillPath(g, pBaseMatrix, clipPathpathTransform, pDim, pDimValue);
            }           
            // The caller's transform and clip are restored so later drawing is unaffected by this
            // fill.
            g.Transform = active;
            g.ClipPath = oldClipPath;

            transformSave.Dispose();
            transformInverse.Dispose();
            transformnewBase.Dispose();
            inv.Dispose();

        }
        #endregion       
    }
}
