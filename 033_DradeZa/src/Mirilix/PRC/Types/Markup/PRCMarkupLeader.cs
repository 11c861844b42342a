using System;
using Mirilix.IO;
using Mirilix.PRC.Types.Misc;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Markup
{
    /**
   * <summary>
   * PRCMarkupLeader, derived from PRCMarkupItem, is defined by a polyline which defines
   * its shape, by the PRCMarkupMarkup object which define the mark-up object which the
   * leader is associated with.
   * </summary>
   **/
    public class PRCMarkupLeader
        : PRCDataType
    {

        ///<summary>PRCSimpleWire describing the leader.</summary>
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics{get; private set;}
        ///<summary>Pointer to a PRCMarkupMarkup object.</summary>
        public PRCReferenceOnPRCBase FirstReference { get; private set; }
        ///<summary>Pointer to a PRCMarkupMarkup object</summary>
        public PRCReferenceOnPRCBase SecondReference { get; private set; }
        ///<summary>Index of the PRC tessellation object (PRCPolyline) which defines the geometric shape.</summary>
        public uint TessIndex { get; private set; }

        /// <summary>
        /// PRCUserData.
        /// </summary>
        public PRCUserData UserData
        {
            get;
            private set;
        }

        /**
         * <summary>
         * Instantiate new empty PRCMarkupLeader object.
         * </summary>
         **/
        public PRCMarkupLeader()
            : base(503, true)
        {
            ContentPRCBaseWithGraphics = null;
            FirstReference = null;
            SecondReference = null;
            TessIndex = 0;
            UserData = null;
        }

        /**
         * <summary>
         * Read a PRCMarkupLeader object from a PRC file.
         * </summary>
         * <param name="prcreader">Instance of the PRCReader class from where to read from.</param>
         * <returns>New PRCMarkupLeader, populated with data read from the prcreader.</returns>
         **/
        internal static PRCMarkupLeader Read(Mirilix.IO.PRCReader prcreader)
        {
            uint tTypePRCMarkupLeader = prcreader.ReadUnsignedInteger("MKPLeaderType(" + PRC_TYPE_MARKUP_LEADER + ")");
            if(tTypePRCMarkupLeader!= PRC_TYPE_MARKUP_LEADER)
                return null;

            PRCMarkupLeader oPRCMarkupLeader = new PRCMarkupLeader();

            prcreader.Indent("MarkupLeader");

            oPRCMarkupLeader.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcreader, 
                oPRCMarkupLeader.IsReferenceable, oPRCMarkupLeader);
            oPRCMarkupLeader.FileStructure = prcreader.CurrentFileStructure;

            if (prcreader.ReadBoolean("hasfirst"))
                oPRCMarkupLeader.FirstReference = PRCReferenceOnPRCBase.Read(prcreader, true);
            if (prcreader.ReadBoolean("hassecond"))
                oPRCMarkupLeader.SecondReference = PRCReferenceOnPRCBase.Read(prcreader, true);

            oPRCMarkupLeader.TessIndex = prcreader.ReadUnsignedInteger("TessIndex");

            oPRCMarkupLeader.UserData = PRCUserData.Read(prcreader);

            prcreader.Dedent("MarkupLeader");

            return oPRCMarkupLeader;
        }

        #region Private Methods

        internal APart3D BuildPart(Device device, Annotation3D pAnnotation, Matrix pParentTransform)
        {
            return FileStructure.FileStructureTessellation.Tessellations[(int)TessIndex].BuildPart(device,
                pAnnotation, "leader", pParentTransform, ModelVisible.FrontAndBack, null);
        }


        /**
         * <summary>
         * Write a PRCMarkupLeader object to a PRC file.
         * </summary>
         * <param name="pWriter">Instance of the PRCWriter class to where to write to.</param>
         **/
        internal void Write(Mirilix.IO.PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(PRC_TYPE_MARKUP_LEADER);
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);
            bool tHasFirst = FirstReference != null;
            pWriter.Write(tHasFirst);
            if(tHasFirst)
                FirstReference.Write(pWriter);
            bool tHasSecond = SecondReference != null;
            pWriter.Write(tHasSecond);
            if (tHasSecond)
                SecondReference.Write(pWriter);
            pWriter.WriteUnsignedInteger(TessIndex);
            UserData.Write(pWriter);
        }

        #endregion
    }

    #region Templates

    /**
     * <summary>
     * PRCMarkupLeader (leader) is derived from the PRC class PRCMarkupItem. It is defined
     * by a polyline which defines its shape, by the PRCMarkupMarkup object which defines
     * the mark-up object (for instance, a note) to which the leader is associated, and possibly
     * by an ending through the PRCMarkupMarkup object which defines the mark-up object (usually empty, since most
     * of the time the second point is free) to which the second point of the leader is coupled.
     * </summary>
     **/
    #endregion
}
