using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using SkiaSharp;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    /// <summary>
    /// This is the skia counterpart of <see cref="DradeZa.PDFGraphics.Windows.PDFGraphicsWindows.PDFGraphicsStateC"/>.
    /// </summary>
    public class PDFGraphicsStateSk : IPDFGraphicsState
    {
        /// <summary>
        /// Style of line ends drawn with the pen.
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineCap _strokeLineCap;

        /// <summary>
        /// Style of corner geometry of lines drawn with the pen.
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineJoin _strokeLineJoin;

        /// <summary>
        /// Blend Mode
        /// </summary>
        private BlendModeEnum _blendMode;

        /// <summary>
        /// Exported color value to use when filling paths.
        /// </summary>
        private Mirilix.Core.Graphics.BBColor _fillColor;

        /// <summary>
        /// The opacity used to color use in FillColor
        /// </summary>
        private int _fillOpacity;

        /// <summary>
        /// Luminosity Soft Mask, stored as an image with 8 bit pixels.
        /// </summary>
        private byte[] _sMaskData;

        /// <summary>
        /// Exported Pen instance
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen _strokePen = new PDFPenSk(

           Mirilix.Core.Graphics.BBColor.Black, //pColor
           1f //pDiaX
           );

        /// <summary>
        /// The opacity used to color use in StrokeColor
        /// </summary>
        private int _strokeOpacity;

        /// <summary>
        /// The stroke color of the pen, set from inside the display since the alpha channel is reserved for to the strokeOpacity instead.
        /// This should never be set directly without changing the opacity value as well.
        /// </summary>
        private Mirilix.Core.Graphics.BBColor _strokeColor;

        /// <summary>
        /// The offset in the dash pattern at which the stroke starts.
        /// </summary>
        private float _strokeDashOffset;

        /// <summary>
        /// Stroked line dash pattern copied from pdf
        /// </summary>
        private float[] _strokeDashPattern;

        /// <summary>
        /// Simple or non-simple dash style
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFDashStyle _strokeDashStyle;

        /// <summary>
        /// The limit on how pointy mitered lines become
        /// </summary>
        private float _strokeMiterLimit;

        /// <summary>
        /// The width to stroke with a pen
        /// </summary>
        private float _strokeWidth;

        /// <summary>
        /// Minimum stroke width
        /// </summary>
        private float _strokeMinWidth;

        /// <summary>
        /// Width of thin line which when defined supersedes the width defined in the Stroke Pen.
        /// </summary>
        private float _nonDashedLineWidth;

        /// <summary>
        /// Used to determine if in any of the properties which affect the pen has changed
        /// so that we can avoid rebuilding the pen each time something changed.
        /// </summary>
        private bool _rebuildPenRequired = false;

        public PDFGraphicsStateSk(APDFGraphics pPDFGraphics)
        {
            Initialize(pPDFGraphics);
        }

        /// <summary>
        /// Duplicate the GraphicState
        /// </summary>
        /// <param name="pCopy">The original</param>
        /// <param name="pCloneEnum"></param>
        private PDFGraphicsStateSk(PDFGraphicsStateSk pCopy, GSCloneEnum pCloneEnum)
        {
            // Only values and references are copied: the soft mask bytes and the dash pattern
            // array stay shared with the source state, so writing into either array changes both
            // states.
            _strokeOpacity = pCopy._strokeOpacity;
            _fillOpacity = pCopy._fillOpacity;
            _blendMode = pCopy._blendMode;
            _sMaskData = pCopy._sMaskData;
            _nonDashedLineWidth = pCopy._nonDashedLineWidth;
            _fillColor = pCopy._fillColor;
            _strokeColor = pCopy._strokeColor;
            _strokeMinWidth = pCopy._strokeMinWidth;
            _strokeWidth = pCopy._strokeWidth;
            _strokeLineCap = pCopy._strokeLineCap;
            _strokeLineJoin = pCopy._strokeLineJoin;
            _strokeMiterLimit = pCopy._strokeMiterLimit;
            _strokeDashOffset = pCopy._strokeDashOffset;
            _strokeDashPattern = pCopy._strokeDashPattern;
            _strokeDashStyle = pCopy._strokeDashStyle;

            // The transform is carried over only for the rendering and snapshot clone kinds. Any
            // other kind leaves TransformSkMatrix at the default SKMatrix value.
            if (pCloneEnum == GSCloneEnum.ForRendering ||
                     pCloneEnum == GSCloneEnum.ForLightWeightRendering ||
                     pCloneEnum == GSCloneEnum.ForLightWeightRenderingPersistent ||
                     pCloneEnum == GSCloneEnum.ForLightWeightSnapshot)
            {
                // We must make sure a render state has its own copy of the CM array when cloned as
                // the current render state changes frequently
                TransformSkMatrix = pCopy.TransformSkMatrix;
            }

            // The clone builds a fresh stroke pen from the copied fields, so the pen matches this
            // state even when the source still had a rebuild pending.
            RebuildStrokePen();
        }

        #region IPDFGraphicsState Members

        /// <summary>
        /// Gets or sets the blend mode
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get { return _blendMode; }
            set
            {
                _blendMode = value;
                // The pen is not built from the blend mode, so this flag only forces the next
                // StrokePen read to run one extra rebuild.
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the "current transformation matrix" in Skia
        /// </summary>
        /// <remarks>Set (but don't CONCAT matrices) and then, perform saving and restoring as needed.</remarks>
        public SKMatrix TransformSkMatrix { get; set; }

        /// <summary>
        /// Gets or sets the "current transformation matrix" in BB skia matrix format
        /// </summary>
        public BBMatrix CM
        {
            get
            {
                return PDFGraphicsSkUtil.ToBBMatrix(TransformSkMatrix);
            }
            set
            {
                TransformSkMatrix = PDFGraphicsSkUtil.ToSkMatrix(value);
                // The pen does not read the transform either; setting CM only marks the pen dirty.
                // Setting TransformSkMatrix directly does not mark it.
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the fill color
        /// </summary>
        public BBColor FillColor
        {
            get { return _fillColor; }
            // The alpha of the incoming colour is always replaced by the stored fill opacity.
            // Opacity and colour travel together, so a value read back from this property carries
            // FillOpacity as its alpha.
            set { _fillColor = BBColor.FromArgb(_fillOpacity, value); }
        }

        /// <summary>
        /// Gets or sets the fill opacity
        /// </summary>
        public int FillOpacity
        {
            get
            {
                return _fillOpacity;
            }
            set
            {
                // The value is clamped to 0..255 so it can act as an ARGB alpha. For example, 300
                // becomes 255 and -5 becomes 0.
                if (value < 0)
                    _fillOpacity = 0;
                else if (value > 255)
                    _fillOpacity = byte.MaxValue;
                else
                    _fillOpacity = (byte)value;

                // The existing fill colour is re-stamped with the new alpha, so the opacity
                // applies even to a colour that was set earlier.
                _fillColor = BBColor.FromArgb(_fillOpacity, _fillColor) ;
            }
        }

        /// <summary>
        /// True if the blendmode is the "Normal" type and there is no softmask defined
        /// </summary>
        public bool IsBlendModeNormal
        {
            get 
            { 
                // Any soft mask makes the state non-normal, whatever the blend-mode preference is.
                if (_sMaskData != null) return false; 
                // With blend modes switched off in the preferences, every mode counts as normal.
                // This matches ToSkBlendModeEnum, which then returns SrcOver.
                return !APreferences.Keg.BlendModes || _blendMode == BlendModeEnum.Normal; 
            }
        }


        /// <summary>
        /// Gets or sets the graphics states' Luminosity type SoftMask image bytes. 
        /// </summary>
        /// <remarks>Used for some blend modes.</remarks>
        public byte[] SMaskData
        {
            get { return _sMaskData; }
            set { _sMaskData = value; }
        }

        /// <summary>
        /// Gets or sets the color to use when performing stroke operations.
        /// </summary>
        public BBColor StrokeColor
        {
            get
            {
                return _strokeColor;
            }
            set
            {
                // The colour's own alpha is dropped in favour of StrokeOpacity, so transparency
                // has to be set through StrokeOpacity.
                _strokeColor = BBColor.FromArgb(_strokeOpacity, value);
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the offset in the stroke dash pattern at which the stroke starts
        /// </summary>
        public float StrokeDashOffset
        {
            get
            {
                return _strokeDashOffset;
            }
            set
            {
                _strokeDashOffset = value;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the dash pattern for strokes, <c>http://msdn.microsoft.com/en-us/library/system.drawing.pen.dashpattern.aspx</c>
        /// </summary>
        public float[] StrokeDashPattern
        {
            get
            {
                return _strokeDashPattern;
            }
            set
            {
                _strokeDashPattern = value;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets simple or non-simple dash styles
        /// </summary>
        /// <remarks><c>http://msdn.microsoft.com/en-us/library/system.drawing.pen.dashstyle.aspx</c></remarks>
        public PDFDashStyle StrokeDashStyle
        {
            get
            {
                return _strokeDashStyle;
            }
            set
            {
                _strokeDashStyle = value;
                // A solid style clears the explicit pattern and the offset. Otherwise
                // RebuildStrokePen would keep applying the old custom dashes on top of the solid
                // style.
                if (value == PDFDashStyle.Solid)
                {
                    StrokeDashPattern = null;
                    _strokeDashOffset = 0;
                }
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the style of line ends drawn with the pen.
        /// </summary>
        public PDFLineCap StrokeLineCap
        {
            get
            {
                return _strokeLineCap;
            }
            set
            {
                _strokeLineCap = value;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the style of corner geometry of lines drawn with the pen
        /// </summary>
        public PDFLineJoin StrokeLineJoin
        {
            get
            {
                return _strokeLineJoin;
            }
            set
            {
                _strokeLineJoin = value;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the limit on how pointy mitered lines become
        /// </summary>
        public float StrokeMiterLimit
        {
            get
            {
                return _strokeMiterLimit;
            }
            set
            {
                _strokeMiterLimit = value;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the stroke opacity.
        /// </summary>
        public int StrokeOpacity
        {
            get
            {
                return _strokeOpacity;
            }
            set
            {
                // The value is clamped to 0..255 in the same way as FillOpacity, then written into
                // the stroke colour's alpha.
                if (value < 0)
                    _strokeOpacity = 0;
                else if (value > byte.MaxValue)
                    _strokeOpacity = byte.MaxValue;
                else
                    _strokeOpacity = (byte)value;

                _strokeColor = BBColor.FromArgb(_strokeOpacity, _strokeColor);
                _rebuildPenRequired = true;
            }
        }


        /// <summary>
        /// Gets or sets the minimum width to stroke with a pen
        /// </summary>
        public float StrokeMinWidth
        {
            get
            {
                return _strokeMinWidth;
            }
            set
            {
                _strokeMinWidth = value;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the width to stroke with a pen
        /// </summary>
        public float StrokeWidth
        {
            get
            {
                return _strokeWidth;
            }
            set
            {
                _strokeWidth = value;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the pen using current stroke settings
        /// </summary>
        public IPDFPen StrokePen
        {
            get
            {
                // The pen is rebuilt lazily, so a run of setter calls costs a single rebuild on
                // the next read.
                if (_rebuildPenRequired)
                    RebuildStrokePen();

                return _strokePen;
            }
            set
            {
                // An assigned pen is replaced on the next rebuild only in its settings, not as an
                // object. Rebuilds write the state's values straight into whatever pen is held
                // here.
                _strokePen = value;
            }
        }

        void RebuildStrokePen()
        {
            _strokePen.Color = StrokeColor;
            // The minimum width acts as a floor. For example, a width of 0 with a minimum of 0.5
            // strokes at 0.5.
            _strokePen.Width = Math.Max(StrokeWidth, StrokeMinWidth);
            _strokePen.StrokeLineCap = StrokeLineCap;
            _strokePen.StrokeLineJoin = StrokeLineJoin;
            _strokePen.MiterLimit = StrokeMiterLimit;
            // The style pattern is applied first, and an explicit pattern below overrides it.
            // Reversing these two calls would let the preset style win over the document's
            // pattern.
            _strokePen.SetDashPattern(StrokeDashStyle);

            //if dashpattern was provided use that instead
            if (_strokeDashPattern != null)
                _strokePen.SetDashPattern(StrokeDashPattern, StrokeDashOffset);

            _rebuildPenRequired = false;
        }

        /// <summary>
        /// Duplicate the GraphicState
        /// </summary>
        /// <returns>The clone</returns>
        public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
        {
            return new PDFGraphicsStateSk(this, pCloneEnum);
        }

        /// <summary>
        /// Returns true if the transparencies are different.
        /// </summary>
        /// <param name="pOther"></param>
        /// <returns></returns>
        public bool CompareTransparency(IPDFGraphicsState pOther)
        {
            // The method returns true when the states differ. Opacity is compared, but the soft
            // mask is not.
            return BlendMode != pOther.BlendMode || FillOpacity != pOther.FillOpacity || ( StrokeOpacity != pOther.StrokeOpacity ) ;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_strokePen)?.Dispose();
            // After Dispose the pen field is null, so reading StrokePen or calling Apply would
            // then throw.
            _strokePen = null;
        }

        /// <summary>
        /// Dispose the Clip CM
        /// </summary>
        public void DisposeClipCM()
        {
        }


        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="pPDFGraphics">Actual instance</param>
        public void Initialize(APDFGraphics pPDFGraphics)
        {
            _fillColor = BBColor.Black;
            _strokeColor = BBColor.Black;

            _strokeMinWidth = pPDFGraphics.MinimumLineWidth;
            _strokeWidth = 1.0f;

            _strokeLineCap = PDFLineCap.Butt;
            _strokeLineJoin = PDFLineJoin.Miter;
            _strokeMiterLimit = 10.0f;

            _strokeDashOffset = 0;
            _strokeDashPattern = null;
            _strokeDashStyle = PDFDashStyle.Solid;

            //Initialize CM only if there is an existing canvas
            var skiaGraphics = pPDFGraphics as PDFGraphicsSkia;
            // The cast result is dereferenced without a check, so pPDFGraphics must be a
            // PDFGraphicsSkia. The canvas test only decides whether its matrix is used or identity
            // is used instead.
            TransformSkMatrix = (skiaGraphics).Canvas != null ? skiaGraphics.TransformSkMatrix : SKMatrix.MakeIdentity();

            _strokeOpacity = 255;
            _fillOpacity = 255;
            // -1 marks "no saved width". The restore method checks for this sentinel.
            _nonDashedLineWidth = -1;

            _blendMode = BlendModeEnum.Normal;
            _sMaskData = null;

            // The pen is built once here so StrokePen reflects the defaults before any setter
            // runs.
            RebuildStrokePen();
        }

        /// <summary>
        /// Reset as if we were never in this codepath
        /// </summary>
        public void NonDashedLineWidthReset()
        {
            _nonDashedLineWidth = -1;
        }

        /// <summary>
        /// Restore specified width
        /// </summary>
        public void NonDashedLineWidthRestore()
        {
            // Restore is skipped when no width was saved, and it clears the save so that it runs
            // at most once per save. It writes the field directly and marks the pen for
            // rebuild.
            if (_nonDashedLineWidth != -1)
            {
                _strokeWidth = _nonDashedLineWidth;
                _nonDashedLineWidth = -1;
                _rebuildPenRequired = true;
            }
        }

        /// <summary>
        /// Save width before continuing
        /// </summary>
        public void NonDashedLineWidthSave()
        {
            _nonDashedLineWidth = _strokeWidth;
        }

        /// <summary>
        /// Set
        /// </summary>
        /// <param name="pGraphics"></param>
        public void SetClipCM(APDFGraphics pGraphics)
        {
        }

        #endregion

        #region IPDFGraphicsStateSk triggered actions.

            /// <summary>
        /// Update the graphics canvas using this state's current settings.
        /// </summary>
        /// <remarks>Must be call to update the canvas with any changes as well
        /// as before operations like DrawPath, DrawImage, etc.
        /// Derived GS's need to push all changed things down to the rendering API and 
        /// preserve any prior state for pop
        /// </remarks>
        public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush)
        {
            pBrush.Color = _fillColor;
            // The pen is rebuilt every time, whether or not any setting changed.
            RebuildStrokePen();
        }

        public SKBlendMode SKBlendMode
        {
            get { return ToSkBlendModeEnum(BlendMode);}
        }

        private SKBlendMode ToSkBlendModeEnum(BlendModeEnum mode)
        {
            // When blend modes are disabled globally, every mode draws as plain source-over.
            if (!APreferences.Keg.BlendModes)
                return SKBlendMode.SrcOver;//display the document without blend modes

            switch (mode)
            {
                case BlendModeEnum.Color: return SKBlendMode.Color;
                case BlendModeEnum.Darken: return SKBlendMode.Darken;
                case BlendModeEnum.Lighten: return SKBlendMode.Lighten;
                case BlendModeEnum.Luminosity: return SKBlendMode.Luminosity;
                case BlendModeEnum.ColorDodge: return SKBlendMode.ColorDodge;
                case BlendModeEnum.ColorBurn: return SKBlendMode.ColorBurn;
                case BlendModeEnum.Difference: return SKBlendMode.Difference;
                case BlendModeEnum.SoftLight: return SKBlendMode.SoftLight;
                case BlendModeEnum.Exclusion: return SKBlendMode.Exclusion;
                case BlendModeEnum.HardLight: return SKBlendMode.HardLight;
                case BlendModeEnum.Hue: return SKBlendMode.Hue;
                case BlendModeEnum.Saturation: return SKBlendMode.Saturation;
                case BlendModeEnum.Multiply: return SKBlendMode.Multiply;
                case BlendModeEnum.Overlay: return SKBlendMode.Overlay;
                case BlendModeEnum.Screen: return SKBlendMode.Screen;
                // Normal and any unmapped mode fall back to SrcOver.
                default:
                    return SKBlendMode.SrcOver;// Normal
            }
        }

        #endregion
        
    }
}
