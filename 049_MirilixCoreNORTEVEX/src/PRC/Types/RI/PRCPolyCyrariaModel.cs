/*
 * A polygonal model item (type 237) that stores a closed-tessellation flag and user data after the
 * base fields. Unlike most items here, it can be written as well as read, using the same field
 * order.
 */
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCPolyCyrariaModel : APRCRepresentationItem
    {
        public bool HasClosedTesselation { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCPolyCyrariaModel() : base(237u)
        {
            this.HasClosedTesselation = false;
            this.UserData = null;
        }

        internal static PRCPolyCyrariaModel Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
        {
            if (pReadType && 237u != prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("PolyCyrariaModel");
            PRCPolyCyrariaModel retPolyCyrariaModel = new PRCPolyCyrariaModel();
            // The file structure is set before ReadBase, so the base reader can use it.
            retPolyCyrariaModel.FileStructure = pFileStructure;
            retPolyCyrariaModel.ReadBase(prcReader);
            retPolyCyrariaModel.HasClosedTesselation = prcReader.ReadBoolean("HasClosedTessellation");
            retPolyCyrariaModel.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("PolyCyrariaModel");
            return retPolyCyrariaModel;
        }

        /// <summary>
        /// Mirrors Read: the 237 code, the base fields, the flag, then user data. UserData must be
        /// non-null.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(237u);
            this.WriteBase(pWriter);
            pWriter.WriteBoolean(this.HasClosedTesselation);
            this.UserData.Write(pWriter);
        }
    }
}
