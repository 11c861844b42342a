/*
 * Decodes one resolution update of a progressive CLOD mesh continuation from the block's
 * compressed stream and writes the results into the block's shared arrays. Initialize reads, in a
 * fixed order, the split position, new diffuse, specular and texture values predicted from means
 * around that position, the new faces, and a move flag for each old face touching it. It then
 * reads attribute indices for moved and new faces, the new position, and optionally normals. Old
 * faces are changed only through U3DFaceUpdate records with increment and decrement values. The
 * helpers scan FaceSet, the per-position lists of face indices, for attribute indices used at a
 * position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Part of Progressive CLOD Mesh Continuation. This class represents a resolution updata
    /// to one of the CLOD Meshes. 
    /// </summary>
    public class U3DResolutionUpdate
    {
        private static readonly BBColor4 NullColor = new BBColor4(0, 0, 0);

        /// <summary>
        /// Offset added to the motion context to select the context used to read the face movement flag.
        /// </summary>
        private const uint MotionContextOffset = 15;

        /// <summary>
        /// This enum type is used to represent both how each face is affected and what kind of index is used to
        /// represent specified attributes.
        /// </summary>
        private enum IndexTypeEnum : byte
        {
            /// <summary>
            /// Zero, and any byte outside New, Local and Global, matches no switch case below, so
            /// the index being decoded keeps its preset of 0 and no index is read for it.
            /// </summary>
            None = 0,
            /// <summary>
            /// The read value is an offset past the attribute count already in CurrentMeshDesc, so
            /// it points at a value appended by this update: a read of 1 with 10 existing diffuse
            /// colors gives index 11.
            /// </summary>
            New = 1,
            /// <summary>
            /// The read value is a position in the sorted, distinct list of indices already used at
            /// the relevant position, so a read of 1 on the list [7, 3] selects 3.
            /// </summary>
            Local = 2,
            /// <summary>
            /// The read value is used unchanged as the attribute index.
            /// </summary>
            Global = 3
        }

        /// <summary>
        /// Used for kind of face processing.
        /// </summary>
        private enum MoveFaceKeepChangeEnum : byte
        {
            /// <summary>
            /// Only this value makes the decoder read a change type and an index and add a
            /// U3DFaceUpdate record for the attribute.
            /// </summary>
            Change = 1,
            /// <summary>
            /// Keep, or any value other than Change, ends decoding of that attribute for the face,
            /// and no record is added.
            /// </summary>
            Keep = 2
        }

        /// <summary>
        /// These are flags that are used in the processing of new vertex colors, specular colors, and texture
        /// coordinates.
        /// </summary>
        [Flags]
        private enum NewFaceInfoFlags : byte
        {
            /// <summary>
            /// Read all data.
            /// </summary>
            AllRead = (0),
            /// <summary>
            /// Split value is previous to this face.
            /// </summary>
            SplitPrevious = (0x1),
            /// <summary>
            /// New value is the same as the last read index.
            /// </summary>
            NewPrevious = (0x2),
            /// <summary>
            /// The third corner of the face.
            /// </summary>
            ThirdVertex = (0x4)
        }

        /// <summary>
        /// Set by Initialize before any helper runs, because every private helper and every GetMean
        /// method reads BaseFaces, Positions, FaceSet and the attribute arrays through this field.
        /// </summary>
        private U3DBlockCLODMeshProgressiveContinuation cU3DBlock;
        /// <summary>
        /// Position index read from the stream as the vertex being split; Initialize rejects any
        /// value above the position count it was given.
        /// </summary>
        private uint cSplitPositionIndex;
        /// <summary>
        /// One entry per new face, stored in the order the faces are decoded.
        /// </summary>
        private U3DNewFacePositionInfo[] cU3DNewFacePosInfo;
        /// <summary>
        /// Number of new faces in this update, read from the stream; each new face is also stored
        /// in BaseFaces after CurrentMeshDesc.FaceCount.
        /// </summary>
        public int newFaceCount;
        /// <summary>
        /// Starts at zero and grows by one for every normal appended to NormalsList, so later
        /// normal indices in the same update are offset by it.
        /// </summary>
        public int newNormalCount;
        /// <summary>
        /// Number of diffuse colors this update appends, read from the stream; zero skips their
        /// decoding.
        /// </summary>
        public int newDiffuseColorCount;
        public int newSpecularColorCount;
        public int newTextureCoordCount;

        /// <summary>
        /// Records are added in decoding order: per moved face, position then diffuse, specular and
        /// each texture layer, then normal records for old faces near the new position.
        /// </summary>
        public List<U3DFaceUpdate> faceUpdates;

        /// <summary>
        /// Initializes a new instance of a resolution update.
        /// </summary>
        internal U3DResolutionUpdate()
        {
        }

        /// <summary>
        /// Initializes the resolution update.
        /// </summary>
        /// <param name="pU3DBlock">A Progressive mesh continuation object.</param>
        /// <param name="pSplitPositionCount">The number of positions in the CLOD mesh.</param>
        public
        void
        Initialize(U3DBlockCLODMeshProgressiveContinuation pU3DBlock, uint pSplitPositionCount)
        {
            // Stored first because the mean and local-index helpers called later in this method
            // read the block through this field.
            cU3DBlock = pU3DBlock;
            // A fresh list on each call, so records from an earlier Initialize on the same object
            // are dropped.
            faceUpdates = new List<U3DFaceUpdate>();

            // The CLOD line representation resolution update data is based on the 
            // FACE ADDITIONS reduction method. 
            // Multiple new faces may be pre-pended to an existing face list. 
            // Each new face adds one additional position to the position list. 
            // As a result, multiple new positions may be
            // added to the top of the list via the progressive mesh refinement 
            // sub-structure. Each modified position attribute 
            // may be represented by multiple modifier descriptions.

            // Initialize the split position index.
            if (pSplitPositionCount == 0)
                cSplitPositionIndex = pU3DBlock.ReadU32();
            else
                cSplitPositionIndex = pU3DBlock.ReadCompressedStaticU32(pSplitPositionCount);

            // The split position must refer to a position that already exists in the mesh.
            if (cSplitPositionIndex > pSplitPositionCount)
                throw new InvalidDataException("Split position index is out of range.");

            // Pads FaceSet with empty lists so the split index can be used as a list index: with
            // Count 3 and index 5, lists 3, 4 and 5 are added.
            while (pU3DBlock.FaceSet.Count <= cSplitPositionIndex)
                pU3DBlock.FaceSet.Add(new List<UInt32>());

            // This is the block's own list, not a copy, so sorting it here and removing moved
            // faces from FaceSet later both act on the same list.
            var lSplitFaceSet = pU3DBlock.FaceSet[(int) cSplitPositionIndex];
            lSplitFaceSet.Sort(pU3DBlock.ReverseComparer);

            // Gathers the distinct position indices of every corner of every face touching the
            // split position, then drops the split position itself, leaving its neighbours for
            // new-face corner decoding.
            var lFaceUpdateCorners = GetPositionIndices(lSplitFaceSet);
            lFaceUpdateCorners.Remove(cSplitPositionIndex);

            // Newly added vertices and attributes are appended to the end of their respective lists.
            // Newly added vertices, and attributes of existing vertices may be associated with faces
            // that connect to the line end-point (split position vertex) as well as other vertices
            // which previously existed in the line representation.

            // The DiffuseColor attribute data is optional in a mesh. 
            // Only update diffuse colors when they exist in a mesh.
            newDiffuseColorCount = (int) pU3DBlock.ReadCompressedU16(U3DContexts.cNewDiffuseColorsCount);
            // A count of zero skips both the prediction and the colour reads, so nothing more is
            // taken from the stream for diffuse values.
            if (newDiffuseColorCount > 0)
            {
                // The prediction is the mean of the distinct diffuse colors used at split-position
                // corners; with none, it is the default BBColor4. Every new color uses this same
                // prediction.
                BBColor4 lNewDiffuseColorPrediction = GetMeanDiffuseColor(cSplitPositionIndex);
                float lDiffuseColorInverseQuant =
                    pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.DiffuseColorInverseQuant;

                // New colors go after the existing ones: with DiffuseColorCount 10 and two new
                // colors, slots 10 and 11 are written.
                for (uint iVertex = 0; iVertex < newDiffuseColorCount; iVertex++)
                {
                    // Calculate the new diffuse color coordinate based on the prediction, the inverse
                    // quantization factor (resolution of the channels), and the data read from the U3D block.
                    pU3DBlock.DiffuseColors[pU3DBlock.CurrentMeshDesc.DiffuseColorCount + iVertex] =
                        U3DColor.ReadRGBA(
                            pU3DBlock, lNewDiffuseColorPrediction, lDiffuseColorInverseQuant,
                            U3DContexts.cDiffuseColorSign,
                            U3DContexts.cVertexColorDiffMagR,
                            U3DContexts.cVertexColorDiffMagG,
                            U3DContexts.cVertexColorDiffMagB,
                            U3DContexts.cVertexColorDiffMagA
                            );
                }
            }

            // The SpecularColor attribute data is optional in a mesh. 
            // Only update Specular colors when they exist in a mesh.
            newSpecularColorCount = (int) pU3DBlock.ReadCompressedU16(U3DContexts.cNewSpecularColorsCount);
            // Mirrors the diffuse case: zero skips the specular prediction and reads.
            if (newSpecularColorCount > 0)
            {
                // Mean of the distinct specular colors used at split-position corners, or the
                // default BBColor4 if there are none.
                BBColor4 lNewSpecularColorPrediction = GetMeanSpecularColor(cSplitPositionIndex);
                float lSpecularColorInverseQuant =
                    pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.SpecularColorInverseQuant;

                // New specular colors go after CurrentMeshDesc.SpecularColorCount, one slot per
                // loop pass.
                for (uint iVertex = 0; iVertex < newSpecularColorCount; iVertex++)
                {
                    // Calculate the new specular color based on the prediction, the inverse
                    // quantization factor (resolution of the channels), and the data read from the U3D block.
                    pU3DBlock.SpecularColors[pU3DBlock.CurrentMeshDesc.SpecularColorCount + iVertex] =
                        U3DColor.ReadRGBA(
                            pU3DBlock, lNewSpecularColorPrediction, lSpecularColorInverseQuant,
                            U3DContexts.cSpecularColorSign,
                            U3DContexts.cVertexColorDiffMagR,
                            U3DContexts.cVertexColorDiffMagG,
                            U3DContexts.cVertexColorDiffMagB,
                            U3DContexts.cVertexColorDiffMagA
                            );
                }
            }

            // The TextureCoords attribute data is optional. Only update texture coordinates when
            // they exist in a mesh.
            newTextureCoordCount = (int) pU3DBlock.ReadCompressedU16(U3DContexts.cNewTexCoordsCount);
            // Zero skips the texture prediction and reads.
            if (newTextureCoordCount > 0)
            {
                // The prediction looks only at texture layer 0 of the faces around the split
                // position, whatever layer the new coordinates later serve.
                U3DTextureCoord lNewTextureCoordPrediction = GetMeanTexCoord(cSplitPositionIndex);
                float lTextureCoordInverseQuant =
                    pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.TextureCoordInverseQuant;

                // New coordinates fill slots starting at CurrentMeshDesc.TextureCoordCount, all
                // predicted from the same mean.
                for (uint iVertex = 0;
                     iVertex < newTextureCoordCount;
                     iVertex++)
                {
                    // Calculate the new texture coordinate based on the prediction, the inverse
                    // quantization factor (resolution of the channels), and the data read from the U3D block.
                    pU3DBlock.TextureCoords[pU3DBlock.CurrentMeshDesc.TextureCoordCount + iVertex] =
                        new U3DTextureCoord(pU3DBlock, lNewTextureCoordPrediction, lTextureCoordInverseQuant,
                                            U3DContexts.cTexCoordSign,
                                            U3DContexts.cTexCoordDiffMagU,
                                            U3DContexts.cTexCoordDiffMagV,
                                            U3DContexts.cTexCoordDiffMagS,
                                            U3DContexts.cTexCoordDiffMagT
                            );
                }
            }

            // For each face added to the representation. 
            // This value is also the number of positions added to the position list.
            newFaceCount = (int) pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);

            // Set up new faces info.
            cU3DNewFacePosInfo = new U3DNewFacePositionInfo[newFaceCount];

            // Both lists go to every U3DNewFacePositionInfo constructor and are read afterwards to
            // pick motion contexts for old faces, so their contents after this loop decide those
            // contexts.
            var lV1_Set = new List<uint>();
            var lV2_Set = new List<uint>();

            // The new faces always use the newly added position index (pSplitPositionCount) from their corner
            // data - so we should append these faces onto our current list of Base faces in the mesh.
            for (int iFace = 0; iFace < newFaceCount; iFace++)
            {
                // Create a U3DNewFacePositionInfo from the continuation
                var lNewFaceData = new U3DNewFacePositionInfo(pU3DBlock, pSplitPositionCount, cSplitPositionIndex,
                                                              lFaceUpdateCorners, lV1_Set, lV2_Set);
                // Kept in decoding order so the position info of new face n sits at index n.
                cU3DNewFacePosInfo[iFace] = lNewFaceData;

                // New faces are appended after the current face count: with FaceCount 40 and two
                // new faces, BaseFaces 40 and 41 are written.
                pU3DBlock.BaseFaces[pU3DBlock.CurrentMeshDesc.FaceCount + iFace] = new U3DBaseFace(lNewFaceData);
            }

            // Setup face updates.            
            var lTrackedNormalsSet = new List<uint>();
            // Positions of old faces already judged to move, minus the split position; later faces
            // sharing one of these get the SignDisplacement context.
            var lTrackedV1Set = new List<uint>();
            // Positions of old faces already judged to stay, minus the split position; used for
            // the DiffDisplacement context.
            var lTrackedV2Set = new List<uint>();


            // Process the old faces of the mesh
            for (int iFace = 0; iFace < lSplitFaceSet.Count; iFace++)
            {
                // Faces are handled in the list's sorted order, and each decision feeds the
                // tracked sets used for later faces, so changing the order changes which contexts
                // the stream is read with.
                uint lFaceIndex = lSplitFaceSet[iFace];
                U3DBaseFace lBaseFaceUpdate = pU3DBlock.BaseFaces[lFaceIndex];
                // The checks below try the tracked sets only while this context's numeric value is
                // 0.
                U3DContexts lMotionContext = U3DContexts.uAMPPredictNoGuess;

                // For the split at corner k, the corner after it (k+1 mod 3) is checked in
                // lV2_Set, then the corner before it, then the same two in lV1_Set; the first hit
                // chooses the context.
                if (cSplitPositionIndex ==
                    lBaseFaceUpdate.CornerInfoArr[0].PositionIndex)
                {
                    if (lV2_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[1].
                                            PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionSignTime;
                    }
                    else if (lV2_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[2].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionDiffTime;
                    }
                    else if (lV1_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[1].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionDiffTime;
                    }
                    else if (lV1_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[2].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionSignTime;
                    }
                }
                else if (cSplitPositionIndex ==
                         lBaseFaceUpdate.CornerInfoArr[1].PositionIndex)
                {
                    // Same cyclic order with the split at corner 1: corner 2 is checked first,
                    // then corner 0.
                    if (lV2_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[2].
                                            PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionSignTime;
                    }
                    else if (lV2_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[0].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionDiffTime;
                    }
                    else if (lV1_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[2].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionDiffTime;
                    }
                    else if (lV1_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[0].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionSignTime;
                    }
                }
                else if (cSplitPositionIndex ==
                         lBaseFaceUpdate.CornerInfoArr[2].PositionIndex)
                {
                    // Same cyclic order with the split at corner 2: corner 0 is checked first,
                    // then corner 1.
                    if (lV2_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[0].
                                            PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionSignTime;
                    }
                    else if (lV2_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[1].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionDiffTime;
                    }
                    else if (lV1_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[0].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionDiffTime;
                    }
                    else if (lV1_Set.IndexOf(lBaseFaceUpdate.CornerInfoArr[1].
                                                 PositionIndex) > -1)
                    {
                        lMotionContext = U3DContexts.cMotionSignTime;
                    }
                }

                // If no new-face set matched, all three corners are checked against the moved set
                // before the stayed set, so a face touching both gets SignDisplacement.
                if (((uint) lMotionContext == 0)
                    &&
                    (lTrackedV1Set.IndexOf(
                        lBaseFaceUpdate.CornerInfoArr[0].PositionIndex)
                     > -1))
                {
                    lMotionContext = U3DContexts.cMotionSignDisplacement;
                }
                if (((uint) lMotionContext == 0)
                    &&
                    (lTrackedV1Set.IndexOf(
                        lBaseFaceUpdate.CornerInfoArr[1].PositionIndex)
                     > -1))
                {
                    lMotionContext = U3DContexts.cMotionSignDisplacement;
                }
                if (((uint) lMotionContext == 0)
                    &&
                    (lTrackedV1Set.IndexOf(
                        lBaseFaceUpdate.CornerInfoArr[2].PositionIndex)
                     > -1))
                {
                    lMotionContext = U3DContexts.cMotionSignDisplacement;
                }
                if (((uint) lMotionContext == 0)
                    &&
                    (lTrackedV2Set.IndexOf(
                        lBaseFaceUpdate.CornerInfoArr[0].PositionIndex)
                     > -1))
                {
                    lMotionContext = U3DContexts.cMotionDiffDisplacement;
                }
                if (((uint) lMotionContext == 0)
                    &&
                    (lTrackedV2Set.IndexOf(
                        lBaseFaceUpdate.CornerInfoArr[1].PositionIndex)
                     > -1))
                {
                    lMotionContext = U3DContexts.cMotionDiffDisplacement;
                }
                if (((uint) lMotionContext == 0)
                    &&
                    (lTrackedV2Set.IndexOf(
                        lBaseFaceUpdate.CornerInfoArr[2].PositionIndex)
                     > -1))
                {
                    lMotionContext = U3DContexts.cMotionDiffDisplacement;
                }

                // The flag's context is MotionContextOffset plus the chosen context's numeric
                // value; a nonzero flag marks the face as moving to the new position.
                if (pU3DBlock.ReadCompressedU8((U3DContexts) (MotionContextOffset + (uint) lMotionContext)) > 0)
                {
                    // The Contains checks keep each list free of duplicates.
                    if (!lTrackedNormalsSet.Contains(lFaceIndex))
                        lTrackedNormalsSet.Add(lFaceIndex);

                    if (!lTrackedV1Set.Contains(
                        lBaseFaceUpdate.CornerInfoArr[0].PositionIndex))
                        lTrackedV1Set.Add(
                            lBaseFaceUpdate.CornerInfoArr[0].PositionIndex);
                    if (!lTrackedV1Set.Contains(
                        lBaseFaceUpdate.CornerInfoArr[1].PositionIndex))
                        lTrackedV1Set.Add(
                            lBaseFaceUpdate.CornerInfoArr[1].PositionIndex);
                    if (!lTrackedV1Set.Contains(
                        lBaseFaceUpdate.CornerInfoArr[2].PositionIndex))
                        lTrackedV1Set.Add(
                            lBaseFaceUpdate.CornerInfoArr[2].PositionIndex);

                    // The split position is corner of every face here, so it is dropped to keep
                    // only neighbours in the moved set.
                    lTrackedV1Set.Remove(cSplitPositionIndex);
                }
                else
                {
                    // Faces whose flag is zero stay on the split position; their corners feed the
                    // stayed set.
                    if (!lTrackedV2Set.Contains(
                        lBaseFaceUpdate.CornerInfoArr[0].PositionIndex))
                        lTrackedV2Set.Add(
                            lBaseFaceUpdate.CornerInfoArr[0].PositionIndex);
                    if (!lTrackedV2Set.Contains(
                        lBaseFaceUpdate.CornerInfoArr[1].PositionIndex))
                        lTrackedV2Set.Add(
                            lBaseFaceUpdate.CornerInfoArr[1].PositionIndex);
                    if (!lTrackedV2Set.Contains(
                        lBaseFaceUpdate.CornerInfoArr[2].PositionIndex))
                        lTrackedV2Set.Add(
                            lBaseFaceUpdate.CornerInfoArr[2].PositionIndex);

                    // Removed for the same reason as in the moved set.
                    lTrackedV2Set.Remove(cSplitPositionIndex);
                }
            }

            // Count of faces that move to the new position; each yields one position record and,
            // depending on shading, attribute records.
            int lUpdatedFaceCountL = lTrackedNormalsSet.Count;
            // Sorted with the block's comparer before the attribute pass, which reads per-face
            // data in this order.
            lTrackedNormalsSet.Sort(pU3DBlock.ReverseComparer);

            // First process any face attribute updates to the normal updates
            // the face record the attribute updates for.
            int iNormalUpdateFace = 0;
            for (; iNormalUpdateFace < lUpdatedFaceCountL; iNormalUpdateFace++)
            {
                uint lFaceIndex = lTrackedNormalsSet[iNormalUpdateFace];
                U3DBaseFace lBaseFaceUpdate = pU3DBlock.BaseFaces[lFaceIndex];
                // Stays 3 only if no corner of the face holds the split position.
                uint lSplitCornerIndex = 3u;

                if (lBaseFaceUpdate.CornerInfoArr[0].PositionIndex ==
                    cSplitPositionIndex)
                {
                    lSplitCornerIndex = 0;
                }
                else if (lBaseFaceUpdate.CornerInfoArr[1].PositionIndex ==
                         cSplitPositionIndex)
                {
                    lSplitCornerIndex = 1;
                }
                else if (lBaseFaceUpdate.CornerInfoArr[2].PositionIndex ==
                         cSplitPositionIndex)
                {
                    lSplitCornerIndex = 2;
                }

                // The position record for a moved face: IncrValue holds the new position index and
                // DecrValue the split index it had.
                var lU3DFaceUpdate = new U3DFaceUpdate();
                lU3DFaceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Position;
                lU3DFaceUpdate.FaceIndex = lFaceIndex;
                lU3DFaceUpdate.CornerIndex = lSplitCornerIndex;
                lU3DFaceUpdate.IncrValue =
                    pSplitPositionCount;
                lU3DFaceUpdate.DecrValue =
                    cSplitPositionIndex;
                faceUpdates.Add(lU3DFaceUpdate);

                // ----------------------------------------------------------------
                uint lShaderID = pU3DBlock.BaseFaces[lFaceIndex].ShadingID;
                // The face's shading description decides which attribute blocks follow: diffuse
                // and specular by flag bits, and one block per texture layer.
                U3DShadingDescription lAttribDesc =
                    pU3DBlock.CLODMesh.MeshDescription.ShadingDescriptions[(int) lShaderID];

                // First check to see if there's any update to the face - if the DIFFUSE bit flag is set, the
                // face has it's diffuse color information updated.
                if ((lAttribDesc.Attributes & U3DShadingDescription.ShadingAttr.Diffuse) > 0)
                {
                    // The keep-or-change value is read only when the shading has the Diffuse bit,
                    // so faces without it consume no diffuse data.
                    MoveFaceKeepChangeEnum lMoveValueMutability =
                        (MoveFaceKeepChangeEnum)
                        pU3DBlock.ReadCompressedU8(U3DContexts.cDiffuseKeepChange);

                    // If The Face Information has changed, for certain attributes this is used to 
                    // distinguish between normals and other index values. The face change type specifies 
                    // that all indexed face records
                    // in the mesh resource use the most recently added normal list (instead of the 
                    // most recently defined resource list as is the case with other attributes).
                    if (lMoveValueMutability == MoveFaceKeepChangeEnum.Change)
                    {
                        // The change type picks how the following index is encoded; see
                        // IndexTypeEnum.
                        var lFaceChangeType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cDiffuseChangeType);

                        uint lNewDiffuseColorIndex = 0;
                        uint lDiffuseColorIndex = 0;
                        uint lDiffuseUpdateKeep = 0;

                        switch (lFaceChangeType)
                        {
                            case IndexTypeEnum.New:
                                // New: with DiffuseColorCount 10, a read of 2 gives 12, one of the
                                // colors decoded at the top of this method.
                                lNewDiffuseColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexNew);
                                lDiffuseColorIndex = lNewDiffuseColorIndex +
                                                     pU3DBlock.CurrentMeshDesc.DiffuseColorCount;

                                break;
                            case IndexTypeEnum.Local:
                                lNewDiffuseColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexLocal);

                                // Local indices refer to the distinct diffuse indices used at the
                                // split position, sorted with the block's comparer before lookup.
                                var lLocalDiffuseColors = GetLocalDiffuseColorIndices(cSplitPositionIndex);
                                lLocalDiffuseColors.Sort(pU3DBlock.ReverseComparer);

                                lDiffuseColorIndex = lLocalDiffuseColors[(int) lNewDiffuseColorIndex];
                                break;
                            case IndexTypeEnum.Global:
                                lNewDiffuseColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexGlobal);
                                // Global: the read value is the diffuse index itself.
                                lDiffuseColorIndex = lNewDiffuseColorIndex;
                                break;
                        }

                        // The index the split corner holds now, kept as the record's DecrValue.
                        lDiffuseUpdateKeep =
                            pU3DBlock.BaseFaces[lFaceIndex].CornerInfoArr[lSplitCornerIndex].
                                DiffuseColorIndex;

                        // Diffuse record for the split corner: IncrValue is the decoded index and
                        // DecrValue the current one.
                        var lDiffuseFaceUpdate = new U3DFaceUpdate();
                        lDiffuseFaceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse;
                        lDiffuseFaceUpdate.FaceIndex = lFaceIndex;
                        lDiffuseFaceUpdate.CornerIndex = lSplitCornerIndex;
                        lDiffuseFaceUpdate.IncrValue = lDiffuseColorIndex;
                        lDiffuseFaceUpdate.DecrValue =
                            lDiffuseUpdateKeep;
                        faceUpdates.Add(lDiffuseFaceUpdate);
                    }
                }

                // Same test as diffuse, written with uint casts, for the Specular bit.
                if (((uint) lAttribDesc.Attributes & (uint) U3DShadingDescription.ShadingAttr.Specular) > 0)
                {
                    // Read only for faces whose shading has the Specular bit.
                    MoveFaceKeepChangeEnum lMoveValueMutability =
                        (MoveFaceKeepChangeEnum)
                        pU3DBlock.ReadCompressedU8(U3DContexts.cSpecularKeepChange);

                    // If The Face Information has changed, for certain attributes this is used to 
                    // distinguish between normals and other index values. The face change type specifies 
                    // that all indexed face records
                    // in the mesh resource use the most recently added normal list (instead of the 
                    // most recently defined resource list as is the case with other attributes).
                    if (lMoveValueMutability == MoveFaceKeepChangeEnum.Change)
                    {
                        var lFaceChangeType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cSpecularChangeType);

                        uint lNewSpecularColorIndex;
                        uint lSpecularColorIndex = 0;
                        uint lSpecularColorIndexTMP = 0;
                        uint lSpecularUpdateKeep = 0;

                        switch (lFaceChangeType)
                        {
                            case IndexTypeEnum.New:
                                lNewSpecularColorIndex =
                                    pU3DBlock.ReadCompressedU32(
                                        U3DContexts.cSpecularChangeIndexNew);
                                // New: offset past CurrentMeshDesc.SpecularColorCount, as in the
                                // diffuse case.
                                lSpecularColorIndex = lNewSpecularColorIndex +
                                                      pU3DBlock.CurrentMeshDesc.SpecularColorCount;

                                break;
                            case IndexTypeEnum.Local:
                                lNewSpecularColorIndex =
                                    pU3DBlock.ReadCompressedU32(
                                        U3DContexts.cSpecularChangeIndexLocal);

                                // Distinct specular indices at the split position, sorted before
                                // the read index selects one.
                                var lLocalSpecularColors = GetLocalSpecularColorIndices(cSplitPositionIndex);
                                lLocalSpecularColors.Sort(pU3DBlock.ReverseComparer);

                                lSpecularColorIndex = lLocalSpecularColors[(int) lNewSpecularColorIndex];
                                break;
                            case IndexTypeEnum.Global:
                                // Global: taken as read.
                                lSpecularColorIndexTMP =
                                    pU3DBlock.ReadCompressedU32(
                                        U3DContexts.cSpecularChangeIndexGlobal);
                                lSpecularColorIndex = lSpecularColorIndexTMP;
                                break;
                        }
                        // Current specular index of the split corner, stored as DecrValue.
                        lSpecularUpdateKeep =
                            pU3DBlock.BaseFaces[
                                lFaceIndex].CornerInfoArr[lSplitCornerIndex].
                                SpecularColorIndex;

                        // Specular record for the split corner of this moved face.
                        var lSpecularColorFaceUpdate = new U3DFaceUpdate();
                        lSpecularColorFaceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular;
                        lSpecularColorFaceUpdate.FaceIndex = lFaceIndex;
                        lSpecularColorFaceUpdate.CornerIndex = lSplitCornerIndex;
                        lSpecularColorFaceUpdate.IncrValue = lSpecularColorIndex;
                        lSpecularColorFaceUpdate.DecrValue = lSpecularUpdateKeep;
                        faceUpdates.Add(lSpecularColorFaceUpdate);
                    }
                }
                // ------------------------------------------------------------------------
                int lTextCoordDimensionL = lAttribDesc.TextureCoordDimensions.Count;

                for (int iTxCoordDimension = 0;
                     iTxCoordDimension < lTextCoordDimensionL;
                     iTxCoordDimension++)
                {
                    MoveFaceKeepChangeEnum lMoveValueMutability =
                        (MoveFaceKeepChangeEnum)
                        pU3DBlock.ReadCompressedU8(
                            U3DContexts.cTexCoordKeepChange);

                    uint lNewTextureIndex = 0;
                    // If The Face Information has changed, for certain attributes this is used to 
                    // distinguish between normals and other index values. The face change type specifies 
                    // that all indexed face records
                    // in the mesh resource use the most recently added normal list (instead of the 
                    // most recently defined resource list as is the case with other attributes).
                    if (lMoveValueMutability == MoveFaceKeepChangeEnum.Change)
                    {
                        var lFaceChangeType =
                            (IndexTypeEnum)
                            pU3DBlock.ReadCompressedU8(
                                U3DContexts.cTexCoordChangeType);

                        // With a change type outside New, Local and Global, lNewTextureIndex keeps
                        // 0 and the record still gets added.
                        uint lNewTextureCorrdIndex = 0;

                        switch (lFaceChangeType)
                        {
                            case IndexTypeEnum.New:
                                lNewTextureCorrdIndex =
                                    pU3DBlock.ReadCompressedU32(
                                        U3DContexts.cTexCoordChangeIndexNew);
                                // New: offset past CurrentMeshDesc.TextureCoordCount.
                                lNewTextureIndex = lNewTextureCorrdIndex +
                                                   pU3DBlock.CurrentMeshDesc.TextureCoordCount;

                                break;
                            case IndexTypeEnum.Local:
                                lNewTextureCorrdIndex =
                                    pU3DBlock.ReadCompressedU32(
                                        U3DContexts.cTexCoordChangeIndexLocal);

                                // Local indices for this layer only, taken from faces around the
                                // split position that have this layer.
                                var lLocalTextureCoords =
                                    GetLocalTexCoordIndices(iTxCoordDimension, cSplitPositionIndex);
                                lLocalTextureCoords.Sort(pU3DBlock.ReverseComparer);

                                lNewTextureIndex = lLocalTextureCoords[(int) lNewTextureCorrdIndex];
                                break;
                            case IndexTypeEnum.Global:
                                lNewTextureIndex =
                                    pU3DBlock.ReadCompressedU32(
                                        U3DContexts.cTexCoordChangeIndexGlobal);
                                break;
                        }

                        // Current index of the split corner in this layer, for DecrValue.
                        var lTextureCoordUpdateKeep =
                            pU3DBlock.BaseFaces[lFaceIndex].CornerInfoArr[
                                lSplitCornerIndex].TextureCoordIndex[
                                    iTxCoordDimension];

                        var lTexCoordFaceUpdate = new U3DFaceUpdate();
                        // Layer n is stored as the enum value n above TextureCoordinate0, so layer
                        // 2 gives TextureCoordinate0 + 2.
                        lTexCoordFaceUpdate.Attribute = (U3DFaceUpdate.U3DFaceUpdateAttributeType) (Int32)
                                                        (U3DFaceUpdate.U3DFaceUpdateAttributeType.TextureCoordinate0 + 
                                                        iTxCoordDimension );
                        lTexCoordFaceUpdate.FaceIndex = lFaceIndex;
                        lTexCoordFaceUpdate.CornerIndex = lSplitCornerIndex;
                        lTexCoordFaceUpdate.IncrValue = lNewTextureIndex;
                        lTexCoordFaceUpdate.DecrValue = lTextureCoordUpdateKeep;
                        faceUpdates.Add(lTexCoordFaceUpdate);
                    }
                }
            }

            // Second pass over the new faces: their positions are known, so each now gets color
            // and texture indices read from the stream.
            for (int lNewFaceIndex = 0;
                 lNewFaceIndex < newFaceCount;
                 lNewFaceIndex++)
            {
                // Assigns Vertex, Normal, Specular Color, Diffuse Color and Texture Coordinates to 
                // the newly added faces.

                uint lNewFaceV1Index = 0;
                uint lNewFaceV2Index = 0;
                uint lNewFaceV3Index = 0;

                U3DBaseFace lU3DBaseFace = pU3DBlock.BaseFaces[pU3DBlock.CurrentMeshDesc.FaceCount + lNewFaceIndex];

                // Local copy holding the new position's index, which differs from the field
                // cSplitPositionIndex holding the split position.
                uint lSplitPositionIndex = pSplitPositionCount;
                uint lOldPositionIndex;

                // V1 is the corner holding the new position and V2 the corner holding the split
                // position, if one is found; V3 is the other corner. Corners [new, split, x] give
                // V1=0, V2=1, V3=2.
                if (lSplitPositionIndex == lU3DBaseFace.CornerInfoArr[0].PositionIndex)
                {
                    lNewFaceV1Index = 0;

                    if (cSplitPositionIndex == lU3DBaseFace.CornerInfoArr[1].PositionIndex)
                    {
                        lNewFaceV2Index = 1;
                        lNewFaceV3Index = 2;
                    }
                    else
                    {
                        lNewFaceV2Index = 2;
                        lNewFaceV3Index = 1;
                        // Logs through Logging.MsgSilent when corner 1 does not hold the split
                        // position; decoding goes on with corners 2 and 1.
                        Logging.MsgSilent("Expected third corner == 2");
                    }
                }
                else if (lSplitPositionIndex == lU3DBaseFace.CornerInfoArr[1].PositionIndex)
                {
                    lNewFaceV1Index = 1;

                    if (cSplitPositionIndex == lU3DBaseFace.CornerInfoArr[0].PositionIndex)
                    {
                        lNewFaceV2Index = 0;
                        lNewFaceV3Index = 2;
                    }
                    else
                    {
                        lNewFaceV2Index = 2;
                        lNewFaceV3Index = 0;
                        // Logs the same message when corner 0 does not hold the split position.
                        Logging.MsgSilent("Expected third corner == 2");
                    }
                }
                else
                {
                    // Reached when neither corner 0 nor corner 1 holds the new position, so corner
                    // 2 is taken as V1.
                    lNewFaceV1Index = 2;

                    if (cSplitPositionIndex == lU3DBaseFace.CornerInfoArr[1].PositionIndex)
                    {
                        lNewFaceV2Index = 1;
                        lNewFaceV3Index = 0;
                    }
                    else
                    {
                        lNewFaceV2Index = 0;
                        lNewFaceV3Index = 1;
                    }
                    // Logged for every new face that reaches this branch, whichever corner holds
                    // the split position.
                    Logging.MsgSilent("Expected third corner == 2");
                }

                // The third corner's position, whose own local attribute lists serve the
                // third-vertex reads below.
                lOldPositionIndex = lU3DBaseFace.CornerInfoArr[lNewFaceV3Index].PositionIndex;

                // Process diffuse colors -------------------------------------------
                if (pU3DBlock.CLODMesh.MeshDescription.DiffuseColorCount > 0)
                {
                    uint lNewDiffColorIndex = 0;
                    uint lOldDiffColorIndex = 0;
                    uint lTertDiffColorIndex = 0;


                    // One flags byte per new face; a set bit means the value is reused from the
                    // previous new face, a clear bit means a type and index follow.
                    var lU3DDiffuseColors = (NewFaceInfoFlags) pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);

                    // Local indices at the split position serve both the split-corner and the
                    // new-corner values.
                    var lLocalDiffuseColors = GetLocalDiffuseColorIndices(cSplitPositionIndex);
                    lLocalDiffuseColors.Sort(pU3DBlock.ReverseComparer);

                    IndexTypeEnum lIndexType;

                    if ((byte)(lU3DDiffuseColors & NewFaceInfoFlags.SplitPrevious) !=
                        (byte)NewFaceInfoFlags.SplitPrevious)
                    {
                        // Only Local and Global are handled; any other type leaves the index at 0
                        // without reading an index.
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocal = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                lNewDiffColorIndex = lLocalDiffuseColors[(int) lIndexLocal];
                                break;
                            case IndexTypeEnum.Global:
                                lNewDiffColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        // Reuses the value saved on the block, which can come from an earlier
                        // update on the same block.
                        lNewDiffColorIndex = pU3DBlock.PreviousSplitDiffColor;
                    }

                    // Second value, also looked up in the split position's local list, goes to the
                    // V1 corner.
                    if ((byte)(lU3DDiffuseColors & NewFaceInfoFlags.NewPrevious) != (byte)NewFaceInfoFlags.NewPrevious)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocal = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                lOldDiffColorIndex = lLocalDiffuseColors[
                                        (int) lIndexLocal];
                                break;
                            case IndexTypeEnum.Global:
                                lOldDiffColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lOldDiffColorIndex = pU3DBlock.PreviousUpdateDiffColor;
                    }

                    // Local diffuse indices of the third corner's own position, sorted before
                    // lookup.
                    var lHigherPosDiffuseColors = GetLocalDiffuseColorIndices(lOldPositionIndex);
                    lHigherPosDiffuseColors.Sort(pU3DBlock.ReverseComparer);

                    // Third value, for the V3 corner, drawn from the third position's local list.
                    if ((byte)(lU3DDiffuseColors & NewFaceInfoFlags.ThirdVertex) !=
                        (byte)NewFaceInfoFlags.ThirdVertex)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocPosDiffColors =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);

                                lTertDiffColorIndex = lHigherPosDiffuseColors[(int) lIndexLocPosDiffColors];
                                break;
                            case IndexTypeEnum.Global:
                                lTertDiffColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lTertDiffColorIndex = pU3DBlock.PreviousThirdDiffColor;
                    }

                    // The first value goes to the corner holding the split position, the second to
                    // the new-position corner and the third to the remaining corner.
                    lU3DBaseFace.CornerInfoArr[lNewFaceV2Index].DiffuseColorIndex =
                        lNewDiffColorIndex;
                    lU3DBaseFace.CornerInfoArr[lNewFaceV1Index].DiffuseColorIndex =
                        lOldDiffColorIndex;
                    lU3DBaseFace.CornerInfoArr[lNewFaceV3Index].DiffuseColorIndex =
                        lTertDiffColorIndex;

                    // Save the states for future blocks compatible with the format, 
                    // though the updated faces say otherwise.
                    // These values should always be saved in the order split vertex,
                    // updated vertex, then tertiary vertex (as that is the order they 
                    // appear in the face definition.)
                    pU3DBlock.PreviousSplitDiffColor = lNewDiffColorIndex;
                    // These fields live on the block, so a set flag bit in any later new face, in
                    // this update or a later one, picks them up.
                    pU3DBlock.PreviousUpdateDiffColor = lOldDiffColorIndex;
                    pU3DBlock.PreviousThirdDiffColor = lTertDiffColorIndex;
                }

                // Process specular colors --------------------------------------

                if (pU3DBlock.CLODMesh.MeshDescription.SpecularColorCount > 0)
                {
                    // Same three-value scheme as diffuse, for specular indices.
                    uint lNewSpecularColorIndex = 0;
                    uint lOldSpecularColorIndex = 0;
                    uint lTertSpecularColorIndex = 0;

                    // Read with the same context as the diffuse flags, so both share that
                    // context's statistics.
                    var lU3DSpecularColors = (NewFaceInfoFlags) pU3DBlock.ReadCompressedU8(
                        U3DContexts.cVertColorDupType);

                    // Specular indices already used at the split position, sorted for Local
                    // lookups.
                    var lLocalSpecularColors = GetLocalSpecularColorIndices(cSplitPositionIndex);
                    lLocalSpecularColors.Sort(pU3DBlock.ReverseComparer);

                    IndexTypeEnum lIndexType;

                    if ((byte)(lU3DSpecularColors & NewFaceInfoFlags.SplitPrevious) !=
                        (byte)NewFaceInfoFlags.SplitPrevious)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocal = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                lNewSpecularColorIndex = lLocalSpecularColors[(int) lIndexLocal];
                                break;
                            case IndexTypeEnum.Global:
                                lNewSpecularColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lNewSpecularColorIndex = pU3DBlock.PreviousSplitSpecColor;
                    }

                    if ((byte)(lU3DSpecularColors & NewFaceInfoFlags.NewPrevious) != (byte)NewFaceInfoFlags.NewPrevious)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocal = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                lOldSpecularColorIndex = lLocalSpecularColors[
                                        (int) lIndexLocal];
                                break;
                            case IndexTypeEnum.Global:
                                lOldSpecularColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lOldSpecularColorIndex = pU3DBlock.PreviousUpdateSpecColor;
                    }

                    // Specular indices of the third corner's position, for the third value.
                    List<uint> lHigherPosSpecColors = GetLocalSpecularColorIndices(lOldPositionIndex);
                    lHigherPosSpecColors.Sort(pU3DBlock.ReverseComparer);

                    if ((byte)(lU3DSpecularColors & NewFaceInfoFlags.ThirdVertex) !=
                        (byte)NewFaceInfoFlags.ThirdVertex)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocPosSpecColors =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);

                                lTertSpecularColorIndex =
                                    lHigherPosSpecColors[(int) lIndexLocPosSpecColors];
                                break;
                            case IndexTypeEnum.Global:
                                lTertSpecularColorIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lTertSpecularColorIndex = pU3DBlock.PreviousThirdSpecColor;
                    }

                    // Same corner assignment as diffuse: split corner, new-position corner, then
                    // third corner.
                    lU3DBaseFace.CornerInfoArr[lNewFaceV2Index].SpecularColorIndex =
                        lNewSpecularColorIndex;
                    lU3DBaseFace.CornerInfoArr[lNewFaceV1Index].SpecularColorIndex =
                        lOldSpecularColorIndex;
                    lU3DBaseFace.CornerInfoArr[lNewFaceV3Index].SpecularColorIndex =
                        lTertSpecularColorIndex;

                    // Save the states for future blocks compatible with the format, 
                    // though the updated faces say otherwise.
                    // These values should always be saved in the order split vertex,
                    // updated vertex, then tertiary vertex (as that is the order they 
                    // appear in the face definition.)
                    pU3DBlock.PreviousSplitSpecColor = lNewSpecularColorIndex;
                    // Saved for reuse by later set flag bits.
                    pU3DBlock.PreviousUpdateSpecColor = lOldSpecularColorIndex;
                    pU3DBlock.PreviousThirdSpecColor = lTertSpecularColorIndex;
                }

                // Process texture coordinates ----------------------------------
                var lAttrDescription =
                    pU3DBlock.CLODMesh.MeshDescription.ShadingDescriptions[
                        (int) lU3DBaseFace.ShadingID];

                // Layer count comes from the new face's own shading description, so faces with
                // different shadings read different numbers of layers.
                int lTexCoordSetsCount =
                    lAttrDescription.TextureCoordDimensions.Count;

                for (int iTextureCoordSet = 0; iTextureCoordSet < lTexCoordSetsCount; iTextureCoordSet++)
                {
                    uint lNewTexCoordIndex = 0;
                    uint lOldTexCoordIndex = 0;
                    uint lTertTexCoordIndex = 0;

                    // One flags byte per layer per new face.
                    var lU3DTextureCoords = (NewFaceInfoFlags) pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordDupType);

                    // Local coordinates of this layer at the split position; faces lacking the
                    // layer are skipped by the helper.
                    var lLocalTexCoords = GetLocalTexCoordIndices(iTextureCoordSet, cSplitPositionIndex);
                    lLocalTexCoords.Sort(pU3DBlock.ReverseComparer);

                    IndexTypeEnum lIndexType;

                    if ((byte)(lU3DTextureCoords & NewFaceInfoFlags.SplitPrevious) !=
                        (byte)NewFaceInfoFlags.SplitPrevious)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocal = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                lNewTexCoordIndex = lLocalTexCoords[(int) lIndexLocal];
                                break;
                            case IndexTypeEnum.Global:
                                lNewTexCoordIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lNewTexCoordIndex = pU3DBlock.PreviousSplitTexCoord;
                    }

                    if ((byte)(lU3DTextureCoords & NewFaceInfoFlags.NewPrevious) != (byte)NewFaceInfoFlags.NewPrevious)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocal = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                lOldTexCoordIndex = lLocalTexCoords[
                                        (int) lIndexLocal];
                                break;
                            case IndexTypeEnum.Global:
                                lOldTexCoordIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lOldTexCoordIndex = pU3DBlock.PreviousUpdateTexCoord;
                    }

                    // This layer's local coordinates at the third corner's position.
                    var lHigherPosTexCoords = GetLocalTexCoordIndices(iTextureCoordSet, lOldPositionIndex);
                    lHigherPosTexCoords.Sort(pU3DBlock.ReverseComparer);

                    if ((byte)(lU3DTextureCoords & NewFaceInfoFlags.ThirdVertex) !=
                        (byte)NewFaceInfoFlags.ThirdVertex)
                    {
                        lIndexType = (IndexTypeEnum) pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);

                        switch (lIndexType)
                        {
                            case IndexTypeEnum.Local:
                                var lIndexLocPosTexCoords = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);

                                lTertTexCoordIndex = lHigherPosTexCoords[(int) lIndexLocPosTexCoords];
                                break;
                            case IndexTypeEnum.Global:
                                lTertTexCoordIndex =
                                    pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                    {
                        lTertTexCoordIndex = pU3DBlock.PreviousThirdTexCoord;
                    }

                    // An empty index array is replaced with one sized to the layer count before
                    // writing; a non-empty array is kept as is.
                    if (lU3DBaseFace.CornerInfoArr[lNewFaceV2Index].TextureCoordIndex.Count() == 0)
                        lU3DBaseFace.CornerInfoArr[lNewFaceV2Index].TextureCoordIndex = new uint[lTexCoordSetsCount];

                    lU3DBaseFace.CornerInfoArr[lNewFaceV2Index].TextureCoordIndex[iTextureCoordSet] =
                        lNewTexCoordIndex;

                    if (lU3DBaseFace.CornerInfoArr[lNewFaceV1Index].TextureCoordIndex.Count() == 0)
                        lU3DBaseFace.CornerInfoArr[lNewFaceV1Index].TextureCoordIndex = new uint[lTexCoordSetsCount];

                    lU3DBaseFace.CornerInfoArr[lNewFaceV1Index].TextureCoordIndex[iTextureCoordSet] =
                        lOldTexCoordIndex;

                    if (lU3DBaseFace.CornerInfoArr[lNewFaceV3Index].TextureCoordIndex.Count() == 0)
                        lU3DBaseFace.CornerInfoArr[lNewFaceV3Index].TextureCoordIndex = new uint[lTexCoordSetsCount];

                    lU3DBaseFace.CornerInfoArr[lNewFaceV3Index].TextureCoordIndex[iTextureCoordSet] =
                        lTertTexCoordIndex;

                    // Save the states for future blocks compatible with the format, 
                    // though the updated faces say otherwise.
                    // These values should always be saved in the order split vertex,
                    // updated vertex, then tertiary vertex (as that is the order they 
                    // appear in the face definition.)
                    pU3DBlock.PreviousSplitTexCoord = lNewTexCoordIndex;
                    // Saved per block, so with several layers the next layer or face reuses the
                    // last layer's values.
                    pU3DBlock.PreviousUpdateTexCoord = lOldTexCoordIndex;
                    pU3DBlock.PreviousThirdTexCoord = lTertTexCoordIndex;
                }
            }

            // Sorted again so the face moves below happen in the comparer's order.
            lTrackedNormalsSet.Sort(pU3DBlock.ReverseComparer);

            // Each moved face leaves the split position's face list and joins the new position's
            // list; since lSplitFaceSet is that same list, it shrinks too.
            for (int iFaceIndex = 0; iFaceIndex < lTrackedNormalsSet.Count; iFaceIndex++)
            {
                // Padding below makes FaceSet long enough to hold the new position's list before
                // adding to it.
                uint lFaceIndex = lTrackedNormalsSet[iFaceIndex];
                // Remove references to old point
                pU3DBlock.FaceSet[(int)cSplitPositionIndex].Remove(lFaceIndex);
                // Add references to new point
                while (pSplitPositionCount >= pU3DBlock.FaceSet.Count)
                    pU3DBlock.FaceSet.Add(new List<uint>());

                // Adds the face to the new position's list through the block's own method.
                pU3DBlock.AddToFaceSet(pSplitPositionCount, lFaceIndex);
            }
            // Add all updated references to the newly created faces.
            uint lFaceOffset = pU3DBlock.CurrentMeshDesc.FaceCount;
            // Each new face is listed under all three of its corner positions: face 40 with
            // corners [12, 5, 3] joins lists 12, 5 and 3.
            for (int lIndex = 0; lIndex < newFaceCount; lIndex++)
            {
                // New faces start at the face count the mesh had before this update.
                U3DBaseFace lFace = pU3DBlock.BaseFaces[lFaceOffset + lIndex];
                pU3DBlock.AddToFaceSet(lFace.CornerInfoArr[0].PositionIndex, (uint) (lFaceOffset + lIndex));
                pU3DBlock.AddToFaceSet(lFace.CornerInfoArr[1].PositionIndex, (uint) (lFaceOffset + lIndex));
                pU3DBlock.AddToFaceSet(lFace.CornerInfoArr[2].PositionIndex, (uint) (lFaceOffset + lIndex));
            }

            // update position attribute information
            BBVector3 lPosPredictionVector;

            // The split position predicts the new one; with no positions yet, the prediction is
            // the zero vector.
            if (pSplitPositionCount > 0)
            {
                lPosPredictionVector = pU3DBlock.Positions[cSplitPositionIndex];
            }
            else
            {
                lPosPredictionVector = BBVector3.Zero;
            }

            // Update the position array for the mesh.
            BBVector3 lUpdatedPos = U3DVector.ReadU3DVector3(
                pU3DBlock,
                lPosPredictionVector,
                pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.PositionInverseQuant,
                U3DContexts.cPositionDiffSigns,
                U3DContexts.cPositionDiffMagX,
                U3DContexts.cPositionDiffMagY,
                U3DContexts.cPositionDiffMagZ
                );

            // The decoded position is stored at index pSplitPositionCount, the new position.
            pU3DBlock.Positions[pSplitPositionCount] = lUpdatedPos;
            // Handle normals ------------------------------------------------

            if (((pU3DBlock.CLODMesh.MeshDescription.Attributes)
                 & (uint) U3DMesh.MeshAttributes.Normals) == 0)
            {
                // Normals are decoded only when the Normals bit is clear; this loop adds a list
                // only while Count equals pSplitPositionCount, so at most one.
                while (pU3DBlock.FaceSet.Count == pSplitPositionCount)
                {
                    pU3DBlock.FaceSet.Add(new List<uint>());
                }
                var lFaceSet = pU3DBlock.FaceSet[(int) pSplitPositionCount];
                // Distinct position indices of all corners of faces at the new position; each one
                // gets its own set of local normals.
                var lFaceIndices = GetPositionIndices(lFaceSet);
                // Faces at or above this count are new in this update.
                uint lFaceOffsetFaceCount = pU3DBlock.CurrentMeshDesc.FaceCount;
                // Normal indices from this update start after this count.
                uint lFaceOffsetNormalCount = pU3DBlock.CurrentMeshDesc.NormalCount;
                lFaceIndices.Sort(pU3DBlock.ReverseComparer);

                for (int iFaceIndex = 0; iFaceIndex < lFaceIndices.Count; iFaceIndex++)
                {
                    //Process face connected to the position
                    uint lFaceIndex = lFaceIndices[iFaceIndex];
                    // lFaceIndex here is a position index, so lFace is the face list of that
                    // position.
                    var lFace = pU3DBlock.FaceSet[(int) lFaceIndex];

                    lFace.Sort(pU3DBlock.ReverseComparer);

                    // Number of distinct normals this position carries; the loops below read
                    // exactly this many differences.
                    uint lLocalNormals = pU3DBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);

                    var lPlaneNormalSet = new List<BBVector3>(lFace.Count);
                    var lPlaneNormalTrackSet = new List<BBVector3>(lFace.Count);

                    //Track only valid faces.
                    for (int lFaceU32Index = 0; lFaceU32Index < lFace.Count; lFaceU32Index++)
                    {
                        uint lFaceU32 = lFace[lFaceU32Index];
                        // Expensive call, so only track the normal if it's a valid normal
                        var lFaceNormal = GetFaceNormal(lFaceU32);
                        // GetFaceNormal marks degenerate faces with X = -20, so any X above -2 is
                        // a real unit normal; degenerate faces add a zero vector.
                        if (lFaceNormal.X > -2)
                            lPlaneNormalTrackSet.Add(lFaceNormal);
                        else
                            lPlaneNormalTrackSet.Add(BBVector3.Zero);
                    }

                    // Process the planar vector sumx
                    if (lPlaneNormalTrackSet.Count > 0)
                        // Pick the first normal for it is easy
                        lPlaneNormalSet.Add(lPlaneNormalTrackSet[0]);

                    // Picks normals greedily: each pass adds the tracked normal whose best dot
                    // product with the chosen ones is lowest. With (0,0,1) chosen, (1,0,0) has dot
                    // 0 and is chosen next.
                    while (lPlaneNormalSet.Count < lLocalNormals)
                    {
                        // Find the normal with the greatest angle of
                        // diviation from it's closest neighbour
                        double lMaxDotProd = 1;
                        // If no dot product falls below 1, index 0 is added again.
                        int lMaxIndex = 0;
                        for (int iRecheckIndex = 0; iRecheckIndex < lPlaneNormalTrackSet.Count; iRecheckIndex++)
                        {
                            double lClosestMatchDotProd = -2;
                            BBVector3 lTrackNormal = lPlaneNormalTrackSet[iRecheckIndex];

                            for (int iOutputNormalIndex = 0; iOutputNormalIndex < lPlaneNormalSet.Count;
                                 iOutputNormalIndex++)
                            {
                                double lCurDotProd = BBVector3.Dot(lTrackNormal, lPlaneNormalSet[iOutputNormalIndex]);
                                if (lCurDotProd > lClosestMatchDotProd)
                                    lClosestMatchDotProd = lCurDotProd;
                            }

                            // Strictly lower only, so ties keep the earlier normal.
                            if (lClosestMatchDotProd < lMaxDotProd)
                            {
                                lMaxDotProd = lClosestMatchDotProd;
                                lMaxIndex = iRecheckIndex;
                            }
                        }

                        // Now that we know the normal with the closest
                        // match add it to the list of planes to check
                        // for vector summation
                        lPlaneNormalSet.Add(lPlaneNormalTrackSet[lMaxIndex]);
                    }
                    // End for loop over plance normals summation
                    // Process the vector summation for the planar normals found

                    // How many normals are attached to each plane vector
                    uint[] lPlaneNormalFaceCounts = new uint[lFace.Count];

                    // Each tracked normal joins its closest chosen normal and updates a running
                    // average: the first join uses weight 1/(0+1) and replaces it, the second uses
                    // 1/2 and averages.
                    for (int lPlaneNormalTrackIndex = 0;
                         lPlaneNormalTrackIndex < lPlaneNormalTrackSet.Count;
                         lPlaneNormalTrackIndex++)
                    {
                        double lMinDotProd = -2;
                        int lMinIndex = 0;

                        BBVector3 lTrackNormal = lPlaneNormalTrackSet[lPlaneNormalTrackIndex];

                        for (int iOutputIndex = 0; iOutputIndex < lPlaneNormalSet.Count; iOutputIndex++)
                        {
                            double lCurDotProd = BBVector3.Dot(lTrackNormal, lPlaneNormalSet[iOutputIndex]);
                            if (lCurDotProd > lMinDotProd)
                            {
                                lMinDotProd = lCurDotProd;
                                lMinIndex = iOutputIndex;
                            }
                        }

                        // Normals become quaternions with a zero fourth component so
                        // BBQuaternion.Lerp can blend them; only X, Y and Z are kept.
                        var lTrackNormQ = new BBQuaternion(lTrackNormal, 0);
                        var lPlaneNormQ = new BBQuaternion(lPlaneNormalSet[lMinIndex], 0);

                        // Number of normals already merged into this plane normal, which sets the
                        // blend weight.
                        uint lMinNormFaceCount = lPlaneNormalFaceCounts[lMinIndex];
                        double lLerpNormCount = 1.0/(lMinNormFaceCount + 1);

                        BBQuaternion lResultQ = BBQuaternion.Lerp(lPlaneNormQ, lTrackNormQ, lLerpNormCount);
                        BBVector3 lResult = new BBVector3();
                        lResult.X = lResultQ.X;
                        lResult.Y = lResultQ.Y;
                        lResult.Z = lResultQ.Z;

                        // Store the updated plane normal to the list
                        lPlaneNormalSet[lMinIndex] = lResult;

                        // Store the number of faces merged into the plane normal
                        lPlaneNormalFaceCounts[lMinIndex]++;
                    } // end of planar normal summation loop

                    // Process the difference vectors
                    var lFinalNormalSet = new List<BBVector3>(lFace.Count);

                    // For each local normal, sign bits 0x01, 0x02 and 0x04 negate X, Y and Z.
                    // Signs 0x05, magnitudes (2, 0, 1) and scale 0.25 give (-0.5, 0, -0.25).
                    for (int iNormalIndex = 0;
                         iNormalIndex < lLocalNormals;
                         iNormalIndex++)
                    {
                        var lPlaneNormQ = new BBQuaternion(lPlaneNormalSet[iNormalIndex], 0);
                        BBVector3 lQ = new BBVector3();
                        double lImQ = 0;

                        byte lSigns = pU3DBlock.ReadCompressedU8(U3DContexts.cNormalDiffSigns);
                        uint lMagX = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagX);
                        uint lMagY = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagY);
                        uint lMagZ = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagZ);

                        lQ.X = (((lSigns & 0x01) > 0 ? -((long) lMagX) : lMagX))
                               *
                               pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        lQ.Y = (((lSigns & 0x02) > 0 ? -((long) lMagY) : lMagY))
                               *
                               pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        lQ.Z = (((lSigns & 0x04) > 0 ? -((long) lMagZ) : lMagZ))
                               *
                               pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;

                        // Clamped to 1 so 1 minus it stays non-negative and the square root is
                        // real.
                        double lLenSqr = lQ.LengthSquared();

                        if (lLenSqr > 1.0)
                            lLenSqr = 1.0;

                        // The fourth component's sign follows the X sign bit.
                        if ((lSigns & 0x01) > 0)
                        {
                            lImQ = -Math.Sqrt(1 - lLenSqr);
                        }
                        else
                        {
                            lImQ = Math.Sqrt(1 - lLenSqr);
                        }

                        var lDifferentialQ = new BBQuaternion(lQ, lImQ);

                        // The plane normal quaternion is multiplied by the decoded difference
                        // quaternion, and the vector part of the product becomes the final normal.
                        var lResultQ = BBQuaternion.Multiply(lPlaneNormQ, lDifferentialQ);
                        BBVector3 lResult = new BBVector3(lResultQ.X, lResultQ.Y, lResultQ.Z);

                        lFinalNormalSet.Add(lResult);
                    }

                    // Sorted again so the per-face local index reads match this order.
                    lFace.Sort(pU3DBlock.ReverseComparer);

                    // Index over the found face normal indices
                    for (int lFaceIndexIndex = 0; lFaceIndexIndex < lFace.Count; lFaceIndexIndex++)
                    {
                        int lCurrFaceIndex = (int) lFace[lFaceIndexIndex];

                        // One local index per face; the global index is the start count, plus
                        // normals added so far, plus this: 100, 3 and 1 give 104.
                        uint lLocalNormIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalLocalIndex);
                        U3DBaseFace lUpdateBaseFace = pU3DBlock.BaseFaces[lCurrFaceIndex];

                        uint lNormalIndex = lFaceOffsetNormalCount + (uint) newNormalCount + lLocalNormIndex;
                        // New faces get the normal index written straight into their corner; older
                        // faces only get a record.
                        if (lCurrFaceIndex >= lFaceOffsetFaceCount)
                        {
                            // Matches the corner whose position equals this position index; if
                            // neither corner 0 nor 1 matches, corner 2 is used.
                            if (lFaceIndex == lUpdateBaseFace.CornerInfoArr[0].PositionIndex)
                            {
                                lUpdateBaseFace.CornerInfoArr[0].NormalIndex = lNormalIndex;
                            }
                            else if (lFaceIndex == lUpdateBaseFace.CornerInfoArr[1].PositionIndex)
                            {
                                lUpdateBaseFace.CornerInfoArr[1].NormalIndex = lNormalIndex;
                            }
                            else
                            {
                                lUpdateBaseFace.CornerInfoArr[2].NormalIndex = lNormalIndex;
                            }
                        }
                        else
                        {
                            var lUpdateFaceRecord = new U3DFaceUpdate();

                            lUpdateFaceRecord.FaceIndex = (uint) lCurrFaceIndex;
                            lUpdateFaceRecord.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal;
                            lUpdateFaceRecord.IncrValue = lNormalIndex;

                            // The new position is mapped back to cSplitPositionIndex before
                            // matching the corners of an old face.
                            uint lVertexMatch = lFaceIndex;
                            if (lVertexMatch == pSplitPositionCount)
                                lVertexMatch = cSplitPositionIndex;

                            // DecrValue keeps the corner's current normal index, beside the new
                            // one in IncrValue.
                            if (lVertexMatch == lUpdateBaseFace.CornerInfoArr[0].PositionIndex)
                            {
                                lUpdateFaceRecord.CornerIndex = 0;
                                lUpdateFaceRecord.DecrValue = lUpdateBaseFace.CornerInfoArr[0].NormalIndex;
                            }
                            else if (lVertexMatch == lUpdateBaseFace.CornerInfoArr[1].PositionIndex)
                            {
                                lUpdateFaceRecord.CornerIndex = 1;
                                lUpdateFaceRecord.DecrValue = lUpdateBaseFace.CornerInfoArr[1].NormalIndex;
                            }
                            else
                            {
                                lUpdateFaceRecord.CornerIndex = 2;
                                lUpdateFaceRecord.DecrValue = lUpdateBaseFace.CornerInfoArr[2].NormalIndex;
                            }

                            faceUpdates.Add(lUpdateFaceRecord);
                        }
                    }

                    // Normals are appended only after every face at this position got its index,
                    // so newNormalCount still held the start offset during the index math.
                    for (int lNormalCountIndex = 0;
                         lNormalCountIndex < lLocalNormals;
                         lNormalCountIndex++)
                    {
                        newNormalCount = newNormalCount + 1;
                        pU3DBlock.NormalsList.Add(lFinalNormalSet[lNormalCountIndex]);
                    }
                }
            }

            // Only the local copy grows; 12 becomes 13, the resolution handed to the block.
            pSplitPositionCount = pSplitPositionCount + 1;

            // Reports the position count after this update to the block.
            pU3DBlock.SetResolution(pSplitPositionCount);
        }

        /// <summary>
        /// Builds the unit normal of a face from the cross product of its two edges leaving corner
        /// 0, after normalizing both edges.
        /// </summary>
        private BBVector3 GetFaceNormal(uint pFaceIndex)
        {
            BBVector3 lFaceNormal;

            U3DBaseFace lBaseFace = cU3DBlock.BaseFaces[pFaceIndex];
            BBVector3 lPosition1 = cU3DBlock.Positions[lBaseFace.CornerInfoArr[0].PositionIndex];
            BBVector3 lPosition2 = cU3DBlock.Positions[lBaseFace.CornerInfoArr[1].PositionIndex];
            BBVector3 lPosition3 = cU3DBlock.Positions[lBaseFace.CornerInfoArr[2].PositionIndex];

            BBVector3 lPositionDirection12 = lPosition2 - lPosition1;
            BBVector3 lPositionDirection13 = lPosition3 - lPosition1;

            // Tolerance per component for calling an edge or cross product zero.
            const float lErrorMargin = 1e-07f;

            // An edge counts as zero length only if all three of its components are under the
            // margin.
            if (((Math.Abs(lPositionDirection12.X) < lErrorMargin)
                 && (Math.Abs(lPositionDirection12.Y) < lErrorMargin)
                 && (Math.Abs(lPositionDirection12.Z) < lErrorMargin))
                || ((Math.Abs(lPositionDirection13.X) < lErrorMargin)
                    && (Math.Abs(lPositionDirection13.Y) < lErrorMargin)
                    && (Math.Abs(lPositionDirection13.Z) < lErrorMargin)))
            {
                // (-20, 0, 0) marks a degenerate face; callers test X against -2.
                return new BBVector3(-20, 0, 0);
            }

            // With both edges normalized, the cross product's size is the sine of the angle
            // between them, so the collinearity test below does not depend on face size.
            lPositionDirection12.Normalize();
            lPositionDirection13.Normalize();

            lFaceNormal = BBVector3.Cross(lPositionDirection12, lPositionDirection13);

            if ((Math.Abs(lFaceNormal.X) < lErrorMargin)
                &&
                (Math.Abs(lFaceNormal.Y) < lErrorMargin)
                &&
                (Math.Abs(lFaceNormal.Z) < lErrorMargin))
            {
                // Collinear edges give a near-zero cross product and also return the marker.
                return new BBVector3(-20, 0, 0);
            }

            lFaceNormal.Normalize();
            return lFaceNormal;
        }

        /// <summary>
        /// Returns, for each face at the position, the diffuse index of the first corner holding
        /// that position, with duplicates removed in first-seen order.
        /// </summary>
        private List<uint> GetLocalDiffuseColorIndices(uint pPositionIndex)
        {
            var lResult = new List<uint>();
            // Indexes FaceSet directly with no padding, so the position must already have a list.
            var lFaceSet = cU3DBlock.FaceSet[(int) pPositionIndex];

            for (int lFaceSetIndex = 0; lFaceSetIndex < lFaceSet.Count; lFaceSetIndex++)
            {
                // Sorts the block's own list in place; after the first pass, later sorts leave the
                // order unchanged.
                lFaceSet.Sort(cU3DBlock.ReverseComparer);
                uint lFaceIndex = lFaceSet[lFaceSetIndex];

                var lU3DBaseFace = cU3DBlock.BaseFaces[lFaceIndex];
                if (pPositionIndex == lU3DBaseFace.CornerInfoArr[0].PositionIndex)
                {
                    lResult.Add(lU3DBaseFace.CornerInfoArr[0].DiffuseColorIndex);
                }
                else if (pPositionIndex == lU3DBaseFace.CornerInfoArr[1].PositionIndex)
                {
                    lResult.Add(lU3DBaseFace.CornerInfoArr[1].DiffuseColorIndex);
                }
                else if (pPositionIndex == lU3DBaseFace.CornerInfoArr[2].PositionIndex)
                {
                    lResult.Add(lU3DBaseFace.CornerInfoArr[2].DiffuseColorIndex);
                }
            }
            // Distinct keeps first-seen order; callers sort the result before Local lookups.
            return lResult.Distinct().ToList();
        }

        /// <summary>
        /// Same scan as the diffuse version, collecting specular indices at the matching corner.
        /// </summary>
        private List<uint> GetLocalSpecularColorIndices(uint pPositionIndex)
        {
            var lResult = new List<uint>();
            var lFaceSet = cU3DBlock.FaceSet[(int) pPositionIndex];

            for (int lFaceSetIndex = 0; lFaceSetIndex < lFaceSet.Count; lFaceSetIndex++)
            {
                lFaceSet.Sort(cU3DBlock.ReverseComparer);
                uint lFaceIndex = lFaceSet[lFaceSetIndex];

                var lU3DBaseFace = cU3DBlock.BaseFaces[lFaceIndex];
                if (pPositionIndex == lU3DBaseFace.CornerInfoArr[0].PositionIndex)
                {
                    lResult.Add(lU3DBaseFace.CornerInfoArr[0].SpecularColorIndex);
                }
                else if (pPositionIndex == lU3DBaseFace.CornerInfoArr[1].PositionIndex)
                {
                    lResult.Add(lU3DBaseFace.CornerInfoArr[1].SpecularColorIndex);
                }
                else if (pPositionIndex == lU3DBaseFace.CornerInfoArr[2].PositionIndex)
                {
                    lResult.Add(lU3DBaseFace.CornerInfoArr[2].SpecularColorIndex);
                }
            }
            return lResult.Distinct().ToList();
        }

        /// <summary>
        /// Collects distinct indices of one texture layer at a position, only from faces whose
        /// shading has that layer.
        /// </summary>
        private List<uint> GetLocalTexCoordIndices(int pTexCoordSet, uint pPositionIndex)
        {
            var lResult = new List<uint>();
            // Pads FaceSet so positions without a list yet give an empty result.
            while (cU3DBlock.FaceSet.Count <= pPositionIndex)
                cU3DBlock.FaceSet.Add(new List<uint>());
                
            var lFaceSet = cU3DBlock.FaceSet[(int) pPositionIndex];
            lFaceSet.Sort(cU3DBlock.ReverseComparer);

            for (int lFaceSetIndex = 0; lFaceSetIndex < lFaceSet.Count; lFaceSetIndex++)
            {
                uint lFaceIndex = lFaceSet[lFaceSetIndex];
                U3DBaseFace lU3DBaseFace = cU3DBlock.BaseFaces[lFaceIndex];
                var lAttributeDesc =
                    cU3DBlock.CLODMesh.MeshDescription.ShadingDescriptions[(int) lU3DBaseFace.ShadingID];

                // Faces whose shading lists fewer layers than pTexCoordSet + 1 add nothing.
                if (lAttributeDesc.TextureCoordDimensions.Count > pTexCoordSet)
                {
                    if (pPositionIndex == lU3DBaseFace.CornerInfoArr[0].PositionIndex)
                    {
                        lResult.Add(lU3DBaseFace.CornerInfoArr[0].TextureCoordIndex[pTexCoordSet]);
                    }
                    else if (pPositionIndex == lU3DBaseFace.CornerInfoArr[1].PositionIndex)
                    {
                        lResult.Add(lU3DBaseFace.CornerInfoArr[1].TextureCoordIndex[pTexCoordSet]);
                    }
                    else if (pPositionIndex == lU3DBaseFace.CornerInfoArr[2].PositionIndex)
                    {
                        lResult.Add(lU3DBaseFace.CornerInfoArr[2].TextureCoordIndex[pTexCoordSet]);
                    }
                }
            }
            
            return lResult.Distinct().ToList();
        }

        /// <summary>
        /// Returns the distinct position indices of all corners of the given faces, and sorts the
        /// caller's list in place.
        /// </summary>
        private List<uint> GetPositionIndices(List<uint> pFaceSet)
        {
            var lResult = new List<uint>();
            for (int lFaceIndex = 0; lFaceIndex < pFaceSet.Count; lFaceIndex++)
            {
                pFaceSet.Sort(cU3DBlock.ReverseComparer);
                // Every corner is added, so the input position itself appears in the result too.
                U3DBaseFace lFace = cU3DBlock.BaseFaces[pFaceSet[lFaceIndex]];
                lResult.Add(lFace.CornerInfoArr[0].PositionIndex);
                lResult.Add(lFace.CornerInfoArr[1].PositionIndex);
                lResult.Add(lFace.CornerInfoArr[2].PositionIndex);
            }
            return lResult.Distinct().ToList();
        }

        /// <summary>
        /// Averages each channel over the distinct diffuse colors used at the position: indices
        /// whose red is 0.2 and 0.6 give 0.4. With none, the default BBColor4 is returned.
        /// </summary>
        internal BBColor4 GetMeanDiffuseColor(uint pPositionIndex)
        {
            BBColor4 lResult = default(BBColor4);
            BBColor4 lSum = default(BBColor4);
            var lFaceSet = GetLocalDiffuseColorIndices(pPositionIndex);
            // The list holds color indices, not face indices; sorting only fixes the order of the
            // summation.
            lFaceSet.Sort();
            int lCount = lFaceSet.Count;
            for (int lIndex = 0; lIndex < lCount; lIndex++)
            {
                uint lFaceIndex = lFaceSet[lIndex];
                lSum = lSum + cU3DBlock.DiffuseColors[lFaceIndex];
            }
            // Guards the division, so an empty list returns the default value.
            if (lCount > 0)
            {
                lResult.Red = lSum.Red/lCount;
                lResult.Green = lSum.Green/lCount;
                lResult.Blue = lSum.Blue/lCount;
                lResult.Alpha = lSum.Alpha/lCount;
            }
            return lResult;
        }

        /// <summary>
        /// Same averaging as the diffuse mean, over distinct specular colors at the position.
        /// </summary>
        internal BBColor4 GetMeanSpecularColor(uint pPositionIndex)
        {
            BBColor4 lResult = default(BBColor4);
            BBColor4 lSum = default(BBColor4);
            var lFaceSet = GetLocalSpecularColorIndices(pPositionIndex);
            lFaceSet.Sort();
            int lCount = lFaceSet.Count;
            for (int lIndex = 0; lIndex < lCount; lIndex++)
            {
                lSum = lSum + cU3DBlock.SpecularColors[lFaceSet[(int) lIndex]];
            }
            if (lCount > 0)
            {
                lResult.Red = lSum.Red/lCount;
                lResult.Green = lSum.Green/lCount;
                lResult.Blue = lSum.Blue/lCount;
                lResult.Alpha = lSum.Alpha/lCount;
            }
            return lResult;
        }

        /// <summary>
        /// Averages S, T, U and V over distinct texture coordinates of layer 0 at the position, or
        /// returns a new U3DTextureCoord when there are none.
        /// </summary>
        internal U3DTextureCoord GetMeanTexCoord(uint pPositionIndex)
        {
            var lResult = new U3DTextureCoord();

            var lSum = new U3DTextureCoord();
            // Always layer 0, so the prediction ignores other layers.
            var lFaceSet = GetLocalTexCoordIndices(0, pPositionIndex);

            int lCount = lFaceSet.Count;
            for (int lIndex = 0; lIndex < lCount; lIndex++)
            {
                uint lFaceIndex = lFaceSet[lIndex];
                var lTextCoord = cU3DBlock.TextureCoords[lFaceIndex];
                lSum = lSum + lTextCoord;
            }
            if (lCount > 0)
            {
                lResult.S = lSum.S/lCount;
                lResult.T = lSum.T/lCount;
                lResult.U = lSum.U/lCount;
                lResult.V = lSum.V/lCount;
            }
            return lResult;
        }
    }
}
