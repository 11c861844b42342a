/*
 * Abstract base for pattern fills that can be handed to any IPathFiller user. The constructor that
 * takes a PDFObject keeps it as a dictionary and as a stream, whichever cast succeeds, then calls
 * the virtual Parse. Parse reads the pattern matrix, so an override in a subclass runs before that
 * subclass's own constructor body. Subclasses supply Build, the analytics code and the fill
 * methods that take explicit dim flags. The remaining overloads only adapt their arguments to
 * those abstract methods: either by deriving a working matrix from the graphics transform, or by
 * unpacking DimParams.
 */
using System;
using System.Threading;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns
{
    using Rendering;
    using PDFTypes;
    using Mirilix.Core.Graphics;

    internal abstract class APattern : IPathFiller
    {
        protected internal const String KEY_TYPE = "Type";
        protected internal const String KEY_PATTERN = "Pattern";
        protected internal const String KEY_PATTERNTYPE = "PatternType";
        protected internal const String KEY_MATRIX = "Matrix";

        protected IXRefPtrResolver m_oPtrResolver;
        protected PDFDictionary m_oDict;
        protected PDFStream m_oPDFStream;
        protected BBMatrix m_oMatrix;
        protected BBPointF m_oOffset;

        public APattern(IXRefPtrResolver pPtrResolver, PDFObject pObj)
        {
            m_oPtrResolver = pPtrResolver;
            // Each as-cast gives null when pObj is not of that type, and Parse indexes m_oDict, so
            // this path relies on receiving a dictionary.
            m_oDict = pObj as PDFDictionary;
            m_oPDFStream = pObj as PDFStream;
            Parse();
        }

        /// <summary>
        /// No Parse runs here, and the dictionary and stream stay null, so a subclass using this
        /// constructor must set up any state it needs itself.
        /// </summary>
        public APattern(IXRefPtrResolver pPtrResolver)
        {
            m_oPtrResolver = pPtrResolver;
            m_oDict = null;
            m_oPDFStream = null;
            m_oMatrix = BBMatrix.Identity;
        }

        public PDFDictionary Dict { get { return m_oDict; } }

        public virtual void Parse()
        {
            // GetXRefItem resolves the Matrix entry in case it is an indirect reference. Any
            // result that is not an array falls through to the identity matrix.
            PDFArray oPDFArray = m_oPtrResolver.GetXRefItem(m_oDict[KEY_MATRIX]) as PDFArray;
            if(oPDFArray != null)
            {
                // The six array entries are taken in PDF order [a b c d e f], mapping to m11, m12,
                // m21, m22, dx and dy.
                float m11 = (oPDFArray[0] as PDFNumber).ValueFloat;
                float m12 = (oPDFArray[1] as PDFNumber).ValueFloat;
                float m21 = (oPDFArray[2] as PDFNumber).ValueFloat;
                float m22 = (oPDFArray[3] as PDFNumber).ValueFloat;
                float dx = (oPDFArray[4] as PDFNumber).ValueFloat;
                float dy = (oPDFArray[5] as PDFNumber).ValueFloat;
                m_oMatrix = new BBMatrix(m11, m12, m21, m22, dx, dy);
            }
            else
            {
                m_oMatrix = BBMatrix.Identity;
            }
        }

        public abstract void Build(IImageCache imageCache);

        public abstract void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBMatrix pWorkingMatrix, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue, CancellationToken cancel);

        public void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue, CancellationToken cancel)
        {
            // The working matrix is the current graphics transform combined with the inverse of
            // the base matrix. For example, when g.Transform equals pBaseMatrix, the working
            // matrix is identity.
            FillPath(g, pBaseMatrix, BBMatrix.Multiply(g.Transform, BBMatrix.Invert(pBaseMatrix)), pGraphicsPath, pDim, pDimValue, cancel);
        }

        public abstract void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue);

        // The newer drawing calls hand the dim over as DimParams; the pattern paints with its flag and grey value.
        public void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBMatrix pWorkingMatrix, PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, DimParams pDimParams, CancellationToken cancel)
        {
            // A DimParams that is not None becomes pDim = true, and its Value becomes pDimValue.
            FillPath(g, pBaseMatrix, pWorkingMatrix, pGraphicsPath, !pDimParams.IsNone, pDimParams.Value, cancel);
        }

        public void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, DimParams pDimParams, CancellationToken cancel)
        {
            FillPath(g, pBaseMatrix, pGraphicsPath, !pDimParams.IsNone, pDimParams.Value, cancel);
        }

        public void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, DimParams pDimParams)
        {
            FillPath(g, pBaseMatrix, pBounds, !pDimParams.IsNone, pDimParams.Value);
        }

        /// <summary>
        /// Returns a short type code string for analytics reporting.
        /// </summary>
        public abstract String GetTypeForAnalytics();
    }
}
