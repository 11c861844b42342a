/*
 * Holds a body's serial type code and, for codes 155, 156 and 173 only, a compression tolerance.
 * Read and Write use the same three-code test, so the tolerance double is consumed and emitted
 * exactly when the code matches. For any other code the tolerance stays null.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Content.Data {
    using System;

    public class PRCBodyInformation {

        private UInt32 _bodySerialType;
        
        private Nullable<Double> _compressionTolerance;


        public UInt32 BodySerialType {
            get { return this._bodySerialType; }
            private set { _bodySerialType = value; }
        }

        public Nullable<Double> CompressionTolerance {
            get { return this._compressionTolerance; }
            private set { _compressionTolerance = value; }
        }

        public PRCBodyInformation() {
            BodySerialType = 0;
            CompressionTolerance = null;
        }

        internal static PRCBodyInformation Read( PRCReader reader ) {
            reader.Indent( "BodyInformation" );

            PRCBodyInformation result = new PRCBodyInformation();
            result.BodySerialType = reader.ReadUnsignedInteger( "BodySerialType" );
            // For example, code 155 reads one extra double after the type, while code 154 reads
            // nothing more.
            if ( result.BodySerialType == 156 || result.BodySerialType == 155 || result.BodySerialType == 173 ) {
                    result.CompressionTolerance = (reader.ReadDouble( "CompressionTolerance" ));
            }

            reader.Dedent( "BodyInformation" );
            return result;
        }

        internal void Write( PRCWriter writer ) {
            writer.WriteUnsignedInteger( BodySerialType );
            if ( BodySerialType == 156 || BodySerialType == 155 || BodySerialType == 173 ) {
                // For these codes CompressionTolerance must hold a value, since reading .Value
                // from an empty Nullable throws.
                writer.WriteDouble( CompressionTolerance.Value );
            }
        }
    }
}
