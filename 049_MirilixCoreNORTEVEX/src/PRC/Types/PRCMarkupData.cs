/*
 * Holds the four lists of a markup section: linked items, leaders, markups and annotation
 * entities. Read and Write walk them in that order, each as an unsigned count followed by that
 * many items. Each item type reads and writes itself through the same reader or writer, so the
 * order of the four blocks is what keeps both sides in step.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Types.Markup;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types
{
    public class PRCMarkupData
    {
        public List<PRCMarkupLinkedItem> LinkedItems { get; private set; }
        public List<PRCMarkupLeader> Leaders { get; private set; }
        public List<PRCMarkupMarkup> Markups { get; private set; }
        public List<APRCAnnotationEntity> AnnotationEntities { get; private set; }

        public PRCMarkupData()
        {
            // This constructor leaves every list null. Read fills all four, and Write needs all
            // four set because it reads each Count.
            LinkedItems = null;
            Leaders = null;
            Markups = null;
            AnnotationEntities = null;
        }

        public PRCMarkupData(PRCFileStructure pFileStructure)
        {
            // Starts with four empty lists, so Write emits four zero counts until items are added.
            LinkedItems = new List<PRCMarkupLinkedItem>();
            Leaders = new List<PRCMarkupLeader>();
            Markups = new List<PRCMarkupMarkup>();
            AnnotationEntities = new List<APRCAnnotationEntity>();
        }

        public static PRCMarkupData Read(PRCReader prcReader)
        {
            prcReader.Indent("MarkupData");

            var data = new PRCMarkupData();
            // Each count comes from the stream, and its loop reads that many items in a row; a
            // wrong count misplaces every field after it.
            var linkedItemPointerCount = prcReader.ReadUnsignedInteger("LinkedItemCount");
            data.LinkedItems = new List<PRCMarkupLinkedItem>();
            for (var i = 0; i < linkedItemPointerCount; i++)
            {
                data.LinkedItems.Add(PRCMarkupLinkedItem.Read(prcReader));
            }

            var leaderPointerCount = prcReader.ReadUnsignedInteger("LeaderCount");
            data.Leaders = new List<PRCMarkupLeader>();
            for (var i = 0; i < leaderPointerCount; i++)
            {
                data.Leaders.Add(PRCMarkupLeader.Read(prcReader));
            }

            var markupPointerCount = prcReader.ReadUnsignedInteger("MarkupCount");
            data.Markups = new List<PRCMarkupMarkup>();
            for (var i = 0; i < markupPointerCount; i++)
            {
                data.Markups.Add(PRCMarkupMarkup.Read(prcReader));
            }

            var annotationEntityCount = prcReader.ReadUnsignedInteger("AnnotationEntityCount");
            data.AnnotationEntities = new List<APRCAnnotationEntity>();
            for (var i = 0; i < annotationEntityCount; i++)
            {
                data.AnnotationEntities.Add(APRCAnnotationEntity.Read(prcReader));
            }

            prcReader.Dedent("MarkupData");
            return data;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Counts are taken from the lists at write time, so each one matches the items that
            // follow it.
            pWriter.WriteUnsignedInteger((uint)LinkedItems.Count);
            foreach (var linkedItem in LinkedItems)
            {
                linkedItem.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)Leaders.Count);
            foreach (var leader in Leaders)
            {
                leader.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)Markups.Count);
            foreach (var markup in Markups)
            {
                markup.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)AnnotationEntities.Count);
            foreach (var annotationEntity in AnnotationEntities)
            {
                annotationEntity.Write(pWriter);
            }
        }
    }
}
