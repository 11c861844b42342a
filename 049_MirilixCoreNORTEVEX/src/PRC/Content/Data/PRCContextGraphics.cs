/*
 * Parses and emits a count-prefixed list of graphics-information entries. Read takes the count,
 * then parses exactly that many entries in sequence and stores them as an array. Write emits the
 * count followed by that many array entries, in the same order.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data {
    public class PRCContextGraphics {

        private UInt32 _treatTypeCount;
        private PRCGraphicsInformation[] _graphicsInformation;

        public UInt32 TreatTypeCount {
            get { return this._treatTypeCount; }
            private set { _treatTypeCount = value; }
        }

        public PRCGraphicsInformation[] GraphicInformation {
            get { return this._graphicsInformation; }
            private set { _graphicsInformation = value; }
        }

        public PRCContextGraphics() {
            TreatTypeCount = 0;
            GraphicInformation = null;
        }

        internal static PRCContextGraphics Read( PRCReader reader ) {
            PRCContextGraphics result = new PRCContextGraphics();

            reader.Indent( "ContextGraphics" );
            result.TreatTypeCount = reader.ReadUnsignedInteger( "TreatTypeCount" );
            List<PRCGraphicsInformation> graphicInformation = new List<PRCGraphicsInformation>();
            // A count of zero leaves GraphicInformation as an empty array rather than null.
            for ( uint i = 0; i < result.TreatTypeCount; i++ ) {
                graphicInformation.Add( PRCGraphicsInformation.Read( reader ) );
            }
            result.GraphicInformation = graphicInformation.ToArray();
            reader.Dedent( "ContextGraphics" );

            return result;
        }

        internal void Write( PRCWriter writer ) {
            writer.WriteUnsignedInteger( TreatTypeCount );
            // GraphicInformation must hold at least TreatTypeCount entries; Read builds it with
            // exactly that many.
            for ( int i = 0; i < TreatTypeCount; i++ ) {
                GraphicInformation[i].Write( writer );
            }
        }

    }
}
