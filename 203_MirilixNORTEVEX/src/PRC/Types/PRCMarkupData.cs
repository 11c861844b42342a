/*
 * Holds the four sections of a markup data block (linked items, leaders, markups and annotation
 * entities) and moves them to and from the PRC bit stream. Read and Write handle each section the
 * same way: an unsigned count followed by that many entries, each parsed or emitted by the entry
 * type's own Read or Write. The sections always come in the same order: linked items, leaders,
 * markups, then annotation entities. Write must keep that order for Read to parse its output.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Markup;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types
{
    public class PRCMarkupData
    {
        public List<PRCMarkupLinkedItem> LinkedItems { get; private set; }

        public List<PRCMarkupLeader> Leaders { get; private set; }

        public List<PRCMarkupMarkup> Markups { get; private set; }

        public List<APRCAnnotationEntity> AnnotationEntities { get; private set; }


        /// <summary>
        /// Leaves every list null. Read replaces them, but Write on an instance built only this way
        /// would fail at the first Count.
        /// </summary>
        public PRCMarkupData()
        {
            LinkedItems = null;
            Leaders = null;
            Markups = null;
            AnnotationEntities = null;
        }

        /// <summary>
        /// Starts with four empty lists, so Write on a fresh instance emits four zero counts and
        /// nothing else.
        /// </summary>
        public PRCMarkupData(Content.FileStructure.PRCFileStructure pFileStructure)
        {
            LinkedItems = new List<PRCMarkupLinkedItem>();
            Leaders = new List<PRCMarkupLeader>();
            Markups = new List<PRCMarkupMarkup>();
            AnnotationEntities = new List<APRCAnnotationEntity>();
        }

        public static PRCMarkupData Read(PRCReader prcReader)
        {
            prcReader.Indent("MarkupData");

            var result = new PRCMarkupData();

            // A count of 0 skips the loop and leaves an empty list rather than null.
            var linkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemCount");
            result.LinkedItems = new List<PRCMarkupLinkedItem>();
            for (var i = 0; i < linkedItemCount; i++)
            {
                result.LinkedItems.Add(PRCMarkupLinkedItem.Read(prcReader));
            }

            var leaderCount = prcReader.ReadUnsignedInteger("LeaderCount");
            result.Leaders = new List<PRCMarkupLeader>();
            for (var i = 0; i < leaderCount; i++)
            {
                result.Leaders.Add(PRCMarkupLeader.Read(prcReader));
            }

            var markupCount = prcReader.ReadUnsignedInteger("MarkupCount");
            result.Markups = new List<PRCMarkupMarkup>();
            for (var i = 0; i < markupCount; i++)
            {
                result.Markups.Add(PRCMarkupMarkup.Read(prcReader));
            }

            var annotationEntityCount = prcReader.ReadUnsignedInteger("AnnotationEntityCount");
            result.AnnotationEntities = new List<APRCAnnotationEntity>();
            for (var i = 0; i < annotationEntityCount; i++)
            {
                result.AnnotationEntities.Add(APRCAnnotationEntity.Read(prcReader));
            }

            prcReader.Dedent("MarkupData");
            return result;
        }

        internal void Write(PRCWriter pWriter)
        {
            // No type tag or section name is written. The stream holds only counts and entries,
            // matching exactly what Read consumes.
            pWriter.WriteUnsignedInteger((uint)LinkedItems.Count);
            foreach (var item in LinkedItems)
                item.Write(pWriter);

            pWriter.WriteUnsignedInteger((uint)Leaders.Count);
            foreach (var item in Leaders)
                item.Write(pWriter);

            pWriter.WriteUnsignedInteger((uint)Markups.Count);
            foreach (var item in Markups)
                item.Write(pWriter);

            pWriter.WriteUnsignedInteger((uint)AnnotationEntities.Count);
            foreach (var item in AnnotationEntities)
                item.Write(pWriter);
        }
    }
}
