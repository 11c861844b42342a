/*
 * Holds the per-drawing graphics state (colours, opacities, stroke settings, blend mode, soft
 * mask, clip and a 3x2 transform) for a Direct2D-backed PDF renderer, along with a matrix wrapper
 * and a pen built on SharpDX. PDFGraphicsStateDX keeps its values as plain fields and pushes them
 * onto an IPDFBrush and IPDFPen in Apply, and optionally onto the graphics' transform and clip.
 * PDFPenDX turns those settings into a SolidColorBrush and StrokeStyleProperties, and each of its
 * Draw methods builds a fresh StrokeStyle from them. PDFMatrixDX wraps SharpDX.Matrix3x2 and
 * offers GDI+-style operations: its rotations prepend, while Scale and Translate append. States
 * are copied through Clone, whose mode decides whether the clip and transform travel with the
 * copy.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa.Util;
using SharpDX;
using SharpDX.Direct2D1;
using Matrix3x2 = SharpDX.Matrix3x2;
using Color = System.Drawing.Color;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using LineJoin = SharpDX.Direct2D1.LineJoin;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX
{
    #region PDF Graphics State DX Class

    /// <summary>
    /// Alpha is kept twice, as the opacity bytes and as the alpha channel of the matching colour;
    /// the opacity and colour setters keep the two equal.
    /// </summary>
    public class PDFGraphicsStateDX : IPDFGraphicsState
    {
        /// <summary>
        /// Current transform in SharpDX row-vector form; it is read and written through CM3x2 and
        /// installed on the graphics by Apply.
        /// </summary>
        private Matrix3x2 _Matrix;
        /// <summary>
        /// Clip owned by this state: Dispose releases it, and the copy constructor gives each clone
        /// its own Clone of it.
        /// </summary>
        private IPDFClipPath _ClipPath;
        private BlendModeEnum mBlendMode;
        /// <summary>
        /// Soft mask bytes; any non-null value makes IsBlendModeNormal false. Clones share the same
        /// array.
        /// </summary>
        private byte[] mSMaskData;
        private Color _FillColor;
        private Color _StrokeColor;
        /// <summary>
        /// Opacities run 0–255; FillOpacity and StrokeOpacity clamp into that range.
        /// </summary>
        private byte _FillOpacity;
        private byte _StrokeOpacity;
        private float _StrokeWidth;
        private float _StrokeMiterLimit;
        private PDFLineCap _StrokeLineCap;
        private PDFLineJoin _StrokeLineJoin;
        private PDFDashStyle _StrokeDashStyle;
        private float _StrokeDashOffset;
        /// <summary>
        /// A null pattern means Apply leaves the pen's pattern to whatever the pen's DashStyle
        /// setter chose.
        /// </summary>
        private float[] _StrokeDashPattern;
        private GSCloneEnum _ClonedState;
        /// <summary>
        /// Width saved by NonDashedLineWidthSave for NonDashedLineWidthRestore; -1 means nothing is
        /// saved, so a saved width of -1 cannot be told apart from none.
        /// </summary>
        private float _NonDashedLineWidth;

        /// <summary>
        /// pPDFGraphics must be a PDFGraphicsDX; see Initialize.
        /// </summary>
        public PDFGraphicsStateDX(APDFGraphics pPDFGraphics)
        {
            Initialize(pPDFGraphics);
        }
        /// <summary>
        /// Copy constructor behind Clone. All colour, opacity, blend, soft-mask and stroke fields
        /// are copied, but the dash pattern and soft mask arrays are shared by reference, so
        /// changing their elements changes both states.
        /// </summary>
        private PDFGraphicsStateDX(PDFGraphicsStateDX pCopy, GSCloneEnum pCloneEnum)
        {
            this._ClonedState = pCloneEnum;

            _FillColor = pCopy._FillColor;
            _StrokeColor = pCopy._StrokeColor;

            _FillOpacity = pCopy._FillOpacity;
            _StrokeOpacity = pCopy._StrokeOpacity;

            mBlendMode = pCopy.mBlendMode;
            mSMaskData = pCopy.mSMaskData;

            _NonDashedLineWidth = pCopy._NonDashedLineWidth;

            // Stroking values (these can be copied)
            _StrokeWidth = pCopy._StrokeWidth;
            _StrokeLineCap = pCopy._StrokeLineCap;
            _StrokeLineJoin = pCopy._StrokeLineJoin;
            _StrokeMiterLimit = pCopy._StrokeMiterLimit;
            _StrokeDashOffset = pCopy._StrokeDashOffset;
            _StrokeDashPattern = pCopy._StrokeDashPattern;
            _StrokeDashStyle = pCopy._StrokeDashStyle;

            // The clone mode affects only the clip and the transform. Matrix, MatrixwText, Full
            // and FullwText get a cloned clip and the same matrix. MatrixValue and any unlisted
            // value leave _ClipPath null and _Matrix at the all-zero default Matrix3x2, so CM3x2
            // must be assigned before Apply with pUpdateGraphics true, or the graphics receives a
            // zero transform.
            switch (pCloneEnum)
            {
                case GSCloneEnum.Matrix:
                case GSCloneEnum.MatrixwText:
                case GSCloneEnum.Full:
                case GSCloneEnum.FullwText:
                    // The clip is cloned because Dispose releases it; a shared instance would be
                    // disposed by whichever state went first and leave the other holding a dead
                    // clip.
                    _ClipPath = (pCopy._ClipPath != null) ? pCopy._ClipPath.Clone() : null;
                    _Matrix = pCopy._Matrix;
                    break;
                case GSCloneEnum.MatrixValue:
                    break;
            }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
        {
            // Returns a separate object; the copy constructor decides which values it carries.
            PDFGraphicsStateDX clone = new PDFGraphicsStateDX(this, pCloneEnum);
            return (clone);
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void Dispose()
        {
            // Disposes the clip and drops the reference, so a second Dispose does nothing. The
            // ClipPath setter stores the given object without cloning, so anything assigned there
            // is disposed here as well.
            if (_ClipPath != null) _ClipPath.Dispose();
            _ClipPath = null;
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void Initialize(APDFGraphics pPDFGraphics)
        {
            // Resets every field to the starting values: black fill and stroke at full opacity,
            // width 1, butt caps, miter joins with limit 10, solid dashes, no clip, normal blend
            // and no soft mask. These match the PDF initial graphics state.
            _FillColor = Color.Black;
            _StrokeColor = Color.Black;
            _StrokeWidth = 1.0f;
            _StrokeLineCap = PDFLineCap.Butt;
            _StrokeLineJoin = PDFLineJoin.Miter;
            _StrokeMiterLimit = 10.0f;
            _StrokeDashOffset = 0;
            _StrokeDashPattern = null;
            _StrokeDashStyle = PDFDashStyle.Solid;
            // The transform comes from the graphics' current Transform3x2. For any graphics that
            // is not a PDFGraphicsDX the cast yields null, and reading the property then throws
            // NullReferenceException.
            _Matrix = (pPDFGraphics as PDFGraphicsDX).Transform3x2;
            _ClipPath = null;
            _FillOpacity = 255;
            _StrokeOpacity = 255;
            // -1 marks that no width is saved for NonDashedLineWidthRestore.
            _NonDashedLineWidth = -1f;
            _ClonedState = GSCloneEnum.Full;
            mBlendMode = BlendModeEnum.Normal;
            mSMaskData = null;
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void SetClipCM(APDFGraphics pGraphics)
        {
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void DisposeClipCM()
        {
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public IPDFClipPath ClipPath
        {
            // Returns and stores the reference as is; Apply passes it straight to the graphics.
            get { return (_ClipPath); }
            set { _ClipPath = value; }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public Matrix CM
        {
            // Both accessors throw, so this state has no GDI+ Matrix form. Transforms are read and
            // written only through CM3x2.
            get { throw (new Exception("do not use this api")); }
            set { throw (new Exception("do not use this api")); }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public Matrix3x2 CM3x2
        {
            // Matrix3x2 is a struct, so get and set copy the value; changing a returned copy does
            // not change the state.
            get { return (_Matrix); }
            set { _Matrix = value; }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------

        public BlendModeEnum BlendMode
        {
            get
            {
                return mBlendMode;
            }
            set
            {
                mBlendMode = value;
            }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public bool IsBlendModeNormal
        {
            get
            {
                // A soft mask forces non-normal handling whatever the blend mode or preference
                // says.
                if (mSMaskData != null)
                {
                    return false;
                }
                // Without a soft mask, the mode counts as normal when the PreferenceKeg.BlendModes
                // preference is off or the mode is Normal. For example, a non-Normal mode with the
                // preference off still returns true.
                return (!DradeZa.Util.PreferenceKeg.BlendModes) || (mBlendMode == BlendModeEnum.Normal); // using enum default to determine normal mode
            }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------

        public int FillOpacity
        {
            get
            {
                return _FillOpacity;
            }
            set
            {
                // Clamps before the byte cast so out-of-range ints do not wrap: an unchecked
                // (byte)300 would be 44, but here 300 stores 255, -5 stores 0 and 128 stores 128.
                if (value < 0)
                    _FillOpacity = 0;
                else if (value > 255)
                    _FillOpacity = 255;
                else
                    _FillOpacity = (byte)value;

                // Puts the new alpha onto the fill colour so FillColor and Apply carry it, leaving
                // the RGB part unchanged. For example, red with FillOpacity set to 128 becomes
                // ARGB (128, 255, 0, 0).
                _FillColor = System.Drawing.Color.FromArgb(_FillOpacity, _FillColor);
            }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public int StrokeOpacity
        {
            get
            {
                return _StrokeOpacity;
            }
            set
            {
                // Same clamping as FillOpacity, so the stored byte is always within 0–255.
                if (value < 0)
                    _StrokeOpacity = 0;
                else if (value > 255)
                    _StrokeOpacity = 255;
                else
                    _StrokeOpacity = (byte)value;

                // The stroke colour's alpha follows the new opacity; red, green and blue stay as
                // they were.
                _StrokeColor = System.Drawing.Color.FromArgb(_StrokeOpacity, _StrokeColor);
            }
        }

        /// <summary>
        /// Read by IsBlendModeNormal; CompareTransparency does not look at it.
        /// </summary>
        public byte[] SMaskData
        {
            get { return (mSMaskData); }
            set { mSMaskData = value; }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public Color FillColor
        {
            get { return (_FillColor); }
            // The incoming colour's alpha is dropped and replaced by the current fill opacity. For
            // example, assigning Color.FromArgb(50, Color.Red) while FillOpacity is 200 stores
            // alpha 200, so transparency changes only through FillOpacity.
            set { _FillColor = Color.FromArgb(_FillOpacity, value); }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public Color StrokeColor
        {
            get { return (_StrokeColor); }
            // As with FillColor, the stored alpha is always StrokeOpacity, whatever alpha the
            // assigned colour had.
            set { _StrokeColor = Color.FromArgb(_StrokeOpacity, value); }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float StrokeWidth
        {
            get { return (_StrokeWidth); }
            // Apply copies this to the pen's width; NonDashedLineWidthRestore may later overwrite
            // it with a saved value.
            set { _StrokeWidth = value; }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float StrokeMiterLimit
        {
            get { return (_StrokeMiterLimit); }
            set { _StrokeMiterLimit = value; }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public PDFLineCap StrokeLineCap
        {
            get { return (_StrokeLineCap); }
            set { _StrokeLineCap = value; }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public PDFLineJoin StrokeLineJoin
        {
            get { return (_StrokeLineJoin); }
            set { _StrokeLineJoin = value; }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public PDFDashStyle StrokeDashStyle
        {
            get { return (_StrokeDashStyle); }
            set
            {
                // Choosing Solid also clears the pattern and offset, so a later Apply sends no
                // stale pattern. Any other style keeps whatever pattern and offset are already
                // set.
                _StrokeDashStyle = value;
                if (value == PDFDashStyle.Solid)
                {
                    _StrokeDashPattern = null;
                    _StrokeDashOffset = 0;
                }
            }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float StrokeDashOffset
        {
            get { return (_StrokeDashOffset); }
            set { _StrokeDashOffset = value; }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float[] StrokeDashPattern
        {
            get { return (_StrokeDashPattern); }
            set { _StrokeDashPattern = value; }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void NonDashedLineWidthSave()
        {
            // Keeps the current width so NonDashedLineWidthRestore can put it back. A second Save
            // before Restore overwrites the first saved value.
            _NonDashedLineWidth = _StrokeWidth;
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void NonDashedLineWidthRestore()
        {
            // Restores only when a width is saved, then clears the slot, so a repeated Restore
            // without a new Save leaves the width alone. Example: width 2, Save, width set to 0.5,
            // Restore gives width 2 and a slot of -1.
            if (_NonDashedLineWidth != -1f)
            {
                _StrokeWidth = _NonDashedLineWidth;
                _NonDashedLineWidth = -1f;
            }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void NonDashedLineWidthReset()
        {
            // Forgets any saved width without touching StrokeWidth.
            _NonDashedLineWidth = -1f;
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
        {
            // Copies the state into the brush and pen on every call, so one brush and pen pair can
            // be reused across states.
            pBrush.Color = _FillColor;
            pPen.Color = _StrokeColor;
            pPen.Width = _StrokeWidth;
            pPen.StrokeLineCap = _StrokeLineCap;
            pPen.StrokeLineJoin = _StrokeLineJoin;
            pPen.MiterLimit = _StrokeMiterLimit;

            // DashStyle is set first because PDFPenDX's DashStyle setter rewrites the pen's
            // pattern and offset. For example, Solid clears both and Dash3On3Off installs {3, 3}.
            // The pattern and offset written after it then take effect.
            pPen.DashStyle = _StrokeDashStyle;

            // Only a non-null pattern is sent; with null, the pen keeps the pattern its DashStyle
            // setter chose. The pen's DashStyle setter treats Custom as Solid, and a non-empty
            // pattern here switches it back to Custom.
            if (_StrokeDashPattern != null)
                pPen.DashPattern = _StrokeDashPattern;

            // Written last, so this offset replaces any offset that a preset style set on the pen.
            pPen.DashOffset = _StrokeDashOffset;

            // With pUpdateGraphics false only the brush and pen change, and the graphics'
            // transform and clip are left alone.
            if (pUpdateGraphics)
            {
                // The old clip is cleared first. Then the transform is set, and after it this
                // state's clip, which may be null, is handed over.
                pPDFGraphics.ResetClip();
                (pPDFGraphics as PDFGraphicsDX).Transform3x2 = _Matrix;
                pPDFGraphics.ClipPath = _ClipPath;
            }
        }

        public bool CompareTransparency(IPDFGraphicsState pOther)
        {
            // Returns true when the two states differ in blend mode, fill opacity or stroke
            // opacity, and false when all three match; soft-mask data plays no part.
            return BlendMode != pOther.BlendMode || FillOpacity != pOther.FillOpacity || StrokeOpacity != pOther.StrokeOpacity;
        }
    }

    #endregion

    #region PDF Matrix DX Class

    /// <summary>
    /// Wraps a SharpDX Matrix3x2, which uses row vectors: A * B applies A first, then B. So
    /// "_Matrix *= X" (Multiply, Scale, Translate, Append) applies X after the existing transform,
    /// while "X * _Matrix" (Rotate, RotateAt, Prepend) applies X first, in the matrix's own local
    /// coordinates.
    /// </summary>
    public class PDFMatrixDX : IPDFMatrix
    {
        /// <summary>
        /// Degrees-to-radians factor (π/180); 90 * RADIAN_FACTOR ≈ 1.5708.
        /// </summary>
        public const float RADIAN_FACTOR = 0.017453292F;
        private Matrix3x2 _Matrix;

        /// <summary>
        /// Constructs a new PDFMatrix DX object.
        /// </summary>
        public PDFMatrixDX()
        {
            // A parameterless new on this struct gives six zeros, not identity, so the matrix is
            // neither identity nor invertible until Reset runs or Transform is set.
            _Matrix = new Matrix3x2();
        }

        /// <summary>
        /// Constructs a new PDFMatrix DX object.
        /// </summary>
        /// <param name="pElements">properly sized float array.</param>
        public PDFMatrixDX(float[] pElements)
        {
            // Element order is M11, M12, M21, M22, M31, M32, the same order Elements returns.
            _Matrix = new Matrix3x2(pElements);
        }

        /// <summary>
        /// Argument order matches the GDI+ Matrix constructor; M31 and M32 are the translation.
        /// </summary>
        public PDFMatrixDX(
            float m11,
            float m12,
            float m21,
            float m22,
            float m31,
            float m32)
        {
            _Matrix = new Matrix3x2(m11, m12, m21, m22, m31, m32);
        }

        public PDFMatrixDX(
            Matrix3x2 pMatrix
            )
        {
            _Matrix = pMatrix;
        }

        public IPDFMatrix Clone()
        {
            // Goes through a six-element array. Because Matrix3x2 is a struct, the clone never
            // shares state with its source.
            return (new PDFMatrixDX(_Matrix.ToArray()));
        }

        public void Dispose()
        {
            // nothing to clean up
        }
        /// <summary>
        /// Struct value: reading returns a copy, and changing that copy does not alter this matrix.
        /// </summary>
        public Matrix3x2 Transform
        {
            get { return (_Matrix); }
            set { _Matrix = value; }
        }
        /// <summary>
        /// Builds a new GDI+ Matrix on every read, with the same six elements in the same order.
        /// The caller owns it and must dispose it, as TransformPoints does.
        /// </summary>
        private Matrix Transform2D
        {
            get { return (new Matrix(this._Matrix.M11,
                                     this._Matrix.M12,
                                     this._Matrix.M21,
                                     this._Matrix.M22,
                                     this._Matrix.M31,
                                     this._Matrix.M32)); }
        }
        public float[] Elements
        {
            // A new array on each read, so changing it does not affect the matrix.
            get { return (_Matrix.ToArray()); }
        }
        public bool IsIdentity
        {
            get { return (_Matrix.IsIdentity); }
        }

        public bool IsInvertible
        {
            // Only the 2x2 linear part enters the determinant, because translation cannot make an
            // affine transform singular. The test is an exact comparison with zero, so nearly
            // singular matrices still count as invertible.
            get { return (_Matrix.Determinant() != 0); }
        }

        /// <summary>
        /// Inverts the affine transform in place using the adjugate of the 2x2 part and rebuilds
        /// the translation row from it. Example: scale 2 with a move of (10, 0) is (2, 0, 0, 2, 10,
        /// 0), with determinant 4. That gives (0.5, 0, 0, 0.5, -5, 0), which maps (10, 0) back to
        /// (0, 0).
        /// </summary>
        public void Invert()
        {
            // calculate the determinant of the matrix
            float determinant = _Matrix.Determinant();

            // if determinant is zero then do nothing as the inverse of the matrix is undefined
            if ((determinant == 0.0f))
            {
                // A singular matrix is left unchanged and no error is raised, so callers that must
                // know should check IsInvertible first.
                return;
            }

            // else calculate the inverted matrix
            float invDeterminant = 1.0f / determinant;

            // store off the translation values
            float m31 = _Matrix.M31;
            float m32 = _Matrix.M32;

            // invert the values
            this._Matrix = new Matrix3x2(_Matrix.M22 * invDeterminant,
                                      -_Matrix.M12 * invDeterminant,
                                      -_Matrix.M21 * invDeterminant,
                                      _Matrix.M11 * invDeterminant,
                                      ((_Matrix.M21 * m32) - (m31 * _Matrix.M22)) * invDeterminant,
                                      ((m31 * _Matrix.M12) - (_Matrix.M11 * m32)) * invDeterminant);
        }
        /// <summary>
        /// Appends, so the argument's transform applies after this one. The argument must be a
        /// PDFMatrixDX; otherwise the cast gives null and the field access throws
        /// NullReferenceException.
        /// </summary>
        public void Multiply(IPDFMatrix matrix)
        {
            _Matrix *= (matrix as PDFMatrixDX)._Matrix;
        }
        /// <summary>
        /// Append gives this * other, with other applied last. Any other order, in practice
        /// Prepend, gives other * this, with other applied first.
        /// </summary>
        public void Multiply(IPDFMatrix matrix, MatrixOrder order)
        {
            if (order == MatrixOrder.Append)
            {
                _Matrix *= (matrix as PDFMatrixDX)._Matrix;
                return;
            }
            _Matrix = (matrix as PDFMatrixDX)._Matrix * _Matrix;
        }
        public void Reset()
        {
            // Identity again, the starting point for building a transform from scratch.
            _Matrix = Matrix3x2.Identity;
        }
        public void Rotate(float angle)
        {
            // Angles are in degrees, and zero is a no-op.
            if (angle == 0.0f) return;

            // faster rotation for known angle values
            if (angle == 90.0f)
            {
                // Exact entries avoid the tiny non-zero cosine that Matrix3x2.Rotation would give
                // for a float π/2, so axis-aligned results stay exact. With row vectors, (1, 0)
                // maps to (0, 1). Only exact matches take these paths; -90 or 450 use the general
                // case.
                _Matrix = new Matrix3x2(0, 1, -1, 0, 0, 0) * _Matrix;
                return;
            }
            if (angle == 180.0f)
            {
                // Negates both axes exactly: (x, y) maps to (-x, -y).
                _Matrix = new Matrix3x2(-1, 0, 0, -1, 0, 0) * _Matrix;
                return;
            }
            if (angle == 270.0f)
            {
                // Exact quarter turn the other way: (1, 0) maps to (0, -1).
                _Matrix = new Matrix3x2(0, -1, 1, 0, 0, 0) * _Matrix;
                return;
            }

            // The general case prepends the rotation, so it is applied before the existing
            // transform.
            _Matrix = Matrix3x2.Rotation(angle * RADIAN_FACTOR) * _Matrix;
        }

        /// <summary>
        /// Rotates about point: the point is moved to the origin, rotated, moved back, and all of
        /// that is prepended to the existing transform. Example with point (5, 5) and 180 degrees:
        /// (6, 5) becomes (1, 0), then (-1, 0), then (4, 5), before the old transform applies.
        /// </summary>
        public void RotateAt(float angle, PointF point)
        {
            if (angle == 0.0f) return;

            // faster rotation for known angle values
            if (angle == 90.0f)
            {
                // Same exact quarter-turn entries as Rotate, wrapped in the move to the origin and
                // back.
                _Matrix = Matrix3x2.Translation(-point.X, -point.Y) *
                           new Matrix3x2(0, 1, -1, 0, 0, 0) *
                           Matrix3x2.Translation(point.X, point.Y) * _Matrix;
                return;
            }
            if (angle == 180.0f)
            {
                _Matrix = Matrix3x2.Translation(-point.X, -point.Y) *
                           new Matrix3x2(-1, 0, 0, -1, 0, 0) *
                           Matrix3x2.Translation(point.X, point.Y) * _Matrix;
                return;
            }
            if (angle == 270.0f)
            {
                _Matrix = Matrix3x2.Translation(-point.X, -point.Y) *
                           new Matrix3x2(0, -1, 1, 0, 0, 0) *
                           Matrix3x2.Translation(point.X, point.Y) * _Matrix;
                return;
            }

            // The general angle uses Matrix3x2.Rotation inside the same translate-rotate-translate
            // sandwich.
            _Matrix = Matrix3x2.Translation(-point.X, -point.Y) *
                               Matrix3x2.Rotation(angle * RADIAN_FACTOR) *
                               Matrix3x2.Translation(point.X, point.Y) * _Matrix;
        }
        public void Scale(float scaleX, float scaleY)
        {
            // Scale appends, so the scaling also applies to the existing translation. With a prior
            // move of (10, 0), Scale(2, 2) sends the origin to (20, 0), not (10, 0).
            _Matrix *= Matrix3x2.Scaling(scaleX, scaleY);
        }
        public void TransformPoints(Point[] pts)
        {
            // Goes through System.Drawing's Matrix, which has the same six-element layout and
            // transforms the arrays in place; the temporary Matrix is disposed afterwards.
            Matrix tempMatrix2d = Transform2D;
            tempMatrix2d.TransformPoints(pts);
            tempMatrix2d.Dispose();
        }
        public void TransformPoints(PointF[] pts)
        {
            // Same in-place route through a temporary GDI+ Matrix as the Point[] overload.
            Matrix tempMatrix2d = Transform2D;
            tempMatrix2d.TransformPoints(pts);
            tempMatrix2d.Dispose();
        }
        public void Translate(float offsetX, float offsetY)
        {
            // Translate also appends, so the offset is in the output space of the current
            // transform: after Scale(2, 2), Translate(10, 0) moves by 10, not 20.
            _Matrix *= Matrix3x2.Translation(offsetX, offsetY);
        }

        /// <summary>
        /// Returns the smaller absolute value of M11 and M22; under a 90-degree rotation both are
        /// 0, so the result is 0.
        /// </summary>
        public float GetScale()
        {
            // Rotation and shear terms are ignored, so a 45-degree rotation at unit scale gives
            // about 0.707.
            float xScale = Math.Abs(_Matrix.M11);
            float yScale = Math.Abs(_Matrix.M22);

            return (xScale < yScale) ? xScale : yScale;
        }
    }
    #endregion

    #region PDF Pen DX Class

    /// <summary>
    /// Pairs a SolidColorBrush with StrokeStyleProperties and a width. The Direct2D stroke style is
    /// rebuilt from these values whenever it is needed, so a property change takes effect on the
    /// next Draw.
    /// </summary>
    public class PDFPenDX : IPDFPen
    {
        /// <summary>
        /// The device context's factory, used to create StrokeStyle objects that match it.
        /// </summary>
        private Factory _Factory;
        /// <summary>
        /// StrokeStyleProperties is a struct held in a field, so the setters below change its
        /// members in place. As a property, those member assignments would not compile.
        /// </summary>
        private StrokeStyleProperties _StrokeProperties;
        /// <summary>
        /// Passed to each Draw call on its own; the width is not part of the stroke properties.
        /// </summary>
        private float _Width;
        /// <summary>
        /// Non-null exactly when the Direct2D dash style is Custom, because both DashPattern and
        /// DashStyle keep them in step. When it is set, StrokeStyle uses the dash-array
        /// constructor.
        /// </summary>
        private float[] _DashPattern;
        /// <summary>
        /// Owned by the pen and released in Dispose.
        /// </summary>
        private SolidColorBrush _Brush;

        public SolidColorBrush Brush
        {
            get { return (_Brush); }
            private set { _Brush = value; }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float Width
        {
            get { return (_Width); }
            set { _Width = value; }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public PDFPenDX(DeviceContext pDeviceContext2D, System.Drawing.Color pColor, float pWidth = 1.0f)
        {
            // The brush belongs to this device context and can be used only with it.
            _Factory = pDeviceContext2D.Factory;
            // ToArgb packs 0xAARRGGBB. Each byte is shifted out and divided by 255 into the red,
            // green, blue, alpha order that Color4 takes. Example: ARGB (128, 255, 0, 0) becomes
            // Color4(1, 0, 0, about 0.502).
            var ColorValue = (uint)pColor.ToArgb();
            Brush = new SolidColorBrush(pDeviceContext2D, new Color4(((ColorValue >> 16) & 0x0ff) * 1.0f / 255.0f,
                                                                     ((ColorValue >> 8) & 0x0ff) * 1.0f / 255.0f,
                                                                     (ColorValue & 0x0ff) * 1.0f / 255.0f,
                                                                     ((ColorValue >> 24) & 0x0ff) * 1.0f / 255.0f));
            // Starting stroke: solid, square caps, MiterOrBevel joins and a miter limit of 11.5.
            // Apply replaces the caps, join, limit and dashes with values from the graphics state.
            _StrokeProperties = new StrokeStyleProperties()
            {
                DashOffset = 0f,
                DashStyle = SharpDX.Direct2D1.DashStyle.Solid,
                StartCap = CapStyle.Square,
                EndCap = CapStyle.Square,
                DashCap = CapStyle.Square,
                LineJoin = LineJoin.MiterOrBevel,
                MiterLimit = 11.5f
            };
            _Width = pWidth;
            _DashPattern = null;
        }

        /// <summary>
        /// Picks a fixed, system or utility colour by name, and unlisted values fall back to black.
        /// Width is 1 and the stroke defaults are the same as in the other constructor.
        /// </summary>
        public PDFPenDX(DeviceContext pDeviceContext2D, PDFColors pColor)
        {
            _Factory = pDeviceContext2D.Factory;
            switch (pColor)
            {
                case PDFColors.White:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.White);
                    break;
                case PDFColors.Black:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Black);
                    break;
                case PDFColors.Gray:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Gray);
                    break;
                case PDFColors.LightGray:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.LightGray);
                    break;
                case PDFColors.DarkGray:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.DarkGray);
                    break;
                case PDFColors.Red:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Red);
                    break;
                case PDFColors.Green:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Green);
                    break;
                case PDFColors.Blue:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Blue);
                    break;
                case PDFColors.DarkBlue:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.DarkBlue);
                    break;
                case PDFColors.Cyan:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Cyan);
                    break;
                case PDFColors.Magenta:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Magenta);
                    break;
                case PDFColors.Yellow:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Yellow);
                    break;
                case PDFColors.AliceBlue:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.AliceBlue);
                    break;
                case PDFColors.Transparent:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Transparent);
                    break;
                case PDFColors.Window:
                    // System and utility colours are read once here, so later changes to them do
                    // not reach an existing pen.
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(SystemColors.Window.ToArgb()));
                    break;
                case PDFColors.Control:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(SystemColors.Control.ToArgb()));
                    break;
                case PDFColors.ControlDark:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(SystemColors.ControlDark.ToArgb()));
                    break;
                case PDFColors.BB_BLUE10:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(ColorUtil.BB_BLUE10.ToArgb()));
                    break;
                case PDFColors.BB_SELECT:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(GraphicUtil.SELECT_COLOR.ToArgb()));
                    break;
                case PDFColors.BB_SELECT_LIGHT:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(GraphicUtil.SELECT_COLOR_LIGHT.ToArgb()));
                    break;
                case PDFColors.BB_TableForeColor:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(ColorUtil.BB_COLOR_TABLE.ForeColor.ToArgb()));
                    break;
                case PDFColors.BB_TableControlDarkDark:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.FromBgra(ColorUtil.BB_COLOR_TABLE.ControlDarkDarkDark.ToArgb()));
                    break;
                default:
                    Brush = new SolidColorBrush(pDeviceContext2D, SharpDX.Color.Black);
                    break;
            }

            _StrokeProperties = new StrokeStyleProperties()
            {
                DashOffset = 0f,
                DashStyle = SharpDX.Direct2D1.DashStyle.Solid,
                StartCap = CapStyle.Square,
                EndCap = CapStyle.Square,
                DashCap = CapStyle.Square,
                LineJoin = LineJoin.MiterOrBevel,
                MiterLimit = 11.5f
            };

            // Default width; it can be changed through Width before drawing.
            _Width = 1;
            _DashPattern = null;
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public System.Drawing.Color Color
        {
            get
            {
                if (Brush != null)
                {
                    // Converts back by scaling each float by 255 and truncating. After Dispose
                    // there is no brush and the getter reports black.
                    var ColorValue = Brush.Color;

                    return (System.Drawing.Color.FromArgb((int)(255 * ColorValue.Alpha),
                                             (int)(255 * ColorValue.Red),
                                             (int)(255 * ColorValue.Green),
                                             (int)(255 * ColorValue.Blue)));
                }
                else
                    return (System.Drawing.Color.Black);
            }
            set
            {
                // After Dispose there is no brush and the setter does nothing.
                if (Brush != null)
                {
                    var ColorValue = (uint)value.ToArgb();
                    // Same byte unpacking as the first constructor.
                    Brush.Color = new Color4(((ColorValue >> 16) & 0x0ff) * 1.0f / 255.0f,
                                             ((ColorValue >> 8) & 0x0ff) * 1.0f / 255.0f,
                                             (ColorValue & 0x0ff) * 1.0f / 255.0f,
                                             ((ColorValue >> 24) & 0x0ff) * 1.0f / 255.0f);
                }
            }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public PDFLineJoin StrokeLineJoin
        {
            get
            {
                // Direct2D's MiterOrBevel, the constructor default, has no PDF counterpart and
                // reads back as Miter.
                switch (_StrokeProperties.LineJoin)
                {
                    case LineJoin.Bevel:
                        return (PDFLineJoin.Bevel);
                    case LineJoin.Miter:
                        return (PDFLineJoin.Miter);
                    case LineJoin.Round:
                        return (PDFLineJoin.Round);
                    default:
                        return (PDFLineJoin.Miter);
                }
            }
            set
            {
                // Unknown values become plain Miter.
                switch (value)
                {
                    case PDFLineJoin.Miter:
                        _StrokeProperties.LineJoin = LineJoin.Miter;
                        break;
                    case PDFLineJoin.Round:
                        _StrokeProperties.LineJoin = LineJoin.Round;
                        break;
                    case PDFLineJoin.Bevel:
                        _StrokeProperties.LineJoin = LineJoin.Bevel;
                        break;
                    default:
                        _StrokeProperties.LineJoin = LineJoin.Miter;
                        break;
                }
            }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float MiterLimit
        {
            // Apply copies the state's limit, 10 by default, over the 11.5 set by the constructor.
            get { return (_StrokeProperties.MiterLimit); }
            set { _StrokeProperties.MiterLimit = value; }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float[] DashPattern
        {
            get { return (_DashPattern); }
            set
            {
                // Null and empty both mean solid; the dash offset is left as it is.
                if (value == null || value.Length == 0)
                {
                    _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Solid;
                    _DashPattern = null;
                }
                else
                {
                    // The array is stored by reference, not copied, so later changes to its
                    // elements show up in the next StrokeStyle.
                    _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Custom;
                    _DashPattern = value;
                }
            }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public PDFDashStyle DashStyle
        {
            get
            {
                // Custom reads back as Custom, but the setter has no Custom case: assigning Custom
                // falls into the default branch, goes solid and drops the pattern. So a pattern
                // must be assigned after the style.
                switch (_StrokeProperties.DashStyle)
                {
                    case SharpDX.Direct2D1.DashStyle.Custom:
                        return PDFDashStyle.Custom;
                    case SharpDX.Direct2D1.DashStyle.Dash:
                        return PDFDashStyle.GDI_Dash;
                    case SharpDX.Direct2D1.DashStyle.DashDot:
                        return PDFDashStyle.GDI_DashDot;
                    case SharpDX.Direct2D1.DashStyle.DashDotDot:
                        return PDFDashStyle.GDI_DashDotDot;
                    case SharpDX.Direct2D1.DashStyle.Dot:
                        return PDFDashStyle.GDI_Dot;
                    case SharpDX.Direct2D1.DashStyle.Solid:
                    default:
                        return PDFDashStyle.Solid;
                }
            }
            set
            {
                switch (value)
                {
                    case PDFDashStyle.Solid:
                    default:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Solid;
                        _StrokeProperties.DashOffset = 0;
                        _DashPattern = null;
                        break;
                    // Preset patterns give on and off lengths, and the offset picks where in the
                    // cycle the line starts; Dash3On3Off starts at 0, giving 3 on and then 3 off.
                    case PDFDashStyle.Dash3On3Off:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Custom;
                        _StrokeProperties.DashOffset = 0.0F;
                        _DashPattern = new float[] { 3.0F, 3.0F };
                        break;
                    case PDFDashStyle.Dash1On2Off2On:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Custom;
                        // {2, 2} started 1 unit in gives 1 on, 2 off, 2 on, and then repeats 2
                        // off, 2 on.
                        _StrokeProperties.DashOffset = 1.0F;
                        _DashPattern = new float[] { 2.0F, 2.0F };
                        break;
                    case PDFDashStyle.Dash2On1Off:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Custom;
                        _StrokeProperties.DashOffset = 0.0F;
                        _DashPattern = new float[] { 2.0F, 1.0F };
                        break;
                    case PDFDashStyle.Dash2Off3On:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Custom;
                        // {3, 5} has an 8-unit cycle. Starting 6 units in lands 3 units into the
                        // 5-unit gap, so the line opens with 2 off, then 3 on.
                        _StrokeProperties.DashOffset = 6.0F;
                        _DashPattern = new float[] { 3.0F, 5.0F };
                        break;
                    case PDFDashStyle.Dash1On3Off2On:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Custom;
                        // {2, 3} repeats every 5 units, so offset 11 is two cycles plus 1: the
                        // line starts with 1 on, then 3 off, then 2 on.
                        _StrokeProperties.DashOffset = 11.0F;
                        _DashPattern = new float[] { 2.0F, 3.0F };
                        break;
                    // Built-in styles drop any existing custom pattern array, since a non-null
                    // pattern chooses the custom StrokeStyle constructor.
                    case PDFDashStyle.GDI_Dash:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Dash;
                        _DashPattern = null;
                        break;
                    case PDFDashStyle.GDI_DashDot:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.DashDot;
                        _DashPattern = null;
                        break;
                    case PDFDashStyle.GDI_DashDotDot:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.DashDotDot;
                        _DashPattern = null;
                        break;
                    case PDFDashStyle.GDI_Dot:
                        _StrokeProperties.DashStyle = SharpDX.Direct2D1.DashStyle.Dot;
                        _DashPattern = null;
                        break;
                }
            }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public PDFLineCap StrokeLineCap
        {
            get
            {
                // Only StartCap is read back. The setter always writes all three caps together, so
                // they stay equal.
                switch (_StrokeProperties.StartCap)
                {
                    default:
                    case CapStyle.Flat:
                        return (PDFLineCap.Butt);
                    case CapStyle.Round:
                        return (PDFLineCap.Round);
                    case CapStyle.Square:
                        return (PDFLineCap.Square);
                }
            }
            set
            {
                switch (value)
                {
                    // Dash caps are written too, so dash ends match the line ends. Unknown values
                    // end up as Butt.
                    default:
                    case PDFLineCap.Butt:
                        _StrokeProperties.StartCap = CapStyle.Flat;
                        _StrokeProperties.EndCap = CapStyle.Flat;
                        _StrokeProperties.DashCap = CapStyle.Flat;
                        break;
                    case PDFLineCap.Round:
                        _StrokeProperties.StartCap = CapStyle.Round;
                        _StrokeProperties.EndCap = CapStyle.Round;
                        _StrokeProperties.DashCap = CapStyle.Round;
                        break;
                    case PDFLineCap.Square:
                        _StrokeProperties.StartCap = CapStyle.Square;
                        _StrokeProperties.EndCap = CapStyle.Square;
                        _StrokeProperties.DashCap = CapStyle.Square;
                        break;
                }
            }
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public float DashOffset
        {
            get { return (_StrokeProperties.DashOffset); }
            // The DashStyle setter's Solid and preset branches overwrite this value.
            set { _StrokeProperties.DashOffset = value; }
        }

        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public void Dispose()
        {
            // Disposes the brush and clears the reference, so a repeated Dispose does nothing and
            // Color then reports black.
            if (Brush != null) Brush.Dispose();
            Brush = null;
            _DashPattern = null;
        }
        //-----------------------------------------------------------------------
        //-----------------------------------------------------------------------
        public StrokeStyle StrokeStyle
        {
            // Creates a new Direct2D StrokeStyle on each read. The caller owns it and must dispose
            // it, as the Draw methods do with using.
            get
            {
                // The dash array is passed only when a pattern exists, which happens only with the
                // Custom style, so the two always travel together.
                if (_DashPattern != null)
                    return new StrokeStyle(_Factory, _StrokeProperties, _DashPattern);
                else
                    return new StrokeStyle(_Factory, _StrokeProperties);
            }
        }

        /// <summary>
        /// Each Draw builds a stroke style from the current settings, strokes with the pen's brush
        /// and width, and disposes the style before returning.
        /// </summary>
        internal void Draw(DeviceContext pTarget, Vector2 pLineStart, Vector2 pLineEnd)
        {
            using (StrokeStyle strokeStyle = StrokeStyle)
                pTarget.DrawLine(pLineStart, pLineEnd, Brush, _Width, strokeStyle);
        }
        /// <summary>
        /// The rectangle is stroked with the same brush, width and freshly built stroke style.
        /// </summary>
        internal void Draw(DeviceContext pTarget, SharpDX.RectangleF pRectangle)
        {
            using (StrokeStyle strokeStyle = StrokeStyle)
                pTarget.DrawRectangle(pRectangle, Brush, _Width, strokeStyle);
        }
        /// <summary>
        /// The ellipse outline uses the same brush, width and temporary stroke style.
        /// </summary>
        internal void Draw(DeviceContext pTarget, SharpDX.Direct2D1.Ellipse pEllipse)
        {
            using (StrokeStyle strokeStyle = StrokeStyle)
                pTarget.DrawEllipse(pEllipse, Brush, _Width, strokeStyle);
        }
        /// <summary>
        /// The path supplies its Direct2D geometry; only the stroke style is disposed here.
        /// </summary>
        internal void Draw(DeviceContext pTarget, PDFGraphicsPathDX pPath)
        {
            using (StrokeStyle strokeStyle = StrokeStyle)
                pTarget.DrawGeometry(pPath.GetPathGeometry(), Brush, _Width, strokeStyle);
        }
    }
    #endregion
}
