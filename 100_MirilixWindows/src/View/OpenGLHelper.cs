/*
 * Supplies one OpenTK graphics mode for creating OpenGL contexts.
 */
namespace Mirilix.Windows.View {
    using OpenTK.Graphics;

    public class OpenGLHelper {
        public static GraphicsMode CreateGraphicsMode() {
            // Requests 32-bit color, a 24-bit depth buffer and an 8-bit stencil buffer.
            return new GraphicsMode(new ColorFormat(32), 24, 8);
        }
    }
}
