/*
 * Reads and writes a markup of type 502: type code, base content with graphics, markup type and
 * subtype, a counted list of linked-item references, a counted list of leader references, a
 * tessellation index and user data. Write emits the same fields in the same order that Read
 * consumes them, so a markup read from a stream can be written back in the same layout.
 * GetUniqueIdString builds its id from the file structure, the type code and the base content's
 * identifier, so it needs an instance filled by Read.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    public class PRCMarkupMarkup : PRCDataType
    {
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }

        public KEPRCMarkupTypeEnum MarkupType { get; private set; }

        public KEPRCMarkupSubTypeEnum MarkupSubType { get; private set; }

        public uint LinkedItemCount { get; private set; }

        public Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase[] LinkedItems { get; private set; }

        public uint LeaderCount { get; private set; }

        public Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase[] Leaders { get; private set; }

        public int TessIndex { get; private set; }
        
        public PRCUserData UserData { get; private set; }
        
        public PRCMarkupMarkup()
            : base((uint)502u,/* 502,*/ true)
        {
            ContentPRCBaseWithGraphics = null;
            MarkupType = KEPRCMarkupTypeEnum.Unknown;
            MarkupSubType = 0;
            LinkedItemCount = 0;
            LinkedItems = null;
            LeaderCount = 0;
            Leaders = null;
            TessIndex = 0;
            UserData = null;
        }

        internal static PRCMarkupMarkup Read(PRCReader prcReader)
        {
            uint type = prcReader.ReadUnsignedInteger("MKPMarkupType(" + 502u /* 502 */ + ")");
            // On a mismatch the code has already been consumed and null is returned before Indent.
            if (type != (int)502u /* 502 */)
                return null;

            PRCMarkupMarkup newMarkup = new PRCMarkupMarkup();
            prcReader.Indent("MarkupMarkup");
            newMarkup.FileStructure = prcReader.CurrentFileStructure;
            newMarkup.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read( prcReader, newMarkup.IsReferenceable, newMarkup);
            
            // The raw numbers are cast to the enums without a range check, so a value with no
            // named member is kept as that number.
            newMarkup.MarkupType = (KEPRCMarkupTypeEnum)prcReader.ReadUnsignedInteger("MarkupType");
            newMarkup.MarkupSubType = (KEPRCMarkupSubTypeEnum)prcReader.ReadUnsignedInteger("MarkupSubType");
            newMarkup.LinkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemCount");
            List<Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase> linkedItems = new List<Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase>();
            for (uint i = 0; i < newMarkup.LinkedItemCount; i++)
            {
                linkedItems.Add(Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase.Read(prcReader, true));
            }
            newMarkup.LinkedItems = linkedItems.ToArray();
            newMarkup.LeaderCount = prcReader.ReadUnsignedInteger("LeaderCount");
            List<Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase> leaders = new List<Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase>();
            for (uint i = 0; i < newMarkup.LeaderCount; i++) {
                leaders.Add(Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase.Read(prcReader, true));
            }
            newMarkup.Leaders = leaders.ToArray();
            // The stream stores the index plus one, so a stored 5 gives 4 and a stored 0 gives -1.
            newMarkup.TessIndex = (int)prcReader.ReadUnsignedInteger("TessIndex+1") - 1;
            newMarkup.UserData = PRCUserData.Read(prcReader);
            
            prcReader.Dedent("MarkupMarkup");
            return newMarkup;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)502u /* 502 */);
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);

            pWriter.WriteUnsignedInteger((uint)MarkupType);
            pWriter.WriteUnsignedInteger((uint)MarkupSubType);

            // The count fields are written, not the array lengths. After changing LinkedItems or
            // Leaders, the counts must be kept equal to their lengths for the output to read back.
            pWriter.WriteUnsignedInteger(LinkedItemCount);
            foreach (Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase reference in LinkedItems)
            {
                reference.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger(LeaderCount);
            foreach(Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase leader in Leaders)
            {
                leader.Write(pWriter);
            }

            // Adds back the one that Read removed, so -1 is written as 0 and 4 as 5.
            pWriter.WriteUnsignedInteger((uint)(TessIndex+1));
            UserData.Write(pWriter);
        }

        public string GetUniqueIdString()
        {
            return PRCDataType.GetUniqueIdString(FileStructure.FileStructureHeader.FileStructureID, Type, ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
        }
    }
}
