/*
 * Serves as the abstract base for the tessellation types, holding the calculated flag and the flat
 * coordinate array that each shown subtype reads and writes before its own fields. Subclasses call
 * ReadBase and WriteBase to handle these shared fields. ReadTessType reads a type tag and hands
 * the rest of the stream to the matching subclass reader.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.PRC.Types.Tess
{
    public abstract class APRCTessBase : PRCDataType
    {
        bool mbIsCalculated;
        uint muCoordinatesCount;
        /// <summary>
        /// Flat array of doubles whose length equals CoordinatesCount after ReadBase.
        /// </summary>
        double[] mdCoordinates;

        internal abstract void Write(PRCWriter pWriter);

        #region Public Properties

        public bool IsCalculated
        {
            get { return mbIsCalculated; }
            protected set { mbIsCalculated = value; }
        }

        public uint CoordinatesCount
        {
            get { return muCoordinatesCount; }
            protected set { muCoordinatesCount = value; }
        }

        public double[] Coordinates
        {
            get { return mdCoordinates; }
            protected set { mdCoordinates = value; }
        }

        #endregion

        #region Constructors

        public APRCTessBase(uint type)
            : base(type, false)
        {
            this.IsCalculated = false;
            this.CoordinatesCount = 0;
            this.Coordinates = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the calculated flag, then the count, then that many doubles, so the count must
        /// arrive before the array is sized. A count of zero leaves an empty array rather than
        /// null.
        /// </summary>
        protected void ReadBase(PRCReader prcReader)
        {
            this.FileStructure = prcReader.CurrentFileStructure;
            this.IsCalculated = prcReader.ReadBoolean();
            this.CoordinatesCount = prcReader.ReadUnsignedInteger();

            this.Coordinates = new double[this.CoordinatesCount];
            for (int i = 0; i < this.CoordinatesCount; i++)
            {
                this.Coordinates[i] = prcReader.ReadDouble();
            }
        }

        /// <summary>
        /// Writes in the same order ReadBase reads. Coordinates must hold at least CoordinatesCount
        /// entries.
        /// </summary>
        protected void WriteBase(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(this.IsCalculated);
            pWriter.WriteUnsignedInteger(this.CoordinatesCount);
            for (int i = 0; i < this.CoordinatesCount; i++)
            {
                pWriter.WriteDouble(this.Coordinates[i]);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The tag is consumed here, so each subclass reader is called with its own tag check
        /// turned off; otherwise it would read a second tag out of the data.
        /// </summary>
        internal static APRCTessBase ReadTessType(PRCReader pReader)
        {
            // http://p3dp.sourceforge.net/prc/d3/d3d/a02a15a056c47338c503cc2dd211dd28027.htm#sec_TessType

            var uType = pReader.ReadUnsignedInteger("TessType");

            switch (uType)
            {
                case 172u:
                    Logging.MsgSilent("Tess3D");
                    return PRCTess3D.ReadPRCTess3D(pReader, false);
                case 173u:
                    Logging.MsgSilent("Tess3DCompressed");
                    return PRCTess3DCompressed.Read(pReader, false);
                case 175u:
                    Logging.MsgSilent("Tess3DWire");
                    return PRCTess3DWire.ReadPRCTess3DWire(pReader, false);
                case 176u:
                    Logging.MsgSilent("TessMarkup");
                    return PRCTessMarkup.ReadPRCTessMarkup(pReader, false);
                // Unknown tags are only noted through the reader and yield null, which callers
                // have to handle.
                default:
                    pReader.WriteString("no tess of type " + uType + ", returning null");
                    return null;
            }
        }

        #endregion
    }
}
