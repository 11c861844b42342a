/*
 * Models a PRC product occurrence node that can be read from a PRC stream, written back to one,
 * and turned into a tree of 3D render parts. Read fills a fresh instance section by section in the
 * same order that PRCWritePRCProductOccurrence emits them, with each count followed by that many
 * elements. Once all fields are read, Read derives the m_sID and m_sObjName labels that name the
 * render group. GetAnnotationPart3D and GetAnnotationPart3Ds walk the occurrence hierarchy
 * recursively, through sons, through part definitions and through prototypes. At each level they
 * multiply location matrices onto the incoming matrix and share one pDispose flag to stop early.
 * The two building constructors create an occurrence from a mesh or a line set so that it can be
 * written.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using DradeZa;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Types.Markup;
using Mirilix.PRC.Types.Misc;

using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.ASM
{
    //PRC file type 310
    public class PRCProductOccurrence : PRCDataType
    {
        /// <summary>
        /// Set only by Read, from GetUID, and passed to Part3DGroup as the group's ID; on
        /// occurrences made by the building constructors it stays null.
        /// </summary>
        private string m_sID;
        /// <summary>
        /// Set only by Read, from GetObjName, as the name followed by the hex ID.
        /// </summary>
        private string m_sObjName;
        #region Properties

        private PRCContentPRCBaseWithGraphics m_oContentPRCBaseWithGraphics;
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get { return m_oContentPRCBaseWithGraphics; }
            private set { m_oContentPRCBaseWithGraphics = value; }
        }

        private PRCReferencesOfProductOccurrence m_oReferencesOfProductOccurrence;
        public PRCReferencesOfProductOccurrence ReferencesOfProductOccurrence
        {
            get { return m_oReferencesOfProductOccurrence; }
            private set { m_oReferencesOfProductOccurrence = value; }
        }

        /// <summary>
        /// Read and written as a single byte; the mesh constructor sets 0 and the lines constructor
        /// sets 1.
        /// </summary>
        private byte m_cBehaviour;
        public byte Behaviour
        {
            get { return m_cBehaviour; }
            private set { m_cBehaviour = value; }
        }

        private PRCProductInformation m_oProductInformation;
        public PRCProductInformation ProductInformation
        {
            get { return m_oProductInformation; }
            private set { m_oProductInformation = value; }
        }

        /// <summary>
        /// Gates both IO and rendering: Location is read or written only when this is true, and
        /// GetLocationMatrix ignores Location otherwise.
        /// </summary>
        private bool m_bHasLocation;
        public bool HasLocation
        {
            get { return m_bHasLocation; }
            private set { m_bHasLocation = value; }
        }
        
        private SlimDX.Matrix m_oLocation;
        public SlimDX.Matrix Location
        {
            get { return m_oLocation; }
            private set { m_oLocation = value; }
        }

        /// <summary>
        /// Written before References, and the writer indexes References from 0 to this count, so
        /// the array must hold at least this many elements; a null array is fine only with a count
        /// of 0.
        /// </summary>
        private uint m_nReferenceCount;
        public uint ReferenceCount
        {
            get { return m_nReferenceCount; }
            private set { m_nReferenceCount = value; }
        }

        private PRCEntityReference[] m_oReferences; //numelements = m_reference_count
        public PRCEntityReference[] References
        {
            get { return m_oReferences; }
            private set { m_oReferences = value; }
        }

        private PRCMarkupData m_oMarkupData;
        public PRCMarkupData MarkupData
        {
            get { return m_oMarkupData; }
            private set { m_oMarkupData = value; }
        }

        /// <summary>
        /// Governs Views the same way ReferenceCount governs References.
        /// </summary>
        private uint m_nViewCount;
        public uint ViewCount
        {
            get { return m_nViewCount; }
            private set { m_nViewCount = value; }
        }

        private PRCMarkupView[] m_oViews; //numelements = my_view_count
        public PRCMarkupView[] Views
        {
            get { return m_oViews; }
            private set { m_oViews = value; }
        }

        /// <summary>
        /// When false, EntityFilter is neither read nor written and keeps its null.
        /// </summary>
        private bool m_bHasEntityFilter;
        public bool HasEntityFilter
        {
            get { return m_bHasEntityFilter; }
            private set { m_bHasEntityFilter = value; }
        }

        private PRCFilter m_oEntityFilter;
        public PRCFilter EntityFilter
        {
            get { return m_oEntityFilter; }
            private set { m_oEntityFilter = value; }
        }

        /// <summary>
        /// Governs DisplayFilters the same way ReferenceCount governs References.
        /// </summary>
        private uint m_nDisplayFilterCount;
        public uint DisplayFilterCount
        {
            get { return m_nDisplayFilterCount; }
            private set { m_nDisplayFilterCount = value; }
        }

        private PRCFilter[] m_oDisplayFilters; //numelements = m_display_filter_count
        public PRCFilter[] DisplayFilters
        {
            get { return m_oDisplayFilters; }
            private set { m_oDisplayFilters = value; }
        }

        /// <summary>
        /// Governs SceneDisplayParameters the same way ReferenceCount governs References.
        /// </summary>
        private uint m_nSceneDisplayParameterCount;
        public uint SceneDisplayParameterCount
        {
            get { return m_nSceneDisplayParameterCount; }
            private set { m_nSceneDisplayParameterCount = value; }
        }

        private PRCSceneDisplayParameters[] m_oSceneDisplayParameters; //numelements = m_number_of_scene_display_parameter
        public PRCSceneDisplayParameters[] SceneDisplayParameters
        {
            get { return m_oSceneDisplayParameters; }
            private set { m_oSceneDisplayParameters = value; }
        }

        private PRCUserData m_oUserData;
        public PRCUserData UserData
        {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }

        #endregion

        /// <summary>
        /// Part and son indexes are resolved against this tree, so it must be set before any render
        /// call; the default constructor leaves it null and Read assigns it.
        /// </summary>
        private PRCFileStructureTree m_fileStructureTree;
        public PRCFileStructureTree FileStructureTree
        {
            get { return m_fileStructureTree; }
            private set { m_fileStructureTree = value; }
        }

        /// <summary>
        /// Used by Read, which overwrites the fields from the stream; Location starts as identity,
        /// and that is the value kept when no transform is decoded.
        /// </summary>
        public PRCProductOccurrence() : base(PRCDataTypeIDs.PRC_TYPE_ASM_ProductOccurrence, true)
        {
            
            ContentPRCBaseWithGraphics = null;
            ReferencesOfProductOccurrence = null;
            Behaviour = 0;
            ProductInformation = null;
            HasLocation = false;
            Location = SlimDX.Matrix.Identity;
            ReferenceCount = 0;
            References = null;
            MarkupData = null;
            ViewCount = 0;
            Views = null;
            HasEntityFilter = false;
            EntityFilter = null;
            DisplayFilterCount = 0;
            DisplayFilters = null;
            SceneDisplayParameterCount = 0;
            SceneDisplayParameters = null;
            UserData = null;
        }

        /// <summary>
        /// Gives each section that the writer always writes (references, product information,
        /// markup and user data) a non-null object, and leaves every count at 0 so no array is
        /// indexed. Location is not set here, which is harmless because HasLocation is false.
        /// </summary>
        public PRCProductOccurrence(PRCFileStructureTree pTree, PDF.PDFGraphics3D.Part3DMesh pMesh, uint pMeshType)
            : base(PRCDataTypeIDs.PRC_TYPE_ASM_ProductOccurrence, true)
        {
            FileStructureTree = pTree;
            // FileStructure must be assigned before the next line, which reads ParentFile from it.
            FileStructure = pTree.FileStructure;

            ContentPRCBaseWithGraphics = new PRCContentPRCBaseWithGraphics(FileStructure.ParentFile, IsReferenceable, "root");
            ReferencesOfProductOccurrence = new PRCReferencesOfProductOccurrence(pTree, pMesh, pMeshType);
            Behaviour = 0;
            ProductInformation = new PRCProductInformation(new PRCUnit(true, 0.352777777777778), 0, 4);
            HasLocation = false;
            ReferenceCount = 0;
            References = null;
            MarkupData = new PRCMarkupData(pTree.FileStructure);
            ViewCount = 0;
            Views = null;
            HasEntityFilter = false;
            DisplayFilterCount = 0;
            DisplayFilters = null;
            SceneDisplayParameterCount = 0;
            SceneDisplayParameters = null;
            UserData = new PRCUserData();
        }

        /// <summary>
        /// Same as the mesh constructor except for the root name, Behaviour 1 and a unit value of
        /// 1.
        /// </summary>
        public PRCProductOccurrence(PRCFileStructureTree pTree, PDF.PDFGraphics3D.Part3DLines pLines)
            : base(PRCDataTypeIDs.PRC_TYPE_ASM_ProductOccurrence, true)
        {
            FileStructureTree = pTree;
            FileStructure = pTree.FileStructure;
            
            ContentPRCBaseWithGraphics = new PRCContentPRCBaseWithGraphics(FileStructure.ParentFile, IsReferenceable, "TestRoot");
            ReferencesOfProductOccurrence = new PRCReferencesOfProductOccurrence(pTree, pLines);
            Behaviour = 1;
            ProductInformation = new PRCProductInformation(new PRCUnit(true, 1), 0, 4);
            HasLocation = false;
            ReferenceCount = 0;
            References = null;
            MarkupData = new PRCMarkupData(pTree.FileStructure);
            ViewCount = 0;
            Views = null;
            HasEntityFilter = false;
            DisplayFilterCount = 0;
            DisplayFilters = null;
            SceneDisplayParameterCount = 0;
            SceneDisplayParameters = null;
            UserData = new PRCUserData();
        }

        #region IO methods

        /// <summary>
        /// The type ID is consumed before the check, so on a mismatch the reader has already moved
        /// past it and null is returned without Indent being called.
        /// </summary>
        public static PRCProductOccurrence Read(PRCReader prcReader, PRCFileStructureTree pFileStructureTree)
        {
            if (prcReader.ReadUnsignedInteger("TypeProductOccurrence") != PRCDataTypeIDs.PRC_TYPE_ASM_ProductOccurrence)
            {
                return null;
            }
            // Paired with the Dedent just before the return.
            prcReader.Indent("ProductOccurence");
            var rProductOccurrence = new PRCProductOccurrence();
            // The tree and structure are attached before the content is read, because the content
            // reader receives this occurrence.
            rProductOccurrence.FileStructureTree = pFileStructureTree;
            rProductOccurrence.FileStructure = pFileStructureTree.FileStructure;
            rProductOccurrence.ContentPRCBaseWithGraphics =
                PRCContentPRCBaseWithGraphics.Read(prcReader, rProductOccurrence.IsReferenceable, rProductOccurrence);
            rProductOccurrence.ReferencesOfProductOccurrence =
                PRCReferencesOfProductOccurrence.Read(prcReader);
            rProductOccurrence.Behaviour = prcReader.ReadCharacter("Behavior");
            rProductOccurrence.ProductInformation = PRCProductInformation.Read(prcReader);
            rProductOccurrence.HasLocation = prcReader.ReadBoolean("HasLocation");
            
            // The transform's own type ID selects the decoder; an unmatched type only logs a
            // message and leaves Location as identity.
            if (rProductOccurrence.HasLocation)
            {
                prcReader.WriteString("POTransform");
                uint type = prcReader.ReadUnsignedInteger("xform type");
                switch (type)
                {
                    case 202:
                        // Both branches keep only the resulting TransformMatrix, and the writer
                        // always re-emits it as a PRCTransformation.
                        rProductOccurrence.Location = PRCTransformation.Read(prcReader, false).TransformMatrix;
                        break;
                    case PRCDataTypeIDs.PRC_TYPE_MISC_GeneralTransformation:
                        rProductOccurrence.Location = PRCGeneralTransformation.PRCReadPRCGeneralTransformation(prcReader, false).TransformMatrix;
                        break;
                    default:
                        prcReader.WriteString("bad xform type");
                        break;
                }
            }

            // A count of 0 yields an empty array here, whereas the constructors leave the same
            // arrays null.
            rProductOccurrence.ReferenceCount = prcReader.ReadUnsignedInteger("ReferenceCount");
            List<PRCEntityReference> references = new List<PRCEntityReference>();
            for (uint i = 0; i < rProductOccurrence.ReferenceCount; i++)
            {
                references.Add(PRCEntityReference.PRCReadPRCEntityReference(prcReader));
            }
            rProductOccurrence.References = references.ToArray();

            rProductOccurrence.MarkupData =
                PRCMarkupData.Read(prcReader);

            rProductOccurrence.ViewCount = prcReader.ReadUnsignedInteger("ViewCount");
            List<PRCMarkupView> views = new List<PRCMarkupView>();
            for (uint i = 0; i < rProductOccurrence.ViewCount; i++)
            {
                views.Add(PRCMarkupView.PRCReadPRCMarkupView(prcReader));
            }
            rProductOccurrence.Views = views.ToArray();

            rProductOccurrence.HasEntityFilter = prcReader.ReadBoolean("HasEntityFilter");
            if (rProductOccurrence.HasEntityFilter)
            {
                rProductOccurrence.EntityFilter = PRCFilter.PRCReadPRCFilter(prcReader);
            }

            rProductOccurrence.DisplayFilterCount = prcReader.ReadUnsignedInteger("DisplayFilterCount");
            List<PRCFilter> displayFilters = new List<PRCFilter>();
            for (uint i = 0; i < rProductOccurrence.DisplayFilterCount; i++)
            {
                displayFilters.Add(PRCFilter.PRCReadPRCFilter(prcReader));
            }
            rProductOccurrence.DisplayFilters = displayFilters.ToArray();

            rProductOccurrence.SceneDisplayParameterCount = prcReader.ReadUnsignedInteger("SceneDisplayParameterCount");
            List<PRCSceneDisplayParameters> sceneDisplayParameters = new List<PRCSceneDisplayParameters>();
            for (uint i = 0; i < rProductOccurrence.SceneDisplayParameterCount; i++)
            {
                sceneDisplayParameters.Add(PRCSceneDisplayParameters.PRCReadPRCSceneDisplayParameters(prcReader, true));
            }
            rProductOccurrence.SceneDisplayParameters = sceneDisplayParameters.ToArray();

            rProductOccurrence.UserData =
                PRCUserData.Read(prcReader);
            // Runs after all sections are read, because GetUID needs the content's Name and GetID
            // needs FileStructure and the unique identifier.
            rProductOccurrence.m_sID = rProductOccurrence.GetUID();
            MemoryStream fsIDStream = new MemoryStream();
            PRCWriter fsIDWriter = new PRCWriter(fsIDStream);
            fsIDWriter.WriteUnsignedInteger(PRCDataTypeIDs.PRC_TYPE_ASM_ProductOccurrence);
            fsIDWriter.WriteUnsignedInteger(rProductOccurrence.ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
            fsIDWriter.Close();
            // For example, a name "Wheel" and the ID bytes 0x01,0xFF give "Wheel.01ff".
            rProductOccurrence.m_sObjName = rProductOccurrence.GetObjName();
            prcReader.Dedent("ProductOccurence");
            return rProductOccurrence;
        }

        /// <summary>
        /// Each nested object that is always written must be non-null, which the building
        /// constructors and Read ensure; the optional location and filter are written only when
        /// their flags are true.
        /// </summary>
        internal void PRCWritePRCProductOccurrence(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(PRCDataTypeIDs.PRC_TYPE_ASM_ProductOccurrence);
            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);

            ReferencesOfProductOccurrence.PRCWritePRCReferencesOfProductOccurrence(pWriter);
            pWriter.WriteByte(Behaviour);
            ProductInformation.PRCWritePRCProductInformation(pWriter);
            pWriter.PRCWritePRCBoolean(HasLocation);
            if (HasLocation)
            {
                (new PRCTransformation(Location)).PRCWritePRCTransformation(pWriter);
            }

            pWriter.WriteUnsignedInteger(ReferenceCount);
            // The loops use the stored counts, not the array lengths.
            for (int i = 0; i < ReferenceCount; i++)
                References[i].PRCWritePRCEntityReference(pWriter);

            
            MarkupData.PRCWritePRCMarkupData(pWriter);
            pWriter.WriteUnsignedInteger(ViewCount);
            for (int i = 0; i < ViewCount; i++)
                Views[i].PRCWritePRCMarkupView(pWriter);

            pWriter.PRCWritePRCBoolean(HasEntityFilter);
            if (HasEntityFilter)
                EntityFilter.PRCWritePRCFilter(pWriter);

            pWriter.WriteUnsignedInteger(DisplayFilterCount);
            for (int i = 0; i < DisplayFilterCount; i++)
                DisplayFilters[i].PRCWritePRCFilter(pWriter);
            pWriter.WriteUnsignedInteger(SceneDisplayParameterCount);
            for (int i = 0; i < SceneDisplayParameterCount; i++)
                SceneDisplayParameters[i].PRCWritePRCSceneDisplayParameter(pWriter);

            UserData.PRCWritePRCUserData(pWriter);
            
        }

        #endregion
        // used to get a name for this product occurrence, when we need in a specific format
        // this is the skeleton from which we get the section name for the parts
        private string GetUID()
        {
            // A nameless content falls back to "node", so neither label is ever null after Read.
            string tempID = ContentPRCBaseWithGraphics.ContentPRCBase.Name;
            if (tempID == null)
                tempID = "node";
            return tempID;
        }

        // used to get a object_name for this product occurrence, when we need in a specific format
        // this is the the attribute on each part that says it belongs to the skeleton
        private string GetObjName()
        {
            return GetUID() + "." + GetID();
        }
        
        // used to get a ID for this product occurrence, when we need in a specific format
        internal string GetID()
        {
            //Generate ID
            MemoryStream fsIDStream = new MemoryStream();
            // The ID bytes are the file structure's unique ID, then the occurrence type ID, then
            // this occurrence's unique identifier, so the ID differs across structures and across
            // occurrences.
            PRCWriter fsIDWriter = new PRCWriter(fsIDStream);
            FileStructure.FileStructureHeader.FileStructureID.PRCWritePRCUniqueID(fsIDWriter);
            fsIDWriter.WriteUnsignedInteger(PRCDataTypeIDs.PRC_TYPE_ASM_ProductOccurrence);
            fsIDWriter.WriteUnsignedInteger(ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
            fsIDWriter.Close();
            byte[] outArray = fsIDStream.ToArray();
            string poID = "";
            // Each byte becomes two lowercase hex digits; for example, bytes 0x0A and 0xFF give
            // "0aff".
            for (int i = 0; i < fsIDWriter.ByteCount; i++)
                poID += outArray[i].ToString("x2");
            return poID;
        }
        #region Mirilix.NORTEVEX

        /// <summary>
        /// Collects the parts of this occurrence and its descendants and wraps them in one group
        /// under the pMatrix passed in; ConstructSonProductOccurrence calls this for each son, so
        /// the groups nest like the occurrence tree.
        /// </summary>
        internal APart3D GetAnnotationPart3D(SlimDX.Direct3D9.Device pDevice, 
                                                Annotation3D pAnnotation, 
                                                SlimDX.Matrix pMatrix, 
                                                Shader3D pDefaultLineStyle, 
                                                ref bool pDispose, 
                                                PRCProductOccurrence ParentPRCProductOccurrence = null)
        {

            // pDispose is passed by reference through the whole recursion, so a flag set deep
            // inside is seen by every son loop above it.
            List<APart3D> parts3D = GetAnnotationPart3Ds(pDevice, pAnnotation, pMatrix, pDefaultLineStyle, ref pDispose, ParentPRCProductOccurrence);

            return new Part3DGroup(pDevice, pAnnotation, m_sID, m_sObjName, parts3D, pMatrix);
        }

        /// <summary>
        /// The branches below are exclusive and tested in order: sons with no part, then a part,
        /// then a prototype; an occurrence with none of these returns an empty list. someoneAbove
        /// is true only on the call made for a prototype, so ParentPRCProductOccurrence then keeps
        /// pointing at the occurrence that referenced the prototype rather than at the prototype
        /// itself.
        /// </summary>
        internal List<APart3D> GetAnnotationPart3Ds(SlimDX.Direct3D9.Device pDevice,
                                                Annotation3D pAnnotation,
                                                SlimDX.Matrix pMatrix,
                                                Shader3D pDefaultLineStyle,
                                                ref bool pDispose,
                                                PRCProductOccurrence ParentPRCProductOccurrence = null,
                                                bool someoneAbove = false)
        {
            List <APart3D> parts3D = new List<APart3D>();

            // This occurrence's own line style index (-1 meaning none) replaces the inherited
            // default, and the chosen style is passed down, so descendants inherit it.
            Shader3D mLineStyle = pDefaultLineStyle;
            if (ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle != -1)
                mLineStyle = FileStructure.GetAnnotationPart3D(ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle, pDevice);

            SlimDX.Matrix newMatrix = pMatrix;
            // GetLocationMatrix is multiplied on the left of the accumulated matrix, so for
            // example a local L under a parent P becomes L * P before it reaches the children.
            if (ReferencesOfProductOccurrence.SonProductOccurrenceCount > 0 &&
                ReferencesOfProductOccurrence.IndexPart == -1)
            {
                // prefer direct child location
                newMatrix = GetLocationMatrix() * newMatrix;
                // The matrix that ConstructSonProductOccurrence returns is ignored; its parts go
                // straight into parts3D.
                ConstructSonProductOccurrence(pDevice, pAnnotation, newMatrix, parts3D, mLineStyle, ref pDispose);
            }
            //this test is to permit to add pure cyraria and polyline
            else if (ReferencesOfProductOccurrence.IndexPart != -1)
            {
                // cache off child location in newMatrix
                newMatrix = GetLocationMatrix() * newMatrix;

                // IndexPart indexes the tree's PartDefinitions, so an out-of-range value throws
                // here.
                PRCPartDefinition definition = FileStructureTree.PartDefinitions[(int)ReferencesOfProductOccurrence.IndexPart];
                // A part with no representation items falls back to the sons, so an occurrence
                // whose part is empty still renders its children.
                if (definition.RepresentationItems.Count > 0)
                {
                    List<APart3D> rList = definition.GetAnnotationPart3D(pDevice,
                                                                        pAnnotation,
                                                                        newMatrix,
                                                                        mLineStyle,
                                                                        someoneAbove ? ParentPRCProductOccurrence : this,
                                                                        ref pDispose);
                    parts3D.AddRange(rList);
                }
                else
                {
                    ConstructSonProductOccurrence(pDevice, pAnnotation, newMatrix, parts3D, mLineStyle, ref pDispose);
                }
            }
            else if(ReferencesOfProductOccurrence.IndexPrototype != -1)
            {
                // Only this occurrence's own Location is applied here; the prototype applies its
                // location itself when it takes the son or part branch.
                if (HasLocation)
                    newMatrix = Location * newMatrix;

                // Null when the prototype's file structure has no tree, and in that case nothing
                // is added.
                PRCProductOccurrence proto = GetProductOccurrrenceFromReference();

                if (proto != null)
                {
                    List<APart3D> parts = proto.GetAnnotationPart3Ds(pDevice, pAnnotation, newMatrix, mLineStyle, ref pDispose,
                                                                            someoneAbove ? ParentPRCProductOccurrence : this, true);
                    parts3D.AddRange(parts);
                }
            }

            return parts3D;
        }

        /// <summary>
        /// Resolves the effective location: this occurrence's own Location, otherwise the
        /// prototype's effective location (recursively), otherwise identity. For example, an
        /// occurrence with no location that references a prototype with location L returns L.
        /// </summary>
        private SlimDX.Matrix GetLocationMatrix()
        {
            if (HasLocation)
                return Location;

            PRCProductOccurrence corrolary = GetProductOccurrrenceFromReference();

            if (corrolary != null)
                return corrolary.GetLocationMatrix();
            else
                return SlimDX.Matrix.Identity;
        }

        private PRCProductOccurrence GetProductOccurrrenceFromReference()
        {
            PRCProductOccurrence prototype = null;
            // IndexPrototype indexes ProductOccurrences either in this structure's tree or in the
            // tree of the structure that the parent file finds by m_oPrototypeUUID.
            if (ReferencesOfProductOccurrence.IndexPrototype != -1)
            {
                if (ReferencesOfProductOccurrence.PrototypeInSameFileStructure)
                    prototype = FileStructure.FileStructureTree.ProductOccurrences[(int)ReferencesOfProductOccurrence.IndexPrototype];
                else
                {
                    PRCFileStructure lFileStructure = FileStructure.ParentFile.GetFileStructure(ReferencesOfProductOccurrence.m_oPrototypeUUID);
                    if (lFileStructure.FileStructureTree != null)
                    {
                        prototype = lFileStructure.FileStructureTree.ProductOccurrences[(int)ReferencesOfProductOccurrence.IndexPrototype];
                    }
                }
            }
            return prototype;
        }

        /// <summary>
        /// Renders each son listed by index in this structure's tree as its own group, passing this
        /// occurrence as the parent, and returns pMatrix unchanged.
        /// </summary>
        private SlimDX.Matrix ConstructSonProductOccurrence(SlimDX.Direct3D9.Device pDevice,
                                    Annotation3D pAnnotation,
                                    SlimDX.Matrix pMatrix,
                                    List<APart3D> pPart3Ds,
                                    Shader3D pDefaultLineStyle, 
                                    ref bool pDispose)
        {
            for (int i = 0; i < ReferencesOfProductOccurrence.SonProductOccurrenceCount; i++)
            {
                // Checked before each son, so once any earlier son sets pDispose, the remaining
                // sons are skipped and the parts gathered so far are kept.
                if (pDispose)
                    return pMatrix;
                PRCProductOccurrence son = FileStructureTree.ProductOccurrences[(int)ReferencesOfProductOccurrence.SonProductOccurrenceIndexes[i]];
                APart3D part3D = son.GetAnnotationPart3D(pDevice, pAnnotation, pMatrix, pDefaultLineStyle, ref pDispose, this);
                if (part3D != null)
                {
                    pPart3Ds.Add(part3D);
                }
            }
            return pMatrix;
        }

        #endregion
    }
}
