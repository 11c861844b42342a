/*
 * A pattern whose fill comes from a shading object rather than from tiled content. It can be built
 * from a pattern object, which the base class parses, so the Parse override resolves the Shading
 * entry. It can also be built from a bare shading object or an existing AShading, in which case
 * the matrix stays identity. Filling pushes the graphics state and resets the transform to
 * identity. It then culls the path against the background rectangle unless printing, clips to the
 * path in pattern space, and delegates the painting to the shading.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns
{
    using Rendering;
    using PDFTypes;
    using Mirilix.Core.Graphics;
    using Shading;

    internal class PatternShading : APattern
    {
        private const String KEY_SHADING = "Shading";
        private const String KEY_EXTGSTATE = "ExtGState";
        private const String KEY_SHADING_SHADINGTYPE = "ShadingType";

        private IPDFResourceResolver m_oResourceResolver;
        private AShading m_oShady;

        public PatternShading(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, 
            PDFObject pObj) : base(pPtrResolver, pObj)
        {
            m_oResourceResolver = pResourceResolver;
        }

        /// <summary>
        /// The object passed here is the shading itself, not a pattern dictionary. As a result no
        /// Parse runs, the matrix stays identity and Dict stays null.
        /// </summary>
        public PatternShading(IXRefPtrResolver pPtreResolver, IPDFResourceResolver pResourceResolver,
            PDFObject pShadingObj, bool pShading) : base(pPtreResolver)
        {
            m_oResourceResolver = pResourceResolver;
            m_oShady = AShading.FromPDFObject(pPtreResolver, pResourceResolver, pShadingObj);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PatternShading"/> class.
        /// </summary>
        /// <param name="pPtrResolver">The cross reference resolver.</param>
        /// <param name="pResourceResolver">The resource resolver.</param>
        /// <param name="pShading">The shading to use.</param>
        public PatternShading(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver,
            AShading pShading) : base(pPtrResolver)
        {
            m_oResourceResolver = pResourceResolver;
            m_oShady = pShading;
            // A fresh pattern dictionary is assembled so that Dict describes this shading pattern.
            // It embeds the shading's own dictionary directly as the Shading entry.
            m_oDict = new PDFDictionary();
            m_oDict[KEY_TYPE] = new PDFName(KEY_PATTERN, false);
            m_oDict[KEY_PATTERNTYPE] = new PDFNumberInt(2); // 2 = Shading
            m_oDict[KEY_SHADING] = m_oShady.Dict;
        }

        /// <summary>
        /// Gets the shading.
        /// </summary>
        public AShading Shading { get { return m_oShady; } }

        public List<BBColor> GetColors()
        {
            return m_oShady.GetColors();
        }

        public void SetColors(IDocumentEditor pEditor, BBColor pColorStart, BBColor pColorEnd)
        {
            m_oShady.SetColors(pEditor, pColorStart, pColorEnd);
        }

        /// <summary>
        /// Shading patterns have no cell content to prepare, so this is a no-op.
        /// </summary>
        public override void Build(IImageCache imageCache)
        {
        }

        public override void Parse()
        {
            base.Parse();
            // The Shading entry may be an indirect reference, so it is resolved before being
            // handed to AShading.FromPDFObject.
            PDFObject oShadingObj = m_oPtrResolver.GetXRefItem(m_oDict[KEY_SHADING]);
            m_oShady = AShading.FromPDFObject(m_oPtrResolver, m_oResourceResolver, oShadingObj);
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBRectangleF pBounds, bool pDim, byte pDimValue)
        {
            // When no shading was produced, nothing is painted.
            if(m_oShady != null)
            {
                m_oShady.FillPath(g, pBaseMatrix, pBounds, pDim, pDimValue);
            }
        }

        public override String GetTypeForAnalytics()
        {
            // Combines the "S" prefix with the shading's own code, so m_oShady must be set before
            // this is called.
            return "S" + m_oShady.GetTypeForAnalytics();
        }

        public override void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, BBMatrix pWorkingMatrix, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue, CancellationToken cancel)
        {
            try
            {
                // The state is pushed before any transform change, and the finally block pops it.
                // This restores the caller's transform and clip even if filling throws.
                g.PushGS(GSCloneEnum.Matrix);

                BBMatrix mat = BBMatrix.Multiply(m_oMatrix, pBaseMatrix);

                // Multiplying by the inverse of the current transform leaves identity. Every
                // transform applied after this point is therefore absolute rather than stacked on
                // the caller's.
                g.PDFMultiplyTransform(BBMatrix.Invert(g.Transform));
                DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath gp = pGraphicsPath.Clone();
                gp.Transform(pWorkingMatrix);

                // This skips the fill when the path's bounds, under the base matrix and rounded
                // outward, miss the background rectangle. When printing, the fill always runs.
                if (g.IsPrinting || g.BackgroundRectangle.IntersectsWith(BBRectangle.Ceiling(gp.GetBounds(pBaseMatrix))))
                {
                    // The path is first mapped through the inverse pattern matrix. The transform
                    // is then set to the pattern matrix combined with the base matrix, so the clip
                    // and the shading share pattern space.
                    BBMatrix clipMatrix = BBMatrix.Invert(m_oMatrix);
                    gp.Transform(clipMatrix);
                    g.PDFMultiplyTransform(mat);
                    g.IntersectClip(gp);

                    if(m_oShady != null)
                    {
                        m_oShady.FillPath(g, pBaseMatrix, gp, pDim, pDimValue);
                    }
                }
            }
            finally
            {
                g.PopGS();
            }
        }
    }
}
