/*
 * Reads one face entry of a shell and later meshes that face, with a winding set by the entry's
 * orientation byte and by whether the shell is closed. Read links the face to its shell, and both
 * GetGraphicsData and the face's Tolerance fallback depend on that link.
 */
using System;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.Meshing.Calculation;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    public class PRCFaceInShell
    {
        public PRCTopoFace Face { get; private set; }
        public byte Orientation { get; private set; }

        public PRCFaceInShell()
        {
        }

        /// <summary>
        /// Throws when the pointer resolves to no face or to another topology type, because the
        /// `as` cast then yields null.
        /// </summary>
        internal static PRCFaceInShell Read(PRCReader reader, PRCTopoContext ctx, PRCTopoShell shell)
        {

            PRCFaceInShell ret = new PRCFaceInShell();

            reader.Indent("FaceInShell");

            ret.Face = (PRCPtrTopology.Read(reader, ctx) as PRCTopoFace);
            if (ret.Face == null)
                throw new Exception("Null face in shell");
            ret.Face.SetParentShell(shell);
            
            ret.Orientation = reader.ReadCharacter("Orientation");
            reader.Dedent("FaceInShell");

            return ret;
        }
        /// <summary>
        /// Orientation 0 or 2 gives flip false and any other value gives true, and an open shell
        /// inverts the result. For example, Orientation 1 in an open shell is meshed unflipped.
        /// </summary>
        internal void GetGraphicsData(MeshInformation inf, int index)
        {
            bool flip = true;
            if (Orientation == 0)
            {
                flip = false;
            }
            else if (Orientation == 2) {
                flip = false;
                Logging.MsgSilent("Uknown Face Orientation");
            }

            if (!Face.Shell.IsClosed)                  //Face in shell is flipped when it is not closed
            {
                flip = !flip;
            }
            Face.GetGraphicsData(inf, index, flip);
        }
    }
}
