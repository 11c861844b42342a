/*
 * Holds a rectangular parameter range as Min and Max (u, v) pairs, both zero by default.
 * ReadFromFile and Write use the same field order: Min.U, Min.V, Max.U, Max.V; the reader's x and
 * y labels correspond to U and V.
 */
using Mirilix.Util;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface {
    /// <summary>
    /// PRC:Surface:Domain
    /// </summary>
    public class PRCDomain {
        public UVPair Min;
        public UVPair Max;

        public PRCDomain() {
            Min = UVPair.Zero;
            Max = UVPair.Zero;
        }

        public PRCDomain( UVPair pMin, UVPair pMax ) {
            Min = pMin;
            Max = pMax;
        }

        internal static PRCDomain ReadFromFile( PRCReader a ) {
            a.Indent( "Domain" );
            PRCDomain o = new PRCDomain();
            double x = a.ReadDouble( "Min.x" );
            double y = a.ReadDouble( "Min.y" );
            o.Min = new UVPair( x, y );
            x = a.ReadDouble( "Max.x" );
            y = a.ReadDouble( "Max.y" );
            o.Max = new UVPair( x, y );
            a.Dedent( "Domain" );
            return o;
        }

        /// <summary>
        /// No type code or header precedes the four doubles, unlike the surface entities.
        /// </summary>
        internal void Write( PRCWriter a ) {
            a.WriteDouble( Min.U );
            a.WriteDouble( Min.V );
            a.WriteDouble( Max.U );
            a.WriteDouble( Max.V );
        }

    }
}
