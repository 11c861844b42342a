/*
 * Reads a cyraria model item in this order: the shared base fields, a has-body flag, the topology
 * and body indexes only when that flag is set, a closed flag, and user data. The index pair is
 * converted from one-based to zero-based just as the curve reader does.
 */
using Mirilix.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.NORTEVEX.PRC.Content.These;

namespace Mirilix.NORTEVEX.PRC.Types.RI
{
    public class PRCCyrariaModel : APRCRepresentationItem
    {
        public static int m_iCyrariaCount = 0;

        public bool HasBody { get; private set; }

        public uint TopoIndex { get; private set; }

        public uint BodyIndex { get; private set; }

        public bool IsClosed { get; private set; }

        public PRCUserData UserData { get; private set; }


        public PRCCyrariaModel() : base(PRCType.RI_CYRARIA_MODEL)
        {
            HasBody = false;

            TopoIndex = 0;

            BodyIndex = 0;

            IsClosed = false;

            UserData = null;
        }

        internal static PRCCyrariaModel Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
        {
            // The tag check runs only when pReadType is true, and a mismatch returns null after
            // consuming the tag.
            if (pReadType && (prcReader.ReadUnsignedInteger() != PRCType.RI_CYRARIA_MODEL))
                return null;

            prcReader.Indent("CyrariaModel");

            var cyrariaModel = new PRCCyrariaModel();

            cyrariaModel.FileStructure = pFileStructure;

            cyrariaModel.ReadBase(prcReader);

            cyrariaModel.HasBody = prcReader.ReadBoolean("HasBody");

            if (cyrariaModel.HasBody)
            {
                // Stored 1 becomes 0, but a stored 0 wraps to uint.MaxValue because the
                // subtraction is unsigned.
                cyrariaModel.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex") - 1;

                cyrariaModel.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex") - 1;
            }

            // IsClosed is read whether or not a body is present, so it follows HasBody directly
            // when that flag is false.
            cyrariaModel.IsClosed = prcReader.ReadBoolean("IsClosed");

            cyrariaModel.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("CyrariaModel");

            return cyrariaModel;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
