/*
 * A value type describing one light by its kind, a direction vector, and ambient, diffuse and
 * specular colours. A default instance has Type Point and all other fields at their zero values.
 */
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D.Scene
{
    public struct Light3D
    {
        public enum LightType
        {
            Point,
            Spot,
            Directional
        };

        public LightType Type;

        public BBVector3 Direction;

        public BBColor4 Ambient;

        public BBColor4 Diffuse;

        public BBColor4 Specular;
    };
}
