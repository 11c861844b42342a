/*
 * Parses and emits an element's optional graphics: a flag, then graphics data that appears only
 * when the flag is set. The data is read with ReadGraphicContext and written with WriteGraphics,
 * and Read wraps all of this in an "ElementInformation" indent block. GraphicsCount starts at 1,
 * and neither Read nor Write changes it.
 */
namespace Mirilix.NORTEVEX.PRC.Content.Data {
    using PRC.Types;

    public class PRCElementInformation {

        private bool _hasGraphics;
        private uint _graphicsCount;
        private PRCGraphicsData _graphics;

        public bool HasGraphics {
            get { return this._hasGraphics; }
            private set { _hasGraphics = value; }
        }

        public uint GraphicsCount {
            get { return this._graphicsCount; }
            private set { _graphicsCount = value; }
        }

        public PRCGraphicsData Graphics {
            get { return this._graphics; }
            private set { _graphics = value; }
        }

        public PRCElementInformation() {
            HasGraphics = false;
            GraphicsCount = 1;
            Graphics = null;
        }

        internal static PRCElementInformation Read( PRCReader reader ) {
            reader.Indent( "ElementInformation" );
            PRCElementInformation result = new PRCElementInformation();
            result.HasGraphics = reader.ReadBoolean( "HasGraphics" );
            // When the flag is cleared nothing more is read, and Graphics stays null.
            if ( result.HasGraphics ) {
                result.Graphics = reader.ReadGraphicContext();
            }
            reader.Dedent( "ElementInformation" );
            return result;
        }

        internal void Write( PRCWriter writer ) {
            writer.WriteBoolean( HasGraphics );
            // Mirrors Read: Graphics is emitted only when the flag is set, so it must be non-null
            // then.
            if ( HasGraphics ) {
                writer.WriteGraphics( Graphics );
            }
        }
    }
}
