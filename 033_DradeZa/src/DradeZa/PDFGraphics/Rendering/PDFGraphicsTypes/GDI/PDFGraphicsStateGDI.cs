using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI
{
    /// <summary>
    /// GDI+ implementation of PDF graphics state
    /// </summary>
    public class PDFGraphicsStateGDI : IPDFGraphicsState
    {
        private Matrix ATransform;
        private IPDFClipPath AClipPath;
        private BlendModeEnum APDFBlendMode;
        private byte[] ASMaskData;
        private Color AFillColor;
        private Color AStrokeColor;
        private byte AStrokeAlpha;
        private byte AFillAlpha;

        private float AStrokeWidth;
        private float ADashOffset;
        private float AStrokeMiterLimit;
        private PDFLineCap AStrokeLineCap;
        private PDFLineJoin AStrokeLineJoin;
        private PDFDashStyle AStrokeDashStyle;
        private float[] AStrokeDashPattern;
        private GSCloneEnum ACloneOptions;
        private float ANonDashedLineWidth;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPDFGraphics">A GDI+ graphics object</param>
        public PDFGraphicsStateGDI(APDFGraphics pPDFGraphics)
        {
            this.Initialize(pPDFGraphics);
        }

        /// <summary>
        /// Private constructor to clone an existing state.
        /// </summary>
        /// <param name="pCopy">State to clone from</param>
        /// <param name="pCloneEnum">Clone option</param>
        private PDFGraphicsStateGDI(PDFGraphicsStateGDI pCopy, GSCloneEnum pCloneEnum)
        {
            // Value fields are copied as they are; the dash pattern and soft mask arrays are
            // shared with the source state, not duplicated.
            this.ACloneOptions = pCloneEnum;
            this.AFillAlpha = pCopy.AFillAlpha;
            this.AStrokeAlpha = pCopy.AStrokeAlpha;
            this.APDFBlendMode = pCopy.APDFBlendMode;
            this.ASMaskData = pCopy.ASMaskData;
            this.ANonDashedLineWidth = pCopy.ANonDashedLineWidth;
            this.AFillColor = pCopy.AFillColor;
            this.AStrokeColor = pCopy.AStrokeColor;
            this.AStrokeWidth = pCopy.AStrokeWidth;
            this.AStrokeLineCap = pCopy.AStrokeLineCap;
            this.AStrokeLineJoin = pCopy.AStrokeLineJoin;
            this.AStrokeMiterLimit = pCopy.AStrokeMiterLimit;
            this.ADashOffset = pCopy.ADashOffset;
            this.AStrokeDashPattern = pCopy.AStrokeDashPattern;
            this.AStrokeDashStyle = pCopy.AStrokeDashStyle;
            // Only the four Matrix and Full options get their own copies of the transform and clip
            // path. MatrixValue, and any other option, leaves both null, so such a clone cannot be
            // passed to Apply with pUpdateGraphics true.
            switch (pCloneEnum)
            {
                case GSCloneEnum.Matrix:                                    // clone Transform and ClipPath
                case GSCloneEnum.MatrixwText:                               // clone Transform and ClipPath
                case GSCloneEnum.Full:                                      // clone Transform and ClipPath
                case GSCloneEnum.FullwText:                                 // clone Transform and ClipPath
                    this.AClipPath = pCopy.AClipPath.Clone();
                    this.ATransform = pCopy.ATransform.Clone();
                    break;

                case GSCloneEnum.MatrixValue:                               // clone only specific values                                            
                    break;
            }
        }

        /// <summary>
        /// Clone this state.
        /// </summary>
        /// <param name="pCloneEnum">Clone option</param>
        public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
        {
            return new PDFGraphicsStateGDI(this, pCloneEnum);
        }

        /// <summary>
        /// Dispose to ensure clip path gets disposed.
        /// </summary>
        public void Dispose()
        {
            this.DisposeClipCM();
        }

        #region IPDFGraphicsState Members

        /// <summary>
        /// Sets some default initial values.
        /// </summary>
        public void Initialize(APDFGraphics pPDFGraphics)
        { 
            // set some defaults

            this.AFillColor = Color.Black;
            this.AStrokeColor = Color.Black;
            
            this.AFillAlpha = 255;
            this.AStrokeAlpha = 255;

            this.AStrokeWidth = 1.0f;
            this.AStrokeLineCap = PDFLineCap.Butt;
            this.AStrokeLineJoin = PDFLineJoin.Miter;
            this.AStrokeMiterLimit = 10.0f;
            this.ADashOffset = 0.0f;
            this.AStrokeDashPattern = null;
            this.AStrokeDashStyle = PDFDashStyle.Solid;

            // A new Matrix is the identity transform.
            this.ATransform = new Matrix();

            // The clip path comes from the graphics so that it matches the renderer in use; this
            // state owns it and disposes it later.
            this.AClipPath = pPDFGraphics.CreateClipPath();

            // separable blend mode
            this.APDFBlendMode = BlendModeEnum.Normal;
            this.ASMaskData = null;

            this.ACloneOptions = GSCloneEnum.Full;
            // -1 marks "no saved width"; NonDashedLineWidthRestore checks for this value.
            this.ANonDashedLineWidth = -1.0f;
        }

        /// <summary>
        /// Save clipping path and cm for later use (i.e. when a text clip is applied)
        /// </summary>
        /// <param name="pGraphics">Graphics to take the transform and clip path from</param>
        public void SetClipCM(APDFGraphics pGraphics)
        {
            // The old clip path is disposed before it is replaced. The old transform is only
            // dropped, not disposed.
            if (this.AClipPath != null)
            {
                this.AClipPath.Dispose();
            }

            // Both values are taken from the graphics as returned; after this the state disposes
            // the clip path it now holds.
            this.ATransform = pGraphics.Transform;
            this.AClipPath = pGraphics.ClipPath;
        }

        /// <summary>
        /// Dispose of clip path - Used when exiting a text clip
        /// </summary>
        public void DisposeClipCM()
        {
            if (this.AClipPath != null)
            {
                this.AClipPath.Dispose();
            }

            // Clearing the field makes a second call harmless, so Dispose may follow
            // DisposeClipCM.
            this.AClipPath = null;
        }

        /// <summary>
        /// Clip path for text, shading, and form.
        /// The returned object should be disposed.
        /// </summary>
        public IPDFClipPath ClipPath
        {
            get
            {
                return this.AClipPath;
            }
            set
            {
                this.AClipPath = value;
            }
        }

        /// <summary>
        /// Matrix for Text, Shading, and Form
        /// </summary>
        public Matrix CM
        {
            get
            {
                return this.ATransform;
            }
            set
            {
                this.ATransform = value;
            }
        }

        /// <summary>
        /// Blend mode
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get
            {
                return this.APDFBlendMode;
            }
            set
            {
                this.APDFBlendMode = value;
            }
        }

        /// <summary>
        /// A value indicating whether or not the blend mode is set to Normal
        /// </summary>
        public bool IsBlendModeNormal
        {
            get
            {
                // Any soft mask makes the state count as non-normal, whatever blend mode is set.
                if (this.ASMaskData != null)
                {
                    return false;
                }

                // When the BlendModes preference is off, every blend mode is treated as Normal.
                return !PreferenceKeg.BlendModes || this.APDFBlendMode == BlendModeEnum.Normal;
            }
        }

        /// <summary>
        /// Opacity for non-stroking operations(Fill). Used with transparencies
        /// Value should be between 0 and 255
        /// </summary>
        public int FillOpacity
        {
            get
            {
                return this.AFillAlpha;
            }
            set
            {
                // Out-of-range values are clamped, not rejected; for example 300 becomes 255 and
                // -5 becomes 0.
                if (value < 0)
                {
                    this.AFillAlpha = 0;
                }
                else if (value > 255)
                {
                    this.AFillAlpha = 255;
                }
                else
                {
                    this.AFillAlpha = (byte)value;
                }

                // The alpha is written back into the fill colour so the colour always carries the
                // current opacity.
                this.AFillColor = Color.FromArgb(this.AFillAlpha, this.AFillColor);
            }
        }

        /// <summary>
        /// Opacity for stroking operations. Used with transparencies
        /// Value should be between 0.0 and 255.0
        /// </summary>
        public int StrokeOpacity
        {
            get
            {
                return this.AStrokeAlpha;
            }
            set
            {
                if (value < 0)
                {
                    this.AStrokeAlpha = 0;
                }
                else if (value > 255)
                {
                    this.AStrokeAlpha = 255;
                }
                else
                {
                    this.AStrokeAlpha = (byte)value;
                }

                // The clamped alpha is also written back into the stroke colour, as for fill.
                this.AStrokeColor = Color.FromArgb(this.AStrokeAlpha, this.AStrokeColor);
            }
        }

        /// <summary>
        /// The transparency mask constructed from a PDFTransparencyGroup XObject's alpha or luminosity value
        /// <see cref="PDFTransparencyGroupLumToGDI.GetSoftMaskData"/>
        /// </summary>
        public byte[] SMaskData
        {
            get
            {
                return this.ASMaskData;
            }
            set
            {
                this.ASMaskData = value;
            }
        }

        /// <summary>
        /// RGB color for non-stroking operations
        /// </summary>
        public Color FillColor
        {
            get
            {
                return this.AFillColor;
            }
            set
            {
                // The RGB comes from the value, but its own alpha is replaced by the current fill
                // alpha.
                this.AFillColor = Color.FromArgb(this.AFillAlpha, value);
            }
        }

        /// <summary>
        /// RGB color for stroking operations
        /// </summary>
        public Color StrokeColor
        {
            get
            {
                return this.AStrokeColor;
            }
            set
            {
                // The alpha of the value is ignored; the stroke colour always takes the current
                // stroke alpha.
                this.AStrokeColor = Color.FromArgb(this.AStrokeAlpha, value);
            }
        }

        /// <summary>
        /// Width of the stroking operations
        /// </summary>
        public float StrokeWidth
        {
            get
            {
                return this.AStrokeWidth;
            }
            set
            {
                this.AStrokeWidth = value;
            }
        }

        /// <summary>
        /// Thickness at which GDI+ changes a mitered join to a bevelled join
        /// Value should be greater than 1.0;
        /// </summary>
        public float StrokeMiterLimit
        {
            get
            {
                return this.AStrokeMiterLimit;
            }
            set
            {
                this.AStrokeMiterLimit = value;
            }
        }

        /// <summary>
        /// Stroke line cap.
        /// </summary>
        public PDFLineCap StrokeLineCap
        {
            get
            {
                return this.AStrokeLineCap;
            }
            set
            {
                this.AStrokeLineCap = value;
            }
        }

        /// <summary>
        /// Stroke line join.
        /// </summary>
        public PDFLineJoin StrokeLineJoin
        {
            get
            {
                return this.AStrokeLineJoin;
            }
            set
            {
                this.AStrokeLineJoin = value;
            }
        }

        /// <summary>
        /// Stroke dash style.
        /// </summary>
        public PDFDashStyle StrokeDashStyle
        {
            get
            {
                return this.AStrokeDashStyle;
            }
            set
            {
                this.AStrokeDashStyle = value;

                // BB-7511 any time you set it to be a solid, we need to make sure that no offset or pattern is being enforced.
                if (value == PDFDashStyle.Solid)
                {
                    this.AStrokeDashPattern = null;
                    this.ADashOffset = 0.0f;
                }
            }
        }

        /// <summary>
        /// The value a dash pattern starts from.
        /// </summary>
        public float StrokeDashOffset 
        { 
            get
            {
                return this.ADashOffset;
            }
            set
            {
                this.ADashOffset = value;
            }
        }

        /// <summary>
        /// Dash pattern of the stroking operations
        /// </summary>
        public float[] StrokeDashPattern 
        { 
            get
            {
                return this.AStrokeDashPattern;
            }
            set
            {
                this.AStrokeDashPattern = value;
            }
        }

        #endregion

        /// <summary>
        /// Save the non-dashed line width for use with tagged pdfs.
        /// </summary>
        public void NonDashedLineWidthSave()
        {
            // Overwrites any width saved earlier; only one level is kept.
            this.ANonDashedLineWidth = this.AStrokeWidth;
        }

        /// <summary>
        /// Restore a non-dashed line width as the current line width.
        /// </summary>
        public void NonDashedLineWidthRestore()
        {
            // Restores only when a width was saved, then clears the slot so a second restore has
            // no effect.
            if (this.ANonDashedLineWidth != -1)
            {
                this.AStrokeWidth = this.ANonDashedLineWidth;
                this.ANonDashedLineWidth = -1;
            }
        }

        /// <summary>
        /// Throw out a saved non-dashed line width. Isn't used in the current workflow.
        /// </summary>
        public void NonDashedLineWidthReset()
        {
            this.ANonDashedLineWidth = -1;
        }

        /// <summary>
        /// Apply the current state to the given graphics
        /// This includes a fill brush and stroking pen.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics to apply to.</param>
        /// <param name="pUpdateGraphics">Whether to update CM and ClipPath in graphics object</param>
        /// <param name="pBrush">Fill brush</param>
        /// <param name="pPen">Stroking Pen</param>
        public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
        {
            // The miter limit and line join are not passed to the pen here.
            pBrush.Color = this.AFillColor;

            pPen.Color = this.AStrokeColor;
            pPen.Width = this.AStrokeWidth;
            pPen.StrokeLineCap = this.AStrokeLineCap;
            pPen.DashStyle = this.AStrokeDashStyle;
            // A null pattern leaves whatever pattern the pen already has.
            if (this.AStrokeDashPattern != null)
            {
                pPen.DashPattern = this.AStrokeDashPattern; 
            }
            pPen.DashOffset = ADashOffset;

            if (pUpdateGraphics)
            {
                // The clip is reset before the transform is set, and a clone of the clip path is
                // handed over so this state keeps its own copy.
                pPDFGraphics.ResetClip();
                pPDFGraphics.Transform = this.ATransform;
                pPDFGraphics.ClipPath = this.AClipPath.Clone();
            }
        }


        /// <summary>
        /// A value indicating whether or not the blend mode OR the alphas are different between the two states (ignoring stroke and fill colors)
        /// </summary>
        /// <param name="pOther">The state to compare this state to</param>
        public bool CompareTransparency(IPDFGraphicsState pOther)
        {
            // Despite its name, this returns true when the states differ, not when they match.
            return this.BlendMode != pOther.BlendMode || this.FillOpacity != pOther.FillOpacity || this.StrokeOpacity != pOther.StrokeOpacity;
        }
    }
}
