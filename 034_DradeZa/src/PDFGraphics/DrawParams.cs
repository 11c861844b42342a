using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Forms;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics
{
    public class DrawParams
    {
        /// <summary>
        ///     Should we draw as if dim? Used when comparing documents at arbitrary scales
        ///     where we can't break up the source page into distinct pixles.
        /// </summary>
        public bool Dim;

        /// <summary>
        ///     Should we not clip the output to the display metrics page dimensions? Used when
        ///     comparing documents with dimming where the erasure at the edge of the page due to displaying
        ///     only the center subpixel must be displayed.
        /// </summary>
        public bool NoClip;

        /// <summary>
        ///     Should we turn off any smoothing? Used when comparing documents with dimming to ensure 
        ///     the comparison image is fully filled in.
        /// </summary>
        public bool NoSmoothing;

        /// <summary>
        ///     Should we draw text? Used when comparing to reduce bandwidth of diff areas and increase
        ///     speed of comparison output results.
        /// </summary>
        public bool DrawText = true;

        /// <summary>
        /// Should we draw at a thinner line weight if a lineweight is specified for the page
        /// </summary>
        public bool UseLineWeights = APreferences.Keg.LineWeightsOn;

        public bool DrawPage = true;

        public bool DrawAnnotations = true;

        public bool ShowHyperlinks = true;
        public bool DrawImages = true;

        public bool Draw3DSynchronous;

        /// <summary>
        ///     Color dimmed?
        /// </summary>
        public byte DimValue = 255;

        public bool Initialize = true;
        public bool FirstDraw = true;

        /// <summary>
        /// Should the document or Page overlays be hidden. This refference page overlay
        /// </summary>
        public bool HideHeaderFooter;

        /// <summary>
        /// Any additional rotation to apply at a document level
        /// </summary>
        public int DocRotation;

        public bool OverrideDrawPopups;

        public bool DrawTextSelection;

        public bool DrawSpaces;

        public List<Annotation> AnnotationsToDraw;

        public Dictionary<Annotation3D, Annotation3DDrawState> Annotation3DDrawStates;

        public bool DrawDashPatternStroke = true;

        //draws the image mask of ColorOverridePage in foreground colors 
        public bool ColorOverrideImageOnly;

        //Suppresses page background color drawing for PDF compare
        public bool DrawPageBackgroundsTransparent;

        public BBMatrix PostTransformMatrix = BBMatrix.Identity;

        public IAnnotationDimInfo AnnotationDimInfo;

        public DrawParams()
        {
        }

        internal DrawParams(bool pInitialize)
        {
            this.Initialize = pInitialize;
        }

        /// <summary>
        /// ColorOverride settings other than those listed are not copied; AnnotationsToDraw,
        /// AnnotationDimInfo and Annotation3DDrawStates are shared references.
        /// </summary>
        public DrawParams Clone()
        {
            DrawParams oRet = new DrawParams();
            oRet.Initialize = this.Initialize;
            oRet.Dim = this.Dim;
            oRet.DimValue = this.DimValue;
            oRet.DrawText = this.DrawText;
            oRet.FirstDraw = this.FirstDraw;
            oRet.NoClip = this.NoClip;
            oRet.NoSmoothing = this.NoSmoothing;
            oRet.UseLineWeights = this.UseLineWeights;
            oRet.HideHeaderFooter = this.HideHeaderFooter;
            oRet.DocRotation = this.DocRotation;
            oRet.DrawPage = this.DrawPage;
            oRet.DrawAnnotations = this.DrawAnnotations;
            oRet.OverrideDrawPopups = this.OverrideDrawPopups;
            oRet.DrawTextSelection = this.DrawTextSelection;
            oRet.DrawSpaces = this.DrawSpaces;
            oRet.ShowHyperlinks = this.ShowHyperlinks;
            oRet.AnnotationsToDraw = this.AnnotationsToDraw;
            oRet.DrawImages = this.DrawImages;
            oRet.DrawDashPatternStroke = this.DrawDashPatternStroke;
            oRet.ColorOverrideImageOnly = this.ColorOverrideImageOnly;
            oRet.DrawPageBackgroundsTransparent = this.DrawPageBackgroundsTransparent;
            oRet.AnnotationDimInfo = this.AnnotationDimInfo;
            oRet.PostTransformMatrix = this.PostTransformMatrix;
            oRet.Draw3DSynchronous = this.Draw3DSynchronous;
            oRet.Annotation3DDrawStates = this.Annotation3DDrawStates;
            return oRet;
        }


        public void SetDim(bool pDim, byte pDimValue)
        {
            this.Dim = pDim;
            this.DimValue = pDimValue;
        }

        internal BBColor GetColor(BBColor pColor)
        {
            if (Dim)
            {
                // Luminance is weighted 0.3/0.59/0.11, scaled by DimValue/256, then moved toward
                // white by 255 - DimValue; for mid grey 128 with DimValue 128 this gives 64 + 127
                // = 191.
                int color = ((((int)(pColor.R * 0.3f + pColor.G * 0.59f + pColor.B * 0.11f)) * DimValue) >> 8) + 255 - DimValue;
                return BBColor.FromArgb(color, color, color);
            }
            return pColor;
        }
    }
}
