/*
 * Reads a CyraRia item. After an optional type check it reads, in stream order, the shared
 * representation-item data, a body flag, the topology and body indices when that flag is set, a
 * closed flag and user data. All of this is logged inside an indented section. Write throws
 * NotSupportedException, so these items can be loaded but not written back.
 */
using System;

using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    /// <summary>
    /// CyraRia item. The topology and body indices are present only when HasBody is true.
    /// </summary>
    public class PRCCyrariaModel : APRCRepresentationItem
    {
        //properties
        public Boolean HasBody { get; private set; }
        /// <summary>
        /// Zero-based after Read. Both indices stay 0 when HasBody is false, so check HasBody
        /// before using them.
        /// </summary>
        public uint TopoIndex { get; private set; }
        public uint BodyIndex { get; private set; }
        public Boolean IsClosed { get; private set; }
        public PRCUserData UserData { get; private set; }

        // ctor
        public PRCCyrariaModel()
            : base((int)232)
        {
            // default values
            HasBody = false;
            TopoIndex = 0;
            BodyIndex = 0;
            IsClosed = false;
            UserData = null;
        }

        // methods
        internal static PRCCyrariaModel Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
        {
            // read type
            if (pReadType)
            {
                var type = prcReader.ReadUnsignedInteger();
                // On a mismatch the type value has already been consumed and null is returned.
                if (type != (int)232)
                {
                    return null;
                }
            }

            // read
            prcReader.Indent("CyrariaModel");
            PRCCyrariaModel ret = new PRCCyrariaModel();
            ret.FileStructure = pFileStructure;
            ret.ReadBase(prcReader);
            ret.HasBody = prcReader.ReadBoolean("HasBody");
            if (ret.HasBody)
            {
                // The stream stores index plus one. The subtraction is on uint, so a stored 0
                // wraps to uint.MaxValue in an unchecked context rather than becoming -1.
                ret.TopoIndex = prcReader.ReadUnsignedInteger("TopoIndex") - 1;
                ret.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex") - 1;
            }

            ret.IsClosed = prcReader.ReadBoolean("IsClosed");
            ret.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("CyrariaModel");
            return ret;
        }

        public static int m_iCyrariaCount = 0;
    
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
