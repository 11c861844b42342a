/*
 * Parses U3D blocks and builds scene objects from them, and some blocks can also be written back
 * out. The progressive mesh continuation block looks up its CLOD mesh resource by name and reads a
 * range of resolution updates. If an earlier continuation is already attached to that mesh, it
 * takes over that continuation's arrays and lists and extends them. SetResolution then walks the
 * update list forwards or backwards, rewriting corner indices on the base faces. Node blocks read
 * their parent lists, and BuildParts recurses from a node through its children, combining parent
 * matrices into model parts, part groups and Direct3D lights. The header and light resource blocks
 * read and write fixed field sequences.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;
using Mirilix.U3D.Blocks;
using Mirilix.U3D.Blocks.U3DExtTypes;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using SlimDX;
using SlimDX.Direct3D9;
namespace Mirilix.U3D.Blocks
{
    /// <summary>
    /// Continuation of a CLOD mesh. Its arrays are either allocated fresh or shared with a
    /// continuation parsed earlier, and CurrentMeshDesc tracks how many updates are applied at the
    /// moment.
    /// </summary>
    public class U3DBlockCLODMeshProgressiveContinuation : AU3DBlockCLODMeshBaseContinuation
    {/*5.3.5.7 CLOD Progressive Mesh Continuation Block (Type = 0xFFFFFF33)*/

        #region members

        /// <summary>
        /// First and last resolution read from the stream. Only updates from the start value up to
        /// the smaller of the stop value and FinalMaximumResolution are created.
        /// </summary>
        private uint mResolutionStart;
        private uint mResolutionStop;

        /// <summary>
        /// One entry per resolution step, in order. Entry k is applied when the resolution rises
        /// from k to k+1. The list object is passed on to a later continuation of the same mesh
        /// rather than copied.
        /// </summary>
        public List<U3DResolutionUpdate> m_oResolutionUpdateList;

        public UInt32 PreviousSplitDiffColor;
        public UInt32 PreviousUpdateDiffColor;
        public UInt32 PreviousThirdDiffColor;
        public UInt32 PreviousSplitSpecColor;
        public UInt32 PreviousUpdateSpecColor;
        public UInt32 PreviousThirdSpecColor;
        public UInt32 PreviousSplitTexCoord;
        public UInt32 PreviousUpdateTexCoord;
        public UInt32 PreviousThirdTexCoord;


        /// <summary>
        /// Per index, a list of distinct values. Only AddToFaceSet adds to it, growing the outer
        /// list on demand.
        /// </summary>
        public List<List<UInt32>> FaceSet;

        private uint mChainIndex;
        private U3DBlockCLODMesh mCLODMesh;
        private U3DBaseMeshDescription mMeshDescription;

        private Vector3[] mPositions;
        private Vector3[] mNormals;
        private Color4[] mDiffuseColors;
        private Color4[] mSpecularColors;
        private U3DTextureCoord[] mTextureCoords;
        private U3DBaseFace[] mBaseFaces;
        /// <summary>
        /// Growable normal list. At the end of ParseData it is turned into the Normals array.
        /// </summary>
        private List<Vector3> mNormalsList; // to be sent to properties of CLODMesh depending on status of CLOD
        private U3DMeshDescription mMeshDescFinalCurr;
        #endregion
        #region properties
        public UInt32 ChainIndex
        {
            get { return mChainIndex; }
            private set { mChainIndex = value; }
        }
        public U3DBlockCLODMesh CLODMesh
        {
            get { return mCLODMesh; }
            private set { mCLODMesh = value; }
        }
        public override U3DBaseMeshDescription MeshDescription
        {
            get { return mMeshDescription; }
            protected set { mMeshDescription = value; }
        }
        public override Vector3[] Positions
        {
            get { return mPositions; }
            protected set { mPositions = value; }
        }
        public override Vector3[] Normals
        {
            get { return mNormals; }
            protected set { mNormals = value; }
        }
        public override Color4[] DiffuseColors
        {
            get { return mDiffuseColors; }
            protected set { mDiffuseColors = value; }
        }
        public override Color4[] SpecularColors
        {
            get { return mSpecularColors; }
            protected set { mSpecularColors = value; }
        }
        public override U3DTextureCoord[] TextureCoords
        {
            get { return mTextureCoords; }
            protected set { mTextureCoords = value; }
        }
        public override U3DBaseFace[] BaseFaces
        {
            get { return mBaseFaces; }
            protected set { mBaseFaces = value; }
        }

        public List<Vector3> NormalsList
        {
            get { return mNormalsList; }
            private set { mNormalsList = value; }
        }
        //Unique in Progressive Mesh Continuation Block
        public U3DMeshDescription CurrentMeshDesc
        {
            get { return mMeshDescFinalCurr; }
            protected set { mMeshDescFinalCurr = value; }
        }
        #endregion
        /// <summary>
        /// Comparer that orders unsigned values from high to low. For example, Compare(2, 5) gives
        /// 3, so 5 sorts ahead of 2.
        /// </summary>
        public ReverseUIntComparer ReverseComparer = new ReverseUIntComparer();
        #region constructors
        public U3DBlockCLODMeshProgressiveContinuation(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        #endregion 
        /// <summary>
        /// Drops every array, list and description this block refers to. ParseData calls it on the
        /// previous continuation once the new one has taken those objects over.
        /// </summary>
        public void NullifyPointers()
        {
            //do not used as a static. This is for an isolated object that can't be collected.
            Positions = null;
            Normals = null;
            DiffuseColors = null;
            SpecularColors = null;
            TextureCoords = null;
            BaseFaces = null;
            MeshDescription = null;
            FaceSet = null;
            m_oResolutionUpdateList = null;
            CurrentMeshDesc = null;
        }

        /// <summary>
        /// Reads the name and chain index, then finds the model resource with that name. The first
        /// continuation of a mesh attaches itself and allocates storage sized by the mesh's
        /// description. A later one reuses the earlier continuation's storage. In both cases the
        /// block then reads the resolution range, creates updates, builds Normals and the
        /// MeshDescription snapshot. If it reused storage, it clears the earlier continuation last.
        /// </summary>
        protected override void ParseData()
        {
            Name = ReadString();
            ChainIndex = ReadU32();
            U3DBlock oBlock = m_oU3DFile.GetResource(U3DResourceType.ModelRes, Name);
            bool useDefault = true;
            // If the name does not resolve to a CLOD mesh, parsing stops here and every array and
            // list on this block stays null.
            if (oBlock is U3DBlockCLODMesh)
            {
                CLODMesh = oBlock as U3DBlockCLODMesh;
                if (CLODMesh.CLODMeshBaseContinuation == null)
                {//if false attach and initiallize the block's variable members.;flse use variable members.
                    CLODMesh.AttachCLODMeshContinuation(this);
                }
                else
                {
                    useDefault = false;
                }
            }
            else
            {
                Redline.DoMessageDebug("Invalid CLODMeshDeclaration");
                return;
            }
            U3DMeshDescription oBaseDescrip = CLODMesh.MeshDescription;
            if (useDefault)
            {
                // Arrays are sized to the mesh's full counts. The normals list gets only a
                // capacity, because normals are appended as they arrive.
                Positions = new Vector3[oBaseDescrip.PositionCount];
                NormalsList = new List<Vector3>((int)oBaseDescrip.NormalCount);
                DiffuseColors = new Color4[oBaseDescrip.DiffuseColorCount];
                SpecularColors = new Color4[oBaseDescrip.SpecularColorCount];
                TextureCoords = new U3DTextureCoord[oBaseDescrip.TextureCoordCount];
                BaseFaces = new U3DBaseFace[oBaseDescrip.FaceCount];
                CurrentMeshDesc = new U3DMeshDescription();
                FaceSet = new List<List<UInt32>>((int)oBaseDescrip.FaceCount);
                m_oResolutionUpdateList = new List<U3DResolutionUpdate>();
            }
            else //shallow copy
            {
                // These arrays are the same objects the earlier continuation filled, so new
                // updates extend the existing data instead of starting over.
                Positions = CLODMesh.CLODMeshBaseContinuation.Positions;
                // Unlike the other members, the normals are copied into a new list. If the earlier
                // block had no normals, its Normals was the one-element zero array, so this list
                // starts with one zero vector.
                NormalsList = new List<Vector3>(CLODMesh.CLODMeshBaseContinuation.Normals);
                DiffuseColors = CLODMesh.CLODMeshBaseContinuation.DiffuseColors;
                SpecularColors = CLODMesh.CLODMeshBaseContinuation.SpecularColors;
                TextureCoords = CLODMesh.CLODMeshBaseContinuation.TextureCoords;
                BaseFaces = CLODMesh.CLODMeshBaseContinuation.BaseFaces;

                U3DBlockCLODMeshProgressiveContinuation pcmb = CLODMesh.CLODMeshBaseContinuation as U3DBlockCLODMeshProgressiveContinuation;
                CurrentMeshDesc = pcmb.CurrentMeshDesc;
                FaceSet = pcmb.FaceSet;
                m_oResolutionUpdateList = pcmb.m_oResolutionUpdateList;
            }
            //Read the resolution Updates
            mResolutionStart = ReadU32();
            mResolutionStop = ReadU32();
            // Clamps the loop end. For example, start 0, stop 10 and FinalMaximumResolution 8
            // create updates 0 to 7, eight entries appended in order.
            uint resolutionStop = Math.Min(mResolutionStop, CLODMesh.CLODDescription.FinalMaximumResolution);
            for (uint i = mResolutionStart; i < resolutionStop; i++)
            {
                U3DResolutionUpdate u = new U3DResolutionUpdate();
                m_oResolutionUpdateList.Add(u);
                u.Initialize(this, i);
            }


            // With no normals, a single zero vector is used so that Normals is never an empty
            // array.
            if (NormalsList.Count == 0)
            {
                Normals = new Vector3[1];
                Normals[0] = Vector3.Zero;
            }
            else
            {
                Normals = NormalsList.ToArray();
            }

            // Copies the counts of CurrentMeshDesc as they stand after parsing. Later
            // SetResolution calls change CurrentMeshDesc but not this copy.
            MeshDescription = new U3DBaseMeshDescription((int)CurrentMeshDesc.FaceCount, (int)CurrentMeshDesc.PositionCount,
               (int)CurrentMeshDesc.NormalCount, (int)CurrentMeshDesc.DiffuseColorCount, (int)CurrentMeshDesc.SpecularColorCount,
               (int)CurrentMeshDesc.TextureCoordCount);

            // Only when storage was taken over: the earlier block's references are cleared and
            // DetatchCLODMeshContinuation is called with this block.
            if (!useDefault)
            {//free memory
                U3DBlockCLODMeshProgressiveContinuation cpmb = CLODMesh.CLODMeshBaseContinuation as U3DBlockCLODMeshProgressiveContinuation;
                cpmb.NullifyPointers();
                CLODMesh.DetatchCLODMeshContinuation(this);
            }
        }

        /// <summary>
        /// Moves the mesh to the requested resolution and returns the resolution actually used. It
        /// first clamps the request to MinimumResolution, then to FinalMaximumResolution, then to
        /// the number of updates. CurrentMeshDesc.PositionCount serves as the current resolution.
        /// For example, going from 3 to 5 applies updates 3 and 4 with their increment values.
        /// Going back from 5 to 3 undoes update 4 and then update 3 with their decrement values.
        /// </summary>
        public uint SetResolution(uint res)
        {
            if (res < CLODMesh.CLODDescription.MinimumResolution)
            {
                res = CLODMesh.CLODDescription.MinimumResolution;
            }
            // The maximum is checked after the minimum, so if the minimum exceeds
            // FinalMaximumResolution, the maximum wins.
            if (res > CLODMesh.CLODDescription.FinalMaximumResolution)
            {
                res = CLODMesh.CLODDescription.FinalMaximumResolution;
            }
            // With no updates, nothing can change, and the current position count is returned
            // without clamping to it.
            if (m_oResolutionUpdateList.Count == 0)
            {
                return CurrentMeshDesc.PositionCount;
            }
            // Keeps the request within the update list, so the list indices used by both loops
            // below stay in range.
            if (res > (uint)m_oResolutionUpdateList.Count)
            {
                res = (uint)m_oResolutionUpdateList.Count;
            }
            while (res > CurrentMeshDesc.PositionCount)
            {
                // Forward step: the update at the current count is read first, then the count is
                // raised, and each attribute count grows by that update's additions.
                U3DResolutionUpdate u = m_oResolutionUpdateList[(int)CurrentMeshDesc.PositionCount];
                CurrentMeshDesc.PositionCount += 1;
                CurrentMeshDesc.FaceCount += (uint)u.newFaceCount;
                CurrentMeshDesc.NormalCount += (uint)u.newNormalCount;
                CurrentMeshDesc.DiffuseColorCount += (uint)u.newDiffuseColorCount;
                CurrentMeshDesc.SpecularColorCount += (uint)u.newSpecularColorCount;
                CurrentMeshDesc.TextureCoordCount += (uint)u.newTextureCoordCount;

                for (int i = 0; i < u.faceUpdates.Count; i++)
                {
                    //Equivalent to carry out IncrAttribute
                    U3DFaceUpdate face = u.faceUpdates[i];
                    // Face updates that point outside BaseFaces or at a face not yet set are
                    // skipped.
                    if ((uint)face.FaceIndex >= (uint)BaseFaces.Length || BaseFaces[face.FaceIndex] == null)
                    {
                        continue;
                    }
                    U3DBaseFace FaceU = BaseFaces[face.FaceIndex];
                    // Texture coordinate attributes map to a layer by their offset from
                    // TextureCoord0. For example, TextureCoord2 writes layer 2. This relies on the
                    // eight enum values being consecutive.
                    if (face.Attribute >= U3DFaceUpdate.U3DFaceUpdateAttributeType.TextureCoord0
                     && face.Attribute <= U3DFaceUpdate.U3DFaceUpdateAttributeType.TextureCoord7)
                    {
                        FaceU.CornerInfoArr[face.CornerIndex].TextureCoordIndex[(uint)(face.Attribute
                          - U3DFaceUpdate.U3DFaceUpdateAttributeType.TextureCoord0)] = face.IncrValue;
                    }
                    else switch (face.Attribute)
                        {
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Position:
                                FaceU.CornerInfoArr[face.CornerIndex].PositionIndex = face.IncrValue;
                                break;
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal:
                                FaceU.CornerInfoArr[face.CornerIndex].NormalIndex = face.IncrValue;
                                break;
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse:
                                FaceU.CornerInfoArr[face.CornerIndex].DiffuseColorIndex = face.IncrValue;
                                break;
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular:
                                FaceU.CornerInfoArr[face.CornerIndex].SpecularColorIndex = face.IncrValue;
                                break;
                        }
                }
            }
            while (res < CurrentMeshDesc.PositionCount)
            {
                // Backward step mirrors the forward one: the count is lowered first, so the update
                // read is the last one applied, and its counts are subtracted.
                CurrentMeshDesc.PositionCount -= 1;
                U3DResolutionUpdate u = m_oResolutionUpdateList[(int)CurrentMeshDesc.PositionCount];
                CurrentMeshDesc.FaceCount -= (uint)u.newFaceCount;
                CurrentMeshDesc.NormalCount -= (uint)u.newNormalCount;
                CurrentMeshDesc.DiffuseColorCount -= (uint)u.newDiffuseColorCount;
                CurrentMeshDesc.SpecularColorCount -= (uint)u.newSpecularColorCount;
                CurrentMeshDesc.TextureCoordCount -= (uint)u.newTextureCoordCount;
                for (int i = 0; i < u.faceUpdates.Count; i++)
                {
                    //Equivalent to carry out DecrAttribute
                    U3DFaceUpdate face = u.faceUpdates[i];
                    // Same range and null check as the forward loop.
                    if ((uint)face.FaceIndex >= (uint)BaseFaces.Length || BaseFaces[face.FaceIndex] == null)
                    {
                        continue;
                    }
                    U3DBaseFace FaceU = BaseFaces[face.FaceIndex];
                    if (face.Attribute >= U3DFaceUpdate.U3DFaceUpdateAttributeType.TextureCoord0
                     && face.Attribute <= U3DFaceUpdate.U3DFaceUpdateAttributeType.TextureCoord7)
                    {
                        // Writes the decrement value, restoring the index the corner had before
                        // this update was applied.
                        FaceU.CornerInfoArr[face.CornerIndex].TextureCoordIndex[(uint)(face.Attribute
                          - U3DFaceUpdate.U3DFaceUpdateAttributeType.TextureCoord0)] = face.DecrValue;
                    }
                    else switch (face.Attribute)
                        {
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Position:
                                FaceU.CornerInfoArr[face.CornerIndex].PositionIndex = face.DecrValue;
                                break;
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal:
                                FaceU.CornerInfoArr[face.CornerIndex].NormalIndex = face.DecrValue;
                                break;
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse:
                                FaceU.CornerInfoArr[face.CornerIndex].DiffuseColorIndex = face.DecrValue;
                                break;
                            case U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular:
                                FaceU.CornerInfoArr[face.CornerIndex].SpecularColorIndex = face.DecrValue;
                                break;
                        }
                }
            }
            return res;
        }
        /// <summary>
        /// Grows FaceSet with empty lists until the index exists, then adds the value unless it is
        /// already present. For example, with Count 2 and index 4, three empty lists are added
        /// first. The duplicate check is a linear search of that inner list.
        /// </summary>
        public void AddToFaceSet(UInt32 index, UInt32 value)
        {//Called from U3DResolutionUpdate
            while (FaceSet.Count <= index)
            {
                FaceSet.Add(new List<uint>());
            }
            if (!FaceSet[(int)index].Contains(value))
            {
                FaceSet[(int)index].Add(value);
            }
        }
        public override string ToString()
        {
            return "Block CLODMeshProgressiveContinuation";
        }
        /// <summary>
        /// Comparison is y - x on unsigned values, cast to int. The sign is positive when y &gt; x,
        /// giving descending order as long as the difference fits in an int.
        /// </summary>
        public class ReverseUIntComparer : IComparer<UInt32>
        {
            public int Compare(UInt32 x, UInt32 y)
            {
                return (int)(y - x);
            }
        }
    }
    /// <summary>
    /// Modifier block whose data is not parsed. ParseData reads nothing.
    /// </summary>
    public class U3DBlockCLODModifier : U3DBlockModifier
    {
        public U3DBlockCLODModifier(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        protected override void ParseData()
        {
        }
        public override string ToString()
        {
            return "Block CLODModifier: Not Used";
        }
    }
    /// <summary>
    /// Block whose data is not parsed. ParseData reads nothing.
    /// </summary>
    public class U3DBlockFileReference : U3DBlock
    {
        public U3DBlockFileReference(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        protected override void ParseData()
        {
        }
        public override string ToString()
        {
            return "Block FileReference: Not Used";
        }
    }
    /// <summary>
    /// Base for scene graph nodes. It holds the parent entries read from the stream, the child
    /// nodes linked to it, and at most one shading and one animation modifier.
    /// </summary>
    public class U3DBlockNode : U3DBlock
    {//the variables defined in parent class are also added.
        protected List<U3DBlockNode> m_oChildren;
        protected U3DBlockShadingModifier m_oShadingModifier;
        protected U3DBlockAnimationModifier m_oAnimationModifier;
        //Additional parameters for Annotations
        private List<U3DParentNode> mParentNodes;
        public List<U3DParentNode> ParentNodes
        {
            get { return mParentNodes; }
            set { mParentNodes = value; }
        }
        public U3DBlockShadingModifier ShadingModifier
        {
            get { return m_oShadingModifier; }
            set { m_oShadingModifier = value; }
        }
        public U3DBlockNode(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        public U3DBlockNode(UInt32 pType)
            : base(pType)
        {
        }
        /// <summary>
        /// Sets up an empty parent list and an empty child list for a node built without a reader.
        /// </summary>
        protected void DefaultParents()
        {
            UInt32 numParents = 0;
            ParentNodes = new System.Collections.Generic.List<U3DParentNode>((int)numParents);
            m_oChildren = new System.Collections.Generic.List<U3DBlockNode>();
        }
        /// <summary>
        /// Replaces any existing parents with a list holding only the given parent.
        /// </summary>
        public void SetParentNode(U3DParentNode parentNode)
        {
            ParentNodes = new System.Collections.Generic.List<U3DParentNode>();
            ParentNodes.Add(parentNode);
        }
        /// <summary>
        /// Writes the parent count followed by each parent. A null parent list is written as a
        /// count of zero.
        /// </summary>
        protected void WriteParents()
        {
            
            int count = 0;
            if (ParentNodes != null)
            {
                    count = ParentNodes.Count;
            }
            WriteU32((uint)count);
            for (int i = 0; i < count; i++)
            {
                U3DParentNode oParentNode = ParentNodes[i];
                oParentNode.Write(this);
            }
        }
        /// <summary>
        /// Reads the parent count and builds each parent from this block's stream in order. It also
        /// creates the child list, which AddChildNode and ResetChildren need.
        /// </summary>
        protected void ParseParents()
        {
            UInt32 count = ReadU32();
            ParentNodes = new System.Collections.Generic.List<U3DParentNode>();
            for (int i = 0; i < count; i++)
            {
                ParentNodes.Add(new U3DParentNode(this));
            }
            m_oChildren = new System.Collections.Generic.List<U3DBlockNode>();
        }
        /// <summary>
        /// m_oChildren exists only after DefaultParents or ParseParents has run, so one of them
        /// must come first.
        /// </summary>
        public void ResetChildren()
        {
            m_oChildren.Clear();
        }
        public void AddChildNode(U3DBlockNode pChildNode)
        {
            m_oChildren.Add(pChildNode);
        }
        /// <summary>
        /// Returns 0 when no child list exists yet.
        /// </summary>
        public int ChildernCount()
        {
            if (m_oChildren != null)
            {
                return m_oChildren.Count;
            }
            return 0;
        }
        /// <summary>
        /// Builds the render objects for this node and everything under it. It looks for the parent
        /// entry whose name matches the caller's name, and applies that entry's matrix ahead of the
        /// transform passed down. A model node contributes its own part and a light node adds a
        /// light. Each child is then visited with this node's name and the combined matrix. The
        /// result is a group of the parts gathered, or null if none were.
        /// </summary>
        internal virtual APart3D BuildParts(Device pDevice,
            Annotation3D pAnnotation3D, String pParentName, Matrix pParentTransform)
        {
            //This is for the actual device for rendering to the Annotation3D 
            //that is the front end.
            Matrix tempMat = pParentTransform;

            // Stays identity when no parent entry matches, in which case tempMat is the caller's
            // transform unchanged.
            Matrix tempPar = Matrix.Identity;
            foreach (U3DParentNode temp in ParentNodes)
            {
                if (temp != null && temp.Name == pParentName)
                {
                    tempPar = temp.Matrix;
                    // Under the row-vector convention SlimDX uses, this applies the node's local
                    // matrix first and then the parent's.
                    tempMat = tempPar * tempMat;
                    break;
                }
            }
            APart3D res;
            List<APart3D> list = new List<APart3D>();
            if (this is U3DBlockModelNode)
            {
                res = (this as U3DBlockModelNode).BuildPart(pDevice, pAnnotation3D, tempMat);
                if (res != null)
                {
                    list.Add(res);
                }
            }
            else if (this is U3DBlockLightNode)
            {
                // Lights are added straight to the annotation and are never included in the
                // returned group.
                Light tempLight = (this as U3DBlockLightNode).BuildLight(tempMat);
                pAnnotation3D.AddLight(tempLight);
            }
            foreach (U3DBlockNode child in m_oChildren)
            {
                if (child != null)
                {
                    // Children match their own parent entry against this node's name.
                    res = child.BuildParts(pDevice, pAnnotation3D, Name, tempMat);
                    if (res != null)
                    {
                        list.Add(res);
                    }
                }
            }
            if (list.Count > 0)
            {
                // The group receives the local matrix tempPar, while the combined tempMat is the
                // one passed to the model part and to the children.
                return new Part3DGroup(pDevice, pAnnotation3D, Name, list, tempPar)
                {
                    MetaData = m_oMetaData
                };
            }
            return null;
        }

        /// <summary>
        /// Stores the first animation and first shading modifier. A second one of either kind is
        /// reported and dropped. Other known modifier types are accepted without being stored, and
        /// unknown types and null are reported.
        /// </summary>
        internal void AddModifier(U3DBlockModifier mod)
        {
            if (mod != null)
            {
                if (mod is U3DBlockAnimationModifier)
                {
                    if (m_oAnimationModifier == null)
                    {
                        m_oAnimationModifier = mod as U3DBlockAnimationModifier;
                    }
                    else
                    {
                        Redline.DoMessageDebug("More than one Animation Modifier");
                    }
                }
                else if (mod is U3DBlockShadingModifier)
                {
                    if (m_oShadingModifier == null)
                    {
                        m_oShadingModifier = mod as U3DBlockShadingModifier;
                    }
                    else
                    {
                        Redline.DoMessageDebug("More than one Shading Modifier");
                    }
                }
                else if (mod is U3DBlock2DGlyphModifier)
                {
                    //not used yet
                }
                else if (mod is U3DBlockBoneWeightModifier)
                {
                    //not used yet
                }
                else if (mod is U3DBlockCLODModifier)
                {
                    //not used yet
                }
                else
                {
                    Redline.DoMessageDebug("Unknown Modifier");
                }
            }
            else
            {
                Redline.DoMessageDebug("Non Modifier in Chain");
            }
        }
    }
    public class U3DBlockGroupNode : U3DBlockNode
    {
        /// <summary>
        /// Creates a node with no reader, so the constructor gives it an empty name and empty
        /// parent and child lists.
        /// </summary>
        internal static U3DBlockGroupNode Create(U3DFile f)
        {
            return new U3DBlockGroupNode(f, BLOCK_GROUP_NODE, null);
        }
        public U3DBlockGroupNode(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            // Without a reader there is no stream to parse, so defaults are filled in here.
            if (pU3DReader == null)
            {
                Name = String.Empty;
                DefaultParents();
            }
        }
        /// <summary>
        /// Builds a named group under a single parent with an empty name, then records the data
        /// size for writing.
        /// </summary>
        public U3DBlockGroupNode(string name)
            : base((UInt32)0xffffff21)
        {
            Name = name;
            //add the default parent
            U3DParentNode oParent = new U3DParentNode("");  //the root node;
            SetParentNode(oParent);
            m_iDataSize = GetSize();//updates the size.

        }
        /// <summary>
        /// Same as the single-name constructor, but the one parent entry carries the given parent
        /// name.
        /// </summary>
        public U3DBlockGroupNode(string name, string parentNodeName)
            : base((UInt32)0xffffff21)
        {
            Name = name;
            //add the defaultparent
            U3DParentNode oParent = new U3DParentNode(parentNodeName);
            SetParentNode(oParent);
            m_iDataSize = GetSize();//updates the size.
        }
        /// <summary>
        /// Data size as WriteData lays it out: 2 for the string length, one per name character, 4
        /// for the parent count, then each parent's own size. For example, the name "Box" with one
        /// parent of size p gives 2 + 3 + 4 + p = 9 + p.
        /// </summary>
        public int GetSize()
        {
            int oCount = 0;
            oCount += 2;
            if (Name != null)
            {
                oCount += Name.Length;
            }
            oCount += 4;//add numParent;
            if (ParentNodes != null)
            {
                foreach (U3DParentNode oParent in ParentNodes)
                {
                    oCount += oParent.GetSize();
                }
            }
            return oCount;
        }
        protected override void ParseData()
        {
            Name = ReadString();
            ParseParents();
        }
        protected override void WriteData()
        {
            WriteString(Name);
            WriteParents();
        }
        public override string ToString()
        {
            return "Block GroupNode";
        }
    }
    /// <summary>
    /// File header block holding the version, profile flags, declaration size, file size, character
    /// encoding and optional unit scaling factor.
    /// </summary>
    public class U3DBlockHeader : U3DBlock
    {
        private Int16 mMajorVersion;
        private Int16 mMinorVersion;
        private ProfileIdentiferFlags mProfileIdentiferFlags;
        private UInt32 mDeclarationSize;
        private UInt64 mFileSize;
        private UInt32 mCharacterEncoding;
        private double mUnitScalingFactor;

        public U3DBlockHeader(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        /// <summary>
        /// Header built in code. A data size of 24 covers the fields written when no scaling factor
        /// is present: 2 + 2 + 4 + 4 + 8 + 4.
        /// </summary>
        public U3DBlockHeader()
            : base((UInt32)0x00443355)
        {
            mCharacterEncoding = 106;
            m_iDataSize = 24;
        }
        protected override void ParseData()
        {
            mMajorVersion = ReadI16();
            mMinorVersion = ReadI16();
            // Version 0.0 is accepted silently. A negative major version is reported as an error,
            // and a positive one is reported quietly. Major 0 with a nonzero minor version gets no
            // message. Parsing continues in every case.
            if (mMajorVersion == 0 && mMinorVersion == 0)
            {
                //ready to go
            }
            else
            {
                if (mMajorVersion < 0)
                {
                    PDFUtil.Report.Err("Invalid negitive U3D Version: " + mMajorVersion.ToString() + "." + mMinorVersion.ToString());
                }
                else if (mMajorVersion > 0)
                {
                    PDFUtil.Report.MsgSilent("Newer version of U3D : " + mMajorVersion.ToString() + "." + mMinorVersion.ToString());
                }
            }
            mProfileIdentiferFlags = (ProfileIdentiferFlags)ReadU32();
            mDeclarationSize = ReadU32();
            mFileSize = ReadU64();
            mCharacterEncoding = ReadU32();
            if (mCharacterEncoding != 106)
            {
                Redline.DoMessageDebug("U3D different CharactorEncoding :" + mCharacterEncoding.ToString());
            }
            // The scaling factor is read only when the data is longer than 24 bytes; otherwise it
            // stays 0. WriteData instead decides by the DefindedUnits flag.
            if (m_iDataSize > 24)
            {
                mUnitScalingFactor = ReadF64();
            }
        }
        public UInt64 FileSize
        {
            get { return mFileSize; }
            set { mFileSize = value; }
        }
        /// <summary>
        /// Unit scaling factor narrowed to float. It is 0 when the header had no scaling factor.
        /// </summary>
        public float Scale
        {
            get { return (float)mUnitScalingFactor; }
        }
        public override string ToString()
        {
            return "Block Header";
        }
        protected override void WriteData()
        {
            WriteI16(mMajorVersion);
            WriteI16(mMinorVersion);
            WriteU32((UInt32)mProfileIdentiferFlags);
            WriteU32(mDeclarationSize);
            WriteU64(mFileSize);
            WriteU32(mCharacterEncoding);
            if ((mProfileIdentiferFlags & ProfileIdentiferFlags.DefindedUnits) != 0)
            {
                WriteF64(mUnitScalingFactor);
            }
        }

        [Flags]
        public enum ProfileIdentiferFlags : uint
        {
            ExtensibleProfile = 0x2,
            NoCompressionMode = 0x4,
            DefindedUnits = 0x8
        }
    }
    /// <summary>
    /// Scene node that names a light resource to be turned into a Direct3D light.
    /// </summary>
    public class U3DBlockLightNode : U3DBlockNode
    {
        private string mLightResourceName;
        public U3DBlockLightNode(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }
        protected override void ParseData()
        {
            Name = ReadString();
            ParseParents();
            mLightResourceName = ReadString();
        }
        public override string ToString()
        {
            return "Block LightNode";
        }

        /// <summary>
        /// Finds the light resource by name and turns it into a light. Its direction is (1, 1, 1)
        /// transformed by the node's matrix as a normal, so translation does not affect it. If the
        /// resource is missing, a light with 0.7 grey ambient and default other fields is returned
        /// instead.
        /// </summary>
        internal Light BuildLight(Matrix tempMat)
        {
            U3DBlockLightResource reso = m_oU3DFile.GetResource(U3DResourceType.LightRes, mLightResourceName) as U3DBlockLightResource;
            if (reso != null)
            {
                Light tempLight = reso.Brighten();
                tempLight.Direction = Vector3.TransformNormal(new Vector3(1, 1, 1), tempMat);
                return tempLight;
            }
            else
            {
                PDFUtil.Report.MsgSilent("U3D", "Used Default Artwork Light");
                return new Light()
                {
                    Ambient = new Color4(.7f, .7f, .7f)
                };
            }
        }

    }
    /// <summary>
    /// Light resource block: attributes, type, colour, attenuation, spot angle and intensity, read
    /// and written in the same order.
    /// </summary>
    public class U3DBlockLightResource : U3DBlock
    {
        private LightAttributesType mLightAttributes;
        private LightTypeEnum mLightType;
        private Color4 mLightColor;
        private U3DLightAttenuation mAttenuation;
        private float mSpotAngle;
        private float mIntensity;

        /// <summary>
        /// Creates a resource with no reader, so the constructor fills in the defaults.
        /// </summary>
        internal static U3DBlockLightResource Create(U3DFile f)
        {
            return new U3DBlockLightResource(f, BLOCK_Light_Resource, null);
        }
        public U3DBlockLightResource(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            // Defaults for a resource built in code: an enabled ambient light with the default
            // colour, no attenuation object, and zero angle and intensity.
            if (pU3DReader == null)
            {
                Name = String.Empty;
                mLightAttributes = LightAttributesType.LightEnabled;
                mLightType = LightTypeEnum.Ambient;
                mLightColor = U3DColor.GetDefault();
                mAttenuation = null;
                mSpotAngle = 0;
                mIntensity = 0;
            }
        }
        /// <summary>
        /// Field order matches ParseData, so a written block reads back into the same values.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32((UInt32)mLightAttributes);
            WriteU8((byte)mLightType);
            Mirilix.U3D.Blocks.U3DExtTypes.U3DColor.WriteRGBX(mLightColor, this);
            mAttenuation.Write(this);
            WriteF32(mSpotAngle);
            WriteF32(mIntensity);
        }
        protected override void ParseData()
        {
            Name = ReadString();
            mLightAttributes = (LightAttributesType)ReadU32();
            mLightType = (LightTypeEnum)ReadU8();
            mLightColor = Mirilix.U3D.Blocks.U3DExtTypes.U3DColor.ReadRGBX(this);
            mAttenuation = new U3DLightAttenuation(this);
            mSpotAngle = ReadF32();
            mIntensity = ReadF32();
        }
        public override string ToString()
        {
            return "Block LightResource";
        }
        [Flags]
        private enum LightAttributesType : uint
        {
            LightEnabled = 0x1,
            Specular = 0x2,
            SpotDecay = 0x4
        }
        private enum LightTypeEnum : byte
        {
            Ambient = 0,
            Directional = 1,
            Point = 2,
            Spot = 3
        }

        /// <summary>
        /// Maps the resource to a Direct3D light. Ambient resources set only the ambient colour,
        /// with black diffuse. Every other type sets diffuse and specular. Every result is typed as
        /// directional, and the spot angle and attenuation are not used. The colour is scaled by
        /// intensity: for example, colour (1, 0.5, 0) with intensity 2 gives (2, 1, 0), and the
        /// default intensity of 0 gives black.
        /// </summary>
        internal Light Brighten()
        {   
            if (mLightType == LightTypeEnum.Ambient)
            {
                return new Light()
                {
                    Ambient = mLightColor * mIntensity,
                    Diffuse = new Color4(0, 0, 0),
                    Type = LightType.Directional
                };
            }
            else
            {
                return new Light()
                {
                    Diffuse = mLightColor * mIntensity,
                    Specular = mLightColor * mIntensity,
                    Type = LightType.Directional
                };
            }
        }
    }
}
