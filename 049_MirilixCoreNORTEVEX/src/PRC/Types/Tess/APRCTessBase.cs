/*
 * Reads and writes the part of a tessellation record that every tessellation kind shares: a
 * calculated flag and a flat array of coordinate doubles. The static Read consumes the type code
 * first and dispatches to the matching subclass reader. It passes false so the subclass does not
 * read the code again. Each subclass reader calls ReadBase, and each Write calls WriteBase, so the
 * shared fields sit in the same place in the stream.
 */
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    //Base Tesselation
    public abstract class APRCTessBase : PRCDataType
    {
        //FIELDS
        public bool IsCalculated { get; protected set; }

        public uint CoordinatesCount { get; protected set; }
        public double[] Coordinates { get; protected set; }

        //STATIC
        //Static Tess Reader
        internal static APRCTessBase Read( PRCReader prcReader )
        {
            // The type code is consumed here, so each subclass Read below is told not to read it
            // again.
            uint tessType = prcReader.ReadUnsignedInteger( "TessType" );
            switch( tessType )
            {
                case 172: Logging.MsgSilent( "Tess3D" ); return PRCTess3D.Read( prcReader, false );
                case 173: Logging.MsgSilent( "Tess3DCompressed" ); return PRCTess3DCompressed.Read( prcReader, false );
                case 175: Logging.MsgSilent( "Tess3DWire" ); return PRCTess3DWire.Read( prcReader, false );
                case 176: Logging.MsgSilent( "TessMarkup" ); return PRCTessMarkup.Read( prcReader, false );
                // Any other code, including one between the handled values, is only logged, and
                // the caller gets null.
                default: prcReader.WriteString( "no tess of type " + tessType + ", returning null" ); break;
            }
            return null;
        }
        //Write out
        internal abstract void Write( PRCWriter pWriter );

        /// <summary>
        /// Starts with no coordinates, so WriteBase writes a zero count and touches no array until
        /// a subclass fills Coordinates.
        /// </summary>
        public APRCTessBase( uint type ) : base( type, false ) { this.IsCalculated = false; this.CoordinatesCount = 0; this.Coordinates = null; }

        //METHODS
        //Read Constructor
        protected void ReadBase( PRCReader prcReader )
        {
            // The field order here is the stream order and must stay as WriteBase writes it: the
            // flag, then the count, then that many doubles.
            this.FileStructure = prcReader.CurrentFileStructure;
            this.IsCalculated = prcReader.ReadBoolean( "IsCalculated" );

            this.CoordinatesCount = prcReader.ReadUnsignedInteger( "CoordinatesCount" );
            // A zero count gives an empty array rather than null, so later loops over Coordinates
            // stay valid.
            this.Coordinates = new double[this.CoordinatesCount];
            for( int i = 0; i < this.CoordinatesCount; ++i )
            {
                this.Coordinates[i] = prcReader.ReadDouble();
            }
        }

        //Write Out
        protected void WriteBase( PRCWriter pWriter )
        {
            // Loops over CoordinatesCount rather than the array length, so a subclass that sets
            // one must keep the other in step.
            pWriter.WriteBoolean( this.IsCalculated );
            pWriter.WriteUnsignedInteger( this.CoordinatesCount );
            for( int i = 0; i < this.CoordinatesCount; i++ )
            {
                pWriter.WriteDouble( this.Coordinates[i] );
            }
        }
    }//end class

}//end namespace
