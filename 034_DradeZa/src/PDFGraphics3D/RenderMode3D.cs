/*
 * Converts between a PDF 3D render-mode dictionary and an in-memory model holding a mode, two
 * color lists, an opacity and a crease value. The internal constructor stores the dictionary and
 * runs Parse, which resolves each entry through the owning annotation's document. Parse overwrites
 * the constructor defaults only for entries that are present and of the expected type. BuildNew
 * goes the other way, replacing the held dictionary with a fresh one that leaves out values equal
 * to the defaults. Clone copies the state for another annotation and shares the dictionary only
 * when the annotation is the same.
 */
using System;
using Mirilix.Core.Graphics;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics3D
{
    public class RenderMode3D
    {
        /// <summary>
        /// Only the members from Solid through ShadedIllustration have a subtype name. Parse never
        /// yields None or any later member, and BuildNew writes no Subtype entry for them.
        /// </summary>
        public enum RenderModeEnum : byte
        {
            None,
            Solid,
            SolidWireframe,
            Transparent,
            TransparentWireframe,
            BoundingBox,
            TransparentBoundingBox,
            TransparentBoundingBoxOutline,
            Wireframe,
            ShadedWireframe,
            HiddenWireframe,
            Vertices,
            ShadedVertices,
            Illustration,
            SolidOutline,
            ShadedIllustration,
            ViewGlass, // appended (wave 3): override modes named by 086's APart3D, which only compares them
            Xray,
            Default,
            Hidden,
            Optimized,
            FlatShaded,
            GouraudShaded,
            FlatShadedWithWireframe,
            GouraudShadedWithWireframe,
            DarkLines,
            Presentation,
            ConceptualHiddenLineFlatShading,
            LightPreviewHiddenLineGourandShading,
            Custom_HiddenLineVisible,
            Custom_ShadedInvisible,
            Custom_BinaryRendering,
            Shaded,
            eShadedHoFEdges,
            eShadedWEdges,
            eShadedWEdgesMaterial,
            eShadedWEdgesHiddenEdges,
            eShadedWEdgesHiddenEdgesFaceColor,
            eShadedWEdgesHiddenEdgesFaceLines,
            eShadedWEdgesHiddenEdgesFacesLinesMaterial,
            eShadedWEdgesHiddenEdgesLines,
            eShadedWEdgesHiddenEdgesLinesMaterial,
            eShadedWEdgesHiddenEdgesMaterial,
            eShadedWEdgesHiddenEdgesMaterialLines,
            eShadedWEdgesHiddenEdgesMaterialLinesOff
        }

        private const string KEY_TYPE = "Type";
        /// <summary>
        /// Dictionary keys read by Parse and written by BuildNew: the mode name, the auxiliary and
        /// background color arrays, the opacity and the crease value.
        /// </summary>
        private const string KEY_SUBTYPE = "Subtype";
        private const string KEY_AC = "AC";
        private const string KEY_FC = "FC";
        private const string KEY_O = "O";
        private const string KEY_CV = "CV";

        /// <summary>
        /// Subtype names. Parse and BuildNew each map every name to exactly one enum member, so
        /// adding a mode needs a case in both switches.
        /// </summary>
        private const string VALUE_SUBTYPE_SOLID = "Solid";
        private const string VALUE_SUBTYPE_SOLIDWIREFRAME = "SolidWireframe";
        private const string VALUE_SUBTYPE_TRANSPARENT = "Transparent";
        private const string VALUE_SUBTYPE_TRANSPARENTWIREFRAME = "TransparentWireframe";
        private const string VALUE_SUBTYPE_BOUNDINGBOX = "BoundingBox";
        private const string VALUE_SUBTYPE_TRANSPARENTBOUNDINGBOX = "TransparentBoundingBox";
        private const string VALUE_SUBTYPE_TRANSPARENTBOUNDINGBOXOUTLINE = "TransparentBoundingBoxOutline";
        private const string VALUE_SUBTYPE_WIREFRAME = "Wireframe";
        private const string VALUE_SUBTYPE_SHADEWIREFRAME = "ShadedWireframe";
        private const string VALUE_SUBTYPE_HIDDENWIREFRAME = "HiddenWireframe";
        private const string VALUE_SUBTYPE_VERICES = "Vertices";
        private const string VALUE_SUBTYPE_SHADEDVERICES = "ShadedVertices";
        private const string VALUE_SUBTYPE_ILLUSTRATION = "Illustration";
        private const string VALUE_SUBTYPE_SOLIDOUTLINE = "SolidOutline";
        private const string VALUE_SUBTYPE_SHADEDILLUSTRATION = "ShadedIllustration";

        /// <summary>
        /// Supplies the Document used to resolve entries. Without it Parse keeps the defaults and
        /// BuildNew returns null.
        /// </summary>
        private Annotation3D m_oAnnotation3D;
        /// <summary>
        /// Dictionary last parsed or built; BuildNew discards it and builds a new one.
        /// </summary>
        private PDFDictionary m_oDict;
        private RenderModeEnum m_eRenderMode;
        /// <summary>
        /// Stays null until parsed. After Parse it is never null, holding a single black entry when
        /// AC is missing or empty.
        /// </summary>
        private BBColor[] m_oAuxiliaryColors;
        /// <summary>
        /// Null means no FC array was present, which is kept distinct from a black background;
        /// BuildNew then writes no FC.
        /// </summary>
        private BBColor[] m_oBackgroundColors;
        private float m_fOpacityValue;
        private float m_fCreaseValue;

        /// <summary>
        /// Exposes the held array itself, so it is null when there is no background and a clone
        /// sees the same entries.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<BBColor> BackgroundColors { get { return m_oBackgroundColors; } }

        /// <summary>
        /// Defaults are Solid mode, opacity 0.5 and crease 45, which BuildNew treats as values to
        /// omit. No dictionary is held until BuildNew runs.
        /// </summary>
        public RenderMode3D(Annotation3D pAnnotation3D)
        {
            m_oAnnotation3D = pAnnotation3D;
            m_eRenderMode = RenderModeEnum.Solid;
            m_oAuxiliaryColors = null;
            m_oBackgroundColors = null;
            m_fOpacityValue = 0.5f;
            m_fCreaseValue = 45.0f;
        }

        /// <summary>
        /// The dictionary is kept even when Parse returns early for lack of an annotation or
        /// document.
        /// </summary>
        internal RenderMode3D(Annotation3D pAnnotation3D, PDFDictionary pDict)
            : this(pAnnotation3D)
        {
            m_oDict = pDict;
            Parse(pDict);
        }

        /// <summary>
        /// The color arrays are assigned, not copied, so the clone and the source share them. For a
        /// different annotation the clone holds the result of m_oDict.Clone instead of the same
        /// dictionary object.
        /// </summary>
        internal RenderMode3D Clone(Annotation3D pAnnotation3D)
        {
            RenderMode3D r = new RenderMode3D(pAnnotation3D);
            r.m_eRenderMode = m_eRenderMode;
            r.m_oAuxiliaryColors = m_oAuxiliaryColors;
            r.m_oBackgroundColors = m_oBackgroundColors;
            r.m_fOpacityValue = m_fOpacityValue;
            r.m_fCreaseValue = m_fCreaseValue;
            if (m_oAnnotation3D == pAnnotation3D)
            {
                r.m_oDict = m_oDict;
            }
            else if (m_oDict != null)
            {
                r.m_oDict = m_oDict.Clone() as PDFDictionary;
            }
            return r;
        }

        private void Parse(PDFDictionary pDict)
        {
            if (pDict != null && m_oAnnotation3D != null)
            {
                Document doc = m_oAnnotation3D.Document;
                if (null == doc)
                {
                    return;
                }

                // Each entry is passed through doc.GetXRefItem before its type is checked. A
                // missing, non-name or unknown subtype matches no case (a null switch value
                // matches nothing) and leaves the mode as it was, Solid when coming from the
                // constructor.
                PDFName subtype = doc.GetXRefItem(pDict[KEY_SUBTYPE]) as PDFName;
                switch (null != subtype ? subtype.Value : null)
                {
                    case VALUE_SUBTYPE_SOLID:
                        m_eRenderMode = RenderModeEnum.Solid;
                        break;
                    case VALUE_SUBTYPE_SOLIDWIREFRAME:
                        m_eRenderMode = RenderModeEnum.SolidWireframe;
                        break;
                    case VALUE_SUBTYPE_SOLIDOUTLINE:
                        m_eRenderMode = RenderModeEnum.SolidOutline;
                        break;
                    case VALUE_SUBTYPE_TRANSPARENT:
                        m_eRenderMode = RenderModeEnum.Transparent;
                        break;
                    case VALUE_SUBTYPE_TRANSPARENTBOUNDINGBOX:
                        m_eRenderMode = RenderModeEnum.TransparentBoundingBox;
                        break;
                    case VALUE_SUBTYPE_TRANSPARENTBOUNDINGBOXOUTLINE:
                        m_eRenderMode = RenderModeEnum.TransparentBoundingBoxOutline;
                        break;
                    case VALUE_SUBTYPE_TRANSPARENTWIREFRAME:
                        m_eRenderMode = RenderModeEnum.TransparentWireframe;
                        break;
                    case VALUE_SUBTYPE_BOUNDINGBOX:
                        m_eRenderMode = RenderModeEnum.BoundingBox;
                        break;
                    case VALUE_SUBTYPE_VERICES:
                        m_eRenderMode = RenderModeEnum.Vertices;
                        break;
                    case VALUE_SUBTYPE_WIREFRAME:
                        m_eRenderMode = RenderModeEnum.Wireframe;
                        break;
                    case VALUE_SUBTYPE_HIDDENWIREFRAME:
                        m_eRenderMode = RenderModeEnum.HiddenWireframe;
                        break;
                    case VALUE_SUBTYPE_SHADEWIREFRAME:
                        m_eRenderMode = RenderModeEnum.ShadedWireframe;
                        break;
                    case VALUE_SUBTYPE_SHADEDVERICES:
                        m_eRenderMode = RenderModeEnum.ShadedVertices;
                        break;
                    case VALUE_SUBTYPE_SHADEDILLUSTRATION:
                        m_eRenderMode = RenderModeEnum.ShadedIllustration;
                        break;
                    case VALUE_SUBTYPE_ILLUSTRATION:
                        m_eRenderMode = RenderModeEnum.Illustration;
                        break;
                }

                // AC is always replaced, so a missing AC becomes a single black color rather than
                // staying null.
                m_oAuxiliaryColors = ParseColorArray(doc, pDict, KEY_AC);

                // background is nullable (not black)
                if (null == (doc.GetXRefItem(pDict[KEY_FC]) as PDFArray))
                {
                    m_oBackgroundColors = null;
                }
                else
                {
                    // FC is resolved twice, once above to test for an array and again inside
                    // ParseColorArray. An empty FC array still yields a single black color.
                    m_oBackgroundColors = ParseColorArray(doc, pDict, KEY_FC);
                }

                // O and CV must be numbers; any other type keeps the previous value.
                PDFNumber o = doc.GetXRefItem(pDict[KEY_O]) as PDFNumber;
                if (null != o)
                {
                    m_fOpacityValue = o.ValueFloat;
                }

                PDFNumber cv = doc.GetXRefItem(pDict[KEY_CV]) as PDFNumber;
                if (null != cv)
                {
                    m_fCreaseValue = cv.ValueFloat;
                }
            }
        }

        /// <summary>
        /// Reads an array whose first element names a color space, followed by components in groups
        /// of three. For example, [/DeviceRGB 1 0 0 0 0 1] gives two colors. Missing, non-array or
        /// empty input yields one black color.
        /// </summary>
        internal static BBColor[] ParseColorArray(Document pDoc, PDFDictionary pDict, string pKey)
        {
            BBColor[] ret = null;
            PDFArray arr = pDoc.GetXRefItem(pDict[pKey]) as PDFArray;
            if (null != arr && arr.Length > 0)
            {
                // The first element is never read as a component. When it is not a name, DeviceRGB
                // is assumed.
                PDFName colorSpaceType = pDoc.GetXRefItem(arr[0]) as PDFName;
                if (null == colorSpaceType)
                {
                    colorSpaceType = new PDFName("DeviceRGB");
                }

                AColorSpace cs = AColorSpace.FromPDFName(pDoc, null, colorSpaceType);
                // The first element counts in the length, so the slot count comes from integer
                // division. Length 7 (a name plus six numbers) gives 2 slots, length 4 gives 1,
                // and length 1 gives an empty array.
                ret = new BBColor[arr.Length / 3];
                float[] tCols = new float[3];

                // Components fill tCols at (i-1)%3, and a color is stored when i is a multiple of
                // 3: i=3 writes slot 0 and i=6 writes slot 1. A non-number stops the loop, leaving
                // later slots unset.
                for (int i = 1; i < arr.Length; ++i)
                {
                    PDFNumber n = pDoc.GetXRefItem(arr[i]) as PDFNumber;
                    if (null == n)
                    {
                        break;
                    }
                    tCols[(i - 1) % 3] = n.ValueFloat;
                    if (0 == i % 3)
                    {
                        ret[(i - 1) / 3] = cs.ParseColor(tCols);
                    }
                }
            }
            else
            {
                // Missing or empty arrays fall back to one black color. BuildNew recognizes this
                // single black and omits AC.
                ret = new BBColor[] { BBColor.Black };
            }
            return ret;
        }

        /// <summary>
        /// Replaces the held dictionary and returns it. It returns null when there is no annotation
        /// or the annotation has no document, and the previous dictionary is dropped in both cases.
        /// </summary>
        internal PDFDictionary BuildNew()
        {
            m_oDict = null;
            if (m_oAnnotation3D != null)
            {
                if (null == m_oAnnotation3D.Document)
                {
                    return null;
                }

                m_oDict = new PDFDictionary();

                // Members without a subtype name match no case, leaving the new dictionary without
                // a Subtype entry.
                switch (m_eRenderMode)
                {
                    case RenderModeEnum.Solid:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_SOLID);
                        break;
                    case RenderModeEnum.SolidWireframe:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_SOLIDWIREFRAME);
                        break;
                    case RenderModeEnum.Transparent:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_TRANSPARENT);
                        break;
                    case RenderModeEnum.TransparentWireframe:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_TRANSPARENTWIREFRAME);
                        break;
                    case RenderModeEnum.BoundingBox:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_BOUNDINGBOX);
                        break;
                    case RenderModeEnum.TransparentBoundingBox:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_TRANSPARENTBOUNDINGBOX);
                        break;
                    case RenderModeEnum.TransparentBoundingBoxOutline:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_TRANSPARENTBOUNDINGBOXOUTLINE);
                        break;
                    case RenderModeEnum.Wireframe:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_WIREFRAME);
                        break;
                    case RenderModeEnum.ShadedWireframe:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_SHADEWIREFRAME);
                        break;
                    case RenderModeEnum.HiddenWireframe:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_HIDDENWIREFRAME);
                        break;
                    case RenderModeEnum.Vertices:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_VERICES);
                        break;
                    case RenderModeEnum.ShadedVertices:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_SHADEDVERICES);
                        break;
                    case RenderModeEnum.Illustration:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_ILLUSTRATION);
                        break;
                    case RenderModeEnum.SolidOutline:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_SOLIDOUTLINE);
                        break;
                    case RenderModeEnum.ShadedIllustration:
                        m_oDict[KEY_SUBTYPE] = new PDFName(VALUE_SUBTYPE_SHADEDILLUSTRATION);
                        break;
                }

                // AC is skipped when it is null, empty, or exactly the single black that
                // ParseColorArray gives for a missing AC, so reading and then writing keeps AC
                // absent. The comparison uses ToArgb, so alpha takes part in it.
                if (null != m_oAuxiliaryColors && m_oAuxiliaryColors.Length > 0 && (1 < m_oAuxiliaryColors.Length || m_oAuxiliaryColors[0].ToArgb() != BBColor.Black.ToArgb()))
                {
                    // Colors are always written as DeviceRGB, whatever color space they were read
                    // from, with 0-255 channels scaled to 0-1. For example, R 255 gives 1.0 and R
                    // 51 gives 0.2. Alpha is not written.
                    PDFArray arr = new PDFArray();
                    arr.Add(new PDFName("DeviceRGB"));
                    foreach (BBColor col in m_oAuxiliaryColors)
                    {
                        arr.Add(col.R / 255.0f);
                        arr.Add(col.G / 255.0f);
                        arr.Add(col.B / 255.0f);
                    }
                    m_oDict[KEY_AC] = arr;
                }

                // Unlike AC, a single black background is written, since only null means no
                // background.
                if (null != m_oBackgroundColors && m_oBackgroundColors.Length > 0)
                {
                    PDFArray arr = new PDFArray();
                    arr.Add(new PDFName("DeviceRGB"));
                    foreach (BBColor col in m_oBackgroundColors)
                    {
                        arr.Add(col.R / 255.0f);
                        arr.Add(col.G / 255.0f);
                        arr.Add(col.B / 255.0f);
                    }
                    m_oDict[KEY_FC] = arr;
                }

                // The default 0.5 is left out to keep the dictionary minimal. Values outside 0 to
                // 1 are also not written.
                if (m_fOpacityValue != 0.5f && m_fOpacityValue <= 1.0f && m_fOpacityValue >= 0.0f)
                {
                    m_oDict[KEY_O] = new PDFNumberFloat(m_fOpacityValue);
                }

                // Any crease other than the default 45 is written, with no range check.
                if (m_fCreaseValue != 45.0f)
                {
                    m_oDict[KEY_CV] = new PDFNumberFloat(m_fCreaseValue);
                }
            }
            return m_oDict;
        }

        /// <summary>
        /// The setter accepts any member, including those BuildNew has no subtype name for.
        /// </summary>
        public RenderModeEnum RenderModeType
        {
            get { return m_eRenderMode; }
            set { m_eRenderMode = value; }
        }
    }
}
