/*
 * Reads and writes a PRC part definition, tagged 311. In order it holds graphics-aware base
 * content, a bounding box, representation items, markup data, markup views and user data. Read
 * links the part to its file structure before reading any nested data. The same file structure is
 * passed down to each representation item. Write emits the fields in Read's order and takes each
 * count from the list's current length.
 */
using Mirilix.Core.NORTEVEX.PRC.Content;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Types.Markup;
using Mirilix.Core.NORTEVEX.PRC.Types.RI;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.ASM
{
    public class PRCPartDefinition : PRCDataType
    {
        // Name: PRC_TYPE_ASM_PartDefinition
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }
        public PRCBoundingBox BoundingBox { get; private set; }
        public List<APRCRepresentationItem> RepresentationItems { get; private set; }
        public PRCMarkupData MarkupData { get; private set; }
        public List<PRCMarkupView> Views { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCPartDefinition() : base(311u, true)
        {
            ContentPRCBaseWithGraphics = null;
            BoundingBox = null;
            MarkupData = null;
            UserData = null;
        }

        /// <summary>
        /// Unlike the other readers here, the type word is read without a trace label. A tag other
        /// than 311 returns null after that word has been consumed.
        /// </summary>
        public static PRCPartDefinition Read(PRCReader prcReader, PRCFileStructure pFileStructure)
        {
            uint id = prcReader.ReadUnsignedInteger();
            if (id != 311u)
            {
                return null;
            }

            prcReader.Indent("PartDefinition");
            PRCPartDefinition retVal = new PRCPartDefinition();
            // FileStructure is assigned before retVal is passed to the content reader, so it is
            // already set while the nested base data is read.
            retVal.FileStructure = pFileStructure;

            retVal.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, retVal.IsReferenceable, retVal);

            retVal.BoundingBox = PRCBoundingBox.Read(prcReader);

            int representationItemCount = (int)prcReader.ReadUnsignedInteger("RepresentationItemCount");
            retVal.RepresentationItems = new List<APRCRepresentationItem>();
            // Each item is read by the abstract APRCRepresentationItem.Read, which receives
            // pFileStructure along with the reader.
            for (int i = 0; i < representationItemCount; i++)
            {
                retVal.RepresentationItems.Add(APRCRepresentationItem.Read(prcReader, pFileStructure));
            }

            retVal.MarkupData = PRCMarkupData.Read(prcReader);

            int viewCount = (int)prcReader.ReadUnsignedInteger("ViewCount");
            retVal.Views = new List<PRCMarkupView>();
            for (int i = 0; i < viewCount; i++)
            {
                retVal.Views.Add(PRCMarkupView.Read(prcReader));
            }

            retVal.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("PartDefinition");
            return retVal;
        }

        /// <summary>
        /// The constructor leaves RepresentationItems and Views null, so Write needs an instance
        /// filled by Read.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(311u);

            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);
            BoundingBox.Write(pWriter);
            pWriter.WriteUnsignedInteger((uint)RepresentationItems.Count);
            foreach (APRCRepresentationItem ri in RepresentationItems)
            {
                ri.Write(pWriter);
            }

            MarkupData.Write(pWriter);
            pWriter.WriteUnsignedInteger((uint)Views.Count);
            foreach (PRCMarkupView view in Views)
            {
                view.Write(pWriter);
            }
            UserData.Write(pWriter);
        }
    }
}
