using Mirilix.PRC.PRCEnums;
using Mirilix.PRC.Content;

namespace Mirilix.PRC.Types.Topology.Faces {
    /// <summary>
    /// This class represents a common class for the content of a general compressed face.
    /// As defined in the PRC file format specification, Section 2.9.4 and 2.9.5.
    /// </summary>
    public class APRCContentCompressedFace {
        public bool OrientationSurfaceWithShell { get; protected set; }


        /// <summary>
        /// Creates a new instance of PRCContentCompressedFace.
        /// </summary>
        public APRCContentCompressedFace() {
            OrientationSurfaceWithShell = false;
        }
    }
}
