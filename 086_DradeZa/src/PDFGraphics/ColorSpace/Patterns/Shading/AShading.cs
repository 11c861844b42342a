using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Base of the PDF shadings (ISO 32000-1, 8.7.4.5): the entries common to every shading
    /// dictionary (ColorSpace, Background, BBox, AntiAlias) and the choice of the shading class by
    /// ShadingType. Subclasses parse their own entries in Parse and paint in FillPath.
    /// </summary>
    internal abstract class AShading
    {
        protected const string KEY_SHADING = "Shading";
        protected const string KEY_SHADINGTYPE = "ShadingType";
        protected const string KEY_COLORSPACE = "ColorSpace";
        protected const string KEY_BACKGROUND = "Background";
        protected const string KEY_BBOX = "BBox";
        protected const string KEY_ANTIALIAS = "AntiAlias";
        protected const string KEY_FUNCTION = "Function";

        protected IXRefPtrResolver m_oPtrResolver;
        protected IPDFResourceResolver m_oResourceResolver;
        protected PDFDictionary m_oDict;
        /// <summary>
        /// The stream of a mesh shading (types 4 to 7); null for the others.
        /// </summary>
        protected PDFStream m_oStream;
        protected AColorSpace m_oColorSpace;
        /// <summary>
        /// ARGB colour painted outside the shading's extent; transparent (0) when there is no Background.
        /// </summary>
        protected int m_oBackgroundColor;
        /// <summary>
        /// The shading's own clip in shading space; empty when there is no BBox.
        /// </summary>
        protected BBRectangleF m_rBBox;
        protected bool m_bAntiAlias;

        /// <summary>
        /// A shading read from its dictionary (and stream, for mesh shadings).
        /// </summary>
        protected AShading(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
        {
            m_oPtrResolver = pPtrResolver;
            m_oResourceResolver = pResourceResolver;
            m_oDict = pDict;
            m_oStream = pStream;
            Parse();
        }

        /// <summary>
        /// A shading being built: the subclass fills m_oDict and then calls Parse itself.
        /// </summary>
        protected AShading(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver)
        {
            m_oPtrResolver = pPtrResolver;
            m_oResourceResolver = pResourceResolver;
            m_rBBox = BBRectangleF.Empty;
        }

        /// <summary>
        /// The shading dictionary (for a mesh shading, the stream's dictionary).
        /// </summary>
        public PDFDictionary Dict { get { return m_oDict; } }

        public AColorSpace ColorSpace { get { return m_oColorSpace; } }

        /// <summary>
        /// Reads the entries common to all shadings.
        /// </summary>
        protected virtual void Parse()
        {
            m_oColorSpace = AColorSpace.FromPDFObject(m_oPtrResolver, m_oResourceResolver, m_oDict[KEY_COLORSPACE]);

            m_oBackgroundColor = 0;
            var background = Resolve(m_oDict[KEY_BACKGROUND]) as PDFArray;
            if (background != null && m_oColorSpace != null)
            {
                var components = new float[background.Length];
                for (int i = 0; i < components.Length; i++)
                {
                    var number = Resolve(background[i]) as PDFNumber;
                    components[i] = number != null ? number.ValueFloat : 0f;
                }
                m_oBackgroundColor = m_oColorSpace.ParseColor(components).ToArgb();
            }

            m_rBBox = BBRectangleF.Empty;
            var bbox = Resolve(m_oDict[KEY_BBOX]) as PDFArray;
            if (bbox != null && bbox.Length >= 4)
            {
                float x1 = ((PDFNumber)Resolve(bbox[0])).ValueFloat;
                float y1 = ((PDFNumber)Resolve(bbox[1])).ValueFloat;
                float x2 = ((PDFNumber)Resolve(bbox[2])).ValueFloat;
                float y2 = ((PDFNumber)Resolve(bbox[3])).ValueFloat;
                m_rBBox = BBRectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
            }

            var antiAlias = Resolve(m_oDict[KEY_ANTIALIAS]) as PDFBool;
            m_bAntiAlias = antiAlias != null && antiAlias.Value;
        }

        /// <summary>
        /// The shading's kind for content analytics: its ShadingType number, "1" to "7" ("0" when it has none).
        /// </summary>
        public string GetTypeForAnalytics()
        {
            var shadingType = m_oDict == null ? null : Resolve(m_oDict[KEY_SHADINGTYPE]) as PDFNumber;
            return shadingType != null ? shadingType.ValueInt.ToString() : "0";
        }

        protected PDFObject Resolve(PDFObject pObject)
        {
            return pObject == null ? null : m_oPtrResolver.GetXRefItem(pObject);
        }

        /// <summary>
        /// The colours at the start and end of the shading, where it has such (null or empty otherwise).
        /// </summary>
        internal abstract List<BBColor> GetColors();

        /// <summary>
        /// Replaces the start and end colours, where the shading has such.
        /// </summary>
        internal abstract void SetColors(IDocumentEditor pEditor, BBColor pColorStart, BBColor pColorEnd);

        /// <summary>
        /// Paints the shading over pBounds (in the space of pBaseMatrix). A subclass overrides this form or the one
        /// taking the dim as a flag and a grey value; each form hands over to the other.
        /// </summary>
        public virtual void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, DimParams pDimParams)
        {
            FillPath(g, pBaseMatrix, pBounds, !pDimParams.IsNone, pDimParams.Value);
        }

        /// <summary>
        /// Paints the shading inside the path.
        /// </summary>
        public virtual void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, DimParams pDimParams)
        {
            FillPath(g, pBaseMatrix, pGraphicsPath, !pDimParams.IsNone, pDimParams.Value);
        }

        public virtual void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            FillPath(g, pBaseMatrix, pBounds, ToDimParams(pDim, pDimValue));
        }

        public virtual void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue)
        {
            FillPath(g, pBaseMatrix, pGraphicsPath, ToDimParams(pDim, pDimValue));
        }

        /// <summary>
        /// The dim of the older drawing calls (a flag and a grey value) as DimParams: value based grey.
        /// </summary>
        protected static DimParams ToDimParams(bool pDim, byte pDimValue)
        {
            if (!pDim)
                return DimParams.None;
            var dimParams = new DimParams();
            dimParams.DimType = DimType.ValueBased;
            dimParams.Value = pDimValue;
            return dimParams;
        }

        /// <summary>
        /// The shading of a shading dictionary or stream, by its ShadingType (2 axial, 3 radial, 4 to 7 meshes).
        /// Type 1 (function based) has no painter here and gives null, as does an unknown type.
        /// </summary>
        internal static AShading FromPDFObject(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFObject pShadingObj)
        {
            PDFObject shadingObj = pShadingObj == null ? null : pPtrResolver.GetXRefItem(pShadingObj);
            PDFStream stream = shadingObj as PDFStream;
            PDFDictionary dict = shadingObj as PDFDictionary;
            if (dict == null)
                return null;

            var shadingType = pPtrResolver.GetXRefItem(dict[KEY_SHADINGTYPE]) as PDFNumber;
            if (shadingType == null)
                return null;

            switch (shadingType.ValueInt)
            {
                case 2:
                    return PDFFactory.Internal.GetColorSpaceFactory().CreateShadingAxial(pPtrResolver, pResourceResolver, dict, stream);
                case 3:
                    return PDFFactory.Internal.GetColorSpaceFactory().CreateShadingRadial(pPtrResolver, pResourceResolver, dict, stream);
                case 4:
                    return stream == null ? null : new ShadingFreeFormGouraud(pPtrResolver, pResourceResolver, dict, stream);
                case 5:
                    return stream == null ? null : new ShadingLatticeFormGouraud(pPtrResolver, pResourceResolver, dict, stream);
                case 6:
                    return stream == null ? null : new ShadingCoonsPatch(pPtrResolver, pResourceResolver, dict, stream);
                case 7:
                    return stream == null ? null : new ShadingTensorProductPatch(pPtrResolver, pResourceResolver, dict, stream);
                default:
                    PDFUtil.Report.Msg("Shading", "ShadingType " + shadingType.ValueInt + " is not painted");
                    return null;
            }
        }
    }
}
