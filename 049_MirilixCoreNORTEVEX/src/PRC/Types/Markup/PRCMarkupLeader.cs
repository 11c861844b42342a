/*
 * Reads and writes a markup leader of type 503 in one fixed layout: type code, base content with
 * graphics, two optional references each preceded by a presence flag, a tessellation index and
 * user data. Unlike the annotation entities, Read checks the type code itself and Write emits it,
 * so the two methods mirror each other field for field.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    public class PRCMarkupLeader : PRCDataType
    {
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }

        public Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase FirstReference { get; private set; }

        public Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase SecondReference { get; private set; }

        public uint TessIndex { get; private set; }

        public PRCUserData UserData { get; private set; }

        public PRCMarkupLeader()
            : base(503u, true)// 503
        {
            ContentPRCBaseWithGraphics = null;
            FirstReference = null;
            SecondReference = null;
            TessIndex = 0;
            UserData = null;
        }

        internal static PRCMarkupLeader Read(PRCReader prcReader) 
        {
            uint type = prcReader.ReadUnsignedInteger("MKPLeaderType(" + 503u + ")");
            // On a mismatch the code has already been consumed and null is returned before Indent,
            // so nothing else is read or logged for it.
            if (type != 503u/* 503 */)
                return null;

            PRCMarkupLeader newLeader = new PRCMarkupLeader();
            prcReader.Indent("MarkupLeader");
            newLeader.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, newLeader.IsReferenceable, newLeader);
            newLeader.FileStructure = prcReader.CurrentFileStructure;
            bool hasfirst = prcReader.ReadBoolean("hasfirst");
            // A false flag leaves the reference null, and Write derives the flag from that null
            // check, so presence survives a read and a write.
            if (hasfirst) newLeader.FirstReference = Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase.Read(prcReader, true);
            bool hassecond = prcReader.ReadBoolean("hassecond");
            if (hassecond) newLeader.SecondReference = Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase.Read(prcReader, true);
            newLeader.TessIndex = prcReader.ReadUnsignedInteger("TessIndex");
            newLeader.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("MarkupLeader");
            return newLeader;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)503u);// 503
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);

            bool hasfirst = FirstReference != null;
            pWriter.WriteBoolean(hasfirst);
            if (hasfirst) FirstReference.Write(pWriter);

            bool hassecond = SecondReference != null;
            pWriter.WriteBoolean(hassecond);
            if (hassecond) SecondReference.Write(pWriter);

            // Written as stored, with no offset, unlike the tessellation index in PRCMarkupMarkup.
            pWriter.WriteUnsignedInteger(TessIndex);
            UserData.Write(pWriter);
        }
    }
}
