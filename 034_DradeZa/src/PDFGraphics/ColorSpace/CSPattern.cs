/*
 * Represents a pattern colour space that holds a pattern built from document resources, plus an
 * optional base colour space and colour. The constructor resolves the base space from the second
 * array element. SetPattern or SetShading then creates the pattern, and Build must follow to
 * prepare it. SetFillColor and SetStrokeColor parse a colour in the base space and make that space
 * both the fill and the stroke space. Image conversion is not offered: GetConverter throws, and
 * the ParseColor methods return fixed values.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFTypes;
using DradeZa.Dependencies;
using DradeZa.Util;
using System;

using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics.ColorSpace
{
    class CSPattern : AColorSpace
    {
        public enum BaseColorTypeEnu
        {
            None,
            Stroke,
            Fill
        }

        private IXRefPtrResolver m_oPtrResolver = null;
        private IPDFResourceResolver m_oResourceResolver = null;

        /// <summary>
        /// Set by SetPattern or SetShading; it stays null until one of them finds a matching
        /// resource.
        /// </summary>
        private APattern m_oPattern = null;

        private AColorSpace m_oFillSpace = null;

        private AColorSpace m_oStrokeSpace = null;

        private BaseColorTypeEnu m_eBaseColorTypeEnu = BaseColorTypeEnu.None;

        /// <summary>
        /// Built from the array's second element, or taken from the alternate space passed to
        /// SetFillColor or SetStrokeColor when the array supplied none.
        /// </summary>
        private AColorSpace m_oBaseColorSpace = null;

        private BBColor m_oBaseColor; // BBColor is a struct: starts as the default (empty) colour

        public override float[] DEFAULT_DECODE_ARRAY
        {
            get { return null; }
        }

        public CSPattern(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFArray pArray)
        {
            m_oPtrResolver = pPtrResolver;
            m_oResourceResolver = pResourceResolver;
            m_iComponentCount = 1;
            m_oPattern = null;
            m_oFillSpace = null;
            m_oStrokeSpace = null;
            m_oBaseColorSpace = null;

            // An array with a single element gives no base space. The second element goes through
            // GetXRefItem before FromPDFObject builds the space from it.
            if (pArray != null && pArray.Length > 1)
            {
                PDFObject oObj = m_oPtrResolver.GetXRefItem(pArray[1]);
                if (oObj != null)
                {
                    m_oBaseColorSpace = FromPDFObject(m_oPtrResolver, m_oResourceResolver, oObj); ;
                }
            }

            m_eBaseColorTypeEnu = BaseColorTypeEnu.None;
        }

        public override bool CanBeSimple
        {
            get { return false; }
        }

        public override string Name
        {
            get { return CS_SPECIAL_PATTERN; }
        }

        public AColorSpace BaseColorSpace
        {
            get { return m_oBaseColorSpace; }
        }

        public BaseColorTypeEnu BaseColorType
        {
            get { return m_eBaseColorTypeEnu; }
        }

        public BBColor BaseColor
        {
            get { return m_oBaseColor; }
        }

        public AColorSpace FillSpace
        {
            get { return m_oFillSpace; }
        }

        public AColorSpace StrokeSpace
        {
            get { return m_oStrokeSpace; }
        }

        public void SetPatternColors(AColorSpace pFillSpace, AColorSpace pStrokeSpace)
        {
            m_oFillSpace = pFillSpace;
            m_oStrokeSpace = pStrokeSpace;
        }

        public void SetPattern(DocObject pDocObject, PDFName pName, bool pReleaseStream, APattern pCachedPattern = null)
        {
            // Looks the name up under the resource category CS_SPECIAL_PATTERN, the same constant
            // that Name returns.
            PDFObject oPattern = pDocObject.GetResource(CS_SPECIAL_PATTERN, pName.Value);
            PDFDictionary oDict = oPattern as PDFDictionary;

            if (oDict != null)
            {
                // PatternType 1 builds a tiling pattern through the colour space factory, and
                // PatternType 2 builds a shading pattern. Any other value, or a resource that is
                // not a PDFDictionary, leaves the previous pattern in place.
                int iPatternType = ((PDFNumber)oDict["PatternType"]).ValueInt;
                if (iPatternType == 1)
                {
                    m_oPattern = PDFFactory.Internal.GetColorSpaceFactory().CreateTilingPattern(this, pDocObject, oPattern, pReleaseStream);

                    // A cached pattern supplies the tiling cell; the cast expects the factory to
                    // have returned a PatternTiling.
                    if (pCachedPattern != null && m_oPattern != null)
                    {
                        ((PatternTiling)m_oPattern).SetTilingCell(pCachedPattern);
                    }
                }
                else if (iPatternType == 2)
                {
                    m_oPattern = new PatternShading(m_oPtrResolver, pDocObject, oPattern);
                }
            }
        }

        public void SetPattern(APattern pPattern)
        {
            m_oPattern = pPattern;
        }

        public void SetShading(DocObject pDocObject, PDFName pName)
        {
            PDFObject oPattern = pDocObject.GetResource("Shading", pName.Value);
            if (oPattern != null)
            {
                // Passes true, unlike the type 2 path in SetPattern; a missing Shading resource
                // leaves the pattern unchanged.
                m_oPattern = new PatternShading(m_oPtrResolver, pDocObject, oPattern, true);
            }
        }

        /// <summary>
        /// Must follow SetPattern or SetShading, and does nothing while no pattern is set. The
        /// optional image cache is passed on to the pattern.
        /// </summary>
        public void Build(IImageCache imageCache = null)
        {
            if (m_oPattern != null)
            {
                m_oPattern.Build(imageCache);
            }
        }

        public APattern Pattern
        {
            get { return m_oPattern; }
        }

        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            throw new InvalidOperationException(Properties.Resources.ErrMsgPatternNotSupportedByImage);
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            // Returns -1 for any input, and both ParseColor overloads return white; actual colours
            // come from BaseColor or from the pattern.
            return -1;
        }
 
        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            throw new InvalidOperationException();
        }

        public override BBColor ParseColor(params float[] pComponents)
        {
            return BBColor.White;
        }

        public override BBColor ParseColor(params string[] pComponents)
        {
            return BBColor.White;
        }

        /// <summary>
        /// The base space or pAlternateSpace must be non-null, otherwise ParseColor is called on
        /// null. The parsed colour becomes BaseColor, and the base space becomes both the fill and
        /// the stroke space.
        /// </summary>
        internal void SetFillColor(float[] components, AColorSpace pAlternateSpace)
        {
            if (m_oBaseColorSpace == null)
            {
                m_oBaseColorSpace = pAlternateSpace;
            }
            m_oBaseColor = m_oBaseColorSpace.ParseColor(components);
            m_oFillSpace = m_oBaseColorSpace;
            m_oStrokeSpace = m_oBaseColorSpace;

            m_eBaseColorTypeEnu = BaseColorTypeEnu.Fill;
        }

        /// <summary>
        /// Identical to SetFillColor except that BaseColorType records Stroke; both methods
        /// overwrite the fill and stroke spaces.
        /// </summary>
        internal void SetStrokeColor(float[] components, AColorSpace pAlternateSpace)
        {
            if (m_oBaseColorSpace == null)
            {
                m_oBaseColorSpace = pAlternateSpace;
            }
            m_oBaseColor = m_oBaseColorSpace.ParseColor(components);
            m_oFillSpace = m_oBaseColorSpace;
            m_oStrokeSpace = m_oBaseColorSpace;

            m_eBaseColorTypeEnu = BaseColorTypeEnu.Stroke;
        }
    }
}
