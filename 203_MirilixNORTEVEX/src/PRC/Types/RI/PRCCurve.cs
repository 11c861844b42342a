/*
 * Reads a curve item in order: the shared base fields, a flag saying whether a wire body is
 * referenced, the topology and body indexes when it is, then user data.
 */
using Mirilix.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.NORTEVEX.PRC.Content.These;

namespace Mirilix.NORTEVEX.PRC.Types.RI
{
    public class PRCCurve : APRCRepresentationItem
    {
        public bool HasWireBody { get; private set; }
        
        public uint TopoIndex { get; private set; }

        public uint BodyIndex { get; private set; }

        public PRCUserData UserData { get; private set; }


        public PRCCurve() : base(PRCType.RI_CURVE)
        {
            HasWireBody = false;

            TopoIndex = 0;

            BodyIndex = 0;

            UserData = null;
        }

        internal static PRCCurve Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
        {
            if (pReadType && (prcReader.ReadUnsignedInteger() != PRCType.RI_CURVE))
                return null;

            prcReader.Indent("Curve");

            var curve = new PRCCurve();

            curve.FileStructure = pFileStructure;

            curve.ReadBase(prcReader);

            curve.HasWireBody = prcReader.ReadBoolean("HasWireBody");

            // Without a wire body no indexes are stored, and both stay 0.
            if (curve.HasWireBody)
            {
                // Unsigned subtraction turns the stored one-based value into a zero-based one, so
                // 4 becomes 3; a stored 0 would wrap to uint.MaxValue.
                curve.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex") - 1;

                curve.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex") - 1;
            }

            curve.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("Curve");

            return curve;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
