/*
 * Static helpers for reading IFC STEP text and for the vector math used to build placement axes.
 * The parsing helpers turn raw token strings into a reference number after '#', an upper-cased
 * type name, a STEP boolean, an unset-marker test or a byte array. The geometry helpers come in
 * two parallel sets: IFC-prefixed ones over float-array IFCDirection/IFCVector and Ifc-prefixed
 * ones over double-list IfcDirection/IfcVector, and each set calls only its own members. Axis
 * builders normalise the main axis, project a reference direction onto the plane square to it
 * through dot product, scalar multiple and vector difference, and close the frame with a cross
 * product, returning axes in [X, Y, Z] order. The style helpers follow the first entry of a
 * presentation style assignment down to its surface rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;

namespace Mirilix.IFC.Base
{
    public class IFCUtil
    {
        /// <summary>
        /// Threshold used by IfcNormalise(IfcDirection): a ratio whose absolute value is below it
        /// is replaced by 0 before the length is measured, so tiny noise such as 1e-9 does not tilt
        /// the result.
        /// </summary>
        public static float epsilon = 0.0000001F;

        /// <summary>
        /// Copies each char into one byte with a plain cast, which keeps only the low 8 bits, so
        /// U+0141 becomes 0x41. The output length always equals the string length, and an empty
        /// string gives an empty array.
        /// </summary>
        public static byte[] StringToByte(string inputString)
        {
            int nLength = inputString.Length;
            byte[] buffer = new byte[nLength];
            for (int i = 0; i < nLength; i++)
            {
                buffer[i] = (byte)inputString[i];
            }
            return buffer;
        }

        /// <summary>
        /// Tests for the STEP unset marker. The result is true only when the text is exactly "$"
        /// after whitespace is trimmed. Null or empty input counts as not missing and returns
        /// false.
        /// </summary>
        public static bool IsMissingIdentifier(string buffer)
        {
            if (string.IsNullOrEmpty(buffer))
            {
                return false;
            }

            if (buffer.Trim() == "$")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the number after the first '#' anywhere in the text. It returns -1 when there is
        /// no '#' with digits, or when the text is null or empty.
        /// </summary>
        public static int GetReferenceIndex(string buffer)
        {
            int index = -1;
            if (string.IsNullOrEmpty(buffer))
            {
                return index;
            }
            // Spaces, CR and LF may sit on either side of '#', so "  # 42" gives 42. The pattern
            // is not anchored, so "IFCWALL(#7)" gives 7.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("[ \r\n]*#[ \r\n]*(?<index>([0-9]+))");
            System.Text.RegularExpressions.Match m = reg.Match(buffer);
            if (m.Success)
            {
                System.Text.RegularExpressions.Group g = m.Groups["index"];
                string value = g.Value;
                // When the digits overflow int, TryParse fails and sets index to 0, so such input
                // yields 0 rather than -1.
                int.TryParse(value, out index);
            }
            return index;
        }

        /// <summary>
        /// Strips optional leading whitespace, an optional '#', its digits and further whitespace,
        /// then returns the rest upper-cased. For example, "  #7  ifcwall" gives "IFCWALL".
        /// </summary>
        public static string GetType(string buffer)
        {
            if (string.IsNullOrEmpty(buffer))
            {
                return string.Empty;
            }
            string type = string.Empty;
            // Every part of the pattern is optional, so it always matches at the start of the
            // text. Singleline lets the type group run across line breaks to the end of the text.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("[ \r\n]*#?[ \r\n]*(?<index>([0-9]*))[ \r\n]*(?<type>.*)", System.Text.RegularExpressions.RegexOptions.Singleline);
            System.Text.RegularExpressions.Match m = reg.Match(buffer);
            if (m.Success)
            {
                System.Text.RegularExpressions.Group g = m.Groups["type"];
                type = g.Value;
                // Text made only of '#', digits and whitespace leaves the type group empty, and
                // that is reported as string.Empty.
                if (string.IsNullOrEmpty(type))
                {
                    return string.Empty;
                }
            }

            return type.ToUpper();
        }
        /// <summary>
        /// Reads a STEP boolean token. Only ".T." (any case, whitespace trimmed) gives true, and
        /// other text such as ".F." or ".U." gives false. A null token or a null buffer also yields
        /// true.
        /// </summary>
        public static bool EntityToken2Bool(IFCEntityToken entityToken)
        {
            if (null == entityToken || null == entityToken.EntityTokenBuffer)
            {
                return true;
            }
            string val = entityToken.EntityTokenBuffer.Trim().ToUpperInvariant();
            if (val == ".T.")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds a new IFCDirection from the input's ratios and Dim, then divides each of the
        /// first Dim ratios by the Euclidean length, so (3,4) becomes (0.6,0.8). A zero-length
        /// input comes back unscaled, and null input gives null.
        /// </summary>
        public static IFCDirection IFCNormalise(IFCDirection inputDirection)
        {
            if (inputDirection == null)
            {
                return null;
            }

            IFCDirection matchedDirectionRatios = new IFCDirection(-1, 2);
            matchedDirectionRatios.DirectionRatios = inputDirection.DirectionRatios;
            matchedDirectionRatios.Dim = inputDirection.Dim;
            int i;
            int nDim = inputDirection.Dim;
            float fMag = 0;
            // Only the first Dim entries are summed and scaled, so slots past Dim in the ratio
            // array are not touched.
            for (i = 0; i < nDim; i++)
            {
                fMag += matchedDirectionRatios.DirectionRatios[i] * matchedDirectionRatios.DirectionRatios[i];
            }
            if (fMag > 0)
            {
                fMag = (float)Math.Sqrt(fMag);

                for (i = 0; i < nDim; i++)
                {
                    matchedDirectionRatios.DirectionRatios[i] = matchedDirectionRatios.DirectionRatios[i] / fMag;
                }
            }

            return matchedDirectionRatios;
        }

        /// <summary>
        /// Returns a vector of magnitude 1 with the same orientation. It returns null when the
        /// input is null, has magnitude 0, or has an all-zero orientation. The ratios are copied
        /// into a fresh list first, and that copy is what gets scaled.
        /// </summary>
        public static IfcVector IfcNormalise(IfcVector Arg)
        {
            if (Arg == null || Arg.Magnitude.Value == 0) { return null; }
            int Dimensions = Arg.Dim();
            IfcDirection d1 = new IfcDirection(-1);
            d1.DirectionRatios = new List<double>();
            IfcVector a = new IfcVector(-1);
            // Every ratio is copied, but only the first Dim() are squared and scaled, so the
            // length is measured over Dim() components.
            for (int i = 0; i < Arg.Orientation.DirectionRatios.Count(); i++)
            {
                d1.DirectionRatios.Add((double)Arg.Orientation.DirectionRatios[i]);
            }
            a.Magnitude = new IfcLengthMeasure(-1);
            a.Magnitude.Value = 1;
            double fMag = 0;
            for (int i = 0; i < Dimensions; i++)
            {
                fMag += d1.DirectionRatios[i] * d1.DirectionRatios[i];
            }
            if (fMag > 0)
            {
                fMag = Math.Sqrt(fMag);

                for (int i = 0; i < Dimensions; i++)
                {
                    d1.DirectionRatios[i] = d1.DirectionRatios[i] / fMag;
                }
                a.Orientation = d1;
            }
            else
            {
                return null;
            }
            return a;
        }
        /// <summary>
        /// Returns a new direction for any non-null input. Ratios with absolute value below epsilon
        /// become 0, then the list is scaled to unit length, so (0, 1e-9, 2) gives (0, 0, 1). An
        /// all-zero or all-tiny input comes back as zeros rather than null, so callers' null checks
        /// on the result only catch a null argument.
        /// </summary>
        public static IfcDirection IfcNormalise(IfcDirection inputDirection)
        {
            if (inputDirection == null) { return null; }
            IfcDirection a = new IfcDirection(-1);
            a.DirectionRatios = new List<double>();
            int Dimensions = inputDirection.Dim();
            double fMag = 0;
            for (int i = 0; i < Dimensions; i++)
            {                
                double val = Math.Abs(inputDirection.DirectionRatios[i]) < epsilon ? 0.0 : inputDirection.DirectionRatios[i];
                a.DirectionRatios.Add(val);
            }
            for (int i = 0; i < Dimensions; i++)
            {
                fMag += a.DirectionRatios[i] * a.DirectionRatios[i];
            }
            if (fMag > 0)
            {
                fMag = (float)Math.Sqrt(fMag);

                for (int i = 0; i < Dimensions; i++)
                {
                    a.DirectionRatios[i] = a.DirectionRatios[i] / fMag;
                }
            }
            return a;
        }

        /// <summary>
        /// Builds a frame from float-set directions. d1 is the unit Axis, d2 is the reference
        /// direction projected square to it, and d3 = d1 × d2; they are returned as [d2, d3, d1],
        /// i.e. X, Y, Z. There is no default axis: a null Axis makes IFCNormalise and
        /// IFCFirstProjAxis return null, the cross product then returns null, and so does this
        /// method.
        /// </summary>
        public static List<IFCDirection> IFCBuildAxes(IFCDirection Axis, IFCDirection RefDirection)
        {
            List<IFCDirection> Ret = new List<IFCDirection>();
            IFCDirection d1 = IFCNormalise(Axis);

            IFCDirection d2 = IFCFirstProjAxis(d1, RefDirection);
            // With Z=(0,0,1) and X=(1,0,0), Z × X gives (0,1,0), so Y completes a right-handed
            // frame.
            IFCVector D3 = IFCCrossProduct(d1, d2);
            if (D3 == null) { return null; }
            IFCDirection d3 = IFCNormalise(D3.Orientation);
            Ret.Add(d2);
            Ret.Add(d3);
            Ret.Add(d1);

            return Ret;
        }

        /// <summary>
        /// Unit Z axis (0,0,1), used when a 3D placement gives no axis.
        /// </summary>
        public static IfcDirection GetDefaultD1()
        {
            IfcDirection d = new IfcDirection(-1);
            d.DirectionRatios = new List<double>();
            d.DirectionRatios.Add(0); d.DirectionRatios.Add(0); d.DirectionRatios.Add(1); 
            return d;
        }

        /// <summary>
        /// Unit Y axis (0,1,0), the fallback reference in IfcSecondProjAxis.
        /// </summary>
        public static IfcDirection GetDefaultD2()
        {
            IfcDirection d = new IfcDirection(-1);
            d.DirectionRatios = new List<double>();
            d.DirectionRatios.Add(0); d.DirectionRatios.Add(1); d.DirectionRatios.Add(0); 
            return d;
        }

        /// <summary>
        /// 2D unit X axis (1,0), the fallback for 2D frames and for IfcOrthogonalComplement.
        /// </summary>
        public static IfcDirection GetDefaultD()
        {
            IfcDirection d = new IfcDirection(-1);
            d.DirectionRatios = new List<double>();
            d.DirectionRatios.Add(1); d.DirectionRatios.Add(0);
            return d;
        }

        /// <summary>
        /// Fills a direction with `dimensions` copies of val and does no normalising, so (1, 3)
        /// gives (1,1,1). A `dimensions` of 0 or less gives an empty list.
        /// </summary>
        public static IfcDirection NewDirection(double val, int dimensions)
        {
            IfcDirection d = new IfcDirection(-1);
            d.DirectionRatios = new List<double>();
            for (int i = 0; i < dimensions; i++)
            {
                d.DirectionRatios.Add(val);
            }
            return d;
        }
        /// <summary>
        /// Builds a 3D frame from up to three given axes. Z is the unit Axis3, or (0,0,1) when
        /// Axis3 is null. X is Axis1 projected square to Z, and Y is Axis2 with its Z and X parts
        /// removed. The list is [X, Y, Z]. IfcNormalise returns null only for null input, so the
        /// default applies only when Axis3 is null.
        /// </summary>
        public static List<IfcDirection> IfcBaseAxis(IfcDirection Axis1, IfcDirection Axis2, IfcDirection Axis3)
        {
            List<IfcDirection> Ret = new List<IfcDirection>();
            IfcDirection d1 = IfcNormalise(Axis3);
            if (d1 == null) { d1 = GetDefaultD1(); }
            // IfcFirstProjAxis returns null when Axis1 is not 3D or is parallel to Z. That null
            // reaches IfcSecondProjAxis as XAxis, which then also returns null for Y.
            IfcDirection d2 = IfcFirstProjAxis(d1, Axis1);
            IfcDirection d3 = IfcSecondProjAxis(d1, d2, Axis2);
            Ret.Add(d2);
            Ret.Add(d3);
            Ret.Add(d1);
            return Ret;
        }

        /// <summary>
        /// Builds a 2D frame from optional X (Axis1) and Y (Axis2) hints, returned as [X, Y]. With
        /// Axis1, X is its unit form and Y is X turned 90° counter-clockwise, flipped when Axis2
        /// points against it. With only Axis2, Y is its unit form and X is Y turned clockwise. With
        /// neither, the result is (1,0),(0,1).
        /// </summary>
        public static List<IfcDirection> IfcBaseAxis(IfcDirection Axis1, IfcDirection Axis2)
        {
            List<IfcDirection> d = null;
            if (Axis1 != null)
            {
                IfcDirection D1 = IfcNormalise(Axis1);
                IfcDirection D2 = IfcOrthogonalComplement(D1);
                if (Axis2 != null)
                {
                    // IfcDotProduct normalises both inputs, so only the sign of the cosine
                    // matters. Axis1=(1,0) gives Y=(0,1); an Axis2 of (0,-3) then gives a dot of
                    // -1, turning Y into (0,-1).
                    double dprod = IfcDotProduct(Axis2, D2);
                    if (dprod < 0)
                    {
                        D2.DirectionRatios[0] *= -1;
                        D2.DirectionRatios[1] *= -1;
                    }
                }
                d = new List<IfcDirection>();
                d.Add(D1);
                d.Add(D2);
            }
            else if (Axis2 != null)
            {
                IfcDirection dd2 = IfcNormalise(Axis2);
                IfcDirection dd1 = IfcOrthogonalComplement(dd2);
                // Negating the counter-clockwise complement gives the clockwise one: Axis2=(0,1)
                // has complement (-1,0), which is negated to X=(1,0).
                dd1.DirectionRatios[0] *= -1;
                dd1.DirectionRatios[1] *= -1;
                d = new List<IfcDirection>();
                d.Add(dd1);
                d.Add(dd2);
            }
            else
            {
                IfcDirection D1 = new IfcDirection(-1);
                D1.DirectionRatios = new List<double>();
                D1.DirectionRatios.Add(1);
                D1.DirectionRatios.Add(0);
                IfcDirection D2 = new IfcDirection(-1);
                D2.DirectionRatios = new List<double>();
                D2.DirectionRatios.Add(0);
                D2.DirectionRatios.Add(1);

                d = new List<IfcDirection>();
                d.Add(D1);
                d.Add(D2);
            }
            return d;
        }

        /// <summary>
        /// Double-list counterpart of IFCBuildAxes with the same [X, Y, Z] result built from Z × X,
        /// except that a null Axis falls back to (0,0,1). It returns null when the cross product is
        /// null, for example when d2 is null because RefDirection is not 3D or is parallel to Axis.
        /// </summary>
        public static List<IfcDirection> IfcBuildAxes(IfcDirection Axis, IfcDirection RefDirection)
        {
            List<IfcDirection> Ret = new List<IfcDirection>();
            IfcDirection d1 = IfcNormalise(Axis);
            if (d1 == null)
            {
                d1 = GetDefaultD1();
            }
            IfcDirection d2 = IfcFirstProjAxis(d1, RefDirection);
            IfcVector D3 = IfcCrossProduct(d1, d2);
            if (D3 == null) { return null; }
            IfcDirection d3 = IfcNormalise(D3.Orientation);
            Ret.Add(d2);
            Ret.Add(d3);
            Ret.Add(d1);

            return Ret;
        }

        /// <summary>
        /// Follows only the first entry at each level. It takes the first presentation style, which
        /// must be an IfcSurfaceStyle, then that style's first element, which must be an
        /// IfcSurfaceStyleRendering, and returns its Transparency. A null assignment, a missing or
        /// empty list, an entry of another type or a null Transparency gives 0.
        /// </summary>
        public static double GetTransparency(IfcPresentationStyleAssignment psa)
        {
            double ret = 0;
            if (psa == null || psa.Styles == null || psa.Styles.Count == 0) { return ret; }
            IfcPresentationStyleSelect style = psa.Styles[0];
            IFCBasicObject obj = style.GetValue();
            if (obj == null) { return ret; }
            IfcSurfaceStyle surfstyle = obj as IfcSurfaceStyle;
            if (surfstyle == null || surfstyle.Styles == null || surfstyle.Styles.Count == 0) { return ret; }
            IfcSurfaceStyleElementSelect surfstyleel = surfstyle.Styles[0];
            obj = surfstyleel.GetValue();
            IfcSurfaceStyleRendering styrend = obj as IfcSurfaceStyleRendering;
            if (styrend == null || styrend.Transparency == null) { return ret; }
            return styrend.Transparency.Value;
        }

        /// <summary>
        /// Follows the same path as GetTransparency to the first IfcSurfaceStyle and returns its
        /// Side, or null when the path breaks. The style's element list must be non-empty, even
        /// though Side does not come from that list.
        /// </summary>
        public static IfcSurfaceSide GetSurfaceSide(IfcPresentationStyleAssignment psa)
        {
            if (psa == null || psa.Styles == null || psa.Styles.Count == 0) { return null; }
            IfcPresentationStyleSelect style = psa.Styles[0];
            IFCBasicObject obj = style.GetValue();
            if (obj == null) { return null; }
            IfcSurfaceStyle surfstyle = obj as IfcSurfaceStyle;
            if (surfstyle == null || surfstyle.Styles == null || surfstyle.Styles.Count == 0) { return null; }
            return surfstyle.Side;
        }

        /// <summary>
        /// Follows the same path as GetTransparency and returns the rendering's SurfaceColour. It
        /// returns null when any step is missing, empty or of another type.
        /// </summary>
        public static IfcColourRgb GetColour(IfcPresentationStyleAssignment psa)
        {
            if (psa == null || psa.Styles == null || psa.Styles.Count == 0) { return null; }
            IfcPresentationStyleSelect style = psa.Styles[0];
            IFCBasicObject obj = style.GetValue();
            if (obj == null) { return null; }
            IfcSurfaceStyle surfstyle = obj as IfcSurfaceStyle;
            if (surfstyle == null || surfstyle.Styles == null || surfstyle.Styles.Count == 0) { return null; }
            IfcSurfaceStyleElementSelect surfstyleel = surfstyle.Styles[0];
            obj = surfstyleel.GetValue();
            IfcSurfaceStyleRendering styrend = obj as IfcSurfaceStyleRendering;
            if (styrend == null) { return null; }
            return styrend.SurfaceColour;
        }
        
        /// <summary>
        /// Builds a 2D frame from one reference. X is the unit RefDirection, or (1,0) when it is
        /// null, and Y is X turned 90° counter-clockwise, so (0,2) gives X=(0,1) and Y=(-1,0).
        /// </summary>
        public static List<IfcDirection> IfcBuild2Axes(IfcDirection RefDirection)
        {
            List<IfcDirection> d = new List<IfcDirection>();
            IfcDirection d1 = IfcNormalise(RefDirection);
            if (d1 == null) { d1 = GetDefaultD(); }
            IfcDirection d2 = IfcOrthogonalComplement(d1);
            d.Add(d1);
            d.Add(d2);
            return d;
        }
        /// <summary>
        /// Turns a 2D direction 90° counter-clockwise by mapping (x, y) to (-y, x), so (1,0) gives
        /// (0,1). Null input or input that is not 2D yields (1,0). No normalising is done, so the
        /// input's length carries over.
        /// </summary>
        public static IfcDirection IfcOrthogonalComplement(IfcDirection vec)
        {
            if (vec == null || vec.Dim() != 2)
            {
                return GetDefaultD();
            }
            IfcDirection d2 = new IfcDirection(-1);
            d2.DirectionRatios = new List<double>();
            d2.DirectionRatios.Add(vec.DirectionRatios[1] * -1);
            d2.DirectionRatios.Add(vec.DirectionRatios[0]);
            return d2;
        }

        /// <summary>
        /// Returns a unit X axis square to ZAxis, taken from Arg or, when Arg is null, from
        /// (1,0,0), or from (0,1,0) when ZAxis is exactly (1,0,0). The result is Defaulted −
        /// (Defaulted·Z)·Z, normalised.
        /// </summary>
        public static IFCDirection IFCFirstProjAxis(IFCDirection ZAxis, IFCDirection Arg)
        {
            if (ZAxis == null) { return null; }
            //Duplicating the Default.
            float[] temp = null;
            IFCDirection Defaulted = new IFCDirection(-1, 2);

            IFCDirection matched = IFCNormalise(ZAxis);
            if (Arg == null)
            {
                // The default test reads index 2, so ZAxis needs three ratios. The comparison is
                // exact, so only a Z that normalises to exactly (1,0,0) picks the Y default.
                if (matched.DirectionRatios[0] != 1.0 ||
                   matched.DirectionRatios[1] != 0.0 ||
                   matched.DirectionRatios[2] != 0.0)
                {
                    temp = new float[] { 1, 0, 0 };
                    Defaulted = new IFCDirection(temp, -1);
                }
                else
                {
                    temp = new float[] { 0, 1, 0 };
                    Defaulted = new IFCDirection(temp, -1);
                }
            }
            else
            {
                // Arg must be 3D. A zero cross product means Arg is parallel to ZAxis, which
                // leaves no direction square to Z, so null is returned.
                if (Arg.Dim != 3) { return null; }
                IFCVector CrossVector = IFCCrossProduct(Arg, matched);
                if (CrossVector.Magnitude.Value == 0) { return null; }
                Defaulted = IFCNormalise(Arg);
            }

            // With Z=(0,0,1) and Arg=(1,0,1), the dot of the unit vectors is about 0.707 and the
            // scaled Z is (0,0,0.707). Subtracting it from (0.707,0,0.707) leaves (0.707,0,0),
            // which normalises to (1,0,0).
            float fDotproduct = IFCDotProduct(Defaulted, matched);

            IFCVector DVector = IFCScalarTimesVector(fDotproduct, matched);

            IFCVector DifferenceVec = IFCVectorDifference(Defaulted, DVector);
            if (DifferenceVec == null) { return null; }
            IFCDirection Final = DifferenceVec.Orientation;
            Final = IFCNormalise(Final);

            return Final;
        }

        /// <summary>
        /// Returns a unit Y axis from Arg, or from (0,1,0) when Arg is null, by removing its part
        /// along ZAxis, then its part along XAxis, and normalising. It returns null when nothing is
        /// left, as when Arg lies in the plane of Z and X, or when XAxis is null.
        /// </summary>
        public static IfcDirection IfcSecondProjAxis(IfcDirection ZAxis, IfcDirection XAxis, IfcDirection Arg)
        {
            IfcDirection d3 = Arg;
            if (d3 == null) { d3 = GetDefaultD2(); }
            double dp = IfcDotProduct(d3, ZAxis);
            IfcVector sz = IfcScalarTimesVector(dp, ZAxis);
            IfcVector vectorDifference = IfcVectorDifference(d3, sz);
            // Both projections use the original d3 rather than the residual. With Z=(0,0,1),
            // X=(1,0,0) and Arg=(1,1,0), the first step leaves (0.707,0.707,0). Removing 0.707·X
            // leaves (0,0.707,0), and normalising gives (0,1,0).
            sz = IfcScalarTimesVector(IfcDotProduct(d3, XAxis), XAxis);
            vectorDifference = IfcVectorDifference(vectorDifference, sz);
            vectorDifference = IfcNormalise(vectorDifference);
            if (vectorDifference == null) { return null; }
            return vectorDifference.Orientation;
        }

        /// <summary>
        /// Scales a value that may be a vector or a direction. A vector's magnitude is multiplied
        /// by scalar, while a bare direction takes scalar itself as its magnitude. A negative
        /// product is made positive by negating every ratio of d, and the orientation is then
        /// normalised, so the magnitude is never negative.
        /// </summary>
        public static IfcVector IfcScalarTimesVector(float scalar, IfcVectorOrDirection vec)
        {
            if (vec == null) { return null; }
            IfcDirection d = null;
            double fmag = 0;
            IfcVector Ret = null;
            IFCBasicObject obj = vec.GetValue();
            if (obj is IfcVector)
            {
                d = (obj as IfcVector).Orientation;
                fmag = scalar * (obj as IfcVector).Magnitude.Value;
            }
            else
            {
                d = obj as IfcDirection;
                fmag = scalar;
            }
            if (fmag < 0)
            {
                int count = d.DirectionRatios.Count();
                for (int x = 0; x < count; x++) { d.DirectionRatios[x] = -1 * d.DirectionRatios[x]; }
                fmag = -1 * fmag;
            }
            Ret = new IfcVector(-1);
            Ret.Orientation = IfcNormalise(d);
            Ret.Magnitude = new IfcLengthMeasure(-1);
            Ret.Magnitude.Value = fmag;
            return Ret;
        }

        /// <summary>
        /// Double-list counterpart of IFCFirstProjAxis with the same defaults, the same 3D and
        /// non-parallel checks and the same projection. ZAxis must have at least three ratios when
        /// Arg is null.
        /// </summary>
        public static IfcDirection IfcFirstProjAxis(IfcDirection ZAxis, IfcDirection Arg)
        {
            if (ZAxis == null) { return null; }
            double[] temp = null;
            IfcDirection Defaulted = new IfcDirection(-1);
            IfcDirection matched = IfcNormalise(ZAxis);
            if (Arg == null)
            {
                if (matched.DirectionRatios[0] != 1.0 ||
                   matched.DirectionRatios[1] != 0.0 ||
                   matched.DirectionRatios[2] != 0.0)
                {
                    temp = new double[] { 1, 0, 0 };
                    Defaulted = new IfcDirection(-1);
                    Defaulted.DirectionRatios = temp.ToList();
                }
                else
                {
                    temp = new double[] { 0, 1, 0 };
                    Defaulted = new IfcDirection(-1);
                    Defaulted.DirectionRatios = temp.ToList();
                }
            }
            else
            {
                if (Arg.Dim() != 3) { return null; }
                IfcVector CrossVector = IfcCrossProduct(Arg, matched);
                if (CrossVector.Magnitude.Value == 0) { return null; }
                Defaulted = IfcNormalise(Arg);
            }

            double fDotproduct = IfcDotProduct(Defaulted, matched);

            IfcVector DVector = IfcScalarTimesVector(fDotproduct, matched);

            IfcVector DifferenceVec = IfcVectorDifference(Defaulted, DVector);
            if (DifferenceVec == null) { return null; }
            IfcDirection Final = DifferenceVec.Orientation;
            Final = IfcNormalise(Final);

            return Final;
        }

        /// <summary>
        /// Computes F1·Dir1 − F2·Dir2 from unit orientations, where F is a vector's magnitude or 1
        /// for a bare direction. The result's Orientation holds the raw, unnormalised difference
        /// and Magnitude holds its length. For example, direction (3,0,0) minus a vector of
        /// magnitude 2 along (0,1,0) gives (1,-2,0) with magnitude √5. A zero difference keeps Dir1
        /// as the orientation, with magnitude 0.
        /// </summary>
        public static IFCVector IFCVectorDifference(IFCGeometricRepresentationItem Arg1, IFCGeometricRepresentationItem Arg2)
        {
            IFCVector Retvec = new IFCVector(-1);
            if (Arg1 == null || Arg2 == null) { return null; }

            // Only vectors and directions are accepted. A dimension clash is rejected only when
            // both inputs are vectors, and the loop runs over Dir1's dimension.
            if (!(Arg1 is IFCVector || Arg1 is IFCDirection) ||
                 !(Arg2 is IFCVector || Arg2 is IFCDirection))
            {
                return null;
            }

            if (Arg1 is IFCVector && Arg2 is IFCVector &&
                (Arg1 as IFCVector).Dim != (Arg2 as IFCVector).Dim)
            {
                return null;
            }
            IFCDirection Dir1, Dir2, Ret;
            float F1, F2;
            if (Arg1 is IFCVector)
            {
                F1 = (Arg1 as IFCVector).Magnitude.Value;
                Dir1 = (Arg1 as IFCVector).Orientation;
            }
            else
            {
                F1 = 1;
                Dir1 = Arg1 as IFCDirection;
            }
            if (Arg2 is IFCVector)
            {
                F2 = (Arg2 as IFCVector).Magnitude.Value;
                Dir2 = (Arg2 as IFCVector).Orientation;
            }
            else
            {
                F2 = 1;
                Dir2 = Arg2 as IFCDirection;
            }
            Dir1 = IFCNormalise(Dir1);
            Dir2 = IFCNormalise(Dir2);
            int nDim = Dir1.Dim;
            float fTemp = 0;
            // Ret always gets three float slots with Dim set to Dir1's dimension, so the loop
            // fills only the first Dim of them.
            float[] temp = new float[3];
            Ret = new IFCDirection(temp, -1);
            Ret.Dim = nDim;
            for (int i = 0; i < nDim; i++)
            {
                Ret.DirectionRatios[i] = F1 * Dir1.DirectionRatios[i] - F2 * Dir2.DirectionRatios[i];
                fTemp += Ret.DirectionRatios[i] * Ret.DirectionRatios[i];
            }
            if (fTemp > 0)
            {
                Retvec.Orientation = Ret;
                Retvec.Magnitude.Value = (float)Math.Sqrt(fTemp);
            }
            else
            {
                Retvec.Orientation = Dir1;
                Retvec.Magnitude.Value = 0;
            }
            return Retvec;
        }

        /// <summary>
        /// Double-list counterpart of IFCVectorDifference with the same rules. The orientation list
        /// starts as three zeros, so a 2D difference keeps a third ratio of 0.
        /// </summary>
        public static IfcVector IfcVectorDifference(IfcGeometricRepresentationItem Arg1, IfcGeometricRepresentationItem Arg2)
        {
            IfcVector Retvec = new IfcVector(-1);
            if (Arg1 == null || Arg2 == null) { return null; }

            if (!(Arg1 is IfcVector || Arg1 is IfcDirection) ||
                 !(Arg2 is IfcVector || Arg2 is IfcDirection))
            {
                return null;
            }

            if (Arg1 is IfcVector && Arg2 is IfcVector &&
                (Arg1 as IfcVector).Dim() != (Arg2 as IfcVector).Dim())
            {
                return null;
            }
            IfcDirection Dir1, Dir2, Ret;
            double F1, F2;
            if (Arg1 is IfcVector)
            {
                F1 = (Arg1 as IfcVector).Magnitude.Value;
                Dir1 = (Arg1 as IfcVector).Orientation;
            }
            else
            {
                F1 = 1;
                Dir1 = Arg1 as IfcDirection;
            }
            if (Arg2 is IfcVector)
            {
                F2 = (Arg2 as IfcVector).Magnitude.Value;
                Dir2 = (Arg2 as IfcVector).Orientation;
            }
            else
            {
                F2 = 1;
                Dir2 = Arg2 as IfcDirection;
            }
            Dir1 = IfcNormalise(Dir1);
            Dir2 = IfcNormalise(Dir2);
            int nDim = Dir1.Dim();
            double fTemp = 0;
            double[] temp = { 0, 0, 0 };
            Ret = new IfcDirection(-1);
            Ret.DirectionRatios = temp.ToList();
            for (int i = 0; i < nDim; i++)
            {
                Ret.DirectionRatios[i] = F1 * Dir1.DirectionRatios[i] - F2 * Dir2.DirectionRatios[i];
                fTemp += Ret.DirectionRatios[i] * Ret.DirectionRatios[i];
            }
            if (fTemp > 0)
            {
                Retvec.Orientation = Ret;
                Retvec.Magnitude = new IfcLengthMeasure(-1);
                Retvec.Magnitude.Value = (float)Math.Sqrt(fTemp);
            }
            else
            {
                Retvec.Orientation = Dir1;
                Retvec.Magnitude = new IfcLengthMeasure(-1);
                Retvec.Magnitude.Value = 0;
            }
            return Retvec;
        }

        /// <summary>
        /// Returns the dot product of the two normalised directions, which is the cosine of the
        /// angle between them, so (2,0) and (1,1) give about 0.707. Null input or differing Dim
        /// gives 0, the same value as for perpendicular directions.
        /// </summary>
        public static float IFCDotProduct(IFCDirection Arg1, IFCDirection Arg2)
        {
            float fdp = 0;
            if (Arg1 == null || Arg2 == null) { return fdp; }
            if (Arg1.Dim != Arg2.Dim) { return fdp; }
            IFCDirection dirnorm1 = IFCNormalise(Arg1);
            IFCDirection dirnorm2 = IFCNormalise(Arg2);
            int nDim = Arg1.Dim;
            for (int i = 0; i < nDim; i++)
            {
                fdp = fdp + dirnorm1.DirectionRatios[i] * dirnorm2.DirectionRatios[i];
            }
            return fdp;
        }

        /// <summary>
        /// Double-list counterpart: the dot product of the normalised directions, or 0 for null
        /// input or differing Dim(). IfcNormalise zeroes ratios below epsilon before the sum.
        /// </summary>
        public static double IfcDotProduct(IfcDirection Arg1, IfcDirection Arg2)
        {
            double fdp = 0;
            if (Arg1 == null || Arg2 == null) { return fdp; }
            if (Arg1.Dim() != Arg2.Dim()) { return fdp; }
            IfcDirection dirnorm1 = IfcNormalise(Arg1);
            IfcDirection dirnorm2 = IfcNormalise(Arg2);
            int nDim = Arg1.Dim();
            for (int i = 0; i < nDim; i++)
            {
                fdp = fdp + dirnorm1.DirectionRatios[i] * dirnorm2.DirectionRatios[i];
            }
            return fdp;
        }

        /// <summary>
        /// The result comes from the direction overload with Scalar and Vec's orientation, so its
        /// magnitude is the absolute value of Scalar.
        /// </summary>
        public static IFCVector IFCScalarTimesVector(float Scalar, IFCVector Vec)
        {
            if (Vec == null) { return null; }
            IFCDirection d = Vec.Orientation;
            float fmag = Scalar * Vec.Magnitude.Value;
            return IFCScalarTimesVector(Scalar, d);
        }

        /// <summary>
        /// Same as the float form: the direction overload gets Scalar and Vec's orientation, so the
        /// result's magnitude is the absolute value of Scalar.
        /// </summary>
        public static IfcVector IfcScalarTimesVector(double Scalar, IfcVector Vec)
        {
            if (Vec == null) { return null; }
            IfcDirection d = Vec.Orientation;
            double fmag = Scalar * Vec.Magnitude.Value;
            return IfcScalarTimesVector(Scalar, d);
        }

        /// <summary>
        /// Makes a vector along Vec whose magnitude is the absolute value of Scalar. A negative
        /// Scalar negates the first Dim ratios of d before the orientation is normalised.
        /// </summary>
        public static IFCVector IFCScalarTimesVector(float Scalar, IFCDirection Vec)
        {
            if (Vec == null) { return null; }
            IFCDirection d = null;
            float fmag = 0;
            IFCVector Ret = null;
            d = Vec;
            fmag = Scalar;
            if (fmag < 0)
            {
                for (int x = 0; x < d.Dim; x++) { d.DirectionRatios[x] = -1 * d.DirectionRatios[x]; }
                fmag = -1 * fmag;
            }
            Ret = new IFCVector(-1);
            Ret.Orientation = IFCNormalise(d);
            Ret.Magnitude.Value = fmag;
            return Ret;
        }

        /// <summary>
        /// Vec is normalised into a new direction first, so a negative Scalar flips that new
        /// direction rather than Vec. For example, -2 on (0,3,0) gives orientation (0,-1,0) and
        /// magnitude 2.
        /// </summary>
        public static IfcVector IfcScalarTimesVector(double Scalar, IfcDirection Vec)
        {
            if (Vec == null) { return null; }
            IfcDirection d = null;
            double fmag = 0;
            IfcVector Ret = null;
            d = IfcNormalise(Vec);
            fmag = Scalar;
            if (fmag < 0)
            {
                for (int x = 0; x < d.Dim(); x++) { d.DirectionRatios[x] = -1 * d.DirectionRatios[x]; }
                fmag = -1 * fmag;
            }
            Ret = new IfcVector(-1);
            Ret.Orientation = d;
            Ret.Magnitude = new IfcLengthMeasure(-1);
            Ret.Magnitude.Value = fmag;
            return Ret;
        }

        /// <summary>
        /// Crosses the two normalised directions, so the magnitude is the sine of the angle between
        /// them: (1,0,0) × (0,1,0) gives (0,0,1) with magnitude 1. Null or 2D input yields null.
        /// Parallel input yields orientation Arg1 with magnitude 0, which IFCFirstProjAxis tests to
        /// detect parallel axes.
        /// </summary>
        public static IFCVector IFCCrossProduct(IFCDirection Arg1, IFCDirection Arg2)
        {
            if (Arg1 == null || Arg2 == null || Arg1.Dim == 2 || Arg2.Dim == 2) { return null; }
            IFCVector fRetVec = new IFCVector(-1);
            IFCDirection dirnorm1 = IFCNormalise(Arg1);
            IFCDirection dirnorm2 = IFCNormalise(Arg2);

            float[] t1 = dirnorm1.DirectionRatios;
            float[] t2 = dirnorm2.DirectionRatios;
            IFCDirection fDir = new IFCDirection(-1, 2);

            float[] temp = new float[3];
            temp[0] = ((t1[1] * t2[2]) - (t1[2] * t2[1]));
            temp[1] = ((t1[2] * t2[0]) - (t1[0] * t2[2]));
            temp[2] = ((t1[0] * t2[1]) - (t1[1] * t2[0]));
            fDir.DirectionRatios = temp;
            float fMag = 0;
            for (int i = 0; i < 3; i++)
            {
                fMag += fDir.DirectionRatios[i] * fDir.DirectionRatios[i];
            }
            if (fMag > 0)
            {
                fRetVec.Orientation = fDir;
                fRetVec.Magnitude.Value = (float)Math.Sqrt((double)fMag);
            }
            else
            {
                fRetVec.Orientation = Arg1;
                fRetVec.Magnitude.Value = 0;
            }
            return fRetVec;
        }

        /// <summary>
        /// Double-list counterpart with the same rules. The normalised ratios are copied to arrays,
        /// which must hold at least three entries for the index reads below.
        /// </summary>
        public static IfcVector IfcCrossProduct(IfcDirection Arg1, IfcDirection Arg2)
        {
            if (Arg1 == null || Arg2 == null || Arg1.Dim() == 2 || Arg2.Dim() == 2) { return null; }
            IfcVector fRetVec = new IfcVector(-1);
            IfcDirection dirnorm1 = IfcNormalise(Arg1);
            IfcDirection dirnorm2 = IfcNormalise(Arg2);

            double[] t1 = dirnorm1.DirectionRatios.ToArray();
            double[] t2 = dirnorm2.DirectionRatios.ToArray();
            IfcDirection fDir = new IfcDirection(-1);

            double[] temp = new double[3];
            temp[0] = ((t1[1] * t2[2]) - (t1[2] * t2[1]));
            temp[1] = ((t1[2] * t2[0]) - (t1[0] * t2[2]));
            temp[2] = ((t1[0] * t2[1]) - (t1[1] * t2[0]));
            fDir.DirectionRatios = temp.ToList();
            double fMag = 0;
            for (int i = 0; i < 3; i++)
            {
                fMag += fDir.DirectionRatios[i] * fDir.DirectionRatios[i];
            }
            if (fMag > 0)
            {
                fRetVec.Orientation = fDir;
                fRetVec.Magnitude = new IfcLengthMeasure(-1);
                fRetVec.Magnitude.Value = Math.Sqrt((double)fMag);
            }
            else
            {
                fRetVec.Orientation = Arg1;
                fRetVec.Magnitude = new IfcLengthMeasure(-1);
                fRetVec.Magnitude.Value = 0;
            }
            return fRetVec;
        }
    }
}
