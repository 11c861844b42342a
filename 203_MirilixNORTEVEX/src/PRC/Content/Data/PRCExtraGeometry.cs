/*
 * Groups a geometry summary and context graphics, which Read parses back to back inside an
 * "ExtraGeometry" indent block, each through its own Read method. Write emits them in the same
 * order without indent markers.
 */
namespace Mirilix.NORTEVEX.PRC.Content.Data {
    public class PRCExtraGeometry {
        private PRCGeometrySummary _geometrySummary;
        private PRCContextGraphics _contextGraphics;

        public PRCGeometrySummary GeometrySummary {
            get { return this._geometrySummary; }
            private set { _geometrySummary = value; }
        }

        public PRCContextGraphics ContextGraphics {
            get { return this._contextGraphics; }
            private set { _contextGraphics = value; }
        }

        public PRCExtraGeometry() {
            GeometrySummary = null;
            ContextGraphics = null;
        }

        internal static PRCExtraGeometry Read( PRCReader reader ) {
            PRCExtraGeometry result = new PRCExtraGeometry();

            reader.Indent("ExtraGeometry");
            result.GeometrySummary = PRCGeometrySummary.Read( reader );
            result.ContextGraphics = PRCContextGraphics.Read( reader );
            reader.Dedent("ExtraGeometry");

            return result;
        }

        internal void Write( PRCWriter writer ) {
            // Must keep Read's order, summary before context graphics, and both parts must be
            // non-null.
            GeometrySummary.Write( writer );
            ContextGraphics.Write( writer );
        }

    }
}
