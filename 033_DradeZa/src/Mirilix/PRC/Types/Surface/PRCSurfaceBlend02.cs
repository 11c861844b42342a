/*
 * Reads one blend-surface record from a PRC stream into an object that holds its fields. Reading
 * is sequential, so the order of reads in ReadFromFile is the record's layout. After the base data
 * come the transformation, the UV parameterization, pointers to two bound surfaces and their
 * curves, and a center curve, then three sense flags, two radii, two cliff-surface pointers and a
 * parameterization byte. All setters are private, so ReadFromFile is the only way to fill the
 * fields. The class adds no geometry evaluation.
 */
using Mirilix.PRC.Content;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// Plain record; every field is assigned once in ReadFromFile and is afterwards only readable.
    /// </summary>
    public class PRCSurfaceBlend02 : APRCSurface
    {
        private PRCSurfaceTransformation   mTransformation;
        public PRCSurfaceTransformation Transformation
        {
            get { return this.mTransformation; }
            private set { this.mTransformation = value; }
        }

        private PRCSurfaceUVParameterization mUVParameterization;
        public PRCSurfaceUVParameterization UVParameterization
        {
            get { return this.mUVParameterization; }
            private set { this.mUVParameterization = value; }
        }

        private PRCPtrSurface mBoundSurface0;
        public PRCPtrSurface BoundSurface0
        {
            get { return this.mBoundSurface0; }
            private set { this.mBoundSurface0 = value; }
        }
        
        private PRCPtrCurve mBoundCurve0;
        public PRCPtrCurve BoundCurve0
        {
            get { return this.mBoundCurve0; }
            private set { this.mBoundCurve0 = value; }
        }
        
        private PRCPtrSurface mBoundSurface1;
        public PRCPtrSurface BoundSurface1
        {
            get { return this.mBoundSurface1; }
            private set { this.mBoundSurface1 = value; }
        }
        
        private PRCPtrCurve mBoundCurve1;
        public PRCPtrCurve BoundCurve1
        {
            get { return this.mBoundCurve1; }
            private set { this.mBoundCurve1 = value; }
        }

        private PRCPtrCurve mCenterCurve;
        public PRCPtrCurve CenterCurve
        {
            get { return this.mCenterCurve; }
            private set { this.mCenterCurve = value; }
        }

        private bool mCenterCurveSense;
        public bool CenterCurveSense
        {
            get { return this.mCenterCurveSense; }
            private set { this.mCenterCurveSense = value; }
        }
        
        private bool mBoundSurface0Sense;
        public bool BoundSurface0Sense
        {
            get { return this.mBoundSurface0Sense; }
            private set { this.mBoundSurface0Sense = value; }
        }
        
        private bool mBoundSurface1Sense;
        public bool BoundSurface1Sense
        {
            get { return this.mBoundSurface1Sense; }
            private set { this.mBoundSurface1Sense = value; }
        }

        private double mRadius0;
        public double Radius0
        {
            get { return this.mRadius0; }
            private set { this.mRadius0 = value; }
        }
        
        private double mRadius1;
        public double Radius1
        {
            get { return this.mRadius1; }
            private set { this.mRadius1 = value; }
        }

        private PRCPtrSurface mCliffSurface0;
        public PRCPtrSurface CliffSurface0
        {
            get { return this.mCliffSurface0; }
            private set { this.mCliffSurface0 = value; }
        }

        private PRCPtrSurface mCliffSurface1;
        public PRCPtrSurface CliffSurface1
        {
            get { return this.mCliffSurface1; }
            private set { this.mCliffSurface1 = value; }
        }

        private byte mParameterizationType;
        public byte ParameterizationType
        {
            get { return this.mParameterizationType; }
            private set { this.mParameterizationType = value; }
        }

        /// <summary>
        /// The type code given to the base must equal the one ReadFromFile compares against, or
        /// records written and read by this class would not match.
        /// </summary>
        public PRCSurfaceBlend02()
            : base(0x4E)
        { }

        /// <summary>
        /// Returns null only when a type code is checked and differs. Otherwise it returns a
        /// surface filled from the reader, with each stored pointer resolved through pContext.
        /// </summary>
        internal static PRCSurfaceBlend02 ReadFromFile(PRCReader pReader, PRCTopoContext pContext, bool pCheckWrittenType = true)
        {
            // The code is compared before Indent, so a mismatch returns without leaving the
            // reader's indentation unbalanced. With pCheckWrittenType false, no code is consumed
            // at all.
            if (pCheckWrittenType && pReader.ReadUnsignedInteger("SurfaceBlend02Type") != 0x4E)
                return null;

            pReader.Indent("SurfaceBlend02");

            PRCSurfaceBlend02 oBlend02 = new PRCSurfaceBlend02();
            // Base fields come first in the stream and must be read before anything specific to
            // this type.
            oBlend02.ReadBase(pReader);
            oBlend02.Transformation        = PRCSurfaceTransformation.ReadFromFile(pReader, false);
            oBlend02.UVParameterization    = PRCSurfaceUVParameterization.ReadFromFile(pReader, true);
            // The five pointer reads must stay in this order (surface 0, curve 0, surface 1, curve
            // 1, center curve), because each one consumes the next chunk of the stream.
            oBlend02.BoundSurface0         = PRCPtrSurface.ReadFromFile(pReader, pContext);
            oBlend02.BoundCurve0           = PRCPtrCurve.ReadFromFile(pReader, pContext);
            oBlend02.BoundSurface1         = PRCPtrSurface.ReadFromFile(pReader, pContext);
            oBlend02.BoundCurve1           = PRCPtrCurve.ReadFromFile(pReader, pContext);
            oBlend02.CenterCurve           = PRCPtrCurve.ReadFromFile(pReader, pContext);
            // The three sense flags follow the pointers and are stored as read, without
            // interpretation.
            oBlend02.CenterCurveSense      = pReader.ReadBoolean("CenterCurveSense");
            oBlend02.BoundSurface0Sense    = pReader.ReadBoolean("BoundSurface0Sense");
            oBlend02.BoundSurface1Sense    = pReader.ReadBoolean("BoundSurface1Sense");
            oBlend02.Radius0               = pReader.ReadDouble("Radius0");
            oBlend02.Radius1               = pReader.ReadDouble("Radius1");
            oBlend02.CliffSurface0         = PRCPtrSurface.ReadFromFile(pReader, pContext);
            oBlend02.CliffSurface1         = PRCPtrSurface.ReadFromFile(pReader, pContext);
            // Read as a single character and kept as a raw byte; no range check is applied.
            oBlend02.ParameterizationType  = pReader.ReadCharacter("ParameterizationType");

            // Pairs with the Indent above; every path past that point reaches this line.
            pReader.Dedent("SurfaceBlend02");
            return oBlend02;
        }
    }
}
