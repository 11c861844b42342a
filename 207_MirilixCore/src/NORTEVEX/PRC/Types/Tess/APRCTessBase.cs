using Mirilix.Core.NORTEVEX.PRC.PDF;
using Mirilix.Core.Utilities;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    ///
    /// <summary>
    ///             Class APRCTessBase. Implements the <see cref="PRCDataType" />
    /// </summary>
    /// <seealso cref="PRCDataType" />
    ///
    public abstract class APRCTessBase : PRCDataType
    {
        ///
        /// <summary>
        ///             Gets the is calculated.
        ///             </summary>
        /// <value>The is calculated.</value>
        ///
        public bool IsCalculated { get; protected set; } = false;

        ///
        /// <summary>
        ///             Gets the coordinates count.
        ///             </summary>
        /// <value>The coordinates count.</value>
        ///
        public uint CoordinatesCount { get; protected set; } = 0;

        ///
        /// <summary>
        ///             Gets the coordinates.
        ///             </summary>
        /// <value>The coordinates.</value>
        ///
        public double[] Coordinates { get; protected set; } = null;

        ///
        /// <summary>
        ///             Initializes a new instance of the <see cref="APRCTessBase"/> class.
        ///             </summary>
        /// <param name="type">The type.</param>
        ///
        public APRCTessBase(uint type) : base(type, false)
        {
        }

        ///
        /// <summary>
        ///             Reads the base.
        ///             </summary>
        /// <param name="prcReader">The PRC reader.</param>
        ///
        protected void ReadBase(PRCReader prcReader)
        {
            // The fields are read in a fixed stream order: the calculated flag, then the count,
            // then that many doubles. WriteBase must keep the same order.
            FileStructure = prcReader.CurrentFileStructure;
            IsCalculated = prcReader.ReadBoolean("IsCalculated");
            CoordinatesCount = prcReader.ReadUnsignedInteger("CoordinatesCount");
            List<double> coordinates = new List<double>();
            // CoordinatesCount counts individual doubles, not points, so three values make one
            // vertex.
            for (long i = 0; i < CoordinatesCount; i++)
            {
                coordinates.Add(prcReader.ReadDouble());
            }
            Coordinates = coordinates.ToArray();
        }

        ///
        /// <summary>
        ///             Writes the base.
        ///             </summary>
        /// <param name="pWriter">The writer.</param>
        ///
        protected void WriteBase(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(IsCalculated);
            pWriter.WriteUnsignedInteger(CoordinatesCount);
            // The loop uses CoordinatesCount rather than the array length, so the two must agree
            // or an index exception follows.
            for (int i = 0; i < CoordinatesCount; i++)
            {
                pWriter.WriteDouble(Coordinates[i]);
            }
        }

        ///
        /// <summary>
        ///             Reads the specified PRC reader.
        ///             </summary>
        /// <param name="prcReader">The PRC reader.</param>
        /// <returns>APRCTessBase.</returns>
        ///
        internal static APRCTessBase Read(PRCReader prcReader)
        {
            uint num = prcReader.ReadUnsignedInteger("TessType");
            switch (num)
            {
                case 172:
                    Logging.MsgSilent("Tess3D");
                    return PRCTess3D.Read(prcReader, pReadType: false);

                case 173:
                    Logging.MsgSilent("Tess3DCompressed");
                    return PRCTess3DCompressed.Read(prcReader, pReadType: false);

                case 175:
                    Logging.MsgSilent("Tess3DWire");
                    return PRCTess3DWire.Read(prcReader, pReadType: false);

                case 176:
                    Logging.MsgSilent("TessMarkup");
                    return PRCTessMarkup.Read(prcReader, pReadType: false);

                default:
                    prcReader.WriteString("no tess of type " + num + ", returning null");
                    return null;
            }
        }

        ///
        /// <summary>
        ///             Writes the specified writer.
        ///             </summary>
        /// <param name="pWriter">The writer.</param>
        ///
        internal abstract void Write(PRCWriter pWriter);
    }
}
