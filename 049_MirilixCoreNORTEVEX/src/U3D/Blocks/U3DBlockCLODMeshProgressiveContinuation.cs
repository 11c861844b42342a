/*
 * Holds one progressive CLOD mesh continuation: it reads it from a U3D stream, writes it back, or
 * builds it from raw mesh arrays, and it moves the mesh between resolutions by applying or undoing
 * per-position resolution updates. ParseData ties the block to its CLOD mesh and to the
 * continuation before it, then reads one U3DResolutionUpdate per resolution in its range.
 * SetContent takes a full mesh and derives the updates by repeatedly collapsing the position with
 * the fewest faces, then renumbers positions and faces in collapse order. A chain of progressive
 * continuations of one mesh shares a single ProgressiveParseState, the per-position face sets.
 * WriteData calls SetResolution before writing each update, so the faces are in the state that
 * update expects.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Block Type :	0xFFFFFF3C
    /// Block Name:	CLOD Mesh Continuation Declaration Block
    /// A progressive mesh continuation declaration block contains updates that
    /// can be dynamically applied to a CLOD mesh or progressive mesh to change
    /// its resolution.
    /// A full resolution mesh represents a model in its entirety. Remember that
    /// every the CLOD mesh function's by simplifying a full resolution mesh. When
    /// simplifying a full resolutions mesh, various information is saved that
    /// can be used to restore the full resolution mesh from a simplified version.
    ///
    /// By applying a continuation to a simplified CLOD mesh, we gain back some
    /// the resolution that was removed in the simplification process. When used
    /// with regular CLOD meshes, continuations increase the resolution by fifty
    /// percent. When used with progressive CLOD meshes, continuations can be
    /// fined tuned to add very small amounts of resolution, or add back the full
    /// resolution.
    ///
    /// Adjacent positions must have the same position,
    /// normal, diffuse color, specular color and texture coordinate values when referenced by
    /// faces that are adjacent in both meshes, and vice versa.
    /// </summary>
    public class U3DBlockCLODMeshProgressiveContinuation
        : AU3DBlockCLODMeshBaseContinuation
    {
        /// <summary>
        /// Resolutions this block covers form the half-open range [m_iResolutionStart,
        /// m_iResolutionEnd); ParseData reads it, WriteData writes it, and SetContent sets it to 0
        /// through the position count.
        /// </summary>
        private uint m_iResolutionStart;
        private uint m_iResolutionEnd;

        public uint PreviousSplitDiffColor = 0;
        public uint PreviousUpdateDiffColor = 0;
        public uint PreviousThirdDiffColor = 0;

        public uint PreviousSplitSpecColor = 0;
        public uint PreviousUpdateSpecColor = 0;
        public uint PreviousThirdSpecColor = 0;

        public uint PreviousSplitTexCoord = 0;
        public uint PreviousUpdateTexCoord = 0;
        public uint PreviousThirdTexCoord = 0;

        /// <summary>
        /// Set only in ParseData, to the continuation that was last on the CLOD mesh before this
        /// block was added; it stays null for blocks built by the other constructors.
        /// </summary>
        private AU3DBlockCLODMeshBaseContinuation _previousContinuation;

        public override U3DBaseMeshDescription MeshDescription { get; protected set; }

        /// <summary>
        /// For each position index, the list of indices of faces that use that position.
        /// </summary>
        public List<List<uint>> FaceSet
        {
            get { return ParseState.FaceSet; }
        }

        public U3DMeshDescription CurrentMeshDesc
        {
            get { return MeshData.CurrentMeshDesc; }
        }

        /// <summary>
        /// Shared by reference with the previous progressive continuation, so face-set changes made
        /// by one block are seen by the next.
        /// </summary>
        public ProgressiveParseState ParseState { get; set; }

        /// <summary>
        /// One shared instance that the sorts below use to put larger indices first.
        /// </summary>
        public ReverseUIntComparer ReverseComparer = new ReverseUIntComparer();

        /// <summary>
        /// Called when when reading U3D
        /// </summary>
        public U3DBlockCLODMeshProgressiveContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        /// <summary>
        /// Called when creating from Json
        /// </summary>
        /// <param name="clodMesh"></param>
        /// <param name="obj"></param>
        public U3DBlockCLODMeshProgressiveContinuation(U3DBlockCLODMesh clodMesh, JObject obj)
            : base(0xFFFFFF3C)
        {
            // CLODMesh is assigned before ParseJson runs.
            m_oU3DFile = clodMesh.File;
            CLODMesh = clodMesh;

            ParseJson(obj);
        }

        /// <summary>
        /// Builds a continuation from a full-resolution mesh; SetContent derives the resolution
        /// updates from the given arrays.
        /// </summary>
        public U3DBlockCLODMeshProgressiveContinuation(U3DBlockCLODMesh clodMesh,
            string name,
            BBVector3[] positions,
            BBVector3[] normals,
            U3DBaseFace[] baseFaces,
            BBColor4[] diffuseColors,
            BBColor4[] specularColors,
            U3DTextureCoord[] textureCoords)
            : base(0xFFFFFF3C)
        {
            m_oU3DFile = clodMesh.File;
            CLODMesh = clodMesh;

            Name = name;

            // SetContent writes into CLODMesh.MeshDescription and CLODDescription, so CLODMesh
            // must be assigned before this call.
            SetContent(positions, normals, baseFaces, diffuseColors, specularColors, textureCoords);
        }

        /// <summary>
        /// Stores the arrays and fills in the mesh and CLOD descriptions. It then builds one
        /// resolution update per position by collapsing positions one at a time, and finally
        /// renumbers positions and faces so that position and face indices follow the order in
        /// which they come back.
        /// </summary>
        private void SetContent(BBVector3[] positions,
            BBVector3[] normals,
            U3DBaseFace[] baseFaces,
            BBColor4[] diffuseColors,
            BBColor4[] specularColors,
            U3DTextureCoord[] textureCoords)
        {
            MeshData.Positions = positions;
            MeshData.Normals = normals;
            MeshData.BaseFaces = baseFaces;
            MeshData.DiffuseColors = diffuseColors;
            MeshData.SpecularColors= specularColors;
            MeshData.TextureCoords = textureCoords;

            // A null array counts as zero entries, but positions and baseFaces are still read
            // directly below, so both must be non-null.
            int positionCount = MeshData.Positions == null ? 0 : MeshData.Positions.Length;
            int normalCount = MeshData.Normals == null ? 0 : MeshData.Normals.Length;
            int diffuseColorCount = MeshData.DiffuseColors == null ? 0 : MeshData.DiffuseColors.Length;
            int specularColorCount = MeshData.SpecularColors == null ? 0 : MeshData.SpecularColors.Length;
            int textureCoordCount = MeshData.TextureCoords == null ? 0 : MeshData.TextureCoords.Length;
            int faceCount = MeshData.BaseFaces == null ? 0 : MeshData.BaseFaces.Length;

            MeshDescription = new U3DBaseMeshDescription(faceCount,
                positionCount,
                normalCount,
                diffuseColorCount,
                specularColorCount,
                textureCoordCount);

            CLODMesh.MeshDescription.PositionCount = (uint)positionCount;
            CLODMesh.MeshDescription.NormalCount = (uint)normalCount;
            CLODMesh.MeshDescription.DiffuseColorCount = (uint)diffuseColorCount;
            CLODMesh.MeshDescription.SpecularColorCount = (uint)specularColorCount;
            CLODMesh.MeshDescription.TextureCoordCount = (uint)textureCoordCount;
            CLODMesh.MeshDescription.FaceCount = (uint)faceCount;
            CLODMesh.MeshDescription.Attributes = 1;

            // The whole range runs from 0 to the position count, so every position gets its own
            // update.
            CLODMesh.CLODDescription.MinimumResolution = m_iResolutionStart = 0;
            CLODMesh.CLODDescription.FinalMaximumResolution = m_iResolutionEnd = (uint)positionCount;

            MeshData.CurrentMeshDesc = new U3DMeshDescription
            {
                PositionCount = (uint)positionCount,
                NormalCount = 0,
                DiffuseColorCount = (uint)diffuseColorCount,
                SpecularColorCount = (uint)specularColorCount,
                TextureCoordCount = (uint)textureCoordCount,
                FaceCount = (uint)faceCount,
            };

            // Face sets are sized by face count and filled from the three corners of each face, so
            // each position knows which faces touch it.
            ProgressiveParseState parseState = new ProgressiveParseState(baseFaces.Length);

            for (int i = 0; i < baseFaces.Length; i++)
            {
                parseState.AddToFaceSet(baseFaces[i].CornerInfoArr[0].PositionIndex, (uint)i);
                parseState.AddToFaceSet(baseFaces[i].CornerInfoArr[1].PositionIndex, (uint)i);
                parseState.AddToFaceSet(baseFaces[i].CornerInfoArr[2].PositionIndex, (uint)i);
            }

            // orderMap maps an old position index to its new index, and faceIndexMap maps an old
            // face index to its new index; every later renumbering goes through these two maps.
            var orderMap = new Dictionary<uint, uint>();
            var faceIndexMap = new Dictionary<uint, uint>();
            int facesAdded = 0;
            var splitFaces = new List<List<FaceMoveInfo>>();
            // Positions not yet collapsed; each pass of the loop below takes one out.
            var newRemaining = new HashSet<int>(Enumerable.Range(0, positions.Length));
            // New indices are handed out from the top down, so the first position collapsed gets
            // index positionCount-1 and the last one gets 0.
            for (int positionIndex = positions.Length - 1; positionIndex >= 0; positionIndex--)
            {
                int updatePositionIndex = positionIndex;
                int minValue = int.MaxValue;
                // Greedy choice: the remaining position whose face set is currently smallest is
                // collapsed next; on equal sizes the first one met in the HashSet wins.
                foreach (int newPosition in newRemaining)
                {
                    int faceSetSize = parseState.FaceSet[newPosition].Count;
                    if (faceSetSize < minValue)
                    {
                        updatePositionIndex = newPosition;
                        minValue = faceSetSize;
                    }
                }
                newRemaining.Remove(updatePositionIndex);
                // With 5 positions, the first chosen position, say old index 2, gets new index 4.
                orderMap.Add((uint)updatePositionIndex, (uint)positionIndex);

                var resItem = new U3DResolutionUpdate(this);
                var updateFaceSet = parseState.FaceSet[updatePositionIndex];
                // Positions that share a face with the collapsing position, other than that
                // position itself; the first of them becomes the split position it merges into.
                var positionSet = GetPositionSet(updateFaceSet);
                positionSet.Remove((uint)updatePositionIndex);
                uint splitPosition = 0;
                // When no face links the position to another one, the split position falls back to
                // 0.
                if (positionSet.Any())
                {
                    splitPosition = positionSet.First();
                }
                resItem.NewSplitPositionIndex = splitPosition;

                // Faces that contain both the collapsing position and the split position become
                // degenerate once the two merge, so they are the new faces this update adds back.
                var faceSetFaces =
                    updateFaceSet.Where(fi => this.MeshData.BaseFaces[fi].CornerInfoArr.Any(ci => ci.PositionIndex == splitPosition)).ToList();

                // Faces that touch the collapsing position but not the split position survive the
                // collapse by having that corner redirected to the split position.
                var updateFaces = updateFaceSet.Except(faceSetFaces).ToList();

                // This is the split position's own face-set list, not a copy, so the Remove and
                // Add calls below change parseState directly.
                var splitPositionFaces = parseState.FaceSet[(int)splitPosition];
                resItem.NewFaceCount = faceSetFaces.Count;
                // New faces are taken in descending old face index, which fixes the order in which
                // they get new face indices.
                faceSetFaces.Sort(ReverseComparer);
                resItem.NewFacePositionInfo = faceSetFaces.Select(faceIndex =>
                {
                    var face = this.MeshData.BaseFaces[faceIndex];

                    // this is the point that does not equal the new position or update position
                    int cornerPosition = 0;
                    uint curPosition = face.CornerInfoArr[cornerPosition].PositionIndex;
                    // The third corner is the one that is neither the split nor the collapsing
                    // position, so a face must have three distinct positions or this loop runs
                    // past the corners.
                    while (curPosition == splitPosition || curPosition == updatePositionIndex)
                    {
                        curPosition = face.CornerInfoArr[++cornerPosition].PositionIndex;
                    }

                    var facePosInfo = new U3DNewFacePositionInfo(face.ShadingID,
                                                                            GetFaceDirection(face,
                                                                                             splitPosition,
                                                                                             curPosition),
                                                                            U3DNewFacePositionInfo.ThridPositionType
                                                                                                  .Global,
                                                                           curPosition);
                    // New face indices are handed out from the end: with 10 faces, the first
                    // collapsed face gets 9 and the next gets 8.
                    faceIndexMap[faceIndex] = (uint)(baseFaces.Length - 1 - (facesAdded++));
                    // A collapsed face no longer belongs to any of its three positions, so it is
                    // taken out of all three face sets.
                    splitPositionFaces.Remove(faceIndex);

                    updateFaceSet.Remove(faceIndex);

                    parseState.FaceSet[(int)curPosition].Remove(faceIndex);
                    return facePosInfo;
                }).ToArray();

                // itialize faceUpdates
                updateFaces.Sort(ReverseComparer);
                // Each surviving face gets a Position update whose IncrValue restores the
                // collapsing position and whose DecrValue points at the split position.
                // CornerIndex is the corner that held the collapsing position.
                resItem.FaceUpdates = updateFaces.Select(ufi =>
                {
                    var curFace = this.MeshData.BaseFaces[ufi];
                    var faceUpdate = new U3DFaceUpdate
                    {
                        Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Position,
                        ChangeType = IndexTypeEnum.Global,
                        FaceIndex = ufi,
                        CornerIndex =
                            (uint)(curFace.CornerInfoArr.ToList()
                                               .FindIndex(bci => bci.PositionIndex == updatePositionIndex)),
                        IncrValue = (uint)updatePositionIndex,
                        DecrValue = splitPosition
                    };
                    splitPositionFaces.Add(ufi);
                    // The shared base face is changed in place, so later passes see this corner on
                    // the split position.
                    curFace.CornerInfoArr[faceUpdate.CornerIndex].PositionIndex = splitPosition;
                    return faceUpdate;
                }).ToList();
                // Records the split position's faces after the collapse: flag 1 marks a face that
                // moves back to the restored position, and 0 marks a face that stays.
                splitFaces.Add(splitPositionFaces.Select(spfi => new FaceMoveInfo(spfi,
                                                                     (byte)(updateFaces.Contains(spfi) ? 1 : 0)))
                                                 .ToList());

                // The collapsing position's face set now holds only redirected faces; the face
                // sets of the positions they touch are kept sorted in descending order.
                var updateFaceSetFaces = parseState.FaceSet[updatePositionIndex];
                var updateFaceSetPositions = GetPositionSet(updateFaceSetFaces);

                updateFaceSetPositions.Sort(ReverseComparer);
                for (var i = 0; i < updateFaceSetPositions.Count; i++)
                {
                    uint fspi = updateFaceSetPositions[i];
                    parseState.FaceSet[(int)fspi].Sort(ReverseComparer);
                }

                this.MeshData.ResolutionUpdateList.Add(resItem);
            }

            // Second pass: every index stored in the updates is still an old index and is
            // rewritten to the new numbering. List index i matches splitFaces[i] because both were
            // filled in the same loop.
            for (int i = 0; i < this.MeshData.ResolutionUpdateList.Count; i++)
            {
                var curResItem = this.MeshData.ResolutionUpdateList[i];

                // for new position
                curResItem.NewSplitPositionIndex = orderMap[curResItem.NewSplitPositionIndex];
                // Third positions are global position indices and go through orderMap.
                foreach (var nFP in curResItem.NewFacePositionInfo)
                {
                    nFP.m_iThirdPositionIndex = orderMap[nFP.m_iThirdPositionIndex];
                }

                // for face updates
                foreach (var fUD in curResItem.FaceUpdates)
                {
                    // Every face reached here must have received a new index by being collapsed in
                    // some pass; otherwise the dictionary lookup throws KeyNotFoundException.
                    fUD.FaceIndex = faceIndexMap[fUD.FaceIndex];
                    if (fUD.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Position)
                    {
                        fUD.IncrValue = orderMap[fUD.IncrValue];
                        fUD.DecrValue = orderMap[fUD.DecrValue];
                    }
                }

                var moveFaces = splitFaces[i];
                foreach (var mF in moveFaces)
                {
                    mF.FaceIndex = faceIndexMap[mF.FaceIndex];
                }
                // Move flags and face updates are both ordered by descending new face index, so
                // StayOrMoveList lines up with the faces in that order.
                moveFaces.Sort((a, b) => b.FaceIndex.CompareTo(a.FaceIndex));

                curResItem.StayOrMoveList = moveFaces.Select(fmi => fmi.StayOrMove).ToList();
                curResItem.FaceUpdates.Sort((a, b) => b.FaceIndex.CompareTo(a.FaceIndex));
            }

            // Positions are stored at their new indices, so the last positions collapsed sit at
            // the front of the array.
            this.MeshData.Positions = new BBVector3[positionCount];
            for (int i = 0; i < positionCount; i++)
            {
                uint ni = orderMap[(uint)i];
                this.MeshData.Positions[ni] = positions[i];
            }

            // Faces are stored at their new indices and their corner position indices are
            // rewritten through orderMap.
            this.MeshData.BaseFaces = new U3DBaseFace[faceCount];
            for (int fi = 0; fi < faceCount; fi++)
            {
                uint nfi = faceIndexMap[(uint)fi];

                this.MeshData.BaseFaces[nfi] = baseFaces[fi];
                this.MeshData.BaseFaces[nfi].UpdatePositionIndicies(orderMap);
            }

            // Updates were added for new positions positionCount-1 down to 0; reversing puts the
            // update for position i at list index i, the index SetResolution uses.
            this.MeshData.ResolutionUpdateList.Reverse();
            // The update that restores position 0 has no earlier position to split from, so its
            // split index is set to 0.
            this.MeshData.ResolutionUpdateList[0].NewSplitPositionIndex = 0;
        }

        /// <summary>
        /// Picks Left or Right for a new face from the corner that comes just before the third
        /// position in cyclic corner order.
        /// </summary>
        private U3DNewFacePositionInfo.FaceOrientationEnum GetFaceDirection(U3DBaseFace face,
            uint splitIndex,
            uint thirdIndex)
        {
            // (index + 2) % 3 is the previous corner: with corners [a, b, c] and third position a
            // at index 0, it checks corner 2, which is c; if c is the split position the result is
            // Right.
            int thirdIndexIndex = (Array.FindIndex(face.CornerInfoArr, ci => ci.PositionIndex == thirdIndex) + 2) % 3;
            if (face.CornerInfoArr[thirdIndexIndex].PositionIndex == splitIndex)
            {
                return U3DNewFacePositionInfo.FaceOrientationEnum.Right;
            }
            else
            {
                return U3DNewFacePositionInfo.FaceOrientationEnum.Left;
            }
        }

        /// <summary>
        /// Gathers the positions of all faces in the given face set, without duplicates.
        /// </summary>
        private List<uint> GetPositionSet(List<uint> faceSet)
        {
            var retVal = new List<uint>();
            for (int i = 0; i < faceSet.Count; i++)
            {
                // The caller's face set is sorted in place, so it leaves this method in descending
                // order, and that also fixes the order in which positions are collected.
                faceSet.Sort(ReverseComparer);
                var curFace = this.MeshData.BaseFaces[(int)faceSet[i]];
                retVal.Add(curFace.CornerInfoArr[0].PositionIndex);
                retVal.Add(curFace.CornerInfoArr[1].PositionIndex);
                retVal.Add(curFace.CornerInfoArr[2].PositionIndex);
            }
            return retVal.Distinct().ToList();
        }

        /// <summary>
        /// Read data from U3DFile
        /// </summary>
        protected override void ParseData()
        {
            // Name selects the CLOD mesh resource that this continuation extends.
            Name = ReadString();
            ChainIndex = ReadU32();

            // A name that does not resolve to a CLOD mesh stops parsing with InvalidDataException.
            var md =
                m_oU3DFile.GetResource(U3DResourceType.ModelRes, Name) as U3DBlockCLODMesh;
            if (md != null)
            {
                CLODMesh = md;
                // The previous continuation is taken before this block adds itself, so
                // LastOrDefault does not return this block.
                _previousContinuation = CLODMesh.CLODMeshBaseContinuations.LastOrDefault();
                CLODMesh.AddContinuation(this);
            }
            else
            {
                Logging.DoMessageDebug("Invalid CLODMeshDeclaration");
                throw new InvalidDataException("Invalid CLODMeshDeclaration");
            }

            var meshDesc = CLODMesh.MeshDescription;
            // First continuation on the mesh: arrays are sized from the CLOD mesh description and
            // the update list starts empty.
            if (_previousContinuation == null)
            {
                MeshData.Positions = new BBVector3[meshDesc.PositionCount];
                MeshData.Normals = new BBVector3[meshDesc.NormalCount];
                MeshData.DiffuseColors = new BBColor4[meshDesc.DiffuseColorCount];
                MeshData.SpecularColors = new BBColor4[meshDesc.SpecularColorCount];
                MeshData.TextureCoords = new U3DTextureCoord[meshDesc.TextureCoordCount];
                MeshData.BaseFaces = new U3DBaseFace[meshDesc.FaceCount];
                MeshData.CurrentMeshDesc = new U3DMeshDescription();
                MeshData.ResolutionUpdateList = new List<U3DResolutionUpdate>();
                ParseState = new ProgressiveParseState((int)meshDesc.FaceCount);
            }
            else if (_previousContinuation is U3DBlockCLODMeshProgressiveContinuation)
            {
                // After a progressive continuation, the same parse state object is reused, so face
                // sets continue where that block left them.
                var prevCont = _previousContinuation as U3DBlockCLODMeshProgressiveContinuation;
                ParseState = prevCont.ParseState;
            }
            else
            {
                // After a regular continuation: current counts start from that block's
                // description, and face sets are rebuilt from the first FaceCount entries of
                // MeshData.BaseFaces, which must already be filled.
                Logging.MsgSilent("regular continuation then progressive continuation");

                var prevCont = _previousContinuation as U3DBlockCLODMeshContinuation;
                MeshData.CurrentMeshDesc = new U3DMeshDescription();
                CurrentMeshDesc.PositionCount = prevCont.MeshDescription.PositionCount;
                CurrentMeshDesc.NormalCount = prevCont.MeshDescription.NormalCount;
                CurrentMeshDesc.DiffuseColorCount = prevCont.MeshDescription.DiffuseColorCount;
                CurrentMeshDesc.SpecularColorCount = prevCont.MeshDescription.SpecularColorCount;
                CurrentMeshDesc.TextureCoordCount = prevCont.MeshDescription.TextureCoordCount;
                CurrentMeshDesc.FaceCount = prevCont.MeshDescription.FaceCount;

                MeshData.ResolutionUpdateList = new List<U3DResolutionUpdate>();
                // One empty placeholder update per position already present keeps list index equal
                // to position index for the updates read below.
                for (int i = 0; i < CurrentMeshDesc.PositionCount; i++)
                {
                    MeshData.ResolutionUpdateList.Add(new U3DResolutionUpdate(this));
                }

                ParseState = new ProgressiveParseState((int)meshDesc.FaceCount);

                for (int i = 0; i < prevCont.MeshDescription.FaceCount; i++)
                {
                    AddToFaceSet(MeshData.BaseFaces[i].CornerInfoArr[0].PositionIndex, (uint)i);
                    AddToFaceSet(MeshData.BaseFaces[i].CornerInfoArr[1].PositionIndex, (uint)i);
                    AddToFaceSet(MeshData.BaseFaces[i].CornerInfoArr[2].PositionIndex, (uint)i);
                }
            }

            m_iResolutionStart = ReadU32();
            m_iResolutionEnd = ReadU32();

            // An end past the mesh's final maximum resolution is rejected before any update is
            // read.
            if (m_iResolutionEnd > CLODMesh.CLODDescription.FinalMaximumResolution)
            {
                throw new InvalidDataException("Resolution End exceeds Final Maximum Resolution of the CLOD mesh");
            }

            // Each update is appended, so the update for resolution i lands at list index i only
            // when m_iResolutionStart equals the list count before this loop.
            for (var i = m_iResolutionStart; i < m_iResolutionEnd; i++)
            {
                var u = new U3DResolutionUpdate(this);
                MeshData.ResolutionUpdateList.Add(u);
                u.Initialize(this, (uint)i);
            }

            // An empty normal array is replaced by one zero normal, so index 0 into Normals is
            // always in range.
            if (MeshData.Normals.Length == 0)
            {
                MeshData.Normals = new BBVector3[1];
                MeshData.Normals[0] = (BBVector3.Zero);
            }

            // The block's mesh description copies the current counts as they stand after all
            // updates are read.
            MeshDescription = new U3DBaseMeshDescription((int)CurrentMeshDesc.FaceCount,
                                                         (int)CurrentMeshDesc.PositionCount,
                                                         (int)CurrentMeshDesc.NormalCount,
                                                         (int)CurrentMeshDesc.DiffuseColorCount,
                                                         (int)CurrentMeshDesc.SpecularColorCount,
                                                         (int)CurrentMeshDesc.TextureCoordCount);
        }

        /// <summary>
        /// Writes data to U3DFile.
        /// </summary>
        protected override void WriteData()
        {
            // The parse state is set up again by the same three cases as in ParseData, but no
            // arrays are allocated here.
            U3DMeshDescription meshDesc = CLODMesh.MeshDescription;

            if (_previousContinuation == null)
            {
                ParseState = new ProgressiveParseState((int)meshDesc.FaceCount);
            }
            else if (_previousContinuation is U3DBlockCLODMeshProgressiveContinuation)
            {
                var prevCont = _previousContinuation as U3DBlockCLODMeshProgressiveContinuation;
                ParseState = prevCont.ParseState;
            }
            else
            {
                // After a regular continuation, the current counts are overwritten from that
                // block, and face sets are rebuilt from its FaceCount faces.
                ParseState = new ProgressiveParseState((int)meshDesc.FaceCount);

                var prevCont = _previousContinuation as U3DBlockCLODMeshContinuation;
                CurrentMeshDesc.PositionCount = prevCont.MeshDescription.PositionCount;
                CurrentMeshDesc.NormalCount = prevCont.MeshDescription.NormalCount;
                CurrentMeshDesc.DiffuseColorCount = prevCont.MeshDescription.DiffuseColorCount;
                CurrentMeshDesc.SpecularColorCount = prevCont.MeshDescription.SpecularColorCount;
                CurrentMeshDesc.TextureCoordCount = prevCont.MeshDescription.TextureCoordCount;
                CurrentMeshDesc.FaceCount = prevCont.MeshDescription.FaceCount;

                for (int i = 0; i < prevCont.MeshDescription.FaceCount; i++)
                {
                    AddToFaceSet(MeshData.BaseFaces[i].CornerInfoArr[0].PositionIndex, (uint)i);
                    AddToFaceSet(MeshData.BaseFaces[i].CornerInfoArr[1].PositionIndex, (uint)i);
                    AddToFaceSet(MeshData.BaseFaces[i].CornerInfoArr[2].PositionIndex, (uint)i);
                }
            }

            // Header order matches what ParseData reads: name, chain index, resolution start,
            // resolution end.
            WriteString(Name);
            WriteU32(ChainIndex);
            WriteU32(m_iResolutionStart);
            WriteU32(m_iResolutionEnd);

            for (uint i = m_iResolutionStart; i < m_iResolutionEnd; i++)
            {
                var u = MeshData.ResolutionUpdateList[(int)i];

                // Moving the mesh to resolution i first puts faces and counts in the state that
                // update i applies to before it is written.
                SetResolution(i);

                u.Write(i);
            }
        }

        /// <summary>
        /// Sets U3DMeshDescription values to stated resolution.
        /// </summary>
        /// <param name="res">Integer representing requested resolution.</param>
        /// <returns>Integer representing actual resolution.</returns>
        public uint SetResolution(uint res)
        {
            // The requested resolution is clamped to the CLOD mesh's minimum and final maximum
            // resolution.
            if (res < CLODMesh.CLODDescription.MinimumResolution)
            {
                res = CLODMesh.CLODDescription.MinimumResolution;
            }

            // Both values are converted through strings to ulong, so the comparison is a plain
            // numeric one.
            if (ulong.Parse(CLODMesh.CLODDescription.FinalMaximumResolution.ToString()) < res)
            {
                res = CLODMesh.CLODDescription.FinalMaximumResolution;
            }

            // With no updates, nothing can change and the current position count is returned
            // instead of res.
            if (MeshData.ResolutionUpdateList.Count == 0)
            {
                return CurrentMeshDesc.PositionCount;
            }

            // Raising resolution: the update at index PositionCount is applied and the count goes
            // up by one. From PositionCount 3 with res 5, updates 3 and 4 are applied and the
            // count ends at 5.
            while (res > ulong.Parse(CurrentMeshDesc.PositionCount.ToString()))
            {
                U3DResolutionUpdate ru = MeshData.ResolutionUpdateList[(int)CurrentMeshDesc.PositionCount];
                CurrentMeshDesc.PositionCount++;
                CurrentMeshDesc.FaceCount += (uint)ru.NewFaceCount;
                CurrentMeshDesc.NormalCount += (uint)ru.NewNormalCount;
                CurrentMeshDesc.DiffuseColorCount += (uint)ru.NewDiffuseColorCount;
                CurrentMeshDesc.SpecularColorCount += (uint)ru.NewSpecularColorCount;
                CurrentMeshDesc.TextureCoordCount += (uint)ru.NewTextureCoordCount;

                for (int i = 0; i < ru.FaceUpdates.Count; i++)
                {
                    U3DFaceUpdate fu = ru.FaceUpdates[i];
                    U3DBaseFace face = MeshData.BaseFaces[(int)fu.FaceIndex];

                    // Attribute values 5 to 12 select a texture-coordinate layer, Attribute minus
                    // 5, so value 7 writes layer 2.
                    if (5u <= (uint)fu.Attribute && 12u >= (uint)fu.Attribute)
                    {
                        face.CornerInfoArr[(int)fu.CornerIndex].TextureCoordIndex[(int)fu.Attribute - 5] = (uint)fu.IncrValue;
                    }
                    else
                    {
                        if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Position)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].PositionIndex = (uint)fu.IncrValue;
                        }
                        else if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].NormalIndex = (uint)fu.IncrValue;
                        }
                        else if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].DiffuseColorIndex = (uint)fu.IncrValue;
                        }
                        else if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].SpecularColorIndex = (uint)fu.IncrValue;
                        }
                    }
                }
            }

            // Lowering resolution: the count is decremented first, so the update at the new count
            // is undone, and DecrValue is written back.
            while (res < ulong.Parse(CurrentMeshDesc.PositionCount.ToString()))
            {
                CurrentMeshDesc.PositionCount--;
                U3DResolutionUpdate ru = MeshData.ResolutionUpdateList[(int)CurrentMeshDesc.PositionCount];
                CurrentMeshDesc.FaceCount -= (uint)ru.NewFaceCount;
                CurrentMeshDesc.NormalCount -= (uint)ru.NewNormalCount;
                CurrentMeshDesc.DiffuseColorCount -= (uint)ru.NewDiffuseColorCount;
                CurrentMeshDesc.SpecularColorCount -= (uint)ru.NewSpecularColorCount;
                CurrentMeshDesc.TextureCoordCount -= (uint)ru.NewTextureCoordCount;

                for (int i = 0; i < ru.FaceUpdates.Count; i++)
                {
                    U3DFaceUpdate fu = ru.FaceUpdates[i];
                    U3DBaseFace face = MeshData.BaseFaces[(int)fu.FaceIndex];

                    if (5 <= (uint)fu.Attribute && 12 >= (uint)fu.Attribute)
                    {
                        face.CornerInfoArr[(int)fu.CornerIndex].TextureCoordIndex[(int)fu.Attribute - 5] = (uint)fu.DecrValue;
                    }
                    else
                    {
                        if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Position)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].PositionIndex = (uint)fu.DecrValue;
                        }
                        else if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].NormalIndex = (uint)fu.DecrValue;
                        }
                        else if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].DiffuseColorIndex = (uint)fu.DecrValue;
                        }
                        else if (fu.Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular)
                        {
                            face.CornerInfoArr[(int)fu.CornerIndex].SpecularColorIndex = (uint)fu.DecrValue;
                        }
                    }
                }
            }

            // Returns the clamped resolution, which equals the final position count unless an
            // update is missing.
            return res;
        }

        /// <summary>
        /// Adds a face index to the face set of the given position in the shared parse state.
        /// </summary>
        public void AddToFaceSet(uint index, uint value)
        {
            ParseState.AddToFaceSet(index, value);
        }

        /// <summary>
        /// Writes U3DBlockCLODMeshContinuation object to a JSON string.
        /// </summary>
        /// <param name="writer">A JSONTextWriter.</param>
        public override void ToJSON(JsonTextWriter writer)
        {
            // Only the header fields are written; the resolution updates are not part of the JSON.
            writer.WriteStartObject();
            writer.WritePropertyValue("Type", GetType().ToString());
            writer.WritePropertyValue("Name", Name);
            writer.WritePropertyValue("Chain Index", ChainIndex);
            writer.WritePropertyValue("Resolution Start", m_iResolutionStart);
            writer.WritePropertyValue("Resolution End", m_iResolutionEnd);
            writer.WriteEndObject();
        }

        public override string ToString()
        {
            return "Block CLODMeshProgressiveContinuation";
        }

        public void RemoveVertexColors()
        {
            // Each update receives its own list index, which is also its resolution.
            for (int i = 0; i < this.MeshData.ResolutionUpdateList.Count; i++)
            {
                this.MeshData.ResolutionUpdateList[i].RemoveVertexColors(i);
            }
        }

        /// <summary>
        /// Pairs a face with its stay or move flag; it is a class, so the remap loop in SetContent
        /// can change FaceIndex through the foreach variable.
        /// </summary>
        private class FaceMoveInfo
        {
            public uint FaceIndex;
            public byte StayOrMove;

            public FaceMoveInfo(uint faceIndex, byte stayOrMove)
            {
                FaceIndex = faceIndex;
                StayOrMove = stayOrMove;
            }
        }

        /// <summary>
        /// Orders uints with larger values first.
        /// </summary>
        public class ReverseUIntComparer : IComparer<uint>
        {
            public int Compare(uint x, uint y)
            {
                // For x = 2 and y = 5, y - x is 3, a positive result, so 5 sorts before 2.
                return (int)(y - x);
            }
        }
    }
}
