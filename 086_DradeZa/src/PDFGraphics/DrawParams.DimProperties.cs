using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics
{

    /// <summary>
    /// Options for one page draw; Clone gives a new instance that can be changed without affecting
    /// the source.
    /// </summary>
    public class DrawParams
    {
        public bool Initialize = true;

        public DimParams DimParams = DimParams.None;
        /// <summary>The older flag and grey value (as 034's DrawParams had them), kept as a view of DimParams: value based grey.</summary>
        public bool Dim { get => !DimParams.IsNone; set { if (!value) DimParams = DimParams.None; else if (DimParams.IsNone) DimParams = new DimParams { DimType = DimType.ValueBased, Value = 255 }; } }
        public byte DimValue { get => DimParams.Value; set => DimParams.Value = value; }

        public bool DrawText = true;

        public bool FirstDraw = true;

        public bool NoClip;
        public bool NoSmoothing = false;
        /// <summary>
        /// Read from preferences each time an instance is built, so later preference changes reach
        /// only new instances.
        /// </summary>
        public bool UseLineWeights = APreferences.Keg.LineWeightsOn;

        public bool HideHeaderFooter;

        public int DocRotation;

        public bool DrawPage = true;

        public bool DrawAnnotations = true;

        public bool OverrideDrawPopups;

        public bool DrawTextSelection;

        public bool DrawSpaces;

        public bool ShowHyperlinks = true;

        public List<Annotation> AnnotationsToDraw;

        public bool DrawImages = true;

        public bool DrawDashPatternStroke = true;

        public bool CanPaintBackground = true;

        public bool RemoveTransparentBackground = true;

        public BBMatrix PostTransformMatrix = BBMatrix.Identity;

        public Dictionary<Annotation3D, DradeZa.Annotations.DrawInfo.Annotation3DDrawState> Annotation3DDrawStates;

        public bool Draw3DSynchronous = false;

        public bool ColorOverrideImageOnly = false;

        public bool DrawPageBackgroundsTransparent = false;

        public IPDFGraphicsPath ClipPath = null;

        public Func<object, bool> ContentFilter = null;

        public bool DrawHiddenDimmed = false;

        public IAnnotationDimInfo AnnotationDimInfo;

        /// <summary>
        /// Don't use this to initialize page graphics after drawing has already occurred, because drawing will break.
        /// This is intended to allow users to reset the state of the drawing device between multiple operations while using the same thread/canvas level object.
        /// </summary>
        public bool SkipInitPageGraphics = false;

        public DrawParams()
        {
        }

        /// <summary>
        /// Lets internal callers skip initialization without setting the field afterwards.
        /// </summary>
        internal DrawParams(bool pInitialize)
        {
            Initialize = pInitialize;
        }

        /// <summary>
        /// Params for a page render.
        /// </summary>
        /// <param name="pDim">True to dim the page.</param>
        /// <param name="pNoClip">True to draw without clipping to the crop box.</param>
        /// <param name="pNoSmoothing">True if SmoothingMode should be set to None (thumbnails and the like).</param>
        public static DrawParams Page(bool pDim, bool pNoClip, bool pNoSmoothing)
        {
            return new DrawParams { Dim = pDim, NoClip = pNoClip, NoSmoothing = pNoSmoothing };
        }

        public DrawParams Clone()
        {
            // Reference fields such as AnnotationsToDraw, ClipPath and ContentFilter are shared
            // with the source, not duplicated.
            return new DrawParams()
            {
                Initialize = Initialize,
                DimParams = DimParams,
                DrawText = DrawText,
                FirstDraw = FirstDraw,
                NoClip = NoClip,
                NoSmoothing = NoSmoothing,
                UseLineWeights = UseLineWeights,
                HideHeaderFooter = HideHeaderFooter,
                DocRotation = DocRotation,
                DrawPage = DrawPage,
                DrawAnnotations = DrawAnnotations,
                OverrideDrawPopups = OverrideDrawPopups,
                DrawTextSelection = DrawTextSelection,
                DrawSpaces = DrawSpaces,
                ShowHyperlinks = ShowHyperlinks,
                AnnotationsToDraw = AnnotationsToDraw,
                DrawImages = DrawImages,
                DrawDashPatternStroke = DrawDashPatternStroke,
                CanPaintBackground = CanPaintBackground,
                ColorOverrideImageOnly = ColorOverrideImageOnly,
                DrawPageBackgroundsTransparent = DrawPageBackgroundsTransparent,
                RemoveTransparentBackground = RemoveTransparentBackground,
                AnnotationDimInfo = AnnotationDimInfo,
                ClipPath = ClipPath,
                SkipInitPageGraphics = SkipInitPageGraphics,
                ContentFilter = ContentFilter,
                PostTransformMatrix = PostTransformMatrix,
                DrawHiddenDimmed = DrawHiddenDimmed,
                Draw3DSynchronous = Draw3DSynchronous,
                Annotation3DDrawStates = Annotation3DDrawStates
            };
        }

        internal BBColor GetColor(BBColor pColor) => DimParams.GetColor(pColor);

        /// <summary>
        /// The older dim pair (034's DrawParams.SetDim): a dimmed draw maps luminance as
        /// ((lum * value) >> 8) + 255 - value, which is DimType.ValueBased; no dim is DimParams.None.
        /// </summary>
        public void SetDim(bool pDim, byte pDimValue)
        {
            DimParams = pDim ? new DimParams { DimType = DimType.ValueBased, Value = pDimValue } : DimParams.None;
        }
    }
}
