/*
 * Base for compressed face contents; holds the shell orientation flag, false until a derived
 * reader sets it.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class APRCContentCompressedFace
    {
        public bool OrientationSurfaceWithShell { get; protected set; }

        public APRCContentCompressedFace()
        {
            OrientationSurfaceWithShell = false;
        }
    }
}
