using DradeZa.Annotations;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using System.Collections.Generic;
using System.Drawing;

namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// Determines how a 3D model is drawn in the scene associated with this view
    /// </summary>
    public class RenderMode3D
    {
        /// <summary>
        /// Determines how a 3D model is drawn in the scene associated with this view
        /// </summary>
        public enum RenderModeEnum : byte
        {
            None,
            /// <summary>
            /// Draw solid surfaces
            /// </summary>
            Solid,
            /// <summary>
            /// Draw solid surfaces and then draw polyline edges over
            /// </summary>
            SolidWireframe,
            /// <summary>
            /// Draw translucent surfaces
            /// </summary>
            Transparent,
            /// <summary>
            /// Draw translucent surfaces and draw polyline edges over
            /// </summary>
            TransparentWireframe,
            /// <summary>
            /// Draw bounding box polylines
            /// </summary>
            BoundingBox,
            /// <summary>
            /// Draw translucent bounding box surfaces
            /// </summary>
            TransparentBoundingBox,
            TransparentBoundingBoxOutline,
            /// <summary>
            /// Draw edges between vertices
            /// </summary>
            Wireframe,
            /// <summary>
            /// Draw vertices and edges, applying Illustration shading
            /// </summary>
            ShadedWireframe,
            /// <summary>
            /// Draw edges between vertices with hidden edge removal
            /// </summary>
            HiddenWireframe,
            /// <summary>
            /// Draw points for each defining vertex
            /// </summary>
            Vertices,
            ShadedVertices,
            /// <summary>
            /// Render model with illustration shading techniques
            /// </summary>
            Illustration,
            /// <summary>
            /// Draw polyline edges around solid surface areas
            /// </summary>
            SolidOutline,
            /// <summary>
            /// Render with shading techniques based on direction of surfaces
            /// </summary>
            ShadedIllustration,
        }
        /// <summary>
        /// 3D Annotation owning this renderMode
        /// </summary>
        Annotation3D m3Dannot;
        /// <summary>
        /// dictionary backing this annotation.  At this point it should really exist
        /// </summary>
        PDFDictionary mdictRenderMode3D;
        /// <summary>
        /// The type of render being applied to the 3D model
        /// </summary>
        RenderModeEnum mRenderModeType;
        /// <summary>
        /// Edge highlight colors to use when rendering
        /// </summary>
        Color[] ar3HighlightColors;
        /// <summary>
        /// Albedo colors for vertices in rendering process
        /// </summary>
        Color[] ar3FaceColorComponents;
        /// <summary>
        /// The translucency
        /// </summary>
        float fOpacity;
        /// <summary>
        /// The critical angle to use with some RenderModes
        /// </summary>
        float mfCriticalValue;

        /// <summary>
        /// Colors used for the faces of the model when rendering.
        /// </summary>
        public IReadOnlyList<Color> BackgroundColors { get { return ar3FaceColorComponents; } }

        /// <summary>
        /// Constructor must be called with an annotation
        /// </summary>
        /// <param name="pAnnotation3D"></param>
        public RenderMode3D(Annotation3D pAnnotation3D)
        {
            m3Dannot = pAnnotation3D;
            // These defaults are the values ValuesToDict treats as implied. Changing them here
            // means changing the comparisons there too.
            mRenderModeType = RenderModeEnum.Solid;
            ar3HighlightColors = null;
            ar3FaceColorComponents = null;
            fOpacity = 0.5F;
            mfCriticalValue = 45;
        }

        /// <summary>
        /// Internal constructor passing in a render mode dictionary
        /// </summary>
        /// <param name="pAnnotation3D"></param>
        /// <param name="pDict"></param>
        internal RenderMode3D(Annotation3D pAnnotation3D, PDFDictionary pDict)
            :this(pAnnotation3D)
        {
            // Kept so that cloneOnAnnot can pass the source dictionary along.
            mdictRenderMode3D = pDict;
            // Runs after the chained constructor, so any entry the dictionary lacks keeps these
            // defaults.
            NULLdictToValues(pDict);
        }

        /// <summary>
        /// Creates a new instance of this renderMode suitable for a different 3D Annotation
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        internal RenderMode3D cloneOnAnnot(Annotation3D a)
        {
            // Starting from the public constructor sets the owner to the target annotation before
            // the state is copied across.
            RenderMode3D r3 = new RenderMode3D(a);
            r3.mRenderModeType = mRenderModeType;
            // The colour arrays are shared by reference with this instance, not copied, so
            // changing an element through one object is seen by the other.
            r3.ar3HighlightColors = ar3HighlightColors;
            r3.ar3FaceColorComponents = ar3FaceColorComponents;
            r3.fOpacity = fOpacity;
            r3.mfCriticalValue = mfCriticalValue;
            // The same annotation can keep the same dictionary object. A different annotation gets
            // its own clone, so the two annotations do not share one backing dictionary.
            if (m3Dannot == a)
                r3.mdictRenderMode3D = mdictRenderMode3D;
            else {
                if (mdictRenderMode3D != null)
                    r3.mdictRenderMode3D = mdictRenderMode3D.Clone() as PDFDictionary;
            }
            return r3;
        }

        /// <summary>
        /// Extracts settings from a RenderMode3D dictionary
        /// </summary>
        /// <param name="pDictRenderMode"></param>
        void NULLdictToValues(PDFDictionary pDictRenderMode)
        {
            // Without a dictionary, an annotation or that annotation's document, every field keeps
            // the constructor defaults.
            if (pDictRenderMode != null && m3Dannot != null) {
                Document doc = m3Dannot.Document;
                if (doc != null) {
                    PDFName pName = doc.xRefTable.resolve(pDictRenderMode["Subtype"]) as PDFName;
                    // A Subtype name not listed here leaves the render mode at the constructor
                    // default, Solid.
                    switch (pName?.Value) {
                        case "Solid":
                            mRenderModeType = RenderModeEnum.Solid;
                            break;
                        case "SolidWireframe":
                            mRenderModeType = RenderModeEnum.SolidWireframe;
                            break;
                        case "SolidOutline":
                            mRenderModeType = RenderModeEnum.SolidOutline;
                            break;
                        case "Transparent":
                            mRenderModeType = RenderModeEnum.Transparent;
                            break;
                        case "TransparentBoundingBox":
                            mRenderModeType = RenderModeEnum.TransparentBoundingBox;
                            break;
                        case "TransparentBoundingBoxOutline":
                            mRenderModeType = RenderModeEnum.TransparentBoundingBoxOutline;
                            break;
                        case "TransparentWireframe":
                            mRenderModeType = RenderModeEnum.TransparentWireframe;
                            break;
                        case "BoundingBox":
                            mRenderModeType = RenderModeEnum.BoundingBox;
                            break;
                        case "Vertices":
                            mRenderModeType = RenderModeEnum.Vertices;
                            break;
                        case "Wireframe":
                            mRenderModeType = RenderModeEnum.Wireframe;
                            break;
                        case "HiddenWireframe":
                            mRenderModeType = RenderModeEnum.HiddenWireframe;
                            break;
                        case "ShadedWireframe":
                            mRenderModeType = RenderModeEnum.ShadedWireframe;
                            break;
                        case "ShadedVertices":
                            mRenderModeType = RenderModeEnum.ShadedVertices;
                            break;
                        case "ShadedIllustration":
                            mRenderModeType = RenderModeEnum.ShadedIllustration;
                            break;
                        case "Illustration":
                            mRenderModeType = RenderModeEnum.Illustration;
                            break;
                    }
                    // AC is always assigned here, so after reading, the highlight colours are
                    // never null, at worst a single black.
                    ar3HighlightColors = getRealRGBObject(doc, pDictRenderMode, "AC");

                    // Unlike AC, a missing FC leaves the face colours null instead of defaulting
                    // to black, so ValuesToDict writes no FC for it.
                    PDFArray pArr = doc.xRefTable.resolve(pDictRenderMode["FC"]) as PDFArray;
                    if (pArr == null)
                        ar3FaceColorComponents = null;
                    else {
                        ar3FaceColorComponents = getRealRGBObject(doc, pDictRenderMode, "FC");
                    }

                    PDFNumber pNumber = doc.xRefTable.resolve(pDictRenderMode["O"]) as PDFNumber;
                    // Opacity and critical angle are only overwritten when present as numbers,
                    // otherwise the defaults 0.5 and 45 remain.
                    if (pNumber != null)
                        fOpacity = pNumber.ValueFloat;
                    PDFNumber pCritAngle = doc.xRefTable.resolve(pDictRenderMode["CV"]) as PDFNumber;
                    if (pCritAngle != null)
                        mfCriticalValue = pCritAngle.ValueFloat;
                }
            }
        }

        /// <summary>
        /// Reads a colour array stored as a colour space name followed by flat component triples.
        /// For example [/DeviceRGB 1 0 0 0 0 1] has length 7, giving 7 / 3 = 2 colours: red, then
        /// blue. When the entry is missing or empty, the result is a single black colour rather
        /// than null, so callers always get at least one element.
        /// </summary>
        internal static Color[] getRealRGBObject(Document pDoc, PDFDictionary pDict, string pPropertyName)
        {
            Color[] mrgbColors = null;
            PDFArray pArr = pDoc.xRefTable.resolve(pDict[pPropertyName]) as PDFArray;
            if (pArr != null && pArr.Length>0) {
                PDFName pSpaceName = pDoc.xRefTable.resolve(pArr[0]) as PDFName;
                // A first element that is not a name falls back to DeviceRGB. The slot it occupies
                // is still skipped, because the loop below starts at index 1.
                if (pSpaceName == null)
                    pSpaceName = new PDFName("DeviceRGB", false);
                AColorSpace space = AColorSpace.FromPDFName(pDoc, null, pSpaceName);
                // Integer division sizes the result from the whole array, including the name slot.
                // Trailing components that do not complete a triple are never converted.
                mrgbColors = new Color[pArr.Length / 3];
                float[] components = new float[3];
                for (int i = 1; i < pArr.Length; i++) {
                    PDFNumber num = pDoc.xRefTable.resolve(pArr[i]) as PDFNumber;
                    // Stops at the first non-number. Colours already parsed are kept, and the
                    // remaining slots keep the default Color value.
                    if (num == null)
                        break;  //invalid color
                    components[(i - 1) % 3] = num.ValueFloat;
                    // A colour is emitted only after its third component, so indices 1 to 3 fill
                    // colour 0, indices 4 to 6 fill colour 1, and so on.
                    if (i % 3 == 0)
                        mrgbColors[(i - 1) / 3] = space.ParseColor(components);
                }
            }
            else
                mrgbColors = new Color[1] { Color.Black };
            // Null only when the array has entries whose count makes no colour, for example
            // [/DeviceRGB 1 0], where 3 / 3 = 1 slot exists but stays at its default. Otherwise
            // the array always holds at least one element.
            return mrgbColors;
        }

        /// <summary>
        /// Updates the RenderMode3D dictionary object with the present state variables.
        /// </summary>
        /// <returns></returns>
        internal PDFDictionary ValuesToDict()
        {
            // Each call builds a new dictionary and drops any previous one. It yields null when
            // there is no owning annotation or that annotation has no document.
            mdictRenderMode3D = null;
            if (m3Dannot != null) {
                Document doc = m3Dannot.Document;
                if (doc == null) return null;
                mdictRenderMode3D = new PDFDictionary();
                // None has no case here, so a dictionary built for it carries no Subtype entry.
                switch (mRenderModeType) {
                    case RenderModeEnum.Solid:
                        mdictRenderMode3D["Subtype"] = new PDFName("Solid", false);
                        break;
                    case RenderModeEnum.SolidWireframe:
                        mdictRenderMode3D["Subtype"] = new PDFName("SolidWireframe", false);
                        break;
                    case RenderModeEnum.Transparent:
                        mdictRenderMode3D["Subtype"] = new PDFName("Transparent", false);
                        break;
                    case RenderModeEnum.TransparentWireframe:
                        mdictRenderMode3D["Subtype"] = new PDFName("TransparentWireframe", false);
                        break;
                    case RenderModeEnum.BoundingBox:
                        mdictRenderMode3D["Subtype"] = new PDFName("BoundingBox", false);
                        break;
                    case RenderModeEnum.TransparentBoundingBox:
                        mdictRenderMode3D["Subtype"] = new PDFName("TransparentBoundingBox", false);
                        break;
                    case RenderModeEnum.TransparentBoundingBoxOutline:
                        mdictRenderMode3D["Subtype"] = new PDFName("TransparentBoundingBoxOutline", false);
                        break;
                    case RenderModeEnum.Wireframe:
                        mdictRenderMode3D["Subtype"] = new PDFName("Wireframe", false);
                        break;
                    case RenderModeEnum.ShadedWireframe:
                        mdictRenderMode3D["Subtype"] = new PDFName("ShadedWireframe", false);
                        break;
                    case RenderModeEnum.HiddenWireframe:
                        mdictRenderMode3D["Subtype"] = new PDFName("HiddenWireframe", false);
                        break;
                    case RenderModeEnum.Vertices:
                        mdictRenderMode3D["Subtype"] = new PDFName("Vertices", false);
                        break;
                    case RenderModeEnum.ShadedVertices:
                        mdictRenderMode3D["Subtype"] = new PDFName("ShadedVertices", false);
                        break;
                    case RenderModeEnum.Illustration:
                        mdictRenderMode3D["Subtype"] = new PDFName("Illustration", false);
                        break;
                    case RenderModeEnum.SolidOutline:
                        mdictRenderMode3D["Subtype"] = new PDFName("SolidOutline", false);
                        break;
                    case RenderModeEnum.ShadedIllustration:
                        mdictRenderMode3D["Subtype"] = new PDFName("ShadedIllustration", false);
                        break;
                }
                if (ar3HighlightColors != null && ar3HighlightColors.Length > 0) {
                    PDFArray highlightColorsArr;
                    // A lone black highlight is left out of the dictionary because reading a
                    // missing AC entry yields exactly that single black colour. The round trip is
                    // unchanged and the output stays smaller.
                    if (ar3HighlightColors.Length > 1
                        || ar3HighlightColors[0].ToArgb() != Color.Black.ToArgb()) {
                        highlightColorsArr = new PDFArray();
                        highlightColorsArr.Add(new PDFName("DeviceRGB", false));
                        foreach (var clr in ar3HighlightColors) {
                            highlightColorsArr.Add(clr.R / 255.0F);
                            highlightColorsArr.Add(clr.G / 255.0F);
                            highlightColorsArr.Add(clr.B / 255.0F);
                        }
                        mdictRenderMode3D["AC"] = highlightColorsArr;
                    }
                }

                if (ar3FaceColorComponents != null && ar3FaceColorComponents.Length>0) {
                    PDFArray faceColorsArr = new PDFArray();
                    faceColorsArr.Add(new PDFName("DeviceRGB", false));
                    foreach (var clr in ar3FaceColorComponents) {
                        faceColorsArr.Add(clr.R / 255.0F);
                        faceColorsArr.Add(clr.G / 255.0F);
                        faceColorsArr.Add(clr.B / 255.0F);
                    }
                    mdictRenderMode3D["FC"] = faceColorsArr;
                }
                // 0.5 is the constructor default, so it is omitted. Values above 1, or below
                // 0, are not written either.
                if(fOpacity!=0.5F && fOpacity<=1 && fOpacity >= 0)
                    mdictRenderMode3D["O"] = new PDFNumber(fOpacity);
                // 45 is the constructor default critical value and is omitted for the same reason.
                if(mfCriticalValue!=45)
                    mdictRenderMode3D["CV"] = new PDFNumber(mfCriticalValue);
            }
            return mdictRenderMode3D;
        }

        /// <summary>
        /// The rendering method determines how the scene is drawn including what surfaces
        /// are drawn and in what colors or patterns.  It also determines the opacity of
        /// surfaces.
        /// </summary>
        public RenderModeEnum RenderModeType { get { return mRenderModeType; } set { mRenderModeType = value; } }
    }
}
