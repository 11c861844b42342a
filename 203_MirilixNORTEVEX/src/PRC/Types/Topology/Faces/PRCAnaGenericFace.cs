/*
 * Reads a face whose surface is not one of the analytic kinds. After an optional entity-type
 * check, it reads the boundary loops and then hands the cyraria context to the general surface
 * reader. The boundary must come first because the two records follow each other in the stream.
 * Unlike the cone, cylinder, nurbs, plane, sphere and torus readers, it assigns no instance number
 * from a static counter.
 */
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Face with an arbitrary surface: boundary loops first, then a surface read through the
    /// generic surface reader using the cyraria context.
    /// </summary>
    public class PRCAnaGenericFace : APRCCompressedFace
    {
        PRCContentCompressedAnaFace m_oBoundary;
        public PRCContentCompressedAnaFace Boundary
        {
            get
            {
                return m_oBoundary;
            }
            private set
            {
                m_oBoundary = value;
            }
        }
        APRCSurface m_oSurface;
        public APRCSurface Surface
        {
            get
            {
                return m_oSurface;
            }
            private set
            {
                m_oSurface = value;
            }
        }

        /// <summary>
        /// Both members stay null until Read fills them.
        /// </summary>
        public PRCAnaGenericFace(PRCCompressedShell pShell)
            : base((uint)EPRCType.ePRCType_Surf_AnaGeneric, pShell)
        {
            Boundary = null;
            Surface = null;
        }

        internal static PRCAnaGenericFace Read(PRCReader pPrcReader, PRCCompressedShell pShell, bool pReadEntityType = true)
        {
            if (pReadEntityType)
            {
                // type
                uint entityType = pPrcReader.ReadCompressedEntityType();

                if (entityType != (uint)EPRCType.ePRCType_Surf_AnaGeneric)
                {
                    // A mismatched type returns null, leaving the rest of the face record unread.
                    return null;
                }
            }

            pPrcReader.Indent("AnaGenericFace");

            PRCAnaGenericFace prcAnaGeneric = new PRCAnaGenericFace(pShell);

            // Boundary loops are read with the body data, so their endpoint matching uses the
            // body's tolerance.
            prcAnaGeneric.Boundary = PRCContentCompressedAnaFace.Read(pPrcReader, pShell.CyrariaData.BodyData, false);
            // The surface reader gets the context, not the body data or compressed tolerance that
            // the boundary and point reads use.
            prcAnaGeneric.Surface = APRCSurface.Read(pPrcReader, pShell.CyrariaData.Context);

            pPrcReader.Dedent("AnaGenericFace");

            return prcAnaGeneric;
        }
    }
}
