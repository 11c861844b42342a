/*
 * Holds a PRC part definition (graphics content base, bounding box, representation items, markup,
 * views and user data) and moves it between a PRC stream and renderable 3D parts. Read and Write
 * handle the same fields in the same order, with each list preceded by its count as an unsigned
 * integer, so the two must change together. Two constructors each wrap one mesh or one line set as
 * a single representation item, deriving the bounding box from its bounding vertices. BuildPart
 * turns each representation item and then the markup into parts, honouring a cancel flag the
 * caller passes by reference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.Redline;
using DradeZa;
using Mirilix.Framework.Redline.Core;
using SlimDX;
using DradeZa.Annotations;
using SlimDX.Direct3D9;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.Markup;
using Mirilix.PRC.Types.RI;
using Matrix = SlimDX.Matrix;

namespace Mirilix.PRC.Types.ASM
{
    public class PRCPartDefinition : PRCDataType
    {
        private PRCContentPRCBaseWithGraphics _contentPRCBaseWithGraphics;
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get { return _contentPRCBaseWithGraphics; } private set { _contentPRCBaseWithGraphics = value; } }

        private PRCBoundingBox _boundingBox;
        public PRCBoundingBox BoundingBox { get { return _boundingBox; } private set { _boundingBox = value; } }

        private List<APRCRepresentationItem> _representationItems;
        public List<APRCRepresentationItem> RepresentationItems { get { return _representationItems; } private set { _representationItems = value; } }

        private PRCMarkupData _markupData;
        public PRCMarkupData MarkupData { get { return _markupData; } private set { _markupData = value; } }

        private List<PRCMarkupView> _views;
        public List<PRCMarkupView> Views { get { return _views; } private set { _views = value; } }

        private PRCUserData _userData;
        public PRCUserData UserData { get { return _userData; } private set { _userData = value; } }


        #region Constructors
        /// <summary>
        /// Passes chunk type 311, the same value Read checks and Write emits. RepresentationItems
        /// and Views are not assigned here, so they stay null until Read or one of the other
        /// constructors fills them.
        /// </summary>
        public PRCPartDefinition()
            : base(311, true)
        {
            ContentPRCBaseWithGraphics = null;
            BoundingBox = null;
            MarkupData = null;
            UserData = null;
        }
        /// <summary>
        /// Wraps one mesh as a single poly-cyraria representation item, with empty markup, views and
        /// user data.
        /// </summary>
        public PRCPartDefinition(PRCFileStructure pFileStructure, Part3DMesh pMesh, uint pMeshType)
            : this()
        {
            FileStructure = pFileStructure;

            // The content base gets null as its third argument here, whereas Read passes the part
            // definition itself.
            ContentPRCBaseWithGraphics = new PRCContentPRCBaseWithGraphics(FileStructure.ParentFile, IsReferenceable, null);

            // Min starts at the largest double and max at the smallest, so the first vertex
            // replaces both. With vertices (1,5,-2) and (3,0,4) the box becomes min (1,0,-2) and
            // max (3,5,4). If BoundingVertices is empty the box stays inverted, with min above max
            // on every axis.
            PRCVector3d min = new PRCVector3d(double.MaxValue, double.MaxValue, double.MaxValue);
            PRCVector3d max = new PRCVector3d(double.MinValue, double.MinValue, double.MinValue);
            foreach (PositionColored vert in pMesh.BoundingVertices)
            {
                if (vert.Position.X < min.X)
                    min.X = vert.Position.X;
                if (vert.Position.X > max.X)
                    max.X = vert.Position.X;

                if (vert.Position.Y < min.Y)
                    min.Y = vert.Position.Y;
                if (vert.Position.Y > max.Y)
                    max.Y = vert.Position.Y;

                if (vert.Position.Z < min.Z)
                    min.Z = vert.Position.Z;
                if (vert.Position.Z > max.Z)
                    max.Z = vert.Position.Z;
            }

            BoundingBox = new PRCBoundingBox(min, max);
            RepresentationItems = new List<APRCRepresentationItem>(1);
            // Exactly one item is stored, built from the mesh with the mesh type passed through
            // unchanged.
            RepresentationItems.Add(new PRCPolyCyrariaModel(FileStructure, pMesh, pMeshType));

            MarkupData = new PRCMarkupData(pFileStructure);
            Views = new List<PRCMarkupView>();
            UserData = new PRCUserData();
        }
        /// <summary>
        /// Matches the mesh constructor step for step, but wraps the lines as a single poly-wire
        /// item.
        /// </summary>
        public PRCPartDefinition(PRCFileStructure pFileStructure, Part3DLines pLines)
            : this()
        {
            FileStructure = pFileStructure;

            ContentPRCBaseWithGraphics = new PRCContentPRCBaseWithGraphics(FileStructure.ParentFile, IsReferenceable, null);

            PRCVector3d min = new PRCVector3d(double.MaxValue, double.MaxValue, double.MaxValue);
            PRCVector3d max = new PRCVector3d(double.MinValue, double.MinValue, double.MinValue);
            foreach (PositionColored vert in pLines.BoundingVertices)
            {
                if (vert.Position.X < min.X)
                    min.X = vert.Position.X;
                if (vert.Position.X > max.X)
                    max.X = vert.Position.X;

                if (vert.Position.Y < min.Y)
                    min.Y = vert.Position.Y;
                if (vert.Position.Y > max.Y)
                    max.Y = vert.Position.Y;

                if (vert.Position.Z < min.Z)
                    min.Z = vert.Position.Z;
                if (vert.Position.Z > max.Z)
                    max.Z = vert.Position.Z;
            }

            BoundingBox = new PRCBoundingBox(min, max);
            RepresentationItems = new List<APRCRepresentationItem>(1);
            RepresentationItems.Add(new PRCPolyWire(FileStructure, pLines));

            MarkupData = new PRCMarkupData(pFileStructure);
            Views = new List<PRCMarkupView>();
            UserData = new PRCUserData();
        }
        #endregion

        #region Static Functions
        public static PRCPartDefinition Read(PRCReader prcReader, PRCFileStructure pFileStructure)
        {
            // The chunk type is consumed before the check, so a null return leaves the reader past
            // it rather than at the chunk start.
            UInt32 chunkType = prcReader.ReadUnsignedInteger(null);
            if (chunkType != 0x00000137) // 311
            {
                return null;
            }

            // Indent and Dedent bracket the whole part definition. When an exception is rethrown
            // below, Dedent is not reached.
            prcReader.Indent("PartDefinition");

            PRCPartDefinition pd = new PRCPartDefinition();
            pd.FileStructure = pFileStructure;

            // The new part definition is passed in as the third argument while its content base is
            // read.
            pd.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, pd.IsReferenceable, pd);
            pd.BoundingBox = PRCBoundingBox.Read(prcReader);

            // This count alone drives the loop below; a count of zero gives an empty but non-null
            // list.
            UInt32 rit_dataChunkLength = prcReader.ReadUnsignedInteger("RepresentationItemCount");
            pd.RepresentationItems = new List<APRCRepresentationItem>();

            // A representation item that throws is logged and rethrown, since the stream position
            // after it would be undefined.
            for(uint i = 0; i < rit_dataChunkLength; i++)
            {
                try
                {
                    pd.RepresentationItems.Add(APRCRepresentationItem.Read(prcReader, pFileStructure));
                }
                catch(Exception ex)
                {
                    Console.WriteLine("Exception! PartDef.RepItem[" + i + "]: " + ex.Message);
                    throw;
                }
            }

            // A failure anywhere in markup, views or user data is logged and rethrown rather than
            // returning a part whose fields not yet read stay null.
            try
            {
                pd.MarkupData = PRCMarkupData.Read(prcReader);

                UInt32 pdb_dataChunkLength = prcReader.ReadUnsignedInteger("ViewCount");
                pd.Views = new List<PRCMarkupView>();

                for (uint i = 0; i < pdb_dataChunkLength; i++)
                {
                    pd.Views.Add(PRCMarkupView.Read(prcReader));
                }

                pd.UserData = PRCUserData.Read(prcReader);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            prcReader.Dedent("PartDefinition");
            return pd;
        }
        #endregion

        internal List<APart3D> BuildPart(Device pDevice, Annotation3D pAnnot, Matrix pMat, Shader3D pShader, PRCProductOccurrence prcProduct, ref bool CancelResult)
        {
            Shader3D shader = pShader;
            // A line-style index of -1 keeps the caller's shader. Any other index asks the file
            // structure for the shader of that index on this device, and that one shader is then
            // used for every representation item.
            if (ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle != -1)
            {
                shader = FileStructure.GetShader(ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle, pDevice);
            }

            List<APart3D> retList = new List<APart3D>(RepresentationItems.Count);

            for (int i = 0; i < RepresentationItems.Count; i++ )
            {
                // Cancel is checked before each item. Once it is set, the parts already built are
                // dropped and an empty list is returned, never a partial one.
                if(CancelResult)
                {
                    return new List<APart3D>();
                }

                APRCRepresentationItem tempRepItem = RepresentationItems[i];
                APart3D appendingPart;
                try
                {
                    // A failing item is reported in a message box and skipped, so the remaining
                    // items still build. Items that return null are skipped in the same way.
                    appendingPart = tempRepItem.BuildPart(pDevice, pAnnot, pMat, shader, prcProduct);
                }
                catch(Exception ex)
                {
                    Mirilix.Framework.Redline.Core.Documents.ShowMessageBoxStatic("Error building part definition: " + ex.Message);
                    appendingPart = null;
                }
                if(appendingPart != null)
                {
                    retList.Add(appendingPart);
                }
            }

            // A cancel seen after the last item also drops everything and skips building the
            // markup.
            if(CancelResult)
            {
                return new List<APart3D>();
            }

            // The markup part, when non-null, goes after all representation items, so it is the
            // last entry in the list.
            APart3D appendingMarkupPart = MarkupData.BuildPart(pDevice, pAnnot, pMat);
            if(appendingMarkupPart != null)
            {
                retList.Add(appendingMarkupPart);
            }

            return retList;
        }

        #region Public Functions
        internal void Write(PRCWriter prcWriter)
        {
            // Field order from here on must match Read exactly. Read compares the chunk type
            // against 0x137, which is this 311.
            prcWriter.WriteUnsignedInteger(311); // ChunkType

            ContentPRCBaseWithGraphics.Write(prcWriter, IsReferenceable);

            BoundingBox.Write(prcWriter);

            // Each list is written as its count followed by its items, the same layout Read
            // expects for representation items and views.
            prcWriter.WriteUnsignedInteger((uint)(RepresentationItems.Count));
            for (int i = 0; i < RepresentationItems.Count; ++i)
            {
                RepresentationItems[i].Write(prcWriter);
            }

            // Markup sits between the representation items and the view count, mirroring Read,
            // where markup is read before the views.
            MarkupData.Write(prcWriter);

            prcWriter.WriteUnsignedInteger((uint)Views.Count);
            for (int i = 0; i < Views.Count; ++i)
            {
                Views[i].Write(prcWriter);
            }

            UserData.Write(prcWriter);
        }
        #endregion
    }
}
