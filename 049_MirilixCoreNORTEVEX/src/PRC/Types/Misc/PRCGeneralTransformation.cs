/*
 * A general transformation (type 207) given as 16 doubles. They are stored raw in values and also
 * arranged into a BBMatrix44.
 */
using Mirilix.Core.NORTEVEX.PRC;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCGeneralTransformation : APRCTransformation
    {
        public double[] values { get; private set; }


        public PRCGeneralTransformation() : base(207u)
        {
            // Always 16 slots, which Read fills in stream order.
            this.values = new double[16];
        }

        internal static PRCGeneralTransformation Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType && 207u != prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("GeneralTransformation");
            PRCGeneralTransformation retGT = new PRCGeneralTransformation();
            for (int i = 0; i < 16; ++i)
            {
                retGT.values[i] = prcReader.ReadDouble("[" + i + "]");
            }

            // Stream index (r-1)*4+(c-1) goes to M(r)(c), so values[0..3] fill row one. For
            // example, values[13] lands in M42 (row 4, column 2) and values[3] lands in M14.
            BBMatrix44 matrix = new BBMatrix44();
            matrix.M11 = retGT.values[0];
            matrix.M21 = retGT.values[4];
            matrix.M31 = retGT.values[8];
            matrix.M41 = retGT.values[12];
            matrix.M12 = retGT.values[1];
            matrix.M22 = retGT.values[5];
            matrix.M32 = retGT.values[9];
            matrix.M42 = retGT.values[13];
            matrix.M13 = retGT.values[2];
            matrix.M23 = retGT.values[6];
            matrix.M33 = retGT.values[10];
            matrix.M43 = retGT.values[14];
            matrix.M14 = retGT.values[3];
            matrix.M24 = retGT.values[7];
            matrix.M34 = retGT.values[11];
            matrix.M44 = retGT.values[15];
            
            retGT.TransformMatrix = matrix;

            prcReader.Dedent("GeneralTransformation");
            return retGT;
        }
    }
}
