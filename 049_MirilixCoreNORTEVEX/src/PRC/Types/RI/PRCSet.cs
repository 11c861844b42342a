/*
 * A set item (type 239) that holds a counted list of child representation items and then user
 * data.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.Core.NORTEVEX.PRC.Types.RI
{
    public class PRCSet : APRCRepresentationItem
    {
        public uint ItemCount { get; private set; }
        public APRCRepresentationItem[] Items { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCSet() : base(239u)
        {
            this.ItemCount = 0;
            this.Items = null;
            this.UserData = null;
        }

        internal static PRCSet Read(PRCReader prcReader, PRCFileStructure pFileStructure, bool pReadType = true)
        {
            if (pReadType && 239u != prcReader.ReadUnsignedInteger())
                return null;
            prcReader.Indent("Set");
            PRCSet retSet = new PRCSet();
            // The owning file structure is stored on the set and passed to every child read.
            retSet.FileStructure = pFileStructure;
            retSet.ReadBase(prcReader);
            retSet.ItemCount = prcReader.ReadUnsignedInteger("ItemCount");
            List<APRCRepresentationItem> items = new List<APRCRepresentationItem>();
            for (int i = 0; i < retSet.ItemCount; ++i)
            {
                // Each child is read through the generic APRCRepresentationItem.Read, which is
                // given the file structure but no type flag. Exactly ItemCount children are read,
                // and a count of 0 gives an empty array.
                items.Add(APRCRepresentationItem.Read(prcReader, pFileStructure));
            }
            retSet.Items = items.ToArray();
            retSet.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("Set");
            return retSet;
        }
    
        /// <summary>
        /// Writing is not supported; calling this always throws.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
