/*
 * Groups the markup content of a product occurrence into four lists: linked items, leaders,
 * markups and annotation entities. Read and Write handle the lists in that fixed order, each as an
 * unsigned count followed by that many entries, and each entry uses its own type's Read or Write.
 * Build turns only the annotation entities into 3D parts and wraps the ones that succeed in a
 * single group named "3D PMI". The default constructor leaves every list null, so Write and Build
 * depend on the lists having been set by Read or by the file-structure constructor.
 */
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.Markup;
using Mirilix.PRC.Types.Misc;

namespace Mirilix.PRC.Types
{
    /// <summary>
    /// Markup data for a PRC product occurrence.
    /// </summary>
    public class PRCMarkupData
    {
        /// <summary>
        /// Only this class can replace these lists, through the private setters. Callers can still
        /// add to or remove from the lists that the properties return.
        /// </summary>
        private List<PRCMarkupLinkedItem> m_linkedItems;
        private List<PRCMarkupLeader> m_leaders;
        private List<PRCMarkupMarkup> m_markups;
        private List<APRCAnnotationEntity> m_annotationEntities;

        #region Properties
        /// <summary>
        /// The linked items.
        /// </summary>
        public List<PRCMarkupLinkedItem> LinkedItems
        {
            get
            {
                return m_linkedItems;
            }
            private set
            {
                m_linkedItems = value;
            }
        }

        /// <summary>
        /// The leaders.
        /// </summary>
        public List<PRCMarkupLeader> Leaders
        {
            get
            {
                return m_leaders;
            }
            private set
            {
                m_leaders = value;
            }
        }

        /// <summary>
        /// The markups.
        /// </summary>
        public List<PRCMarkupMarkup> Markups
        {
            get
            {
                return m_markups;
            }
            private set
            {
                m_markups = value;
            }
        }

        /// <summary>
        /// Annotations (i.e. text).
        /// </summary>
        public List<APRCAnnotationEntity> AnnotationEntities
        {
            get
            {
                return m_annotationEntities;
            }
            private set
            {
                m_annotationEntities = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor 1: default
        /// </summary>
        public PRCMarkupData()
        {
            // Read calls this constructor and then assigns each list itself, so none of these
            // nulls remain after Read completes.
            LinkedItems = null;
            Leaders = null;
            Markups = null;
            AnnotationEntities = null;
        }

        /// <summary>
        /// Constructor 2: empty lists
        /// </summary>
        public PRCMarkupData(PRCFileStructure pFileStructure)
        {
            // Each list starts as an empty instance, so calling Write right away emits four zero
            // counts.
            LinkedItems = new List<PRCMarkupLinkedItem>();
            Leaders = new List<PRCMarkupLeader>();
            Markups = new List<PRCMarkupMarkup>();
            AnnotationEntities = new List<APRCAnnotationEntity>();
        }

        public static PRCMarkupData Read(PRCReader prcReader)
        {
            prcReader.Indent("MarkupData");

            PRCMarkupData oMarkupData = new PRCMarkupData();

            // Each count is read just before its entries, so the stream must present linked items,
            // leaders, markups and then annotation entities. A count of zero leaves an empty list
            // rather than null.
            uint uiLinkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemCount");
            oMarkupData.LinkedItems = new List<PRCMarkupLinkedItem>();

            for (uint i = 0; i < uiLinkedItemCount; i++)
            {
                oMarkupData.LinkedItems.Add(PRCMarkupLinkedItem.Read(prcReader));
            }

            uint uiLeaderCount = prcReader.ReadUnsignedInteger("LeaderCount");
            oMarkupData.Leaders = new List<PRCMarkupLeader>();

            for (uint i = 0; i < uiLeaderCount; i++)
            {
                oMarkupData.Leaders.Add(PRCMarkupLeader.Read(prcReader));
            }

            uint uiMarkupCount = prcReader.ReadUnsignedInteger("MarkupCount");
            oMarkupData.Markups = new List<PRCMarkupMarkup>();

            for (uint i = 0; i < uiMarkupCount; i++)
            {
                oMarkupData.Markups.Add(PRCMarkupMarkup.Read(prcReader));
            }

            uint uiAnnotationEntityCount = prcReader.ReadUnsignedInteger("AnnotationEntityCount");
            oMarkupData.AnnotationEntities = new List<APRCAnnotationEntity>();

            for (int i = 0; i < uiAnnotationEntityCount; i++)
            {
                oMarkupData.AnnotationEntities.Add(APRCAnnotationEntity.Read(prcReader));
            }

            prcReader.Dedent("MarkupData");
            return oMarkupData;
        }

        #endregion Constructors

        #region operations
        internal APart3D Build(Device gDevice, Annotation3D oPDFAnnot3D, Matrix trans)
        {
            // Parts are collected from AnnotationEntities only. Linked items, leaders and markups
            // add nothing to the group built here.
            var itemList = new List<APart3D>(Markups.Count);
            for (int i = 0; i < AnnotationEntities.Count; i++)
            {
                // If one entity's BuildPart throws, the exception is caught and that entity is
                // left out. The remaining entities still get built.
                try
                {
                    var part = AnnotationEntities[i].BuildPart(gDevice, oPDFAnnot3D, trans);
                    // A null part is also skipped, so the group can hold fewer parts than there
                    // are annotation entities.
                    if (part != null)
                        itemList.Add(part);
                }
                catch (System.Exception)
                {
                }
            }

            // When no part was built, the method returns null instead of an empty group, so
            // callers must handle a null result.
            if (itemList.Count > 0)
                return new Part3DGroup(gDevice, oPDFAnnot3D, "3D PMI", itemList, trans);
            else
                return null;
        }

        internal void Write(PRCWriter prcWriter)
        {
            // Write follows Read's section order and count-then-items layout, so the output reads
            // back into the same four lists.
            prcWriter.WriteUnsignedInteger((uint)this.LinkedItems.Count);
            foreach (var item in this.LinkedItems)
            {
                item.Write(prcWriter);
            }

            prcWriter.WriteUnsignedInteger((uint)this.Leaders.Count);
            foreach (var leader in this.Leaders)
            {
                leader.Write(prcWriter);
            }

            prcWriter.WriteUnsignedInteger((uint)this.Markups.Count);
	        foreach (var markup in Markups)
            {
                markup.Write(prcWriter);
            }

            prcWriter.WriteUnsignedInteger((uint)this.AnnotationEntities.Count);
            foreach (var annotationEntity in this.AnnotationEntities)
            {
                annotationEntity.Write(prcWriter);
            }
        }
        #endregion operations
    }
}
