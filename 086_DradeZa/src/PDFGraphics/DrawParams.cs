/*
 * Mutable bundle of drawing options whose field initializers give the defaults; Clone copies every
 * field into a new instance, and GetColor forwards color requests to the embedded DimParams.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics
{
    public class DrawParams
    {
        public bool Initialize = true;
        /// <summary>
        /// DimParams is a struct, so each instance holds its own copy of the None value.
        /// </summary>
        public DimParams DimParams = DimParams.None;
        public bool DrawText = true;
        public bool FirstDraw = true;
        public bool NoClip;
        public bool NoSmoothing;
        /// <summary>
        /// Read from preferences each time an instance is constructed; Clone overwrites it with the
        /// source's value.
        /// </summary>
        public bool UseLineWeights = APreferences.Keg.LineWeightsOn;
        public bool HideHeaderFooter;
        public int DocRotation = 0;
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
        public Dictionary<Annotation3D, Annotation3DDrawState> Annotation3DDrawStates;
        public bool Draw3DSynchronous;
        public bool ColorOverrideImageOnly;
        public bool DrawPageBackgroundsTransparent = false;
        public bool RemoveTransparentBackground = true;
        public BBMatrix PostTransformMatrix = BBMatrix.Identity;
        public PDFGraphicsTypes.IPDFGraphicsPath ClipPath;
        public Func<object, bool> ContentFilter;
        public bool DrawHiddenDimmed;
        public IAnnotationDimInfo AnnotationDimInfo;
        public bool SkipInitPageGraphics;

        public DrawParams()
        {
        }

        /// <summary>
        /// Field initializers still run for this constructor, so only Initialize differs from the
        /// defaults.
        /// </summary>
        internal DrawParams( bool pInitialize )
        {
            Initialize = pInitialize;
        }

        /// <summary>
        /// Shallow copy: AnnotationsToDraw, Annotation3DDrawStates, ClipPath, ContentFilter and
        /// AnnotationDimInfo are shared with the original, so changes to those objects show in
        /// both. A field added to the class but not here would revert to its default in clones.
        /// </summary>
        public DrawParams Clone()
        {
            return new DrawParams
            {
                Initialize = this.Initialize,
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

        /// <summary>
        /// A DimType with no case in DimParams.GetColor, None included, returns the color
        /// unchanged.
        /// </summary>
        internal BBColor GetColor( BBColor pColor )
        {
            return DimParams.GetColor( pColor );
        }

    }
}
