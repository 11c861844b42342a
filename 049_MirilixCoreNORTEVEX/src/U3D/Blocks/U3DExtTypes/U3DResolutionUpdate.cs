using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    ///<summary>
    ///U3DResolutionUpdate
    ///</summary>
    public class U3DResolutionUpdate
    {
        #region enums, lookups, and pseudo properties

        /// <summary>
        /// Bit flags read per new face and per attribute. A set bit copies that corner's value from
        /// the value the most recent new face stored on the block (the PreviousSplit…,
        /// PreviousUpdate… and PreviousThird… members), and nothing more is read for it. A clear
        /// bit means a type byte and, for Local or Global, an index follow. Example: a value of 5
        /// copies the old-corner and third-corner values and reads only the new-corner value.
        /// </summary>
        [Flags]
        private enum NewFaceInfoFlags : byte
        {
            /// <summary>
            /// Zero: nothing is copied, so all three corner values are read from the stream.
            /// </summary>
            AllRead = 0x0,
            SplitPrevious = 0x1,
            NewPrevious = 0x2,
            ThirdVertex = 0x4
        }

        /// <summary>
        /// Value of the keep/change byte read for each attribute of a moved face. Only Change is
        /// compared against, so any other byte, Keep included, leaves that attribute as it is and
        /// adds no face update.
        /// </summary>
        private enum MoveFaceKeepChangeEnum : byte
        {
            Change = 1,
            Keep = 2
        }

        /// <summary>
        /// Per-new-face record of the duplication flags and index types that Initialize read. It is
        /// keyed by face object in _faceFileFlagsLookup so that Write can emit exactly the same
        /// choices. The texture arrays hold one entry per texture layer of the face's shading.
        /// </summary>
        private class NewFaceFileFlags
        {
            /// <summary>
            /// Duplication flags for the diffuse corners. The three type fields after it are only
            /// read, and only meaningful, for corners whose bit is clear.
            /// </summary>
            public NewFaceInfoFlags DiffuseDupFlags;

            public IndexTypeEnum SplitPreviousDiffuseColorType;
            public IndexTypeEnum NewPreviousDiffuseColorType;
            public IndexTypeEnum ThirdVertexDiffuseColorType;

            public NewFaceInfoFlags SpecularDupFlags;

            public IndexTypeEnum SplitPreviousSpecularColorType;
            public IndexTypeEnum NewPreviousSpecularColorType;
            public IndexTypeEnum ThirdVertexSpecularColorType;

            /// <summary>
            /// Per-layer counterparts of the diffuse and specular fields. They are allocated to the
            /// face's texture layer count when the new face's texture data is decoded.
            /// </summary>
            public NewFaceInfoFlags[] TexCoordDupFlags;

            public IndexTypeEnum[] SplitPreviousTexCoordColorType;
            public IndexTypeEnum[] NewPreviousTexCoordColorType;
            public IndexTypeEnum[] ThirdVertexTexCoordColorType;
        }

        #endregion

        #region private variables

        private static readonly BBColor4 BLACK = new BBColor4(0, 0, 0);

        /// <summary>
        /// Block whose compressed stream is read or written and whose mesh data, face sets and
        /// counts the update reads and changes. Initialize replaces the value the constructor set.
        /// </summary>
        U3DBlockCLODMeshProgressiveContinuation m_oBlock;

        /// <summary>
        /// One byte per face in the split position's face set, in the order that set has after
        /// sorting with the block's ReverseComparer. A nonzero byte moves the face to the new
        /// position. Write re-emits these bytes by index, so the visiting order must be the same.
        /// </summary>
        internal List<byte> StayOrMoveList = new List<byte>();

        /// <summary>
        /// Index of the existing position being split. The new position is coded as a difference
        /// from it, and faces around it may move to the new position.
        /// </summary>
        internal UInt32 NewSplitPositionIndex;
        /// <summary>
        /// Position data for each new face in the order read, kept so Write can re-emit it in that
        /// order.
        /// </summary>
        internal U3DNewFacePositionInfo[] NewFacePositionInfo;
        /// <summary>
        /// Number of new faces added by this update. They occupy BaseFaces from
        /// CurrentMeshDesc.FaceCount onward.
        /// </summary>
        public Int32 NewFaceCount;
        /// <summary>
        /// Normals appended so far by this update. Initialize uses it to place new normals after
        /// CurrentMeshDesc.NormalCount and to make local normal codewords relative to the current
        /// position's batch.
        /// </summary>
        public Int32 NewNormalCount;
        /// <summary>
        /// Counts of new diffuse colors, specular colors and texture coordinates in this update.
        /// Each group of new values is stored right after the mesh's current count for that kind.
        /// </summary>
        public Int32 NewDiffuseColorCount;
        public Int32 NewSpecularColorCount;
        public Int32 NewTextureCoordCount;
        /// <summary>
        /// Changes to existing faces in the order read. For each moved face there is a Position
        /// entry followed by any Diffuse, Specular and per-layer texture entries. After all moved
        /// faces come the Normal entries for existing faces. Write walks the list with a single
        /// running index, so it depends on this exact order.
        /// </summary>
        public List<U3DFaceUpdate> FaceUpdates;
        
        /// <summary>
        /// Maps each new face object to the flags read for it. Dictionary.Add throws if the same
        /// face object is added twice.
        /// </summary>
        private Dictionary<U3DBaseFace, NewFaceFileFlags> _faceFileFlagsLookup = new Dictionary<U3DBaseFace, NewFaceFileFlags>();

        /// <summary>
        /// Raw normal differences read for each position of the new position's set. There is one
        /// list per position, in the order the positions were visited, so Write can emit the
        /// quantized values unchanged.
        /// </summary>
        private List<List<NormalDiff>> newPositionSetLocalNormalDiffs = new List<List<NormalDiff>>();

        /// <summary>
        /// Quantized normal difference as read. Bits 0, 1 and 2 of the sign byte negate X, Y and Z,
        /// and the three unsigned magnitudes are stored alongside it.
        /// </summary>
        private class NormalDiff
        {
            public readonly Byte Sign;
            public readonly UInt32 MagX, MagY, MagZ;

            public NormalDiff(Byte sign, UInt32 magX, UInt32 magY, UInt32 magZ)
            {
                Sign = sign;
                MagX = magX;
                MagY = magY;
                MagZ = magZ;
            }
        }

        #endregion

        /// <summary>
        /// Binds the update to its block. Initialize must still run before Write, since Write reads
        /// state that only Initialize fills.
        /// </summary>
        internal U3DResolutionUpdate(U3DBlockCLODMeshProgressiveContinuation block)
        {
            m_oBlock = block;
        }

        /// <summary>
        /// Reads one resolution update in stream order and applies it: split index, new colors and
        /// texture coordinates, new faces, stay/move bytes, attribute changes of moved faces,
        /// attributes of new faces, face-set changes, the new position and, when coded, normals.
        /// pSplitPositionCount is the current split position count and is also the index the new
        /// position receives. Every read goes through an adaptive context, so the reads must happen
        /// in exactly this order.
        /// </summary>
        public void Initialize(U3DBlockCLODMeshProgressiveContinuation pU3DBlock, UInt32 pSplitPositionCount)
        {
            m_oBlock = pU3DBlock;
            FaceUpdates = new List<U3DFaceUpdate>();
            // With no split positions yet, the index is a plain 32-bit read. Otherwise it is read
            // with the static compressed code, using the current count as its range.
            if (pSplitPositionCount == 0)
            {
                NewSplitPositionIndex = pU3DBlock.ReadU32();
            }
            else
            {
                NewSplitPositionIndex = pU3DBlock.ReadCompressedStaticU32(pSplitPositionCount);
            }
            // Only the capacity of the position array is checked. An index past it throws
            // InvalidDataException before any mesh data is changed.
            if (NewSplitPositionIndex >= pU3DBlock.MeshData.Positions.Length)
            {
                throw new InvalidDataException("Split position index is out of range.");
            }
            // FaceSet holds one list of face indices per position and may be shorter than the
            // position array. It is padded with empty lists until the split index is valid.
            while (pU3DBlock.FaceSet.Count <= NewSplitPositionIndex)
            {
                pU3DBlock.FaceSet.Add(new List<UInt32>());
            }
            List<UInt32> faceSetForSplit = pU3DBlock.FaceSet[(int)NewSplitPositionIndex];
            // Sorted in place with the block's ReverseComparer, so the stay/move loop, the
            // StayOrMoveList entries and Write all visit these faces in the same order.
            faceSetForSplit.Sort(pU3DBlock.ReverseComparer);
            List<UInt32> positionSetForSplit = GetPositionSet(faceSetForSplit);
            // What remains are the split position's neighbors: every corner position of its faces
            // except the split position itself.
            positionSetForSplit.Remove(NewSplitPositionIndex);
            // New diffuse colors are coded as differences from the average of the distinct diffuse
            // colors already used at the split position's corners.
            NewDiffuseColorCount = pU3DBlock.ReadCompressedU16(U3DContexts.cNewDiffuseColorsCount);
            if (NewDiffuseColorCount > 0)
            {
                BBColor4 diffusePredictor = GetDiffusePredictor(NewSplitPositionIndex);
                float diffuseColorInverseQuant = pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.DiffuseColorInverseQuant;
                for (UInt32 i = 0; i < NewDiffuseColorCount; i++)
                {
                    // New colors are stored at DiffuseColors[current count + i]. The array is
                    // indexed directly, so it must already have room for them.
                    pU3DBlock.MeshData.DiffuseColors[(int)pU3DBlock.CurrentMeshDesc.DiffuseColorCount + (int)i] = U3DColor.ReadRGBA(pU3DBlock, diffusePredictor, diffuseColorInverseQuant, U3DContexts.cDiffuseColorSign, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                }
            }
            // Specular colors use the same scheme with their own predictor, inverse quantization
            // and sign context. The magnitude contexts are shared with the diffuse colors.
            NewSpecularColorCount = pU3DBlock.ReadCompressedU16(U3DContexts.cNewSpecularColorsCount);
            if (NewSpecularColorCount > 0)
            {
                BBColor4 specularPredictor = GetSpecularPredictor(NewSplitPositionIndex);
                float specularColorInverseQuant = pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.SpecularColorInverseQuant;
                for (UInt32 i = 0; i < NewSpecularColorCount; i++)
                {
                    pU3DBlock.MeshData.SpecularColors[(int)pU3DBlock.CurrentMeshDesc.SpecularColorCount + (int)i] = U3DColor.ReadRGBA(pU3DBlock, specularPredictor, specularColorInverseQuant, U3DContexts.cSpecularColorSign, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                }
            }
            NewTextureCoordCount = pU3DBlock.ReadCompressedU16(U3DContexts.cNewTexCoordsCount);
            if (NewTextureCoordCount > 0)
            {
                // The texture predictor averages layer 0 coordinates only, yet every new texture
                // coordinate read here uses it.
                U3DTextureCoord textureCoordPredictor = GetTextureCoordPredictor(NewSplitPositionIndex);
                float textureCoordInverseQuant = pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.TextureCoordInverseQuant;
                for (UInt32 i = 0; i < NewTextureCoordCount; i++)
                {
                    pU3DBlock.MeshData.TextureCoords[(int)pU3DBlock.CurrentMeshDesc.TextureCoordCount + (int)i] = new U3DTextureCoord(pU3DBlock, textureCoordPredictor, textureCoordInverseQuant, U3DContexts.cTexCoordSign, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                }
            }
            // The new face count is read with the cMotionSignTime context, which is also the
            // context Write uses to emit it.
            UInt32 newFaceCount = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            // The count must fit in the unused tail of BaseFaces. The subtraction is done in long,
            // so a face count larger than the array gives a negative limit instead of a wrapped
            // one. Example: 100 slots and 96 current faces allow at most 4 new faces.
            if (newFaceCount > pU3DBlock.MeshData.BaseFaces.Length - (long)pU3DBlock.CurrentMeshDesc.FaceCount)
            {
                throw new InvalidDataException("New face count exceeds the face capacity of the mesh.");
            }
            NewFaceCount = (Int32)newFaceCount;
            NewFacePositionInfo = new U3DNewFacePositionInfo[NewFaceCount];
            // faceSetAdditions and facePositionSet start empty and are handed to every
            // U3DNewFacePositionInfo below. The stay/move context choice later reads whatever they
            // then contain.
            List<UInt32> faceSetAdditions = new List<UInt32>();
            List<UInt32> facePositionSet = new List<UInt32>();
            for (int i = 0; i < NewFaceCount; i++)
            {
                U3DNewFacePositionInfo newFacePositionInfo = new U3DNewFacePositionInfo(pU3DBlock, pSplitPositionCount, NewSplitPositionIndex, positionSetForSplit, faceSetAdditions, facePositionSet);
                NewFacePositionInfo[i] = newFacePositionInfo;
                // Each new face is built from its position info and stored right after the current
                // faces, so face index FaceCount + i is the i-th new face.
                pU3DBlock.MeshData.BaseFaces[pU3DBlock.CurrentMeshDesc.FaceCount + i] = new U3DBaseFace(newFacePositionInfo);
            }
            // faceSetRemovals collects the faces that move. movedFacePositionSet and
            // stayedFacePositionSet collect the corner positions of faces already decided, minus
            // the split position, and they steer the context for later faces in the loop.
            List<UInt32> faceSetRemovals = new List<UInt32>();
            List<UInt32> movedFacePositionSet = new List<UInt32>();
            List<UInt32> stayedFacePositionSet = new List<UInt32>();
            for (int i = 0; i < faceSetForSplit.Count; i++)
            {
                UInt32 faceIndex = faceSetForSplit[i];
                U3DBaseFace baseFace = pU3DBlock.MeshData.BaseFaces[(int)faceIndex];
                // The context for each stay/move byte comes from the face's neighborhood. With the
                // split at corner k, corners k+1 and k+2 (wrapping) are looked up first in
                // facePositionSet and then in faceSetAdditions. If that gives nothing, a corner
                // already in the moved set decides, then one in the stayed set. Example: corners
                // (S, a, b) with a in facePositionSet give cMotionSignTime, while b alone in
                // facePositionSet gives cMotionDiffTime.
                U3DContexts positionContext = U3DContexts.uAMPPredictNoGuess;
                if (NewSplitPositionIndex == baseFace.CornerInfoArr[0].PositionIndex)
                {
                    if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                    else if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                }
                else if (NewSplitPositionIndex == baseFace.CornerInfoArr[1].PositionIndex)
                {
                    if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                    else if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                }
                else if (NewSplitPositionIndex == baseFace.CornerInfoArr[2].PositionIndex)
                {
                    if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                    else if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                }
                // These fallbacks apply only while no earlier rule has matched. A corner in the
                // moved set wins over corners in the stayed set because the moved checks come
                // first.
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < movedFacePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                    positionContext = U3DContexts.cMotionSignDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < movedFacePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                    positionContext = U3DContexts.cMotionSignDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < movedFacePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                    positionContext = U3DContexts.cMotionSignDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < stayedFacePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                    positionContext = U3DContexts.cMotionDiffDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < stayedFacePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                    positionContext = U3DContexts.cMotionDiffDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < stayedFacePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                    positionContext = U3DContexts.cMotionDiffDisplacement;
                // The chosen context value is offset by 15 to select the context actually used for
                // the byte. Write applies the same offset.
                byte stayed = pU3DBlock.ReadCompressedU8((U3DContexts)(15 + (int)positionContext));
                // Recorded in visiting order so that Write can re-emit the byte for the same face.
                StayOrMoveList.Add(stayed);
                // A nonzero byte marks the face as moving to the new position. Its corner
                // positions join the moved set, which changes the context of faces later in the
                // loop. The Contains checks keep each entry only once.
                if (stayed > 0)
                {
                    if (!faceSetRemovals.Contains(faceIndex))
                    {
                        faceSetRemovals.Add(faceIndex);
                    }
                    if (!movedFacePositionSet.Contains(baseFace.CornerInfoArr[0].PositionIndex))
                    {
                        movedFacePositionSet.Add(baseFace.CornerInfoArr[0].PositionIndex);
                    }
                    if (!movedFacePositionSet.Contains(baseFace.CornerInfoArr[1].PositionIndex))
                    {
                        movedFacePositionSet.Add(baseFace.CornerInfoArr[1].PositionIndex);
                    }
                    if (!movedFacePositionSet.Contains(baseFace.CornerInfoArr[2].PositionIndex))
                    {
                        movedFacePositionSet.Add(baseFace.CornerInfoArr[2].PositionIndex);
                    }
                    // Every face in this loop shares the split position, so it is removed to keep
                    // it from matching the fallback checks of later faces.
                    movedFacePositionSet.Remove(NewSplitPositionIndex);
                }
                else
                {
                    // A zero byte keeps the face at the split position, and its corners join the
                    // stayed set instead.
                    if (!stayedFacePositionSet.Contains(baseFace.CornerInfoArr[0].PositionIndex))
                    {
                        stayedFacePositionSet.Add(baseFace.CornerInfoArr[0].PositionIndex);
                    }
                    if (!stayedFacePositionSet.Contains(baseFace.CornerInfoArr[1].PositionIndex))
                    {
                        stayedFacePositionSet.Add(baseFace.CornerInfoArr[1].PositionIndex);
                    }
                    if (!stayedFacePositionSet.Contains(baseFace.CornerInfoArr[2].PositionIndex))
                    {
                        stayedFacePositionSet.Add(baseFace.CornerInfoArr[2].PositionIndex);
                    }
                    stayedFacePositionSet.Remove(NewSplitPositionIndex);
                }
            }
            // Moved faces are handled in sorted order, and Write sorts the same way, so the face
            // updates below line up with Write's running index.
            faceSetRemovals.Sort(pU3DBlock.ReverseComparer);
            for (int i = 0; i < faceSetRemovals.Count; i++)
            {
                UInt32 faceIndex = faceSetRemovals[i];
                U3DBaseFace baseFace = pU3DBlock.MeshData.BaseFaces[(int)faceIndex];
                // Finds the corner that holds the split position; all face updates for this face
                // refer to that corner. The default of 3 remains only if no corner matches.
                UInt32 oldCornerIndex = 3;
                if (baseFace.CornerInfoArr[0].PositionIndex == NewSplitPositionIndex)
                    oldCornerIndex = 0;
                else if (baseFace.CornerInfoArr[1].PositionIndex == NewSplitPositionIndex)
                    oldCornerIndex = 1;
                else if (baseFace.CornerInfoArr[2].PositionIndex == NewSplitPositionIndex)
                    oldCornerIndex = 2;
                // The corner's position is not changed here. The update records the new position
                // index as IncrValue and the split index as DecrValue, so the face keeps holding
                // the split index while this update is decoded.
                U3DFaceUpdate faceUpdate = new U3DFaceUpdate();
                faceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Position;
                faceUpdate.FaceIndex = faceIndex;
                faceUpdate.CornerIndex = oldCornerIndex;
                faceUpdate.IncrValue = pSplitPositionCount;
                faceUpdate.DecrValue = NewSplitPositionIndex;
                FaceUpdates.Add(faceUpdate);
                // Which attribute changes are read for a moved face depends on its shading
                // description: diffuse and specular only when their flags are set, and one texture
                // entry per texture layer.
                UInt32 shadingIndex = pU3DBlock.MeshData.BaseFaces[(int)faceIndex].ShadingID;
                U3DShadingDescription shadingDescription = pU3DBlock.CLODMesh.MeshDescription.ShadingDescriptions[(int)shadingIndex];
                if ((shadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) > 0)
                {
                    // A Change byte is followed by a type byte and an index whose meaning depends
                    // on that type. Any other byte leaves the diffuse index untouched and adds no
                    // update.
                    if (pU3DBlock.ReadCompressedU8(U3DContexts.cDiffuseKeepChange) == (byte)MoveFaceKeepChangeEnum.Change)
                    {
                        // The type byte is cast straight to IndexTypeEnum. A value matching none
                        // of the three cases still adds an update, with IncrValue left at 0.
                        IndexTypeEnum changeType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cDiffuseChangeType);
                        UInt32 incrValue = 0;
                        UInt32 decrValue = 0;
                        UInt32 changeValue = 0;
                        switch (changeType)
                        {
                            case IndexTypeEnum.New:
                                {
                                    // New: the value counts from the first color added in this
                                    // update. Example: with 10 current diffuse colors, a value of
                                    // 1 gives index 11, the second color read above.
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexNew);
                                    incrValue = changeValue + pU3DBlock.CurrentMeshDesc.DiffuseColorCount;
                                    break;
                                }
                            case IndexTypeEnum.Local:
                                {
                                    // Local: the value indexes the distinct diffuse colors at the
                                    // split position's corners, sorted with ReverseComparer. Write
                                    // inverts this with IndexOf on a list sorted the same way. A
                                    // value past the end of the list throws.
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexLocal);
                                    List<UInt32> colorSet = GetDiffuseColorSet(NewSplitPositionIndex);
                                    colorSet.Sort(pU3DBlock.ReverseComparer);
                                    incrValue = colorSet[(int)changeValue];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    // Global: the value is the diffuse color index itself.
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexGlobal);
                                    incrValue = changeValue;
                                    break;
                                }
                        }
                        // DecrValue holds the corner's current diffuse index, and IncrValue holds
                        // the index it changes to.
                        decrValue = pU3DBlock.MeshData.BaseFaces[(int)faceIndex].CornerInfoArr[(int)oldCornerIndex].DiffuseColorIndex;
                        U3DFaceUpdate diffuseUpdate = new U3DFaceUpdate();
                        diffuseUpdate.ChangeType = changeType;
                        diffuseUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse;
                        diffuseUpdate.FaceIndex = faceIndex;
                        diffuseUpdate.CornerIndex = oldCornerIndex;
                        diffuseUpdate.IncrValue = incrValue;
                        diffuseUpdate.DecrValue = decrValue;
                        FaceUpdates.Add(diffuseUpdate);
                    }
                }
                if ((shadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Specular) > 0)
                {
                    // Specular changes follow the diffuse scheme with their own contexts, the
                    // specular color set and the specular count.
                    if (pU3DBlock.ReadCompressedU8(U3DContexts.cSpecularKeepChange) == (byte)MoveFaceKeepChangeEnum.Change)
                    {
                        IndexTypeEnum changeType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cSpecularChangeType);
                        UInt32 incrValue = 0;
                        UInt32 decrValue = 0;
                        UInt32 changeValue = 0;
                        switch (changeType)
                        {
                            case IndexTypeEnum.New:
                                {
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cSpecularChangeIndexNew);
                                    incrValue = changeValue + pU3DBlock.CurrentMeshDesc.SpecularColorCount;
                                    break;
                                }
                            case IndexTypeEnum.Local:
                                {
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cSpecularChangeIndexLocal);
                                    List<UInt32> colorSet = GetSpecularColorSet(NewSplitPositionIndex);
                                    colorSet.Sort(pU3DBlock.ReverseComparer);
                                    incrValue = colorSet[(int)changeValue];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    // The Global specular index is read straight into IncrValue.
                                    incrValue = pU3DBlock.ReadCompressedU32(U3DContexts.cSpecularChangeIndexGlobal);
                                    break;
                                }
                        }
                        decrValue = pU3DBlock.MeshData.BaseFaces[(int)faceIndex].CornerInfoArr[(int)oldCornerIndex].SpecularColorIndex;
                        U3DFaceUpdate specularUpdate = new U3DFaceUpdate();
                        specularUpdate.ChangeType = changeType;
                        specularUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular;
                        specularUpdate.FaceIndex = faceIndex;
                        specularUpdate.CornerIndex = oldCornerIndex;
                        specularUpdate.IncrValue = incrValue;
                        specularUpdate.DecrValue = decrValue;
                        FaceUpdates.Add(specularUpdate);
                    }
                }
                // One keep/change byte is read per texture layer of the shading, including layers
                // that follow a kept one.
                int texCoordDimensions = shadingDescription.TextureCoordDimensions.Count;
                for (int j = 0; j < texCoordDimensions; j++)
                {
                    if (pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordKeepChange) == (byte)MoveFaceKeepChangeEnum.Change)
                    {
                        IndexTypeEnum changeType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordChangeType);
                        UInt32 incrValue = 0;
                        UInt32 decrValue = 0;
                        UInt32 changeValue = 0;
                        switch (changeType)
                        {
                            case IndexTypeEnum.New:
                                {
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordChangeIndexNew);
                                    incrValue = changeValue + pU3DBlock.CurrentMeshDesc.TextureCoordCount;
                                    break;
                                }
                            case IndexTypeEnum.Local:
                                {
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordChangeIndexLocal);
                                    List<UInt32> texCoordSet = GetTextureCoordSet(j, NewSplitPositionIndex);
                                    texCoordSet.Sort(pU3DBlock.ReverseComparer);
                                    incrValue = texCoordSet[(int)changeValue];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    changeValue = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordChangeIndexGlobal);
                                    incrValue = changeValue;
                                    break;
                                }
                        }
                        // Reading TextureCoordIndex[j] requires the moved face's corner to already
                        // carry at least j + 1 layer entries.
                        decrValue = pU3DBlock.MeshData.BaseFaces[(int)faceIndex].CornerInfoArr[(int)oldCornerIndex].TextureCoordIndex[j];
                        U3DFaceUpdate texCoordUpdate = new U3DFaceUpdate();
                        texCoordUpdate.ChangeType = changeType;
                        // Texture changes are tagged with attribute value 5 + j for layer j. Write
                        // compares against the same value to recognize that layer's change.
                        texCoordUpdate.Attribute = (U3DFaceUpdate.U3DFaceUpdateAttributeType)(5 + j);
                        texCoordUpdate.FaceIndex = faceIndex;
                        texCoordUpdate.CornerIndex = oldCornerIndex;
                        texCoordUpdate.IncrValue = incrValue;
                        texCoordUpdate.DecrValue = decrValue;
                        FaceUpdates.Add(texCoordUpdate);
                    }
                }
            }
            // Second pass over the new faces, this time reading their corner attributes. It runs
            // after the moved-face changes so the stream order matches Write.
            for (int i = 0; i < NewFaceCount; i++)
            {
                UInt32 oldCornerIndex = 3;
                UInt32 thirdCornerIndex = 3;
                UInt32 newCornerIndex = 3;
                UInt32 thirdCornerPosition = 3;
                U3DBaseFace newBaseFace = pU3DBlock.MeshData.BaseFaces[pU3DBlock.CurrentMeshDesc.FaceCount + i];
                // A fresh flags record for each new face. It is filled below and reused by Write
                // through the lookup.
                NewFaceFileFlags flags = new NewFaceFileFlags();
                _faceFileFlagsLookup.Add(newBaseFace, flags);
                // Corner roles for a new face: the new corner holds the new position index
                // (pSplitPositionCount), the old corner holds the split index, and the third
                // corner is the remaining one.
                if (pSplitPositionCount == newBaseFace.CornerInfoArr[0].PositionIndex)
                {
                    newCornerIndex = 0;
                    if (NewSplitPositionIndex == newBaseFace.CornerInfoArr[1].PositionIndex)
                    {
                        oldCornerIndex = 1;
                        thirdCornerIndex = 2;
                    }
                    else
                    {
                        oldCornerIndex = 2;
                        thirdCornerIndex = 1;
                        // The other corner order is still decoded; the silent log message only
                        // records that it occurred.
                        Logging.MsgSilent("Expected third corner == 2");
                    }
                }
                else if (pSplitPositionCount == newBaseFace.CornerInfoArr[1].PositionIndex)
                {
                    newCornerIndex = 1;
                    if (NewSplitPositionIndex == newBaseFace.CornerInfoArr[0].PositionIndex)
                    {
                        oldCornerIndex = 0;
                        thirdCornerIndex = 2;
                    }
                    else
                    {
                        oldCornerIndex = 2;
                        thirdCornerIndex = 0;
                        Logging.MsgSilent("Expected third corner == 2");
                    }
                }
                else
                {
                    // When neither corner 0 nor corner 1 holds the new position, corner 2 is taken
                    // as the new corner without a check. The log message is emitted on every path
                    // through this branch.
                    newCornerIndex = 2;
                    if (NewSplitPositionIndex == newBaseFace.CornerInfoArr[1].PositionIndex)
                    {
                        oldCornerIndex = 1;
                        thirdCornerIndex = 0;
                    }
                    else
                    {
                        oldCornerIndex = 0;
                        thirdCornerIndex = 1;
                    }
                    Logging.MsgSilent("Expected third corner == 2");
                }
                // The third corner's own position selects the attribute set for its local indices;
                // the other two corners use the split position's set.
                thirdCornerPosition = newBaseFace.CornerInfoArr[(int)thirdCornerIndex].PositionIndex;
                // Diffuse corner data is read for every new face whenever the mesh description
                // declares diffuse colors, regardless of the face's shading flags. The moved-face
                // changes above are gated differently.
                if (pU3DBlock.CLODMesh.MeshDescription.DiffuseColorCount > 0)
                {
                    UInt32 existingDiffuseColorIndex = 0;
                    UInt32 splitDiffuseColorIndex = 0;
                    UInt32 thirdDiffuseColorIndex = 0;
                    NewFaceFileFlags faceFileFlags = _faceFileFlagsLookup[newBaseFace];
                    // The duplication flags come first and decide which of the three corner reads
                    // below take place.
                    faceFileFlags.DiffuseDupFlags = (NewFaceInfoFlags)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);
                    NewFaceInfoFlags diffuseDupFlags = faceFileFlags.DiffuseDupFlags;

                    // Local indices for the old and new corners both refer to this set: the
                    // distinct diffuse indices at the split position's corners, sorted with
                    // ReverseComparer. It is built before any new face has joined a face set.
                    List<UInt32> colorSet = GetDiffuseColorSet(NewSplitPositionIndex);
                    colorSet.Sort(pU3DBlock.ReverseComparer);
                    if ((diffuseDupFlags & NewFaceInfoFlags.SplitPrevious) != NewFaceInfoFlags.SplitPrevious)
                    {
                        faceFileFlags.SplitPreviousDiffuseColorType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);
                        switch (faceFileFlags.SplitPreviousDiffuseColorType)
                        {
                            case IndexTypeEnum.Local:
                                // splitDiffuseColorIndex briefly holds the local index here; the
                                // next step assigns its own value.
                                splitDiffuseColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                existingDiffuseColorIndex = colorSet[(int)splitDiffuseColorIndex];
                                break;
                            case IndexTypeEnum.Global:
                                existingDiffuseColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // With the flag set, the old corner reuses the old-corner value the
                        // previous new face stored on the block.
                        existingDiffuseColorIndex = pU3DBlock.PreviousSplitDiffColor;
                    }
                    // The new corner follows the same pattern and reuses PreviousUpdateDiffColor
                    // when its flag is set.
                    if ((diffuseDupFlags & NewFaceInfoFlags.NewPrevious) != NewFaceInfoFlags.NewPrevious)
                    {
                        faceFileFlags.NewPreviousDiffuseColorType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);
                        switch (faceFileFlags.NewPreviousDiffuseColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    UInt32 previousDiffuseColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                    splitDiffuseColorIndex = colorSet[(int)previousDiffuseColorIndex];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                splitDiffuseColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        splitDiffuseColorIndex = pU3DBlock.PreviousUpdateDiffColor;
                    }
                    // The third corner takes local indices from the set around its own position,
                    // so that set is built only when a value is actually read for it.
                    if ((diffuseDupFlags & NewFaceInfoFlags.ThirdVertex) != NewFaceInfoFlags.ThirdVertex)
                    {
                        List<UInt32> thirdColorSet = GetDiffuseColorSet(thirdCornerPosition);
                        thirdColorSet.Sort(pU3DBlock.ReverseComparer);
                        faceFileFlags.ThirdVertexDiffuseColorType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);
                        switch (faceFileFlags.ThirdVertexDiffuseColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    UInt32 thirdIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                    thirdDiffuseColorIndex = thirdColorSet[(int)thirdIndex];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                thirdDiffuseColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        thirdDiffuseColorIndex = pU3DBlock.PreviousThirdDiffColor;
                    }
                    // Each corner role receives its value. The block's three previous values are
                    // then replaced, so the next new face can copy them through its duplication
                    // flags.
                    newBaseFace.CornerInfoArr[(int)oldCornerIndex].DiffuseColorIndex = existingDiffuseColorIndex;
                    newBaseFace.CornerInfoArr[(int)newCornerIndex].DiffuseColorIndex = splitDiffuseColorIndex;
                    newBaseFace.CornerInfoArr[(int)thirdCornerIndex].DiffuseColorIndex = thirdDiffuseColorIndex;
                    pU3DBlock.PreviousSplitDiffColor = existingDiffuseColorIndex;
                    pU3DBlock.PreviousUpdateDiffColor = splitDiffuseColorIndex;
                    pU3DBlock.PreviousThirdDiffColor = thirdDiffuseColorIndex;
                }
                // Specular corner data mirrors the diffuse case. It is gated by the mesh
                // description's specular color count and uses PreviousSplitSpecColor,
                // PreviousUpdateSpecColor and PreviousThirdSpecColor.
                if (pU3DBlock.CLODMesh.MeshDescription.SpecularColorCount > 0)
                {
                    UInt32 existingSpecularColorIndex = 0;
                    UInt32 splitSpecularColorIndex = 0;
                    UInt32 thirdSpecularColorIndex = 0;
                    NewFaceFileFlags faceFileFlags = _faceFileFlagsLookup[newBaseFace];
                    faceFileFlags.SpecularDupFlags = (NewFaceInfoFlags)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);
                    NewFaceInfoFlags specularDupFlags = faceFileFlags.SpecularDupFlags;
                    List<uint> colorSet = GetSpecularColorSet(NewSplitPositionIndex);
                    colorSet.Sort(pU3DBlock.ReverseComparer);
                    if ((specularDupFlags & NewFaceInfoFlags.SplitPrevious) != NewFaceInfoFlags.SplitPrevious)
                    {
                        faceFileFlags.SplitPreviousSpecularColorType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);
                        switch (faceFileFlags.SplitPreviousSpecularColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    UInt32 previousSpecularColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                    existingSpecularColorIndex = colorSet[(int)previousSpecularColorIndex];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                existingSpecularColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        existingSpecularColorIndex = pU3DBlock.PreviousSplitSpecColor;
                    }
                    if ((specularDupFlags & NewFaceInfoFlags.NewPrevious) != NewFaceInfoFlags.NewPrevious)
                    {
                        faceFileFlags.NewPreviousSpecularColorType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);
                        switch (faceFileFlags.NewPreviousSpecularColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    UInt32 previousSpecularColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                    splitSpecularColorIndex = colorSet[(int)previousSpecularColorIndex];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                splitSpecularColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        splitSpecularColorIndex = pU3DBlock.PreviousUpdateSpecColor;
                    }
                    if ((specularDupFlags & NewFaceInfoFlags.ThirdVertex) != NewFaceInfoFlags.ThirdVertex)
                    {
                        List<uint> thirdColorSet = GetSpecularColorSet(thirdCornerPosition);
                        thirdColorSet.Sort(pU3DBlock.ReverseComparer);
                        faceFileFlags.ThirdVertexSpecularColorType = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);
                        switch (faceFileFlags.ThirdVertexSpecularColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    UInt32 thirdIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                    thirdSpecularColorIndex = thirdColorSet[(int)thirdIndex];
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                thirdSpecularColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        thirdSpecularColorIndex = pU3DBlock.PreviousThirdSpecColor;
                    }
                    newBaseFace.CornerInfoArr[(int)oldCornerIndex].SpecularColorIndex = existingSpecularColorIndex;
                    newBaseFace.CornerInfoArr[(int)newCornerIndex].SpecularColorIndex = splitSpecularColorIndex;
                    newBaseFace.CornerInfoArr[(int)thirdCornerIndex].SpecularColorIndex = thirdSpecularColorIndex;
                    pU3DBlock.PreviousSplitSpecColor = existingSpecularColorIndex;
                    pU3DBlock.PreviousUpdateSpecColor = splitSpecularColorIndex;
                    pU3DBlock.PreviousThirdSpecColor = thirdSpecularColorIndex;
                }
                {
                    // Texture data is read for every layer of the new face's own shading. The
                    // per-layer arrays in the flags record are sized to that layer count before
                    // the loop.
                    int texCoordDimensions = pU3DBlock.CLODMesh.MeshDescription.ShadingDescriptions[(int)newBaseFace.ShadingID].TextureCoordDimensions.Count;
                    NewFaceFileFlags faceFileFlags = _faceFileFlagsLookup[newBaseFace];
                    faceFileFlags.TexCoordDupFlags = new NewFaceInfoFlags[texCoordDimensions];
                    faceFileFlags.SplitPreviousTexCoordColorType = new IndexTypeEnum[texCoordDimensions];
                    faceFileFlags.NewPreviousTexCoordColorType = new IndexTypeEnum[texCoordDimensions];
                    faceFileFlags.ThirdVertexTexCoordColorType = new IndexTypeEnum[texCoordDimensions];
                    for (int j = 0; j < texCoordDimensions; j++)
                    {
                        UInt32 existingTextureColorIndex = 0;
                        UInt32 splitTextureColorIndex = 0;
                        UInt32 thirdTextureColorIndex = 0;
                        // Each layer has its own duplication flags. The copied values come from a
                        // single set of previous texture values on the block that every layer
                        // overwrites in turn, so layer j can copy what layer j - 1 just stored.
                        faceFileFlags.TexCoordDupFlags[j] = (NewFaceInfoFlags)pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordDupType);
                        List<uint> colorSet = GetTextureCoordSet(j, NewSplitPositionIndex);
                        colorSet.Sort(pU3DBlock.ReverseComparer);
                        if ((faceFileFlags.TexCoordDupFlags[j] & NewFaceInfoFlags.SplitPrevious) != NewFaceInfoFlags.SplitPrevious)
                        {
                            faceFileFlags.SplitPreviousTexCoordColorType[j] = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);
                            switch (faceFileFlags.SplitPreviousTexCoordColorType[j])
                            {
                                case IndexTypeEnum.Local:
                                    {
                                        UInt32 previousTextureCoordIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                        existingTextureColorIndex = colorSet[(int)previousTextureCoordIndex];
                                        break;
                                    }
                                case IndexTypeEnum.Global:
                                    existingTextureColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            existingTextureColorIndex = pU3DBlock.PreviousSplitTexCoord;
                        }
                        if ((faceFileFlags.TexCoordDupFlags[j] & NewFaceInfoFlags.NewPrevious) != NewFaceInfoFlags.NewPrevious)
                        {
                            faceFileFlags.NewPreviousTexCoordColorType[j] = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);
                            switch (faceFileFlags.NewPreviousTexCoordColorType[j])
                            {
                                case IndexTypeEnum.Local:
                                    {
                                        UInt32 previousTexCoordIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                        splitTextureColorIndex = colorSet[(int)previousTexCoordIndex];
                                        break;
                                    }
                                case IndexTypeEnum.Global:
                                    splitTextureColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            splitTextureColorIndex = pU3DBlock.PreviousUpdateTexCoord;
                        }
                        // Unlike the diffuse and specular cases, the third corner's set is built
                        // before the flag check, whether or not it is used.
                        List<uint> thirdColorSet = GetTextureCoordSet(j, thirdCornerPosition);
                        thirdColorSet.Sort(pU3DBlock.ReverseComparer);
                        if ((faceFileFlags.TexCoordDupFlags[j] & NewFaceInfoFlags.ThirdVertex) != NewFaceInfoFlags.ThirdVertex)
                        {
                            faceFileFlags.ThirdVertexTexCoordColorType[j] = (IndexTypeEnum)pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);
                            switch (faceFileFlags.ThirdVertexTexCoordColorType[j])
                            {
                                case IndexTypeEnum.Local:
                                    {
                                        UInt32 thirdIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                        thirdTextureColorIndex = thirdColorSet[(int)thirdIndex];
                                        break;
                                    }
                                case IndexTypeEnum.Global:
                                    thirdTextureColorIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            thirdTextureColorIndex = pU3DBlock.PreviousThirdTexCoord;
                        }
                        // A corner with an empty TextureCoordIndex gets an array sized to the
                        // layer count on first use. A non-empty array is assumed to be long enough
                        // for layer j.
                        if (newBaseFace.CornerInfoArr[(int)oldCornerIndex].TextureCoordIndex.Count() == 0)
                        {
                            newBaseFace.CornerInfoArr[(int)oldCornerIndex].TextureCoordIndex = new UInt32[texCoordDimensions];
                        }
                        newBaseFace.CornerInfoArr[(int)oldCornerIndex].TextureCoordIndex[j] = existingTextureColorIndex;
                        if (newBaseFace.CornerInfoArr[(int)newCornerIndex].TextureCoordIndex.Count() == 0)
                        {
                            newBaseFace.CornerInfoArr[(int)newCornerIndex].TextureCoordIndex = new UInt32[texCoordDimensions];
                        }
                        newBaseFace.CornerInfoArr[(int)newCornerIndex].TextureCoordIndex[j] = splitTextureColorIndex;
                        if (newBaseFace.CornerInfoArr[(int)thirdCornerIndex].TextureCoordIndex.Count() == 0)
                        {
                            newBaseFace.CornerInfoArr[(int)thirdCornerIndex].TextureCoordIndex = new UInt32[texCoordDimensions];
                        }
                        newBaseFace.CornerInfoArr[(int)thirdCornerIndex].TextureCoordIndex[j] = thirdTextureColorIndex;
                        // After the last layer, the stored values are that layer's, and these are
                        // what the next new face can copy.
                        pU3DBlock.PreviousSplitTexCoord = existingTextureColorIndex;
                        pU3DBlock.PreviousUpdateTexCoord = splitTextureColorIndex;
                        pU3DBlock.PreviousThirdTexCoord = thirdTextureColorIndex;
                    }
                }
            }
            // Face-set changes are applied only after every read that depends on the old sets.
            // Moved faces leave the split position's set and join the new position's set, and
            // FaceSet is padded first so index pSplitPositionCount exists.
            faceSetRemovals.Sort(pU3DBlock.ReverseComparer);
            for (int i = 0; i < faceSetRemovals.Count; i++)
            {
                UInt32 faceIndex = faceSetRemovals[i];
                // List.Remove drops only the first occurrence of the face index.
                pU3DBlock.FaceSet[(int)NewSplitPositionIndex].Remove(faceIndex);
                while (pSplitPositionCount >= pU3DBlock.FaceSet.Count)
                {
                    pU3DBlock.FaceSet.Add(new List<UInt32>());
                }
                pU3DBlock.AddToFaceSet(pSplitPositionCount, faceIndex);
            }
            // Each new face is registered with all three of its corner positions, so later queries
            // around any of them see it.
            UInt32 baseFaceIndex = pU3DBlock.CurrentMeshDesc.FaceCount;
            for (int i = 0; i < NewFaceCount; i++)
            {
                U3DBaseFace baseFace = pU3DBlock.MeshData.BaseFaces[baseFaceIndex + i];
                pU3DBlock.AddToFaceSet(baseFace.CornerInfoArr[0].PositionIndex, baseFaceIndex + (uint)i);
                pU3DBlock.AddToFaceSet(baseFace.CornerInfoArr[1].PositionIndex, baseFaceIndex + (uint)i);
                pU3DBlock.AddToFaceSet(baseFace.CornerInfoArr[2].PositionIndex, baseFaceIndex + (uint)i);
            }
            // The new position is coded as a difference from the split position, or from zero when
            // no split positions exist yet.
            BBVector3 previousPosition;
            if (pSplitPositionCount > 0)
                previousPosition = pU3DBlock.MeshData.Positions[(int)NewSplitPositionIndex];
            else
                previousPosition = BBVector3.Zero;
            // The vector read uses the position sign and magnitude contexts and the position
            // inverse quantization, with previousPosition as the reference. Its result is stored
            // as the new position.
            BBVector3 newPosition = U3DVector.ReadU3DVector3(pU3DBlock, previousPosition, pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.PositionInverseQuant, U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);
            // The new position gets the index equal to the split position count, the same index
            // its new corners refer to.
            pU3DBlock.MeshData.Positions[(int)pSplitPositionCount] = newPosition;
            // Normals are read only when bit 0 of the mesh description's attributes is clear.
            if ((pU3DBlock.CLODMesh.MeshDescription.Attributes & 1u) == 0)
            {
                UInt32 startNormalIndex = pU3DBlock.CurrentMeshDesc.NormalCount;
                // The new position's face set may not exist yet, so one empty list is added when
                // FaceSet ends exactly at that index.
                if (pU3DBlock.FaceSet.Count == pSplitPositionCount)
                {
                    pU3DBlock.FaceSet.Add(new List<UInt32>());
                }
                // The positions whose normals are coded are all corner positions of the faces now
                // around the new position, visited in ReverseComparer order. Write visits them in
                // the same order to pair each position with its stored differences.
                List<UInt32> faceSet = pU3DBlock.FaceSet[(int)pSplitPositionCount];
                List<UInt32> positionSet = GetPositionSet(faceSet);
                positionSet.Sort(pU3DBlock.ReverseComparer);

                for (int i = 0; i < positionSet.Count; i++)
                {
                    UInt32 positionIndex = positionSet[i];
                    List<UInt32> normalFaceSet = pU3DBlock.FaceSet[(int)positionIndex];
                    normalFaceSet.Sort(pU3DBlock.ReverseComparer);

                    // For each position the stream holds a count of local normals, that many
                    // normal differences, and then one local index per face around the position.
                    UInt32 numLocalNormals = pU3DBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);
                    // Predictions come from the current geometry of the faces around this
                    // position, so the new position stored above already affects them.
                    List<BBVector3> predictedNormals = ComputePredictedNormals(normalFaceSet, numLocalNormals);
                    List<NormalDiff> newPositionSetLocalDifferences = new List<NormalDiff>();
                    List<BBVector3> newNormals = new List<BBVector3>();
                    for (int j = 0; j < numLocalNormals; j++)
                    {
                        BBQuaternion predictedNormal = new BBQuaternion(predictedNormals[j], 0);
                        BBVector3 normalDiff = new BBVector3();
                        double normalDiffW = 0;
                        // Bits 0, 1 and 2 of the sign byte negate the X, Y and Z magnitudes before
                        // each is scaled by the normal inverse quantization q. Example: signs 5
                        // with magnitudes 3, 0 and 2 give (-3q, 0, -2q).
                        byte signs = pU3DBlock.ReadCompressedU8(U3DContexts.cNormalDiffSigns);
                        UInt32 magX = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagX);
                        UInt32 magY = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagY);
                        UInt32 magZ = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagZ);
                        normalDiff.X = ((signs & 1) > 0 ? -(long)magX : magX) * pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        normalDiff.Y = ((signs & 2) > 0 ? -(long)magY : magY) * pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        normalDiff.Z = ((signs & 4) > 0 ? -(long)magZ : magZ) * pU3DBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        // The difference is treated as the vector part of a unit quaternion. Its
                        // squared length is clamped to 1 so the square root below stays real.
                        // Example: (0.6, 0, 0) gives W = 0.8.
                        double lengthSquared = normalDiff.LengthSquared();
                        if (lengthSquared > 1.0)
                        {
                            lengthSquared = 1.0;
                        }
                        // The sign of W follows bit 0, the same bit that negates X.
                        if ((signs & 1) > 0)
                        {
                            normalDiffW = -Math.Sqrt(1.0 - lengthSquared);
                        }
                        else
                        {
                            normalDiffW = Math.Sqrt(1.0 - lengthSquared);
                        }
                        BBQuaternion diffQuaternion = new BBQuaternion(normalDiff, normalDiffW);
                        // The predicted normal, as a quaternion with W = 0, is multiplied by the
                        // difference quaternion. The vector part of the product is the decoded
                        // normal.
                        BBQuaternion newNormal = BBQuaternion.Multiply(predictedNormal, diffQuaternion);
                        // The raw sign and magnitudes, rather than the decoded vector, are kept so
                        // Write can emit them unchanged.
                        newPositionSetLocalDifferences.Add(new NormalDiff(signs, magX, magY, magZ));
                        newNormals.Add(new BBVector3(newNormal.X, newNormal.Y, newNormal.Z));
                    }

                    // Faces with indices at or above this count are the new faces of this update;
                    // faces below it existed before.
                    UInt32 baseFaceCount = pU3DBlock.CurrentMeshDesc.FaceCount;
                    normalFaceSet.Sort(pU3DBlock.ReverseComparer);
                    for (int j = 0; j < normalFaceSet.Count; j++)
                    {
                        int faceIndex = (int)normalFaceSet[j];
                        U3DBaseFace baseFace = pU3DBlock.MeshData.BaseFaces[faceIndex];
                        // Each face around the position has a codeword that picks one of the
                        // position's local normals. Adding startNormalIndex and NewNormalCount
                        // turns it into a mesh normal index. Example: 100 current normals, 2
                        // normals already added for an earlier position and codeword 1 give index
                        // 103.
                        UInt32 normalLocalCodeword = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalLocalIndex);
                        UInt32 normalIndex = startNormalIndex + (uint)NewNormalCount + normalLocalCodeword;
                        // New faces of this update get the normal index set directly on the corner
                        // at this position.
                        if (faceIndex >= baseFaceCount)
                        {
                            int cornerIndex = Array.FindIndex(baseFace.CornerInfoArr, ci => ci.PositionIndex == positionIndex);
                            baseFace.CornerInfoArr[cornerIndex].NormalIndex = normalIndex;
                        }
                        else
                        {
                            // Existing faces get a Normal face update instead, which keeps the
                            // corner's current normal index as DecrValue.
                            U3DFaceUpdate normalUpdate = new U3DFaceUpdate();
                            normalUpdate.FaceIndex = (uint)faceIndex;
                            normalUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal;
                            normalUpdate.IncrValue = normalIndex;
                            // Moved faces already belong to the new position's face set, but their
                            // corners still hold the split index because their position change
                            // exists only as a face update. Their corner is therefore looked up by
                            // the split index.
                            UInt32 testIndex = positionIndex;
                            if (testIndex == pSplitPositionCount)
                            {
                                testIndex = NewSplitPositionIndex;
                            }
                            int cornerIndex = Array.FindIndex(baseFace.CornerInfoArr, ci => ci.PositionIndex == testIndex);
                            normalUpdate.CornerIndex = (uint)cornerIndex;
                            normalUpdate.DecrValue = baseFace.CornerInfoArr[cornerIndex].NormalIndex;
                            FaceUpdates.Add(normalUpdate);
                        }
                    }
                    // Differences are stored per position in visiting order, and Write reads them
                    // back by the same index.
                    this.newPositionSetLocalNormalDiffs.Add(newPositionSetLocalDifferences);
                    for (int j = 0; j < numLocalNormals; j++)
                    {
                        // New normals go after the current ones. A full array is grown to twice
                        // its length, or to numLocalNormals entries when it is empty. Example: a
                        // length of 8 with index 8 grows the array to 16.
                        long normalIndex = pU3DBlock.CurrentMeshDesc.NormalCount + NewNormalCount;
                        UInt32 normalCapacity = (uint)pU3DBlock.MeshData.Normals.Length;
                        if (normalIndex >= normalCapacity)
                        {
                            UInt32 newCapacity = normalCapacity * 2;
                            if (newCapacity == 0)
                            {
                                newCapacity = numLocalNormals;
                            }
                            BBVector3[] newNormalArray = new BBVector3[(int)newCapacity];
                            pU3DBlock.MeshData.Normals.CopyTo(newNormalArray, 0);
                            pU3DBlock.MeshData.Normals = newNormalArray;
                        }
                        pU3DBlock.MeshData.Normals[normalIndex] = newNormals[j];
                        NewNormalCount++;
                    }
                }
            }
            // The parameter is a local copy, so the increment only affects the count passed to
            // SetResolution.
            pSplitPositionCount++;
            pU3DBlock.SetResolution(pSplitPositionCount);
        }

        /// <summary>
        /// Drops all vertex colors from the block. The new and current color counts become zero and
        /// both color arrays are replaced by empty ones, so a later Write emits zero new color
        /// counts.
        /// </summary>
        public void RemoveVertexColors(int index)
        {
            // Create new data structures
            NewDiffuseColorCount = 0;
            NewSpecularColorCount = 0;
            m_oBlock.CurrentMeshDesc.DiffuseColorCount = 0;
            m_oBlock.CurrentMeshDesc.SpecularColorCount = 0;
            m_oBlock.MeshData.DiffuseColors = new BBColor4[0];
            m_oBlock.MeshData.SpecularColors = new BBColor4[0];
        }

        /// <summary>
        /// Builds direction predictors from the normals of the given faces. The first face normal
        /// seeds the set; further predictors are picked greedily as the face normal least aligned
        /// with all those already chosen. Each face normal is then folded into its closest
        /// predictor. The predictors are returned in the order chosen, which is the order in which
        /// normal differences are read and written.
        /// </summary>
        private List<BBVector3> ComputePredictedNormals(List<UInt32> normalFaceSet, uint numLocalNormals)
        {
            // Step 1: compute new face normals from to-be-changed new face positions
            List<BBVector3> newFaceNormals = normalFaceSet.Select(normalFaceIndex =>
            {
                BBVector3 normal = CalculateFaceNormal(normalFaceIndex);
                // CalculateFaceNormal marks degenerate faces with an X of -20, and such faces
                // contribute a zero vector here.
                if (normal.X > -2.0f)
                    return normal;
                else
                    return BBVector3.Zero;
            }).ToList();

            // Step 2: compute set of local predictors
            List<BBVector3> localDirPredictors = new List<BBVector3>((int)normalFaceSet.Count);
            // With no faces the set stays empty, and a nonzero numLocalNormals then makes the
            // indexer below throw.
            if (newFaceNormals.Count > 0)
                localDirPredictors.Add(newFaceNormals[0]);

            // Farthest-point selection: a face normal's highest cosine to the chosen predictors
            // measures how close it already is, and the normal with the lowest such value is added
            // next. When numLocalNormals is 0 or 1, the seed alone is returned.
            while (localDirPredictors.Count < numLocalNormals)
            {
                // Starting at 1 means a candidate is taken only if it is strictly less aligned
                // than a perfect match. When every normal matches some predictor exactly, index 0
                // is added again.
                double largestMinDist = 1; // 1 is the largest
                int maxDistNormalIndex = 0;
                for (int i = 0; i < newFaceNormals.Count; i++)
                {
                    double minDist = -2; // -1 is the smallest
                    BBVector3 normal = newFaceNormals[i];
                    for (int j = 0; j < localDirPredictors.Count; j++)
                    {
                        double cosTheta = BBVector3.Dot(normal, localDirPredictors[j]);
                        if (cosTheta > minDist)
                            minDist = cosTheta;
                    }
                    // Despite its name, minDist holds the highest cosine to any chosen predictor.
                    // A lower value means the normal is farther from all of them.
                    if (minDist < largestMinDist)
                    {
                        largestMinDist = minDist;
                        maxDistNormalIndex = i;
                    }
                }
                // The chosen normal is appended even if it already appears in the set.
                localDirPredictors.Add(newFaceNormals[maxDistNormalIndex]);
            }

            // Step 3: redistribute new face normals
            uint[] numContributions = new uint[newFaceNormals.Count];

            //calculate an updated directional predictor for each contribution.
            for (int i = 0; i < newFaceNormals.Count; i++)
            {
                BBVector3 normalContribution = newFaceNormals[i];
                int whichPredictor = 0;

                // Each face normal goes to the predictor with the highest cosine. Ties keep the
                // earlier predictor because the comparison is strict.
                double maxCosTheta = -2.0;
                for (int j = 0; j < localDirPredictors.Count; j++)
                {
                    double cosTheta = BBVector3.Dot((normalContribution), (localDirPredictors[j]));
                    if (cosTheta > maxCosTheta)
                    {
                        maxCosTheta = cosTheta;
                        whichPredictor = j;
                    }
                }

                BBQuaternion contrib = new BBQuaternion(normalContribution, 0);
                BBQuaternion predict = new BBQuaternion(localDirPredictors[whichPredictor], 0);

                // The weight is 1/(n+1), where n is the number of contributions already assigned
                // to that predictor. The first assignment uses weight 1 and the second 0.5, which
                // with a linear interpolation keeps a running average of the contributions.
                double lerpVal = 1.0 / (numContributions[whichPredictor] + 1);

                BBQuaternion predictNew = BBQuaternion.Lerp(predict, contrib, lerpVal);

                var newPredict = new BBVector3();
                newPredict.X = predictNew.X;
                newPredict.Y = predictNew.Y;
                newPredict.Z = predictNew.Z;

                // Update predictor and contribution count
                localDirPredictors[whichPredictor] = newPredict;
                numContributions[whichPredictor] += 1;
            }
            return localDirPredictors;
        }

        /// <summary>
        /// Computes a face's unit normal from its three corner positions as the cross product of
        /// the normalized edges from corner 0 to corners 1 and 2. A zero-length edge, or a cross
        /// product near zero for collinear corners, returns the sentinel (-20, 0, 0), which
        /// ComputePredictedNormals filters out.
        /// </summary>
        private BBVector3 CalculateFaceNormal(uint normalFaceIndex)
        {
            U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[normalFaceIndex];

            BBVector3 pos1 = m_oBlock.MeshData.Positions[(int)baseFace.CornerInfoArr[0].PositionIndex];
            BBVector3 pos2 = m_oBlock.MeshData.Positions[(int)baseFace.CornerInfoArr[1].PositionIndex];
            BBVector3 pos3 = m_oBlock.MeshData.Positions[(int)baseFace.CornerInfoArr[2].PositionIndex];

            BBVector3 vec1 = pos2 - pos1;
            BBVector3 vec2 = pos3 - pos1;
            BBVector3 normal;
            float eps = 1e-7f;

            // A vector counts as zero length when each of its components is below 1e-7 in absolute
            // value.
            if ((Math.Abs(vec1.X) < eps && Math.Abs(vec1.Y) < eps && Math.Abs(vec1.Z) < eps) ||
                (Math.Abs(vec2.X) < eps && Math.Abs(vec2.Y) < eps && Math.Abs(vec2.Z) < eps))
            {
                return new BBVector3(-20, 0, 0);
            }

            vec1.Normalize();
            vec2.Normalize();
            normal = BBVector3.Cross(vec1, vec2);

            if ((Math.Abs(normal.X) < eps && Math.Abs(normal.Y) < eps && Math.Abs(normal.Z) < eps))
            {
                return new BBVector3(-20, 0, 0);
            }
            normal.Normalize();
            return normal;
        }

        /// <summary>
        /// Collects the distinct diffuse indices at the corners holding pSplitIndex among the faces
        /// in that position's face set; faces without such a corner add nothing. The face set is
        /// sorted in place, and the result keeps first-seen order, which callers re-sort. FaceSet
        /// is not padded here, so the index must already exist.
        /// </summary>
        private List<UInt32> GetDiffuseColorSet(uint pSplitIndex)
        {
            var diffuseColorIndices = new List<UInt32>();
            List<UInt32> faceSet = m_oBlock.FaceSet[(int)pSplitIndex];

            for (int j = 0; j < faceSet.Count; j++)
            {
                // The same list is re-sorted on every pass. Its order is fixed after the first
                // pass, so indexing by j stays consistent.
                faceSet.Sort(m_oBlock.ReverseComparer);
                UInt32 faceIndex = faceSet[j];
                U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[(int)faceIndex];
                if (pSplitIndex == baseFace.CornerInfoArr[0].PositionIndex)
                    diffuseColorIndices.Add(baseFace.CornerInfoArr[0].DiffuseColorIndex);
                else if (pSplitIndex == baseFace.CornerInfoArr[1].PositionIndex)
                    diffuseColorIndices.Add(baseFace.CornerInfoArr[1].DiffuseColorIndex);
                else if (pSplitIndex == baseFace.CornerInfoArr[2].PositionIndex)
                    diffuseColorIndices.Add(baseFace.CornerInfoArr[2].DiffuseColorIndex);
            }
            // Distinct keeps the first occurrence of each index, so two faces sharing a color at
            // the split position yield one entry.
            return diffuseColorIndices.Distinct().ToList();
        }

        /// <summary>
        /// Specular counterpart of GetDiffuseColorSet, with the same in-place sort, first-seen
        /// order and lack of padding.
        /// </summary>
        private List<UInt32> GetSpecularColorSet(uint pSplitIndex)
        {
            var specularColorIndices = new List<UInt32>();
            var faceSet = m_oBlock.FaceSet[(int)pSplitIndex];

            for (int j = 0; j < faceSet.Count; j++)
            {
                faceSet.Sort(m_oBlock.ReverseComparer);
                UInt32 faceIndex = faceSet[j];
                U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[(int)faceIndex];
                if (pSplitIndex == baseFace.CornerInfoArr[0].PositionIndex)
                    specularColorIndices.Add(baseFace.CornerInfoArr[0].SpecularColorIndex);
                else if (pSplitIndex == baseFace.CornerInfoArr[1].PositionIndex)
                    specularColorIndices.Add(baseFace.CornerInfoArr[1].SpecularColorIndex);
                else if (pSplitIndex == baseFace.CornerInfoArr[2].PositionIndex)
                    specularColorIndices.Add(baseFace.CornerInfoArr[2].SpecularColorIndex);
            }
            return specularColorIndices.Distinct().ToList();
        }

        /// <summary>
        /// Collects the distinct layer pLayer texture indices at the corners holding pSplitIndex.
        /// Unlike the color sets, it pads FaceSet, so a position without faces yields an empty list
        /// instead of throwing.
        /// </summary>
        private List<UInt32> GetTextureCoordSet(int pLayer, uint pSplitIndex)
        {
            var textureCoordIndices = new List<UInt32>();

            while (m_oBlock.FaceSet.Count <= pSplitIndex)
            {
                m_oBlock.FaceSet.Add(new List<UInt32>());
            }
            var faceSet = m_oBlock.FaceSet[(int)pSplitIndex];
            faceSet.Sort(m_oBlock.ReverseComparer);

            for (int j = 0; j < faceSet.Count; j++)
            {
                UInt32 faceIndex = faceSet[j];
                U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[(int)faceIndex];
                // Faces whose shading has fewer than pLayer + 1 layers are skipped.
                if (m_oBlock.CLODMesh.MeshDescription.ShadingDescriptions[(int)baseFace.ShadingID].TextureCoordDimensions.Count > pLayer)
                {
                    if (pSplitIndex == baseFace.CornerInfoArr[0].PositionIndex)
                        textureCoordIndices.Add(baseFace.CornerInfoArr[0].TextureCoordIndex[pLayer]);
                    else if (pSplitIndex == baseFace.CornerInfoArr[1].PositionIndex)
                        textureCoordIndices.Add(baseFace.CornerInfoArr[1].TextureCoordIndex[pLayer]);
                    else if (pSplitIndex == baseFace.CornerInfoArr[2].PositionIndex)
                        textureCoordIndices.Add(baseFace.CornerInfoArr[2].TextureCoordIndex[pLayer]);
                }
            }
            return textureCoordIndices.Distinct().ToList();
        }

        /// <summary>
        /// Returns the distinct corner positions of the given faces, after sorting the passed list
        /// in place. The position the faces share is included, which is why Initialize and Write
        /// remove the split index from the result.
        /// </summary>
        private List<UInt32> GetPositionSet(List<UInt32> faceSet)
        {
            List<UInt32> positionIndices = new List<UInt32>();
            for (int j = 0; j < faceSet.Count; j++)
            {
                faceSet.Sort(m_oBlock.ReverseComparer);
                UInt32 faceIndex = faceSet[j];
                U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[(int)faceIndex];
                positionIndices.Add(baseFace.CornerInfoArr[0].PositionIndex);
                positionIndices.Add(baseFace.CornerInfoArr[1].PositionIndex);
                positionIndices.Add(baseFace.CornerInfoArr[2].PositionIndex);
            }

            return positionIndices.Distinct().ToList();
        }

        /// <summary>
        /// Returns the channel-by-channel average of the distinct diffuse colors around
        /// pSplitIndex. Example: colors (1,0,0,1) and (0,0,1,1) predict (0.5,0,0.5,1).
        /// </summary>
        internal BBColor4 GetDiffusePredictor(uint pSplitIndex)
        {
            BBColor4 predictor = new BBColor4();
            BBColor4 sum = new BBColor4();
            List<UInt32> colorSet = GetDiffuseColorSet(pSplitIndex);
            colorSet.Sort();
            int i;
            int size = colorSet.Count;
            for (i = 0; i < size; i++)
            {
                UInt32 colorIndex = colorSet[i];
                sum = sum + m_oBlock.MeshData.DiffuseColors[(int)colorIndex];
            }
            // With no colors around the position, the unmodified new BBColor4 is returned as the
            // predictor.
            if (size > 0)
            {
                predictor.Red = sum.Red / (float)size;
                predictor.Green = sum.Green / (float)size;
                predictor.Blue = sum.Blue / (float)size;
                predictor.Alpha = sum.Alpha / (float)size;
            }
            return predictor;
        }

        /// <summary>
        /// Specular counterpart of GetDiffusePredictor, with the same average and the same result
        /// for an empty set.
        /// </summary>
        internal BBColor4 GetSpecularPredictor(uint pSplitIndex)
        {
            BBColor4 predictor = new BBColor4();
            BBColor4 sum = new BBColor4();
            List<UInt32> colorSet = GetSpecularColorSet(pSplitIndex);
            colorSet.Sort();
            int i;
            int size = colorSet.Count;
            for (i = 0; i < size; i++)
            {
                sum += m_oBlock.MeshData.SpecularColors[(int)colorSet[i]];
            }
            if (size > 0)
            {
                predictor.Red = (float)sum.Red / (float)size;
                predictor.Green = (float)sum.Green / (float)size;
                predictor.Blue = (float)sum.Blue / (float)size;
                predictor.Alpha = (float)sum.Alpha / (float)size;
            }
            return predictor;
        }

        /// <summary>
        /// Averages the layer 0 texture coordinates around pSplitIndex in all four components, or
        /// returns a new U3DTextureCoord when there are none.
        /// </summary>
        internal U3DTextureCoord GetTextureCoordPredictor(uint pSplitIndex)
        {
            U3DTextureCoord predictor = new U3DTextureCoord();
            U3DTextureCoord sum = new U3DTextureCoord();
            List<UInt32> colorSet = GetTextureCoordSet(0, pSplitIndex);
            int i;
            int size = colorSet.Count;
            for (i = 0; i < size; i++)
            {
                UInt32 colorIndex = colorSet[i];
                U3DTextureCoord coord = m_oBlock.MeshData.TextureCoords[(int)colorIndex];
                sum += coord;
            }
            if (size > 0)
            {
                predictor.S = sum.S / (float)size;
                predictor.T = sum.T / (float)size;
                predictor.U = sum.U / (float)size;
                predictor.V = sum.V / (float)size;
            }
            return predictor;
        }

        /// <summary>
        /// Emits the update that Initialize read, in the same order and with the same contexts,
        /// using the stored decisions instead of reading them. Stay/move contexts, local indices
        /// and predictors are recomputed from the block's current data, so the block must hold the
        /// mesh data and face sets Initialize began this update with. Write replays the face-set
        /// changes so the next update sees the sets it was read with, but it does not call
        /// SetResolution.
        /// </summary>
        public void Write(UInt32 splitPositionCount)
        {
            // Mirrors the read of the split index: plain 32 bits with no split positions yet,
            // otherwise the static compressed form with the count as its range.
            if (splitPositionCount == 0)
            {
                m_oBlock.WriteU32(NewSplitPositionIndex);
            }
            else
            {
                m_oBlock.WriteCompressedStaticU32(splitPositionCount, NewSplitPositionIndex);
            }

            // Padded as in Initialize so the split position's face set can be indexed.
            while (m_oBlock.FaceSet.Count <= NewSplitPositionIndex)
            {
                m_oBlock.FaceSet.Add(new List<UInt32>());
            }

            // Sorted exactly as on read so that StayOrMoveList[i] belongs to the i-th face
            // visited.
            List<UInt32> faceSetForSplit = m_oBlock.FaceSet[(int)NewSplitPositionIndex];
            faceSetForSplit.Sort(m_oBlock.ReverseComparer);

            List<UInt32> positionSetForSplit = GetPositionSet(faceSetForSplit);
            positionSetForSplit.Remove(NewSplitPositionIndex);
            // Counts are emitted as 16-bit values, matching the ReadCompressedU16 reads; a count
            // above 65535 would not survive the cast.
            m_oBlock.WriteCompressedU16(U3DContexts.cNewDiffuseColorsCount, (ushort)NewDiffuseColorCount);
            if (NewDiffuseColorCount > 0)
            {
                BBColor4 diffusePredictor = GetDiffusePredictor(NewSplitPositionIndex);
                float diffuseColorInverseQuant = m_oBlock.CLODMesh.ResourceDescription.InverseQuantization.DiffuseColorInverseQuant;
                for (UInt32 i = 0; i < NewDiffuseColorCount; i++)
                {
                    U3DColor.WriteRGBA(m_oBlock, m_oBlock.MeshData.DiffuseColors[m_oBlock.CurrentMeshDesc.DiffuseColorCount + (int)i], diffusePredictor, diffuseColorInverseQuant, U3DContexts.cDiffuseColorSign, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                }
            }
            m_oBlock.WriteCompressedU16(U3DContexts.cNewSpecularColorsCount, (ushort)NewSpecularColorCount);
            if (NewSpecularColorCount > 0)
            {
                BBColor4 specularPredictor = GetSpecularPredictor(NewSplitPositionIndex);
                float specularColorInverseQuant = m_oBlock.CLODMesh.ResourceDescription.InverseQuantization.SpecularColorInverseQuant;
                for (UInt32 i = 0; i < NewSpecularColorCount; i++)
                {
                    U3DColor.WriteRGBA(m_oBlock, m_oBlock.MeshData.SpecularColors[m_oBlock.CurrentMeshDesc.SpecularColorCount + (int)i], specularPredictor, specularColorInverseQuant, U3DContexts.cSpecularColorSign, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                }
            }
            m_oBlock.WriteCompressedU16(U3DContexts.cNewTexCoordsCount, (ushort)NewTextureCoordCount);
            if (NewTextureCoordCount > 0)
            {
                U3DTextureCoord textureCoordPredictor = GetTextureCoordPredictor(NewSplitPositionIndex);
                float textureCoordInverseQuant = m_oBlock.CLODMesh.ResourceDescription.InverseQuantization.TextureCoordInverseQuant;
                for (UInt32 i = 0; i < NewTextureCoordCount; i++)
                {
                    m_oBlock.MeshData.TextureCoords[(int)m_oBlock.CurrentMeshDesc.TextureCoordCount + (int)i].Write(m_oBlock, textureCoordPredictor, textureCoordInverseQuant, U3DContexts.cTexCoordSign, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                }
            }
            // The face count uses cMotionSignTime, the same context it was read with.
            m_oBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, (uint)NewFaceCount);
            List<UInt32> faceSetAdditions = new List<UInt32>();
            List<UInt32> facePositionSet = new List<UInt32>();
            for (int i = 0; i < NewFaceCount; i++)
            {
                // Position info is re-emitted with the same kinds of list arguments as on read, so
                // the contexts below see equivalent contents.
                NewFacePositionInfo[i].Write(m_oBlock, splitPositionCount, NewSplitPositionIndex, positionSetForSplit, faceSetAdditions, facePositionSet);
            }
            List<UInt32> faceSetRemovals = new List<UInt32>();
            List<UInt32> movedFacePositionSet = new List<UInt32>();
            List<UInt32> stayedFacePositionSet = new List<UInt32>();
            // The context choice repeats Initialize's rules exactly, so that the adaptive contexts
            // evolve as they did for the reader.
            for (int i = 0; i < faceSetForSplit.Count; i++)
            {
                UInt32 faceIndex = faceSetForSplit[i];
                U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[(int)faceIndex];
                U3DContexts positionContext = U3DContexts.uAMPPredictNoGuess;
                if (NewSplitPositionIndex == baseFace.CornerInfoArr[0].PositionIndex)
                {
                    if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                    else if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                }
                else if (NewSplitPositionIndex == baseFace.CornerInfoArr[1].PositionIndex)
                {
                    if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                    else if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                }
                else if (NewSplitPositionIndex == baseFace.CornerInfoArr[2].PositionIndex)
                {
                    if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                    else if (-1 < facePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                        positionContext = U3DContexts.cMotionDiffTime;
                    else if (-1 < faceSetAdditions.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                        positionContext = U3DContexts.cMotionSignTime;
                }
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < movedFacePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                    positionContext = U3DContexts.cMotionSignDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < movedFacePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                    positionContext = U3DContexts.cMotionSignDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < movedFacePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                    positionContext = U3DContexts.cMotionSignDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < stayedFacePositionSet.IndexOf(baseFace.CornerInfoArr[0].PositionIndex))
                    positionContext = U3DContexts.cMotionDiffDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < stayedFacePositionSet.IndexOf(baseFace.CornerInfoArr[1].PositionIndex))
                    positionContext = U3DContexts.cMotionDiffDisplacement;
                if (positionContext == U3DContexts.uAMPPredictNoGuess && -1 < stayedFacePositionSet.IndexOf(baseFace.CornerInfoArr[2].PositionIndex))
                    positionContext = U3DContexts.cMotionDiffDisplacement;
                // The byte is taken from StayOrMoveList by the face's place in the sorted set,
                // which relies on the same order as when it was read.
                byte stayed = StayOrMoveList[i];
                m_oBlock.WriteCompressedU8((U3DContexts)(15 + (int)positionContext), stayed);
                if (stayed > 0)
                {
                    if (!faceSetRemovals.Contains(faceIndex))
                    {
                        faceSetRemovals.Add(faceIndex);
                    }
                    if (!movedFacePositionSet.Contains(baseFace.CornerInfoArr[0].PositionIndex))
                    {
                        movedFacePositionSet.Add(baseFace.CornerInfoArr[0].PositionIndex);
                    }
                    if (!movedFacePositionSet.Contains(baseFace.CornerInfoArr[1].PositionIndex))
                    {
                        movedFacePositionSet.Add(baseFace.CornerInfoArr[1].PositionIndex);
                    }
                    if (!movedFacePositionSet.Contains(baseFace.CornerInfoArr[2].PositionIndex))
                    {
                        movedFacePositionSet.Add(baseFace.CornerInfoArr[2].PositionIndex);
                    }
                    movedFacePositionSet.Remove(NewSplitPositionIndex);
                }
                else
                {
                    if (!stayedFacePositionSet.Contains(baseFace.CornerInfoArr[0].PositionIndex))
                    {
                        stayedFacePositionSet.Add(baseFace.CornerInfoArr[0].PositionIndex);
                    }
                    if (!stayedFacePositionSet.Contains(baseFace.CornerInfoArr[1].PositionIndex))
                    {
                        stayedFacePositionSet.Add(baseFace.CornerInfoArr[1].PositionIndex);
                    }
                    if (!stayedFacePositionSet.Contains(baseFace.CornerInfoArr[2].PositionIndex))
                    {
                        stayedFacePositionSet.Add(baseFace.CornerInfoArr[2].PositionIndex);
                    }
                    stayedFacePositionSet.Remove(NewSplitPositionIndex);
                }
            }
            // faceUpdateIndex walks FaceUpdates in the order Initialize appended them. Each moved
            // face first skips its Position entry. An attribute counts as changed only when the
            // next entry carries that attribute, and consuming that entry advances the index.
            // After the loop the index sits on the first Normal entry, which the normal section
            // uses.
            int faceUpdateIndex = 0;
            faceSetRemovals.Sort(m_oBlock.ReverseComparer);
            for (int i = 0; i < faceSetRemovals.Count; i++)
            {
                UInt32 faceIndex = faceSetRemovals[i];
                U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[(int)faceIndex];
                faceUpdateIndex++;
                UInt32 shadingIndex = m_oBlock.MeshData.BaseFaces[(int)faceIndex].ShadingID;
                var shadingDescription = m_oBlock.CLODMesh.MeshDescription.ShadingDescriptions[(int)shadingIndex];
                if ((shadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) > 0)
                {
                    MoveFaceKeepChangeEnum change = MoveFaceKeepChangeEnum.Keep;
                    // Example: the entries [Position, Diffuse, Position] for two moved faces emit
                    // Change for the first face's diffuse and Keep for the second face's.
                    if (FaceUpdates.Count > faceUpdateIndex)
                    {
                        if (FaceUpdates[faceUpdateIndex].Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse)
                        {
                            change = MoveFaceKeepChangeEnum.Change;
                        }
                    }
                    m_oBlock.WriteCompressedU8(U3DContexts.cDiffuseKeepChange, (byte)change);
                    if (change == MoveFaceKeepChangeEnum.Change)
                    {
                        U3DFaceUpdate faceUpdate = FaceUpdates[faceUpdateIndex];

                        m_oBlock.WriteCompressedU8(U3DContexts.cDiffuseChangeType, (byte)faceUpdate.ChangeType);
                        UInt32 changeValue = 0;
                        switch (faceUpdate.ChangeType)
                        {
                            case IndexTypeEnum.New:
                                {
                                    // Inverse of the New read: subtracting the current diffuse
                                    // count restores the value relative to the first new color.
                                    changeValue = faceUpdate.IncrValue - m_oBlock.CurrentMeshDesc.DiffuseColorCount;
                                    m_oBlock.WriteCompressedU32(U3DContexts.cDiffuseChangeIndexNew, changeValue);
                                    break;
                                }
                            case IndexTypeEnum.Local:
                                {
                                    List<uint> colorSet = GetDiffuseColorSet(NewSplitPositionIndex);
                                    colorSet.Sort(m_oBlock.ReverseComparer);
                                    // Inverse of the Local read: the position of IncrValue in a
                                    // set sorted the same way. IndexOf gives -1 for an absent
                                    // value, which the cast turns into UInt32.MaxValue.
                                    changeValue = (uint)colorSet.IndexOf(faceUpdate.IncrValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cDiffuseChangeIndexLocal, changeValue);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    changeValue = faceUpdate.IncrValue;
                                    m_oBlock.WriteCompressedU32(U3DContexts.cDiffuseChangeIndexGlobal, changeValue);
                                    break;
                                }
                        }
                        faceUpdateIndex++;
                    }
                }
                if ((shadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Specular) > 0)
                {
                    MoveFaceKeepChangeEnum change = MoveFaceKeepChangeEnum.Keep;
                    if (FaceUpdates.Count > faceUpdateIndex)
                    {
                        if (FaceUpdates[faceUpdateIndex].Attribute == U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular)
                        {
                            change = MoveFaceKeepChangeEnum.Change;
                        }
                    }
                    m_oBlock.WriteCompressedU8(U3DContexts.cSpecularKeepChange, (byte)change);
                    if (change == MoveFaceKeepChangeEnum.Change)
                    {
                        U3DFaceUpdate faceUpdate = FaceUpdates[faceUpdateIndex];

                        m_oBlock.WriteCompressedU8(U3DContexts.cSpecularChangeType, (byte)faceUpdate.ChangeType);
                        UInt32 changeValue = 0;
                        switch (faceUpdate.ChangeType)
                        {
                            case IndexTypeEnum.New:
                                {
                                    changeValue = faceUpdate.IncrValue - m_oBlock.CurrentMeshDesc.SpecularColorCount;
                                    m_oBlock.WriteCompressedU32(U3DContexts.cSpecularChangeIndexNew, changeValue);
                                    break;
                                }
                            case IndexTypeEnum.Local:
                                {
                                    List<uint> colorSet = GetSpecularColorSet(NewSplitPositionIndex);
                                    colorSet.Sort(m_oBlock.ReverseComparer);
                                    changeValue = (uint)colorSet.IndexOf(faceUpdate.IncrValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cSpecularChangeIndexLocal, changeValue);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    changeValue = faceUpdate.IncrValue;
                                    m_oBlock.WriteCompressedU32(U3DContexts.cSpecularChangeIndexGlobal, changeValue);
                                    break;
                                }
                        }
                        faceUpdateIndex++;
                    }
                }
                int texCoordDimensions = shadingDescription.TextureCoordDimensions.Count;
                for (int j = 0; j < texCoordDimensions; j++)
                {
                    MoveFaceKeepChangeEnum change = MoveFaceKeepChangeEnum.Keep;
                    if (FaceUpdates.Count > faceUpdateIndex)
                    {
                        // Layer j's change is recognized by the attribute value 5 + j that
                        // Initialize assigned.
                        if ((UInt32)FaceUpdates[faceUpdateIndex].Attribute == (uint)(5 + j))
                        {
                            change = MoveFaceKeepChangeEnum.Change;
                        }
                    }
                    m_oBlock.WriteCompressedU8(U3DContexts.cTexCoordKeepChange, (byte)change);
                    if (change == MoveFaceKeepChangeEnum.Change)
                    {
                        U3DFaceUpdate faceUpdate = FaceUpdates[faceUpdateIndex];
                        m_oBlock.WriteCompressedU8(U3DContexts.cTexCoordChangeType, (byte)faceUpdate.ChangeType);
                        UInt32 changeValue = 0;
                        switch (faceUpdate.ChangeType)
                        {
                            case IndexTypeEnum.New:
                                {
                                    changeValue = faceUpdate.IncrValue - m_oBlock.CurrentMeshDesc.TextureCoordCount;
                                    m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordChangeIndexNew, changeValue);
                                    break;
                                }
                            case IndexTypeEnum.Local:
                                {
                                    List<uint> colorSet = GetTextureCoordSet(j, NewSplitPositionIndex);
                                    colorSet.Sort(m_oBlock.ReverseComparer);
                                    changeValue = (uint)colorSet.IndexOf(faceUpdate.IncrValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordChangeIndexLocal, changeValue);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordChangeIndexGlobal, faceUpdate.IncrValue);
                                    break;
                                }
                        }
                        faceUpdateIndex++;
                    }
                }
            }
            // Second pass over the new faces. It repeats the corner-role logic and emits the
            // stored flags, types and indices, taking the values from the faces' corners, which
            // Initialize filled.
            for (int i = 0; i < NewFaceCount; i++)
            {
                UInt32 oldCornerIndex = 3;
                UInt32 thirdCornerIndex = 3;
                UInt32 newCornerIndex = 3;
                UInt32 thirdCornerPosition = 3;
                U3DBaseFace newBaseFace = m_oBlock.MeshData.BaseFaces[m_oBlock.CurrentMeshDesc.FaceCount + i];
                if (splitPositionCount == newBaseFace.CornerInfoArr[0].PositionIndex)
                {
                    newCornerIndex = 0;
                    if (NewSplitPositionIndex == newBaseFace.CornerInfoArr[1].PositionIndex)
                    {
                        oldCornerIndex = 1;
                        thirdCornerIndex = 2;
                    }
                    else
                    {
                        oldCornerIndex = 2;
                        thirdCornerIndex = 1;
                        Logging.MsgSilent("Expected third corner == 2");
                    }
                }
                else if (splitPositionCount == newBaseFace.CornerInfoArr[1].PositionIndex)
                {
                    newCornerIndex = 1;
                    if (NewSplitPositionIndex == newBaseFace.CornerInfoArr[0].PositionIndex)
                    {
                        oldCornerIndex = 0;
                        thirdCornerIndex = 2;
                    }
                    else
                    {
                        oldCornerIndex = 2;
                        thirdCornerIndex = 0;
                        Logging.MsgSilent("Expected third corner == 2");
                    }
                }
                else
                {
                    newCornerIndex = 2;
                    if (NewSplitPositionIndex == newBaseFace.CornerInfoArr[1].PositionIndex)
                    {
                        oldCornerIndex = 1;
                        thirdCornerIndex = 0;
                    }
                    else
                    {
                        oldCornerIndex = 0;
                        thirdCornerIndex = 1;
                    }
                    Logging.MsgSilent("Expected third corner == 2");
                }
                thirdCornerPosition = newBaseFace.CornerInfoArr[(int)thirdCornerIndex].PositionIndex;
                if (m_oBlock.CLODMesh.MeshDescription.DiffuseColorCount > 0)
                {
                    // The flags Initialize stored for this face object. The lookup throws if Write
                    // runs on faces that Initialize did not create.
                    NewFaceFileFlags faceFileFlags = _faceFileFlagsLookup[newBaseFace];
                    UInt32 existingDiffuseColorValue = newBaseFace.CornerInfoArr[(int)oldCornerIndex].DiffuseColorIndex;
                    UInt32 splitDiffuseColorValue = newBaseFace.CornerInfoArr[(int)newCornerIndex].DiffuseColorIndex;
                    UInt32 thirdDiffuseColorValue = newBaseFace.CornerInfoArr[(int)thirdCornerIndex].DiffuseColorIndex;
                    NewFaceInfoFlags diffuseDupFlags = faceFileFlags.DiffuseDupFlags;
                    // The flags are written first and, as on read, suppress the type and index of
                    // each corner whose bit is set.
                    m_oBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, (byte)diffuseDupFlags);
                    List<uint> colorSet = GetDiffuseColorSet(NewSplitPositionIndex);
                    colorSet.Sort(m_oBlock.ReverseComparer);
                    if ((diffuseDupFlags & NewFaceInfoFlags.SplitPrevious) != NewFaceInfoFlags.SplitPrevious)
                    {
                        m_oBlock.WriteCompressedU8(U3DContexts.cVertColorSplitType, (byte)faceFileFlags.SplitPreviousDiffuseColorType);
                        switch (faceFileFlags.SplitPreviousDiffuseColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    // A Local value becomes its index in the split position's set,
                                    // sorted as on read; a Global value is written as it is.
                                    int colorIndex = colorSet.IndexOf(existingDiffuseColorValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexLocal, (uint)colorIndex);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexGlobal, existingDiffuseColorValue);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    if ((diffuseDupFlags & NewFaceInfoFlags.NewPrevious) != NewFaceInfoFlags.NewPrevious)
                    {
                        m_oBlock.WriteCompressedU8(U3DContexts.cVertColorSplitType, (byte)faceFileFlags.NewPreviousDiffuseColorType);
                        switch (faceFileFlags.NewPreviousDiffuseColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    int colorIndex = colorSet.IndexOf(splitDiffuseColorValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexLocal, (uint)colorIndex);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexGlobal, splitDiffuseColorValue);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    if ((diffuseDupFlags & NewFaceInfoFlags.ThirdVertex) != NewFaceInfoFlags.ThirdVertex)
                    {
                        // The third corner's set is built only when its flag is clear, as on read.
                        List<uint> thirdColorSet = GetDiffuseColorSet(thirdCornerPosition);
                        thirdColorSet.Sort(m_oBlock.ReverseComparer);
                        m_oBlock.WriteCompressedU8(U3DContexts.cVertColorSplitType, (byte)faceFileFlags.ThirdVertexDiffuseColorType);
                        switch (faceFileFlags.ThirdVertexDiffuseColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    int index = thirdColorSet.IndexOf(thirdDiffuseColorValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexLocal, (uint)index);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexGlobal, thirdDiffuseColorValue);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }

                if (m_oBlock.CLODMesh.MeshDescription.SpecularColorCount > 0)
                {
                    // Specular corners are emitted like the diffuse ones, using the specular flags
                    // and types recorded for this face.
                    NewFaceFileFlags faceFileFlags = _faceFileFlagsLookup[newBaseFace];
                    UInt32 existingSpecularColorValue = newBaseFace.CornerInfoArr[(int)oldCornerIndex].SpecularColorIndex;
                    UInt32 splitSpecularColorValue = newBaseFace.CornerInfoArr[(int)newCornerIndex].SpecularColorIndex;
                    UInt32 thirdSpecularColorValue = newBaseFace.CornerInfoArr[(int)thirdCornerIndex].SpecularColorIndex;
                    NewFaceInfoFlags specularDupFlags = faceFileFlags.SpecularDupFlags;
                    m_oBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, (byte)specularDupFlags);
                    List<uint> colorSet = GetSpecularColorSet(NewSplitPositionIndex);
                    colorSet.Sort(m_oBlock.ReverseComparer);
                    if ((specularDupFlags & NewFaceInfoFlags.SplitPrevious) != NewFaceInfoFlags.SplitPrevious)
                    {
                        m_oBlock.WriteCompressedU8(U3DContexts.cVertColorSplitType, (byte)faceFileFlags.SplitPreviousSpecularColorType);
                        switch (faceFileFlags.SplitPreviousSpecularColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    int colorIndex = colorSet.IndexOf(existingSpecularColorValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexLocal, (uint)colorIndex);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexGlobal, existingSpecularColorValue);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    if ((specularDupFlags & NewFaceInfoFlags.NewPrevious) != NewFaceInfoFlags.NewPrevious)
                    {
                        m_oBlock.WriteCompressedU8(U3DContexts.cVertColorSplitType, (byte)faceFileFlags.NewPreviousSpecularColorType);
                        switch (faceFileFlags.NewPreviousSpecularColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    int colorIndex = colorSet.IndexOf(splitSpecularColorValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexLocal, (uint)colorIndex);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexGlobal, splitSpecularColorValue);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    if ((specularDupFlags & NewFaceInfoFlags.ThirdVertex) != NewFaceInfoFlags.ThirdVertex)
                    {
                        List<uint> thirdColorSet = GetSpecularColorSet(thirdCornerPosition);
                        thirdColorSet.Sort(m_oBlock.ReverseComparer);
                        m_oBlock.WriteCompressedU8(U3DContexts.cVertColorSplitType, (byte)faceFileFlags.ThirdVertexSpecularColorType);
                        switch (faceFileFlags.ThirdVertexSpecularColorType)
                        {
                            case IndexTypeEnum.Local:
                                {
                                    int colorIndex = thirdColorSet.IndexOf(thirdSpecularColorValue);
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexLocal, (uint)colorIndex);
                                    break;
                                }
                            case IndexTypeEnum.Global:
                                {
                                    m_oBlock.WriteCompressedU32(U3DContexts.cVertColorSplitIndexGlobal, thirdSpecularColorValue);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }
                {
                    // Texture layers follow the new face's shading, using the per-layer arrays
                    // stored in the flags record.
                    int texCoordDimensions = m_oBlock.CLODMesh.MeshDescription.ShadingDescriptions[(int)newBaseFace.ShadingID].TextureCoordDimensions.Count;
                    NewFaceFileFlags faceFileFlags = _faceFileFlagsLookup[newBaseFace];
                    for (int j = 0; j < texCoordDimensions; j++)
                    {
                        UInt32 existingTexCoordValue = newBaseFace.CornerInfoArr[(int)oldCornerIndex].TextureCoordIndex[j];
                        UInt32 splitTexCoordValue = newBaseFace.CornerInfoArr[(int)newCornerIndex].TextureCoordIndex[j];
                        UInt32 thirdTexCoordValue = newBaseFace.CornerInfoArr[(int)thirdCornerIndex].TextureCoordIndex[j];
                        NewFaceInfoFlags texCoordDupFlags = faceFileFlags.TexCoordDupFlags[j];
                        m_oBlock.WriteCompressedU8(U3DContexts.cTexCoordDupType, (byte)texCoordDupFlags);
                        List<uint> colorSet = GetTextureCoordSet(j, NewSplitPositionIndex);
                        colorSet.Sort(m_oBlock.ReverseComparer);
                        if ((texCoordDupFlags & NewFaceInfoFlags.SplitPrevious) != NewFaceInfoFlags.SplitPrevious)
                        {
                            IndexTypeEnum colorType = faceFileFlags.SplitPreviousTexCoordColorType[j];
                            m_oBlock.WriteCompressedU8(U3DContexts.cTexCoordSplitType, (byte)colorType);
                            switch (colorType)
                            {
                                case IndexTypeEnum.Local:
                                    {
                                        int colorIndex = colorSet.IndexOf(existingTexCoordValue);
                                        m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordSplitIndexLocal, (uint)colorIndex);
                                        break;
                                    }
                                case IndexTypeEnum.Global:
                                    {
                                        m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal, existingTexCoordValue);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        if ((texCoordDupFlags & NewFaceInfoFlags.NewPrevious) != NewFaceInfoFlags.NewPrevious)
                        {
                            IndexTypeEnum colorType = faceFileFlags.NewPreviousTexCoordColorType[j];
                            m_oBlock.WriteCompressedU8(U3DContexts.cTexCoordSplitType, (byte)colorType);
                            switch (colorType)
                            {
                                case IndexTypeEnum.Local:
                                    {
                                        int colorIndex = colorSet.IndexOf(splitTexCoordValue);
                                        m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordSplitIndexLocal, (uint)colorIndex);
                                        break;
                                    }
                                case IndexTypeEnum.Global:
                                    {
                                        m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal, splitTexCoordValue);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                        // Built before the flag check, as on read.
                        List<uint> thirdColorSet = GetTextureCoordSet(j, thirdCornerPosition);
                        thirdColorSet.Sort(m_oBlock.ReverseComparer);
                        if ((texCoordDupFlags & NewFaceInfoFlags.ThirdVertex) != NewFaceInfoFlags.ThirdVertex)
                        {
                            IndexTypeEnum colorType = faceFileFlags.ThirdVertexTexCoordColorType[j];
                            m_oBlock.WriteCompressedU8(U3DContexts.cTexCoordSplitType, (byte)colorType);
                            switch (colorType)
                            {
                                case IndexTypeEnum.Local:
                                    {
                                        int colorIndex = thirdColorSet.IndexOf(thirdTexCoordValue);
                                        m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordSplitIndexLocal, (uint)colorIndex);
                                        break;
                                    }
                                case IndexTypeEnum.Global:
                                    {
                                        m_oBlock.WriteCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal, thirdTexCoordValue);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            // Replays Initialize's face-set changes so the following update is written against the
            // same sets it was read with.
            faceSetRemovals.Sort(m_oBlock.ReverseComparer);
            for (int i = 0; i < faceSetRemovals.Count; i++)
            {
                UInt32 faceIndex = faceSetRemovals[i];
                m_oBlock.FaceSet[(int)NewSplitPositionIndex].Remove(faceIndex);
                while (splitPositionCount >= m_oBlock.FaceSet.Count)
                {
                    m_oBlock.FaceSet.Add(new List<UInt32>());
                }
                m_oBlock.AddToFaceSet(splitPositionCount, faceIndex);
            }
            UInt32 baseFaceIndex = m_oBlock.CurrentMeshDesc.FaceCount;
            for (int i = 0; i < NewFaceCount; i++)
            {
                U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[baseFaceIndex + i];
                m_oBlock.AddToFaceSet(baseFace.CornerInfoArr[0].PositionIndex, baseFaceIndex + (uint)i);
                m_oBlock.AddToFaceSet(baseFace.CornerInfoArr[1].PositionIndex, baseFaceIndex + (uint)i);
                m_oBlock.AddToFaceSet(baseFace.CornerInfoArr[2].PositionIndex, baseFaceIndex + (uint)i);
            }

            // The reference for the position difference is chosen exactly as in Initialize.
            BBVector3 previousPosition;
            if (splitPositionCount > 0)
            {
                previousPosition = m_oBlock.MeshData.Positions[(int)NewSplitPositionIndex];
            }
            else
            {
                previousPosition = BBVector3.Zero;
            }
            // Writes the stored new position as a difference from that reference, with the
            // position contexts and inverse quantization.
            U3DVector.WriteU3DVector3(m_oBlock.MeshData.Positions[(int)splitPositionCount], m_oBlock, previousPosition, m_oBlock.CLODMesh.ResourceDescription.InverseQuantization.PositionInverseQuant, U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);

            // Normals are written under the same attribute-bit condition as they were read.
            if ((m_oBlock.CLODMesh.MeshDescription.Attributes & 1u) == 0)
            {
                uint startNormalIndex = m_oBlock.CurrentMeshDesc.NormalCount;
                // Faces at or above this index are this update's new faces, whose corners hold
                // their normal index. Faces below it take their index from the Normal face
                // updates.
                uint baseFaceSize = m_oBlock.CurrentMeshDesc.FaceCount;
                uint numNormalWritten = 0;

                if (m_oBlock.FaceSet.Count == splitPositionCount)
                {
                    m_oBlock.FaceSet.Add(new List<UInt32>());
                }
                List<UInt32> faceSet = m_oBlock.FaceSet[(int)splitPositionCount];
                List<UInt32> positionSet = GetPositionSet(faceSet);
                positionSet.Sort(m_oBlock.ReverseComparer);

                for (int i = 0; i < positionSet.Count; i++)
                {
                    UInt32 positionIndex = positionSet[i];
                    List<UInt32> normalFaceSet = m_oBlock.FaceSet[(int)positionIndex];
                    normalFaceSet.Sort(m_oBlock.ReverseComparer);

                    // Differences are matched to positions by visiting index, so positionSet must
                    // come out in the same order as on read. The count written is the number
                    // stored for that position.
                    List<NormalDiff> newPositionSetLocalDifferences = this.newPositionSetLocalNormalDiffs[i];
                    UInt32 numLocalNormals = (uint)newPositionSetLocalDifferences.Count;
                    m_oBlock.WriteCompressedU32(U3DContexts.cNumLocalNormals, numLocalNormals);
                    for (int j = 0; j < numLocalNormals; j++)
                    {
                        NormalDiff newNormalValue = newPositionSetLocalDifferences[j];
                        m_oBlock.WriteCompressedU8(U3DContexts.cNormalDiffSigns, newNormalValue.Sign);
                        m_oBlock.WriteCompressedU32(U3DContexts.cNormalDiffMagX, newNormalValue.MagX);
                        m_oBlock.WriteCompressedU32(U3DContexts.cNormalDiffMagY, newNormalValue.MagY);
                        m_oBlock.WriteCompressedU32(U3DContexts.cNormalDiffMagZ, newNormalValue.MagZ);
                    }

                    normalFaceSet.Sort(m_oBlock.ReverseComparer);
                    for (int j = 0; j < normalFaceSet.Count; j++)
                    {
                        int faceIndex = (int)normalFaceSet[j];
                        U3DBaseFace baseFace = m_oBlock.MeshData.BaseFaces[faceIndex];
                        UInt32 normalIndex;
                        // For new faces the normal index is taken from the corner at the visited
                        // position, falling back to corner 2 when neither corner 0 nor corner 1
                        // matches.
                        if (faceIndex >= baseFaceSize)
                        {
                            if (positionIndex == baseFace.CornerInfoArr[0].PositionIndex)
                            {
                                normalIndex = baseFace.CornerInfoArr[0].NormalIndex;
                            }
                            else if (positionIndex == baseFace.CornerInfoArr[1].PositionIndex)
                            {
                                normalIndex = baseFace.CornerInfoArr[1].NormalIndex;
                            }
                            else
                            {
                                normalIndex = baseFace.CornerInfoArr[2].NormalIndex;
                            }
                        }
                        else
                        {
                            // Normal updates were appended one per existing face in this same
                            // visiting order, so the running index picks them up in sequence.
                            normalIndex = FaceUpdates[faceUpdateIndex].IncrValue;
                            faceUpdateIndex++;
                        }
                        // Inverse of the read: subtracting the normals start and the normals
                        // written for earlier positions leaves the local codeword. Example: index
                        // 103, start 100 and 2 earlier normals give 1.
                        UInt32 normalLocalCodeword = normalIndex - startNormalIndex - numNormalWritten;
                        m_oBlock.WriteCompressedU32(U3DContexts.cNormalLocalIndex, normalLocalCodeword);
                    }
                    // numNormalWritten grows by this position's normal count, mirroring how
                    // NewNormalCount grew during the read.
                    for (int j = 0; j < numLocalNormals; j++)
                    {
                        numNormalWritten += 1;
                    }
                }
            }
        }
    }
}
