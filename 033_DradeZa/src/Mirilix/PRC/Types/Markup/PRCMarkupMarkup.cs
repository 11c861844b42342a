using System;
using System.Collections.Generic;
using Mirilix.IO;
using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Types.Misc;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Surface;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.Selection;
using Mirilix.PRC.Types.TopologyItems;


namespace Mirilix.PRC.Types.Markup
{
    /// <summary>
    /// PRCMarkupMarkup (PRC markup object) is derived from the PRC class PRCMarkupItem.
    /// It is defines by one or more text objects, referred to as leaders, a visual shape, 
    /// a bounding box and a list of links to referenced objects. It may provide the actual 
    /// text for the mark-up, something to consider when re-creating a mark-up system from 
    /// PRC data. The visible display properties are stored in the attached PRCTessellation 
    /// leader line list (if any).
    /// </summary>
    public class PRCMarkupMarkup
        : PRCDataType
    {

        #region Properties
        /// <summary>
        /// PRCContentPRCBaseWithGraphics.
        /// </summary>
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get;
            private set;
        }

        /// <summary>
        /// Type of the mark-up.
        /// </summary>
        public KEPRCMarkupTypeEnum MarkupType
        {
            get;
            private set;
        }

        /// <summary>
        /// Sub-type of the mark-up.
        /// </summary>
        public KEPRCMarkupSubTypeEnum MarkupSubType
        {
            get;
            private set;
        }

        /// <summary>
        /// Number of the linked items to this mark-up (in the PRC context this is just a list of references).
        /// </summary>
        public uint LinkedItemCount
        {
            get;
            private set;
        }

        /// <summary>
        /// References to the items linked to this mark-up.
        /// </summary>
        public PRCReferenceOnPRCBase[] LinkedItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Number of the leaders for this mark-up object.
        /// </summary>
        public uint LeaderCount
        {
            get;
            private set;
        }

        public PRCReferenceOnPRCBase[] Leaders
        {
            get;
            private set;
        }

        /// <summary>
        /// Index of visible 3D surface of this mark-up in PRC tessellation data.
        /// </summary>
        public int TessIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// PRCUserData.
        /// </summary>
        public PRCUserData UserData
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiate new empty PRCMarkupMarkup object.
        /// </summary>
        public PRCMarkupMarkup()
            : base(502, true)
        {
            ContentPRCBaseWithGraphics = null;
            MarkupType = KEPRCMarkupTypeEnum.Unknown;
            MarkupSubType = default(KEPRCMarkupSubTypeEnum);
            LinkedItemCount = 0;
            LinkedItems = null;
            LeaderCount = 0;
            Leaders = null;
            TessIndex = 0;
            UserData = null;
        }

        /// <summary>
        /// Read a PRCMarkupMarkup object from a PRC file.
        /// </summary>
        /// <returns>PRCMarkupMarkup, NULL if reading unseccessful.</returns>
        internal static PRCMarkupMarkup Read(Mirilix.IO.PRCReader pReader)
        {
            uint tMarkupItemType = pReader.ReadUnsignedInteger("MKPMarkupType(" + PRC_TYPE_MARKUP_MARKUP + ")");
            if(tMarkupItemType != PRC_TYPE_MARKUP_MARKUP)
                return null;
            
            PRCMarkupMarkup oPRCMarkupMarkup = new PRCMarkupMarkup();

            pReader.Indent("MarkupMarkup");

            oPRCMarkupMarkup.FileStructure = pReader.CurrentFileStructure;

            oPRCMarkupMarkup.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(pReader,
                oPRCMarkupMarkup.IsReferenceable, oPRCMarkupMarkup);
            oPRCMarkupMarkup.MarkupType = (KEPRCMarkupTypeEnum)pReader.ReadUnsignedInteger("MarkupType");
            oPRCMarkupMarkup.MarkupSubType = (KEPRCMarkupSubTypeEnum)pReader.ReadUnsignedInteger("MarkupSubType");

            oPRCMarkupMarkup.LinkedItemCount = pReader.ReadUnsignedInteger("LinkedItemCount");
            List<PRCReferenceOnPRCBase> linkedItems = new List<PRCReferenceOnPRCBase>();
            for(uint i = 0; i < oPRCMarkupMarkup.LinkedItemCount; ++i)
                linkedItems.Add(PRCReferenceOnPRCBase.Read(pReader, true));
            oPRCMarkupMarkup.LinkedItems = linkedItems.ToArray();

            oPRCMarkupMarkup.LeaderCount = pReader.ReadUnsignedInteger("LeaderCount");
            List<PRCReferenceOnPRCBase> leaders = new List<PRCReferenceOnPRCBase>();
            for(uint i = 0; i < oPRCMarkupMarkup.LeaderCount; ++i)
                leaders.Add(PRCReferenceOnPRCBase.Read(pReader, true));
            oPRCMarkupMarkup.Leaders = leaders.ToArray();
            
            oPRCMarkupMarkup.TessIndex = (int)(pReader.ReadUnsignedInteger("TessIndex+1")-1);

            oPRCMarkupMarkup.UserData = PRCUserData.Read(pReader);

            pReader.Dedent("MarkupMarkup");

            return oPRCMarkupMarkup;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Write a PRCMarkupMarkup object to a PRC file.
        /// </summary>
        /// <param name="pWriter">Instance of the PRCWriter class to where to write to.</param>
        internal void Write(Mirilix.IO.PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(PRC_TYPE_MARKUP_MARKUP);
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger((uint)MarkupType);
            pWriter.WriteUnsignedInteger((uint)MarkupSubType);
            pWriter.WriteUnsignedInteger(LinkedItemCount);
            foreach(PRCReferenceOnPRCBase pRef in LinkedItems)
            {
                pRef.Write(pWriter);
            }
            pWriter.WriteUnsignedInteger(LeaderCount);
            foreach(PRCReferenceOnPRCBase pRef in Leaders)
            {
                pRef.Write(pWriter);
            }
            pWriter.WriteUnsignedInteger((uint)TessIndex + 1);
            UserData.Write(pWriter);
        }

        internal APart3D BuildPart(SlimDX.Direct3D9.Device device, Annotation3D pAnnotation, SlimDX.Matrix pParentTransform)
        {
            List<APart3D> allparts = new List<APart3D>(1 + (int)LeaderCount);
            //Build the markup part
            if(TessIndex != -1)
            {
                APart3D deviceMarkup = this.FileStructure.FileStructureTessellation.Tessellations[TessIndex].BuildPart(device, 
                    pAnnotation, "Markup", pParentTransform, ModelVisible.FrontAndBack, null);
                allparts.Add(deviceMarkup);
            }
            //Build the leaders
            for(uint i = 0; i < LeaderCount; ++i)
            {
                PRCMarkupLeader leader = (PRCMarkupLeader)Leaders[i].GetEntity();
                allparts.Add(leader.BuildPart(device, pAnnotation, pParentTransform));
            }

            if(allparts.Count > 0)
            {
                return new Part3DGroup(device, pAnnotation, "MarkupGroup", allparts, pParentTransform);
            }
            return null;
        }

        #endregion
    }

    #region Templates
    /**
    * <summary>
    * PRCMarkupMarkup (PRC markup object) is derived from the PRC class PRCMarkupItem.
    * It is defines by one or more text objects, referred to as leaders, a visual shape,
    * a bounding box and a list of links to referenced objects. It may provide the actual
    * text for the mark-up, something to consider when re-creating a mark-up system from
    * PRC data. The visible display properties are stored in the attached PRCTessellation
    * leader line list (if any).
    * </summary>
    **/
    #endregion
}
