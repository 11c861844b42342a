using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>
    /// General 3D Transformation
    /// </summary>
    /// 
    public class PRCGeneralTransformation : APRCTransformation
    {
        private double[] _values;

        /// <summary>
        /// Gets the 16 doubles which make up the transform
        /// </summary>
        public double[] values
        {
            get { return _values; }
            private set { _values = value; }
        }

        /// <summary>
        ///  Initializes an empty transformation object with 16 zeros as its value.
        /// </summary>
        public PRCGeneralTransformation() : base(207u)
        {
            this.values = new double[16];
        }


        /// <summary>
        /// Reads the transform from the file
        /// </summary>
        /// <param name="file">the file to read from</param>
        /// <param name="hasTypeHeader">a flag to indicate whether the file should look for a type header</param>
        /// <returns>a GeneralTransformation</returns>
        internal static PRCGeneralTransformation Read(PRCReader file, bool hasTypeHeader = true)
        {
            // Pass false when the caller has already consumed the 207 type code. Otherwise a
            // mismatched code returns null after that uint has been consumed.
            if (hasTypeHeader)
            {
                uint next = file.ReadUnsignedInteger(null);

                if (next != 207u)
                    return null;
            }

            file.Indent("GeneralTransformation");
            PRCGeneralTransformation gt = new PRCGeneralTransformation();

            // Exactly 16 doubles are read in stream order and kept raw in values.
            for (int i = 0; i < 16; i++)
                gt.values[i] = file.ReadDouble("[" + i + "]");

            // Stream element k lands at row k%4+1, column k/4+1, so the array is read column by
            // column. For example, element 1 goes to M21 and element 12 goes to M14, which means
            // elements 12 to 14 fill the fourth column.
            BBMatrix44 matrix = new BBMatrix44();
            matrix.M11 = gt.values[0];
            matrix.M21 = gt.values[4];
            matrix.M31 = gt.values[8];
            matrix.M41 = gt.values[12];
            matrix.M12 = gt.values[1];
            matrix.M22 = gt.values[5];
            matrix.M32 = gt.values[9];
            matrix.M42 = gt.values[13];
            matrix.M13 = gt.values[2];
            matrix.M23 = gt.values[6];
            matrix.M33 = gt.values[10];
            matrix.M43 = gt.values[14];
            matrix.M14 = gt.values[3];
            matrix.M24 = gt.values[7];
            matrix.M34 = gt.values[11];
            matrix.M44 = gt.values[15];

            gt.TransformMatrix = matrix;

            file.Dedent("GeneralTransformation");
            return gt;


        }


    }
}
