/*
 * Decodes one vertex-split resolution update from a progressive mesh continuation block and
 * applies it to the block's shared mesh state. Initialize reads everything in a fixed stream
 * order. First come the split position, then new diffuse, specular and texture values predicted
 * from averages around it, then the new faces. After those come per-face move decisions with their
 * attribute changes, the attribute indices of each new face's corners, the new position and, when
 * enabled, normals. Changes to faces that already existed are queued as U3DFaceUpdate entries,
 * while new faces are written straight into the block's BaseFaces. The block's FaceSet lists,
 * Previous* run values and resolution are shared state changed here, so updates must be decoded in
 * stream order.
 */
namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SlimDX;

    using DradeZa.Common;
    using Mirilix.U3D.Blocks.Compression;
    using DradeZa.Util;

    #endregion

    #region Comments
    //  This class holds an update for one edge split in progressive continuation
    //
    //  Run through algorithm for progressive mesh continuation and log the steps involved.
    //  Put them into a list, then encode.
    //  Resolution update name - list of detailed instructions
    //  Stream into top-level list
    //
    //  This is stored in the top-level 'progressive continuation' data structure.
    //
    //  Note that this class is an extended type used by the U3DBlockCLODMeshProgressiveContinuation block.
    #endregion

    public class U3DResolutionUpdate
    {
        #region Private Data Members

        /// <summary>
        /// Keep/change choice read for each attribute of a moved face. Only Change causes an index
        /// to be read; any other value leaves that corner's attribute untouched.
        /// </summary>
        private enum MoveFaceKeepChangeEnum: byte
        {
            Change = 1,
            Keep = 2
        };

        /// <summary>
        /// How a replacement attribute index is coded. New counts from the current attribute total,
        /// Local indexes the sorted distinct values already used around a position, and Global is
        /// absolute. None, or any unlisted value, reads nothing more and leaves the chosen index at
        /// zero.
        /// </summary>
        private enum IndexTypeEnum: byte
        {
            None = 0,
            New = 1,
            Local = 2,
            Global = 3
        };

        /// <summary>
        /// Bits read once per new face and attribute. A set bit reuses the matching Previous* value
        /// stored on the block instead of reading an index, so AllRead (0) reads all three corners.
        /// Example: 5 (SplitPrevious | ThirdVertex) reads only the corner at the new position.
        /// </summary>
        [Flags]
        private enum NewFaceInfoFlags: byte
        {
            AllRead = 0,
            SplitPrevious = 1,
            NewPrevious = 2,
            ThirdVertex = 4
        };

        /// <summary>
        /// Block being decoded. Its stream, attribute arrays, BaseFaces and FaceSet are read and
        /// written by every method here, so it must be set before any helper runs.
        /// </summary>
        private U3DBlockCLODMeshProgressiveContinuation mBlock;
        /// <summary>
        /// Existing position being split. The vertex created by the split gets index
        /// pSplitPositionCount instead.
        /// </summary>
        private uint newIndex;
        /// <summary>
        /// Per-new-face position info as decoded, kept alongside the U3DBaseFace built from each
        /// entry.
        /// </summary>
        private U3DNewFacePositionInfo[] newFaces;

        //  Note that a new vertex could be obtained by applying a face update without any new vertices.

        //  The new number of faces with this split.
        public int newFaceCount;
        /// <summary>
        /// Normals appended to the block's NormalsList by this update. It also serves as the
        /// running offset when global normal indices are assigned.
        /// </summary>
        public int newNormalCount;
        public int newDiffuseColorCount;
        public int newSpecularColorCount;
        public int newTextureCoordCount;

        /// <summary>
        /// Changes to faces that existed before this update, in decode order. Each entry holds
        /// face, corner and attribute, the new value in IncrValue and the replaced value in
        /// DecrValue. New faces never appear here because their corners are written directly.
        /// </summary>
        public List<U3DFaceUpdate> faceUpdates;

        private static readonly Color4 BLACK_DIFFUSE_COLOR = new Color4(0, 0, 0);

        #endregion

        /// <summary>
        /// Internal, so instances come from within the assembly; fields hold nothing until
        /// Initialize runs.
        /// </summary>
        internal U3DResolutionUpdate()
        {
        }

        #region Public Methods

        // NOTE: If only one split, then pSplitResolution is zero.  So it's not a flag.
        public void Initialize(U3DBlockCLODMeshProgressiveContinuation pU3DBlock, uint pSplitPositionCount)
        {
            // Initialize decodes the whole update in one pass. pSplitPositionCount is the number
            // of positions at entry and also the index the new vertex receives.
            this.mBlock = pU3DBlock;
            // A fresh list, so a reused instance does not keep updates from an earlier call.
            this.faceUpdates = new List<U3DFaceUpdate>();

            // Stores an update for an widget edge split
            if (pSplitPositionCount == 0)
                this.newIndex = pU3DBlock.ReadU32();
            else
                this.newIndex = pU3DBlock.ReadCompressedStaticU32(pSplitPositionCount);

            //  The split position must refer to a position that already exists at this resolution.
            if (this.newIndex > pSplitPositionCount)
                throw new FormatException("Split position index is out of range for the current resolution.");

            //  This indexing (for l) is done now to metadata in the original document, so this is also done here:
            while (pU3DBlock.FaceSet.Count <= this.newIndex)
                pU3DBlock.FaceSet.Add(new List<uint>());

            // Faces that touch the split position; FaceSet was grown just above, so a position
            // with no faces yields an empty list. The list belongs to the block and is sorted in
            // place, so later walks of FaceSet[newIndex] see this order. The move-flag loop reads
            // one value per entry.
            var BaseFacesToPatch = pU3DBlock.FaceSet[(int)this.newIndex];
            BaseFacesToPatch.Sort(pU3DBlock.ReverseComparer);

            //  List of actual faces changed - really for my own understanding:
            var vertexAdjacencyRing = this.sortedUnion(BaseFacesToPatch);
            // Distinct positions of all corners of those faces, minus the split position: the
            // neighbour ring handed to each new face's decoder. Example: faces (5,2,7) then
            // (5,7,9) with newIndex 5 give [2,7,9], in first-seen order.
            vertexAdjacencyRing.Remove(this.newIndex);

            //  Read in new vertex attributes:
            //  Get the number of diffuse colors.  It's based on the context based on the number of positions.
            this.newDiffuseColorCount = (int)pU3DBlock.ReadCompressedU16(U3DContexts.cNewDiffuseColorsCount);

            // New diffuse colors go after the current count, at CurrentMeshDesc.DiffuseColorCount
            // + l. Each is the decoded value added to the average of the distinct diffuse colors
            // used at newIndex, which is also passed to ReadRGBA. Example: average (0.3,0.3,0.3,1)
            // plus decoded (0.1,0,0,0) gives (0.4,0.3,0.3,1).
            if (this.newDiffuseColorCount > 0)
            {
                // Read averaged diffusion color:
                var averageDiffuse = this.avgDiffuseColor(this.newIndex);

                //  Read DiffuseInverseQuantization
                var diffInverseQuant = this.mBlock.CLODMesh.ResourceDescription.InverseQuantization.DiffuseColorInverseQuant;

                for (var l = 0u; l < this.newDiffuseColorCount; l++)
                {
                    //  Read diffusion color plus averaged diffusion color
                    this.mBlock.DiffuseColors[this.mBlock.CurrentMeshDesc.DiffuseColorCount + l] = averageDiffuse + U3DColor.ReadRGBA(this.mBlock, averageDiffuse, diffInverseQuant,
                                                            U3DContexts.cNormalDiffSigns,
                                                            U3DContexts.cVertexColorDiffMagR,
                                                            U3DContexts.cVertexColorDiffMagG,
                                                            U3DContexts.cVertexColorDiffMagB,
                                                            U3DContexts.cVertexColorDiffMagA);
                }
            }

            //  Read in new stuff for the NEW VERTEX.
            //  Specular color:
            this.newSpecularColorCount = (int)pU3DBlock.ReadCompressedU16(U3DContexts.cNewSpecularColorsCount);

            // Same scheme as diffuse, predicted from currentAvgSpecular and stored after
            // CurrentMeshDesc.SpecularColorCount. A count of zero skips the averaging and its
            // in-place FaceSet sorting.
            if (newSpecularColorCount > 0)
            {
                var avgSpecular = this.currentAvgSpecular(this.newIndex);

                var specInverseQuant = this.mBlock.CLODMesh.ResourceDescription.InverseQuantization.SpecularColorInverseQuant;

                for (var l = 0u; l < this.newSpecularColorCount; l++)
                {
                    //  Store specular:
                    this.mBlock.SpecularColors[this.mBlock.CurrentMeshDesc.SpecularColorCount + l] = avgSpecular + U3DColor.ReadRGBA(this.mBlock, avgSpecular,
                                                            specInverseQuant,
                                                            U3DContexts.cNormalDiffSigns,
                                                            U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                }
            }

            //  Texture coordinates:
            this.newTextureCoordCount = (int)pU3DBlock.ReadCompressedU16(U3DContexts.cNewTexCoordsCount);

            // Only texture layer 0 is averaged. The decoded coordinate is read against a default
            // U3DTextureCoord, then the average is added. Results land after
            // CurrentMeshDesc.TextureCoordCount.
            if (this.newTextureCoordCount > 0)
            {
                //  In this case, there is only one of these - fine.
                //  Deviating from this could cause problems :)
                var avgTexCoord = this.currentAvgTexCoord(this.newIndex);
                var texCoordInvQuant = this.mBlock.CLODMesh.ResourceDescription.InverseQuantization.TextureCoordInverseQuant;

                for (var l = 0u; l < this.newTextureCoordCount; l++)
                {
                    this.mBlock.TextureCoords[this.mBlock.CurrentMeshDesc.TextureCoordCount + l] = avgTexCoord +
                        new U3DTextureCoord(this.mBlock, new U3DTextureCoord(), texCoordInvQuant,
                        U3DContexts.cTexCoordSign, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV,
                        U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                }
            }

            // Number of faces this split creates, read with the cMotionSignTime context. Each face
            // is written at CurrentMeshDesc.FaceCount + i, so this count fixes how many BaseFaces
            // slots past the current face count get filled.
            this.newFaceCount = (int)pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);

            this.newFaces = new U3DNewFacePositionInfo[this.newFaceCount];

            // Two lists passed to every new-face decoder along with the ring. The move-flag loop
            // checks corner positions against them to choose a context, so whatever the decoders
            // leave in them steers that choice.
            var specialBaseFaces = new List<uint>(); // FIAE
            var dmt = new List<uint>(); // from

            // Faces are decoded strictly in order, since every decoder shares the two lists and
            // the block stream with the ones before it.
            for (var i = 0; i < this.newFaceCount; i++)
            {
                var nf = new U3DNewFacePositionInfo(pU3DBlock, pSplitPositionCount, this.newIndex, vertexAdjacencyRing, specialBaseFaces,
                    dmt);
                this.newFaces[i] = nf;
                // The base face is built from the decoded info and placed in the next slot past
                // the current face count; FaceCount itself is not advanced in this loop.
                pU3DBlock.BaseFaces[(uint)pU3DBlock.CurrentMeshDesc.FaceCount + i] = new U3DBaseFace(nf);
            }

            //  Read face updates.
            //  Can't be sure when creating 'new' base faces that they get to do so.
            //  Base face update:
            //
            //  I'm just going to store an array of face updates in the right order.
            //  No matter how I encode the specifics of each face, I won't screw anything up.
            //  128 bits to store a face update
            //

            //  A face will only be 'moved' once.
            //  Here, I'll track which faces have had their position changed:
            var motionChange = new List<uint>();

            //  Ring of vertices for which have been moved.
            //  Need to read in face updates until this is complete.
            var ring = new List<uint>();

            //  Ring adjacent to the changed ring which have not been changed.
            var exring = new List<uint>();

            //  Read in face updates:
            for (var dri = 0; dri < BaseFacesToPatch.Count; dri++)
            {
                //  Correct base face index:
                var baseFaceToPatch = BaseFacesToPatch[dri];

                // Runs once per face touching newIndex, in the order sorted above, reading one
                // move flag per face. ring and exring grow as it goes, so a face's context depends
                // on the faces handled before it.
                var baseFace = pU3DBlock.BaseFaces[baseFaceToPatch];

                // Default context when no neighbour rule applies. Checks run in priority order:
                // the other two corners against dmt, then against specialBaseFaces, then any
                // corner against ring, then against exring. Example: newIndex at corner 0 with
                // corner 1 in dmt gives cMotionSignTime; with only corner 2 in dmt it gives
                // cMotionDiffTime.
                var fromdm = U3DContexts.uAMPPredictNoGuess;

                //  Determine where in face to look for what context:
                if (this.newIndex == baseFace.CornerInfoArr[0].PositionIndex)
                {
                    if (dmt.IndexOf(baseFace.CornerInfoArr[1].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionSignTime;
                    else if (dmt.IndexOf(baseFace.CornerInfoArr[2].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionDiffTime;
                    else if (specialBaseFaces.IndexOf(baseFace.CornerInfoArr[1].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionDiffTime;
                    else if (specialBaseFaces.IndexOf(baseFace.CornerInfoArr[2].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionSignTime;
                }
                else if (this.newIndex == baseFace.CornerInfoArr[1].PositionIndex)
                {
                    // The other corners are examined cyclically after the one holding newIndex, so
                    // the same rules apply whichever slot that is.
                    if (dmt.IndexOf(baseFace.CornerInfoArr[2].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionSignTime;
                    else if (dmt.IndexOf(baseFace.CornerInfoArr[0].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionDiffTime;
                    else if (specialBaseFaces.IndexOf(baseFace.CornerInfoArr[2].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionDiffTime;
                    else if (specialBaseFaces.IndexOf(baseFace.CornerInfoArr[0].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionSignTime;
                }
                else if (this.newIndex == baseFace.CornerInfoArr[2].PositionIndex)
                {
                    if (dmt.IndexOf(baseFace.CornerInfoArr[0].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionSignTime;
                    else if (dmt.IndexOf(baseFace.CornerInfoArr[1].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionDiffTime;
                    else if (specialBaseFaces.IndexOf(baseFace.CornerInfoArr[0].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionDiffTime;
                    else if (specialBaseFaces.IndexOf(baseFace.CornerInfoArr[1].PositionIndex) > -1)
                        fromdm = U3DContexts.cMotionSignTime;
                }

                //  List of changed vertices need to be checked also.
                if (fromdm == U3DContexts.uAMPPredictNoGuess && ring.IndexOf(baseFace.CornerInfoArr[0].PositionIndex) > -1)
                    fromdm = U3DContexts.cMotionSignDisplacement;

                // Only the first ring hit matters; later tests are skipped once fromdm has left
                // its default.
                if (fromdm == U3DContexts.uAMPPredictNoGuess && ring.IndexOf(baseFace.CornerInfoArr[1].PositionIndex) > -1)
                    fromdm = U3DContexts.cMotionSignDisplacement;

                if (fromdm == U3DContexts.uAMPPredictNoGuess && ring.IndexOf(baseFace.CornerInfoArr[2].PositionIndex) > -1)
                    fromdm = U3DContexts.cMotionSignDisplacement;

                // ReSharper disable once TooWideLocalVariableScope
                var nMove = uint.MaxValue; // Initial value never used, but compiler doesn't know that.

                //  List of surrounding unchanged vertices 
                if (fromdm == U3DContexts.uAMPPredictNoGuess && exring.IndexOf(baseFace.CornerInfoArr[0].PositionIndex) > -1)
                    fromdm = U3DContexts.cMotionDiffDisplacement;

                if (fromdm == U3DContexts.uAMPPredictNoGuess && exring.IndexOf(baseFace.CornerInfoArr[1].PositionIndex) > -1)
                    fromdm = U3DContexts.cMotionDiffDisplacement;
                
                if (fromdm == U3DContexts.uAMPPredictNoGuess && exring.IndexOf(baseFace.CornerInfoArr[2].PositionIndex) > -1)
                    fromdm = U3DContexts.cMotionDiffDisplacement;

                // The flag's context is the chosen value offset by 15. A nonzero result marks the
                // face as moving from newIndex to the new position. Example: with no rule matched,
                // the read uses context 15 + uAMPPredictNoGuess.
                nMove = pU3DBlock.ReadCompressedU8(15 + fromdm);

                if (nMove > 0)
                {
                    // A moved face is recorded once. Its corners join ring, so later faces sharing
                    // them get cMotionSignDisplacement. newIndex is then removed, because every
                    // face here contains it.
                    if (!motionChange.Contains(baseFaceToPatch))
                        motionChange.Add(baseFaceToPatch);
                    // Note that this base face has been moved now.

                    if (!ring.Contains(baseFace.CornerInfoArr[0].PositionIndex))
                        ring.Add(baseFace.CornerInfoArr[0].PositionIndex);
                    if (!ring.Contains(baseFace.CornerInfoArr[1].PositionIndex))
                        ring.Add(baseFace.CornerInfoArr[1].PositionIndex);
                    if (!ring.Contains(baseFace.CornerInfoArr[2].PositionIndex))
                        ring.Add(baseFace.CornerInfoArr[2].PositionIndex);

                    ring.Remove(this.newIndex);
                }
                else
                {
                    // A kept face puts its corners in exring instead. A position present in both
                    // lists is caught by the ring test first, since that test runs earlier.
                    if (!exring.Contains(baseFace.CornerInfoArr[0].PositionIndex))
                        exring.Add(baseFace.CornerInfoArr[0].PositionIndex);
                    if (!exring.Contains(baseFace.CornerInfoArr[1].PositionIndex))
                        exring.Add(baseFace.CornerInfoArr[1].PositionIndex);
                    if (!exring.Contains(baseFace.CornerInfoArr[2].PositionIndex))
                        exring.Add(baseFace.CornerInfoArr[2].PositionIndex);

                    exring.Remove(this.newIndex);
                }
            }

            //  Loop through faces with edges which stick :)

            motionChange.Sort(this.mBlock.ReverseComparer);

            // Moved faces are walked in ReverseComparer order, and each reads its diffuse,
            // specular and texture choices from the stream. Changing this order or the sort shifts
            // every following read.
            for (var k = 0; k < motionChange.Count; k++)
            {
                var index = motionChange[k];
                var baseFace = this.mBlock.BaseFaces[index];

                // kdx is the corner holding newIndex. Every face here came from FaceSet[newIndex];
                // 3 remains only if no corner matches.
                var kdx = 3u;
                if (baseFace.CornerInfoArr[0].PositionIndex == this.newIndex)
                    kdx = 0;
                else if (baseFace.CornerInfoArr[1].PositionIndex == this.newIndex)
                    kdx = 1;
                else if (baseFace.CornerInfoArr[2].PositionIndex == this.newIndex)
                    kdx = 2;

                //  Position update:
                {
                    // Repoints that corner from newIndex (DecrValue) to the new position
                    // pSplitPositionCount (IncrValue).
                    var faceUpdate = new U3DFaceUpdate();
                    faceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Position;
                    faceUpdate.FaceIndex = index;
                    faceUpdate.CornerIndex = kdx;
                    faceUpdate.IncrValue = pSplitPositionCount;
                    faceUpdate.DecrValue = this.newIndex;
                    this.faceUpdates.Add(faceUpdate);
                }

                //  Now for diffuse color changes:
                var shdidx0 = this.mBlock.BaseFaces[index].ShadingID;
                // The face's shading description decides which reads follow. Bit 1 of Attributes
                // enables the diffuse read and bit 2 the specular read; each texture layer then
                // reads its own keep/change value.
                var shaddesc0 = this.mBlock.CLODMesh.MeshDescription.ShadingDescriptions[(uint)shdidx0];

                if ((shaddesc0.Attributes & 1) > 0) // No "using flags" in .NET 2.0
                {
                    var fromzy = (MoveFaceKeepChangeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cDiffuseKeepChange);

                    if (fromzy == MoveFaceKeepChangeEnum.Change)
                    {
                        var fromsj = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cDiffuseChangeType);

                        var checkzk = 0u;
                        var octt = 0u;
                        var ncb = 0u;

                        switch (fromsj)
                        {
                            case IndexTypeEnum.New:
                                checkzk = this.mBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexNew);
                                // New counts from the current diffuse total. Example: with
                                // DiffuseColorCount 12, a read of 1 selects 13, the second color
                                // added above.
                                octt = checkzk + this.mBlock.CurrentMeshDesc.DiffuseColorCount;
                                break;
                            case IndexTypeEnum.Local:
                                checkzk = this.mBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexLocal);
                                // Local indexes the reverse-sorted distinct diffuse indices at
                                // newIndex; the read value must be below that list's length.
                                var useSorted = this.diffuseUnion(this.newIndex);
                                useSorted.Sort(this.mBlock.ReverseComparer);
                                octt = useSorted[(int)checkzk];
                                break;
                            case IndexTypeEnum.Global:
                                checkzk = this.mBlock.ReadCompressedU32(U3DContexts.cDiffuseChangeIndexGlobal);
                                octt = checkzk;
                                break;
                        }

                        // The corner's diffuse index before the change, recorded as DecrValue. The
                        // corner itself is not rewritten here; only the update is queued.
                        ncb = this.mBlock.BaseFaces[index].CornerInfoArr[(int)kdx].DiffuseColorIndex;

                        var faceUpdate = new U3DFaceUpdate();
                        faceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse;
                        faceUpdate.FaceIndex = index;
                        faceUpdate.CornerIndex = kdx;

                        faceUpdate.IncrValue = octt;
                        faceUpdate.DecrValue = ncb;

                        this.faceUpdates.Add(faceUpdate);
                    }
                }

                //  Similarly for specular color changes:
                if ((shaddesc0.Attributes & 2) > 0) // No "using flags" in .NET 2.0
                {
                    // Specular uses the same keep/change and index-type scheme with its own
                    // contexts.
                    var eachface = (MoveFaceKeepChangeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cSpecularKeepChange);

                    if (eachface == MoveFaceKeepChangeEnum.Change)
                    {
                        var messp = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cSpecularChangeType);

                        var fromdf = 0u;
                        var lastts = 0u;
                        var proot = 0u;

                        switch (messp)
                        {
                            case IndexTypeEnum.New:
                                fromdf = this.mBlock.ReadCompressedU32(U3DContexts.cSpecularChangeIndexNew);
                                lastts = fromdf + this.mBlock.CurrentMeshDesc.SpecularColorCount;
                                break;
                            case IndexTypeEnum.Local:
                                fromdf = this.mBlock.ReadCompressedU32(U3DContexts.cSpecularChangeIndexLocal);
                                var useSorted = this.specularUnion(this.newIndex);
                                useSorted.Sort(this.mBlock.ReverseComparer);
                                lastts = useSorted[(int)fromdf];
                                break;
                            case IndexTypeEnum.Global:
                                // Global specular is read straight into the result, so fromdf
                                // stays zero on this path.
                                lastts = this.mBlock.ReadCompressedU32(U3DContexts.cSpecularChangeIndexGlobal);
                                break;
                        }

                        // Pre-change specular index of the corner, kept as DecrValue.
                        proot = this.mBlock.BaseFaces[index].CornerInfoArr[(int)kdx].SpecularColorIndex;

                        var faceUpdate = new U3DFaceUpdate();
                        faceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular;
                        faceUpdate.FaceIndex = index;
                        faceUpdate.CornerIndex = kdx;
                        faceUpdate.IncrValue = lastts;
                        faceUpdate.DecrValue = proot;
                        this.faceUpdates.Add(faceUpdate);
                    }
                }

                //  Finally, texture coordinate changes:
                var ccount = shaddesc0.TextureCoordDimensions.Count;

                // One keep/change value per texture layer of this face's shading, so faces with
                // more layers consume more of the stream.
                for (var ezac = 0; ezac < ccount; ezac++)
                {
                    var messp = (MoveFaceKeepChangeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cTexCoordKeepChange);
                    var runs = 0u;
                    var selfsub = 0u;

                    if (messp == MoveFaceKeepChangeEnum.Change)
                    {
                        var messpg = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cTexCoordChangeType);
                        var ucg = 0u;

                        switch (messpg)
                        {
                            case IndexTypeEnum.New:
                                ucg = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordChangeIndexNew);
                                runs = ucg + this.mBlock.CurrentMeshDesc.TextureCoordCount;
                                break;
                            case IndexTypeEnum.Local:
                                ucg = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordChangeIndexLocal);
                                // Local texture indices come from the distinct layer-ezac indices
                                // at newIndex, reverse-sorted.
                                var useSorted = this.textureCoordUnion(ezac, this.newIndex);
                                useSorted.Sort(this.mBlock.ReverseComparer);
                                runs = useSorted[(int)ucg];
                                break;
                            case IndexTypeEnum.Global:
                                runs = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordChangeIndexGlobal);
                                break;
                        }

                        selfsub = this.mBlock.BaseFaces[index].CornerInfoArr[(int)kdx].TextureCoordIndex[ezac];

                        var faceUpdate = new U3DFaceUpdate();
                        // Layer ezac maps to the attribute ezac steps after Texture0, which relies
                        // on texture layers being consecutive in that enum.
                        faceUpdate.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Texture0 + ezac;
                        faceUpdate.FaceIndex = index;
                        faceUpdate.CornerIndex = kdx;
                        faceUpdate.IncrValue = runs;
                        faceUpdate.DecrValue = selfsub;
                        this.faceUpdates.Add(faceUpdate);
                    }
                }
            }

            //  Really, I can see one more time now which faces were changed:
            //  Some re-checking needed to make sure that's the way it is.
            for (var i = 0; i < this.newFaceCount; i++)
            {
                // jdx will be the corner at the new position pSplitPositionCount, kdx the corner
                // at newIndex, and checkz the remaining corner. Example: corners (P, N, X) with P
                // new give jdx 0, kdx 1, checkz 2.
                uint kdx = 0;
                uint jdx = 0;
                uint checkz = 0;
                uint checks = 0;

                // New faces sit after CurrentMeshDesc.FaceCount, where the face-decoding loop
                // stored them.
                var baseFace = this.mBlock.BaseFaces[this.mBlock.CurrentMeshDesc.FaceCount + (uint)i];

                if (pSplitPositionCount == baseFace.CornerInfoArr[0].PositionIndex)
                {
                    jdx = 0;

                    if (this.newIndex == baseFace.CornerInfoArr[1].PositionIndex)
                    {
                        kdx = 1;
                        checkz = 2;
                    }
                    else
                    {
                        kdx = 2;
                        checkz = 1;

                        // MsgSilent reports when the newIndex corner is not the one after the
                        // new-position corner; decoding continues with the inferred corners.
                        PDFUtil.Report.MsgSilent("Expected third corner == 2");
                    }
                }
                else if (pSplitPositionCount == baseFace.CornerInfoArr[1].PositionIndex)
                {
                    jdx = 1;

                    if (this.newIndex == baseFace.CornerInfoArr[0].PositionIndex)
                    {
                        kdx = 0;
                        checkz = 2;
                    }
                    else
                    {
                        kdx = 2;
                        checkz = 0;

                        PDFUtil.Report.MsgSilent("Expected third corner == 2");
                    }
                }
                else
                {
                    jdx = 2;

                    if (this.newIndex == baseFace.CornerInfoArr[1].PositionIndex)
                    {
                        kdx = 1;
                        checkz = 0;
                    }
                    else
                    {
                        kdx = 0;
                        checkz = 1;
                    }

                    // In this branch the message is issued for either layout.
                    PDFUtil.Report.MsgSilent("Expected third corner == 2");
                }

                // Position of the third corner. Its colour and texture choices index the union
                // around this position, not around newIndex.
                checks = baseFace.CornerInfoArr[checkz].PositionIndex;

                //  Diffuse color initializtion:
                if (pU3DBlock.CLODMesh.MeshDescription.DiffuseColorCount > 0)
                {
                    // Runs only when the mesh declares diffuse colors. One flag byte per new face
                    // then decides which corners reuse the block's Previous* values.
                    uint nmdc0 = 0;
                    uint nmdc1 = 0;
                    uint nmdc2 = 0;

                    // ReSharper disable once SuggestVarOrType_BuiltInTypes
                    var fromzx = (NewFaceInfoFlags)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);
                    // Local reads for the newIndex corner and the new-position corner both index
                    // this reverse-sorted union around newIndex.
                    var useSorted = this.diffuseUnion(this.newIndex);
                    useSorted.Sort(this.mBlock.ReverseComparer);

                    if ((byte)(fromzx & NewFaceInfoFlags.SplitPrevious) != (byte)NewFaceInfoFlags.SplitPrevious)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var messps = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                nmdc0 = useSorted[(int)messps];
                                break;
                            case IndexTypeEnum.Global:
                                nmdc0 = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        nmdc0 = this.mBlock.PreviousSplitDiffColor;

                    if ((byte)(fromzx & NewFaceInfoFlags.NewPrevious) != (byte)NewFaceInfoFlags.NewPrevious)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var fromgs = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                nmdc1 = useSorted[(int)fromgs];
                                break;
                            case IndexTypeEnum.Global:
                                nmdc1 = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        nmdc1 = this.mBlock.PreviousUpdateDiffColor;

                    // Third case:
                    var missptr = this.diffuseUnion(checks);
                    missptr.Sort(this.mBlock.ReverseComparer);

                    if ((byte)(fromzx & NewFaceInfoFlags.ThirdVertex) != (byte)NewFaceInfoFlags.ThirdVertex)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var nmdc1_2 = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                nmdc2 = missptr[(int)nmdc1_2];
                                break;
                            case IndexTypeEnum.Global:
                                nmdc2 = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        nmdc2 = this.mBlock.PreviousThirdDiffColor;

                    //  Now we have the three indexes for the diffuse colors:
                    baseFace.CornerInfoArr[(int)kdx].DiffuseColorIndex = nmdc0;
                    // nmdc0 belongs to the corner at newIndex, nmdc1 to the corner at the new
                    // position, and nmdc2 to the third corner.
                    baseFace.CornerInfoArr[(int)jdx].DiffuseColorIndex = nmdc1;
                    baseFace.CornerInfoArr[(int)checkz].DiffuseColorIndex = nmdc2;

                    //  Update previous values for runs:
                    this.mBlock.PreviousSplitDiffColor = nmdc0;
                    // These become the reuse source for the next new face's flags. They live on
                    // the block, so they carry into later updates as well.
                    this.mBlock.PreviousUpdateDiffColor = nmdc1;
                    this.mBlock.PreviousThirdDiffColor = nmdc2;
                }

                //  Specular color initialization:
                if (pU3DBlock.CLODMesh.MeshDescription.SpecularColorCount > 0)
                {
                    // Specular corners follow the same flag and index scheme, with their own
                    // Previous* values on the block.
                    uint dmgs0 = 0;
                    uint dmgs1 = 0;
                    uint dmgs2 = 0;

                    // ReSharper disable once SuggestVarOrType_BuiltInTypes
                    var messrs = (NewFaceInfoFlags)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);
                    var useSorted = this.specularUnion(this.newIndex);
                    useSorted.Sort(this.mBlock.ReverseComparer);

                    if ((byte)(messrs & NewFaceInfoFlags.SplitPrevious) != (byte)NewFaceInfoFlags.SplitPrevious)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var messp = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                dmgs0 = useSorted[(int)messp];
                                break;
                            case IndexTypeEnum.Global:
                                dmgs0 = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        dmgs0 = this.mBlock.PreviousSplitSpecColor;

                    if ((byte)(messrs & NewFaceInfoFlags.NewPrevious) != (byte)NewFaceInfoFlags.NewPrevious)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var messps = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                dmgs1 = useSorted[(int)messps];
                                break;
                            case IndexTypeEnum.Global:
                                dmgs1 = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        dmgs1 = this.mBlock.PreviousUpdateSpecColor;

                    var messsg = this.specularUnion(checks);
                    messsg.Sort(this.mBlock.ReverseComparer);

                    if ((byte)(messrs & NewFaceInfoFlags.ThirdVertex) != (byte)NewFaceInfoFlags.ThirdVertex)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cVertColorSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var messps = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexLocal);
                                dmgs2 = messsg[(int)messps];
                                break;
                            case IndexTypeEnum.Global:
                                dmgs2 = this.mBlock.ReadCompressedU32(U3DContexts.cVertColorSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        dmgs2 = this.mBlock.PreviousThirdSpecColor;

                    //  Now we have the three indexes for the specular colors:
                    baseFace.CornerInfoArr[(int)kdx].SpecularColorIndex = dmgs0;
                    baseFace.CornerInfoArr[(int)jdx].SpecularColorIndex = dmgs1;
                    baseFace.CornerInfoArr[(int)checkz].SpecularColorIndex = dmgs2;

                    //  Update previous values for runs:
                    this.mBlock.PreviousSplitSpecColor = dmgs0;
                    this.mBlock.PreviousUpdateSpecColor = dmgs1;
                    this.mBlock.PreviousThirdSpecColor = dmgs2;
                }

                // Texture layers of a new face come from its own shading description. Each layer
                // reads one flag byte and up to three indices.
                var shaddesc0 = pU3DBlock.CLODMesh.MeshDescription.ShadingDescriptions[baseFace.ShadingID];
                var ccount = (int)shaddesc0.TextureCoordDimensions.Count;
                for (var ezac = 0; ezac < ccount; ezac++)
                {
                    uint fromzd = 0;
                    uint fromz0 = 0;
                    uint fromz1 = 0;

                    var fromgy = (NewFaceInfoFlags)this.mBlock.ReadCompressedU8(U3DContexts.cTexCoordDupType);
                    var useSorted = this.textureCoordUnion(ezac, this.newIndex);
                    useSorted.Sort(this.mBlock.ReverseComparer);

                    if ((byte)(fromgy & NewFaceInfoFlags.SplitPrevious) != (byte)NewFaceInfoFlags.SplitPrevious)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var dmcs = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                fromzd = useSorted[(int)dmcs];
                                break;
                            case IndexTypeEnum.Global:
                                fromzd = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        fromzd = this.mBlock.PreviousSplitTexCoord;

                    if ((byte)(fromgy & NewFaceInfoFlags.NewPrevious) != (byte)NewFaceInfoFlags.NewPrevious)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var chap_ = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                fromz0 = useSorted[(int)chap_];
                                break;
                            case IndexTypeEnum.Global:
                                fromz0 = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        fromz0 = this.mBlock.PreviousUpdateTexCoord;

                    var useSortedTo = this.textureCoordUnion(ezac, checks);
                    useSortedTo.Sort(this.mBlock.ReverseComparer);

                    if ((byte)(fromgy & NewFaceInfoFlags.ThirdVertex) != (byte)NewFaceInfoFlags.ThirdVertex)
                    {
                        var messs = (IndexTypeEnum)this.mBlock.ReadCompressedU8(U3DContexts.cTexCoordSplitType);

                        switch (messs)
                        {
                            case IndexTypeEnum.Local:
                                var checksum = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexLocal);
                                fromz1 = useSortedTo[(int)checksum];
                                break;
                            case IndexTypeEnum.Global:
                                fromz1 = this.mBlock.ReadCompressedU32(U3DContexts.cTexCoordSplitIndexGlobal);
                                break;
                        }
                    }
                    else
                        fromz1 = this.mBlock.PreviousThirdTexCoord;

                    // A corner's texture array is allocated at the shading's layer count on the
                    // first write, so later layers fill the same array.
                    if (baseFace.CornerInfoArr[(int)kdx].TextureCoordIndex.Count() == 0)
                        baseFace.CornerInfoArr[(int)kdx].TextureCoordIndex = new uint[ccount];
                    baseFace.CornerInfoArr[(int)kdx].TextureCoordIndex[ezac] = fromzd;
                    if (baseFace.CornerInfoArr[(int)jdx].TextureCoordIndex.Count() == 0)
                        baseFace.CornerInfoArr[(int)jdx].TextureCoordIndex = new uint[ccount];
                    baseFace.CornerInfoArr[(int)jdx].TextureCoordIndex[ezac] = fromz0;
                    if (baseFace.CornerInfoArr[(int)checkz].TextureCoordIndex.Count() == 0)
                        baseFace.CornerInfoArr[(int)checkz].TextureCoordIndex = new uint[ccount];
                    baseFace.CornerInfoArr[(int)checkz].TextureCoordIndex[ezac] = fromz1;

                    //  Update previous reference positions for run-length encoding.
                    this.mBlock.PreviousSplitTexCoord = fromzd;
                    this.mBlock.PreviousUpdateTexCoord = fromz0;
                    // Texture Previous* values are shared by all layers. A reuse flag on layer 1
                    // therefore picks up layer 0's values from the same face.
                    this.mBlock.PreviousThirdTexCoord = fromz1;
                }
            }

            //  Done initialization for this structure.
            motionChange.Sort(this.mBlock.ReverseComparer);

            //  And correct face set:
            for (var k = 0; k < motionChange.Count; k++)
            {
                // Each moved face leaves newIndex's face set and joins the new position's.
                var index = motionChange[k];

                this.mBlock.FaceSet[(int)this.newIndex].Remove(index);

                // Grown first, so AddToFaceSet finds a list at pSplitPositionCount.
                while (pSplitPositionCount >= this.mBlock.FaceSet.Count)
                    this.mBlock.FaceSet.Add(new List<uint>());

                this.mBlock.AddToFaceSet(pSplitPositionCount, index);
            }

            // Face count before this update; new faces occupy kcount onward.
            var kcount = this.mBlock.CurrentMeshDesc.FaceCount;

            //  Now, IF USING NEW POINTS, this would be change.
            for (var k = 0; k < this.newFaceCount; k++)
            {
                var baseFace = this.mBlock.BaseFaces[kcount + (uint)k];

                // Each new face is listed under all three of its corner positions, which the
                // unions and the normal pass below rely on.
                this.mBlock.AddToFaceSet(baseFace.CornerInfoArr[0].PositionIndex, kcount + (uint)k);
                this.mBlock.AddToFaceSet(baseFace.CornerInfoArr[1].PositionIndex, kcount + (uint)k);
                this.mBlock.AddToFaceSet(baseFace.CornerInfoArr[2].PositionIndex, kcount + (uint)k);
            }

            //  Read in position:
            var fromdmcs = pSplitPositionCount == 0 ? Vector3.Zero : this.mBlock.Positions[this.newIndex];
            // Decoded as a difference from the split position, or from the origin when there are
            // no positions yet. The result becomes position pSplitPositionCount.
            var missst = U3DVector.ReadVector3(this.mBlock, fromdmcs, this.mBlock.CLODMesh.ResourceDescription.InverseQuantization.PositionInverseQuant, U3DContexts.cPositionDiffSigns,
                U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);

            this.mBlock.Positions[pSplitPositionCount] = missst;

            //  NB: I still have a problem with storing normals on vertices instead of on corners - face normals...
            //  Normal update:
            //  New normals are stored at the end.
            //  Store them somewhere.
            //  From site: AddVertexNormalsDummy
            //  - I'm NOT sure this is correct behaviour at all...
            //  Not sure how it works.
            //  Optionally encoded,
            //  for each vertex, for each normal.
            if ((pU3DBlock.CLODMesh.MeshDescription.Attributes & 1) == 0) // No "using flags" in .NET 2.0
            {
                // No normal codec
                if (this.mBlock.FaceSet.Count == pSplitPositionCount)
                    this.mBlock.FaceSet.Add(new List<uint>());

                // Normals are decoded only when bit 1 of the mesh attributes is clear. The list at
                // the new position exists by now, since it was grown earlier or just above.
                var splitFaceList = this.mBlock.FaceSet[(int)pSplitPositionCount];
                // Read in all the faces around 'new' vertex
                var faceAdj = this.sortedUnion(splitFaceList);
                // Number of the first changed face
                var changedFaceFirst = this.mBlock.CurrentMeshDesc.FaceCount;
                // Normal count before this update. Each global index is this plus normals already
                // appended by this update plus the local index read below.
                var ncn1 = this.mBlock.CurrentMeshDesc.NormalCount;
                //  Changes in normals - consider for that.
                //  I'd have to see the encoding to know the best way to do this.
                //  I had two options:
                //  - Leave out changed faces that way I work faster and have an easier time.
                //  - Include changed faces, and 'correct' for it.

                faceAdj.Sort(this.mBlock.ReverseComparer);

                // Read list of normals around the faces
                for (var j = 0; j < faceAdj.Count; j++)
                {
                    // face holds a position index taken from corners around the new position.
                    // normalAdj is that position's face list.
                    var face = faceAdj[j];

                    // Faces around this position
                    var normalAdj = this.mBlock.FaceSet[(int)face];
                    normalAdj.Sort(this.mBlock.ReverseComparer);

                    // Number of normals to read for this position
                    var fromxnum_normals = this.mBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);
                    // fromxnum_normals normals are decoded for this position. Their reference
                    // directions are picked from the current face normals below.
                    var origNorms = new List<Vector3>(normalAdj.Count);
                    var newNorms = new List<Vector3>(normalAdj.Count);
                    for (var nn = 0; nn < normalAdj.Count; nn++)
                    {
                        var nfno = normalAdj[nn];
                        var normal = this.currentNormal(nfno);
                        // currentNormal returns X of -20 for degenerate faces, and a unit normal
                        // never has X below -1, so -2 separates the two. Degenerate faces
                        // contribute a zero vector.
                        if (normal.X > -2)
                            newNorms.Add(normal);
                        else
                            newNorms.Add(Vector3.Zero);
                    }

                    // Reference picking starts from the first face normal. It then repeatedly adds
                    // the face normal least like all chosen ones: for each candidate its best dot
                    // product with the chosen set is found, and the smallest wins. Example: chosen
                    // (0,0,1), candidates (0,0,1) and (1,0,0) give 1 and 0, so (1,0,0) is added.
                    if (newNorms.Count > 0)
                        origNorms.Add(newNorms[0]);

                    //  Construct reference frame of normals:
                    while (origNorms.Count < fromxnum_normals)
                    {
                        // Strictly below 1 is required, so if every candidate matches a chosen
                        // normal exactly, index 0 is added again.
                        var worstZ = 1.0f;
                        var worstI = 0;

                        for (var nn = 0; nn < newNorms.Count; nn++)
                        {
                            var worstDot = -2.0f;
                            for (var nz = 0; nz < origNorms.Count; nz++)
                            {
                                var d0 = Vector3.Dot(newNorms[nn], origNorms[nz]);
                                if (d0 > worstDot)
                                    worstDot = d0;
                            }

                            //  I want to find the smallest dot product among the new normal option dot old normal options
                            if (worstDot < worstZ)
                            {
                                worstZ = worstDot;
                                worstI = nn;
                            }
                        }

                        origNorms.Add(newNorms[worstI]);
                    }

                    //  Note there is only ONE normal per vertex.
                    //  Loops will need to be cleaner.
                    var contribCounts = new uint[normalAdj.Count];

                    // Each face normal is assigned to its closest reference, and that reference is
                    // blended toward it with weight 1/(n+1), n being its earlier contributions.
                    // The first three contributions use weights 1, 1/2 and 1/3.
                    for (var nn = 0; nn < newNorms.Count; nn++)
                    {
                        var worstI = 0;
                        var refnormal = newNorms[nn];
                        var worstZ = -2.0f;
                        for (var nz = 0; nz < origNorms.Count; nz++)
                        {
                            var d0 = Vector3.Dot(refnormal, origNorms[nz]);

                            if (d0 > worstZ)
                            {
                                worstZ = d0;
                                worstI = nz;
                            }
                        }

                        // Normals are wrapped as quaternions with w 0 so the library Lerp can
                        // blend them; only X, Y and Z are kept afterwards.
                        var macc = new Quaternion(refnormal, 0);
                        var macc2 = new Quaternion(origNorms[worstI], 0);

                        float leftw = 1.0f / ((int)contribCounts[worstI] + 1);

                        // well... do it on cartesian coordinates... Only average normals at either end:
                        // the tricky part is going back to normal coordinates afterwards to add the 'difference'.
                        var macc3 = Quaternion.Lerp(macc2, macc, leftw);

                        var msome = new Vector3();
                        msome.X = macc3.X;
                        msome.Y = macc3.Y;
                        msome.Z = macc3.Z;

                        origNorms[worstI] = msome;

                        contribCounts[worstI]++;
                    }

                    //  I want to read them in according to the AMULT order.
                    //  Perhaps keeping indexes as I do the sort or something similar.
                    var readNorms = new List<Vector3>(normalAdj.Count);
                    for (var nn = 0; nn < fromxnum_normals; nn++)
                    {
                        var macc = new Quaternion(origNorms[nn], 0);
                        var oquad = new Vector3();
                        float oz2;

                        // Each decoded normal is a rotation relative to its reference. Sign bits
                        // 0, 1 and 2 give the X, Y and Z signs, and magnitudes scale by
                        // NormalInverseQuant. w is rebuilt as the square root of one minus the
                        // squared length, clamped at zero, and takes the X sign bit. Example: X
                        // 0.6 with no sign bits gives w 0.8.
                        var asigns = this.mBlock.ReadCompressedU8(U3DContexts.cNormalDiffSigns);
                        var aa = this.mBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagX);
                        var ab = this.mBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagY);
                        var ac = this.mBlock.ReadCompressedU32(U3DContexts.cNormalDiffMagZ);
                        oquad.X = ((asigns & 0x1) > 0 ? -aa : aa) *
                            this.mBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        oquad.Y = ((asigns & 0x2) > 0 ? -ab : ab) *
                            this.mBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        oquad.Z = ((asigns & 0x4) > 0 ? -ac : ac) *
                            this.mBlock.CLODMesh.ResourceDescription.InverseQuantization.NormalInverseQuant;
                        var oz = oquad.LengthSquared();
                        if (oz > 1)
                            oz = 1;

                        if ((asigns & 0x1) > 0)
                            oz2 = (float)(-System.Math.Sqrt(1 - oz));
                        else
                            oz2 = (float)System.Math.Sqrt(1 - oz);

                        var oqd2 = new Quaternion(oquad, oz2);

                        // Reference times decoded quaternion gives the normal; its X, Y and Z are
                        // kept.
                        var oqd1 = Quaternion.Multiply(macc, oqd2);
                        readNorms.Add(new Vector3(oqd1.X, oqd1.Y, oqd1.Z));
                    }

                    normalAdj.Sort(this.mBlock.ReverseComparer);
                    for (var nn = 0; nn < normalAdj.Count; nn++)
                    {
                        var localIndex = (int)normalAdj[nn];
                        // One local normal index per face at this position, read in sorted face
                        // order. Example: 40 normals before the update, 3 already added for an
                        // earlier position, and local 1 give global 44.
                        var locNIndex = this.mBlock.ReadCompressedU32(U3DContexts.cNormalLocalIndex);
                        var faceRef = this.mBlock.BaseFaces[localIndex];
                        var glnorm = (uint)(ncn1 + this.newNormalCount + locNIndex);

                        // Could be more than one normal too: A-moretoit.
                        if (localIndex >= changedFaceFirst)
                        {
                            //  set the correct index.
                            if (face == faceRef.CornerInfoArr[0].PositionIndex)
                                faceRef.CornerInfoArr[0].NormalIndex = glnorm;
                            else if (face == faceRef.CornerInfoArr[1].PositionIndex)
                                faceRef.CornerInfoArr[1].NormalIndex = glnorm;
                            else
                                faceRef.CornerInfoArr[2].NormalIndex = glnorm;
                        }
                        else
                        {
                            //  Clever case:
                            var faceRef2 = new U3DFaceUpdate();
                            // A face that existed before gets a queued Normal update holding the
                            // new index and the corner's previous normal index.
                            faceRef2.FaceIndex = (uint)localIndex;
                            faceRef2.Attribute = U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal;
                            faceRef2.IncrValue = glnorm;
                            if (face == faceRef.CornerInfoArr[0].PositionIndex)
                            {
                                faceRef2.CornerIndex = 0;
                                faceRef2.DecrValue = faceRef.CornerInfoArr[0].NormalIndex;
                            }
                            else if (face == faceRef.CornerInfoArr[1].PositionIndex)
                            {
                                faceRef2.CornerIndex = 1;
                                faceRef2.DecrValue = faceRef.CornerInfoArr[1].NormalIndex;
                            }
                            else
                            {
                                faceRef2.CornerIndex = 2;
                                faceRef2.DecrValue = faceRef.CornerInfoArr[2].NormalIndex;
                            }

                            this.faceUpdates.Add(faceRef2);
                        }
                    }

                    // Appended only after the indices above are assigned, which is why those
                    // indices use the count from before this batch.
                    for (var nn = 0; nn < fromxnum_normals; nn++)
                    {
                        this.newNormalCount++;
                        this.mBlock.NormalsList.Add(readNorms[nn]);
                    }
                }
            }

            //  Designate a new position index which is the first base face patched up.
            pSplitPositionCount++;
            // The parameter is passed by value, so only the block learns the new resolution, one
            // more than the positions at entry.
            pU3DBlock.SetResolution(pSplitPositionCount);
        }

        #endregion

        #region Private Methods and Functions

        /// <summary>
        /// Returns the unit normal of a base face from the cross product of its two edges leaving
        /// corner 0, each normalised first. The sentinel (-20,0,0) marks an edge or cross product
        /// whose components are all below 1e-7 in magnitude; callers filter it with X &gt; -2.
        /// </summary>
        private Vector3 currentNormal(uint pFaceIndex)
        {
            //  Compute face normal for the face in question:
            var baseFace = this.mBlock.BaseFaces[pFaceIndex];

            // So here I perform a sanity check to verify the triangle is not degenerate:
            var v0 = this.mBlock.Positions[baseFace.CornerInfoArr[0].PositionIndex];
            var v1 = this.mBlock.Positions[baseFace.CornerInfoArr[1].PositionIndex];
            var v2 = this.mBlock.Positions[baseFace.CornerInfoArr[2].PositionIndex];
            var side0 = v1 - v0;
            var side1 = v2 - v0;
            var epsilon = 0.0000001f;

            if (System.Math.Abs(side0.X) < epsilon && System.Math.Abs(side0.Y) < epsilon && System.Math.Abs(side0.Z) < epsilon || System.Math.Abs(side1.X) < epsilon && System.Math.Abs(side1.Y) < epsilon && System.Math.Abs(side1.Z) < epsilon)
                return new Vector3(-20, 0, 0);
            else
            {
                side0.Normalize();
                side1.Normalize();
            }
            var veloc = Vector3.Cross(side0, side1);

            // A near-zero cross product means the two edges are parallel, so the same sentinel is
            // returned.
            if (System.Math.Abs(veloc.X) < epsilon && System.Math.Abs(veloc.Y) < epsilon && System.Math.Abs(veloc.Z) < epsilon)
                return new Vector3(-20, 0, 0);

            veloc.Normalize();
            return veloc;
        }

        /// <summary>
        /// Collects, for each face in a position's face set, the diffuse index of the corner at
        /// that position, then drops repeats while keeping first-seen order. The block's list is
        /// sorted in place with ReverseComparer, so other callers see that order. An empty face set
        /// yields an empty list.
        /// </summary>
        private List<uint> diffuseUnion(uint pPositionIndex)
        {
            var dsrt = new List<uint>();
            var sourceFaces = this.mBlock.FaceSet[(int)pPositionIndex];

            for (var facei = 0; facei < sourceFaces.Count; facei++)
            {
                // sortCounter
                sourceFaces.Sort(this.mBlock.ReverseComparer);

                var faceIndex = sourceFaces[facei];
                var baseFace = this.mBlock.BaseFaces[faceIndex];

                if (pPositionIndex == baseFace.CornerInfoArr[0].PositionIndex)
                    dsrt.Add(baseFace.CornerInfoArr[0].DiffuseColorIndex);
                else if (pPositionIndex == baseFace.CornerInfoArr[1].PositionIndex)
                    dsrt.Add(baseFace.CornerInfoArr[1].DiffuseColorIndex);
                else if (pPositionIndex == baseFace.CornerInfoArr[2].PositionIndex)
                    dsrt.Add(baseFace.CornerInfoArr[2].DiffuseColorIndex);
            }

            var crt = dsrt.Distinct().ToList();

            return crt;
        }

        /// <summary>
        /// Same as diffuseUnion, collecting specular indices instead.
        /// </summary>
        private List<uint> specularUnion(uint pPositionIndex)
        {
            var dssw = new List<uint>();

            // Note that this works because you will already have the first specular color
            var sourceFaces = this.mBlock.FaceSet[(int)pPositionIndex];

            for (var facei = 0; facei < sourceFaces.Count; facei++)
            {
                // sortCounter
                sourceFaces.Sort(this.mBlock.ReverseComparer);

                var faceIndex = sourceFaces[facei];
                var baseFace = this.mBlock.BaseFaces[faceIndex];

                if (pPositionIndex == baseFace.CornerInfoArr[0].PositionIndex)
                    dssw.Add(baseFace.CornerInfoArr[0].SpecularColorIndex);
                else if (pPositionIndex == baseFace.CornerInfoArr[1].PositionIndex)
                    dssw.Add(baseFace.CornerInfoArr[1].SpecularColorIndex);
                else if (pPositionIndex == baseFace.CornerInfoArr[2].PositionIndex)
                    dssw.Add(baseFace.CornerInfoArr[2].SpecularColorIndex);
            }

            var crt = dssw.Distinct().ToList();

            return crt;
        }

        /// <summary>
        /// Like diffuseUnion for texture layer texturecoordidx. It first grows FaceSet, so an
        /// unseen position yields an empty list, and skips faces whose shading has fewer layers.
        /// </summary>
        private List<uint> textureCoordUnion(int texturecoordidx, uint pPositionIndex)
        {
            var dspr = new List<uint>();

            while (this.mBlock.FaceSet.Count <= pPositionIndex)
                this.mBlock.FaceSet.Add(new List<uint>());

            var sourceFaces = this.mBlock.FaceSet[(int)pPositionIndex];

            sourceFaces.Sort(this.mBlock.ReverseComparer);

            for (var facei = 0; facei < sourceFaces.Count; facei++)
            {
                var faceIndex = sourceFaces[facei];
                var baseFace = this.mBlock.BaseFaces[faceIndex];
                var jcdnt = this.mBlock.CLODMesh.MeshDescription.ShadingDescriptions[baseFace.ShadingID];

                if (jcdnt.TextureCoordDimensions.Count > texturecoordidx)
                {
                    if (pPositionIndex == baseFace.CornerInfoArr[0].PositionIndex)
                        dspr.Add(baseFace.CornerInfoArr[0].TextureCoordIndex[texturecoordidx]);
                    else if (pPositionIndex == baseFace.CornerInfoArr[1].PositionIndex)
                        dspr.Add(baseFace.CornerInfoArr[1].TextureCoordIndex[texturecoordidx]);
                    else if (pPositionIndex == baseFace.CornerInfoArr[2].PositionIndex)
                        dspr.Add(baseFace.CornerInfoArr[2].TextureCoordIndex[texturecoordidx]);
                }
            }

            var crt = dspr.Distinct().ToList();

            return crt;
        }

        /// <summary>
        /// Distinct positions of every corner of the given faces, in first-seen order after sorting
        /// the caller's list in place with ReverseComparer.
        /// </summary>
        private List<uint> sortedUnion(List<uint> pBaseFaceList)
        {
            var dhmg = new List<uint>();

            for (var facei = 0; facei < pBaseFaceList.Count; facei++)
            {
                pBaseFaceList.Sort(this.mBlock.ReverseComparer);

                var faceIndex = pBaseFaceList[facei];
                var baseFace = this.mBlock.BaseFaces[faceIndex];

                dhmg.Add(baseFace.CornerInfoArr[0].PositionIndex);
                dhmg.Add(baseFace.CornerInfoArr[1].PositionIndex);
                dhmg.Add(baseFace.CornerInfoArr[2].PositionIndex);
            }

            var crt = dhmg.Distinct().ToList();

            return crt;
        }

        /// <summary>
        /// Averages the distinct diffuse colors used at a position, component by component; with
        /// none it returns a zero Color4. Example: (0.2,0.4,0,1) and (0.4,0.2,0,1) give
        /// (0.3,0.3,0,1).
        /// </summary>
        internal Color4 avgDiffuseColor(uint pPositionIndex)
        {
            var returnColor = new Color4();
            var avgColor = new Color4();

            var faceList = this.diffuseUnion(pPositionIndex);

            // ReSharper disable once SuggestVarOrType_BuiltInTypes
            var faceCount = faceList.Count;

            // Ascending sort only fixes the summation order; the result is an average over the
            // same set.
            faceList.Sort();

            for (var facei = 0; facei < faceCount; facei++)
            {
                var newDiffIndex = faceList[facei];

                avgColor = avgColor + this.mBlock.DiffuseColors[newDiffIndex];
            }

            if (faceCount > 0)
            {
                returnColor.Red = avgColor.Red / faceCount;
                returnColor.Green = avgColor.Green / faceCount;
                returnColor.Blue = avgColor.Blue / faceCount;
                returnColor.Alpha = avgColor.Alpha / faceCount;
            }

            return returnColor;
        }

        /// <summary>
        /// Same averaging as avgDiffuseColor, over distinct specular colors at the position.
        /// </summary>
        internal Color4 currentAvgSpecular(uint pPositionIndex)
        {
            var returnColor = new Color4();
            var avgColor = new Color4();

            var faceList = this.specularUnion(pPositionIndex);

            // ReSharper disable once SuggestVarOrType_BuiltInTypes
            var faceCount = faceList.Count;

            faceList.Sort();

            for (var facei = 0; facei < faceCount; facei++)
            {
                avgColor += this.mBlock.SpecularColors[faceList[facei]];
            }

            if (faceCount > 0)
            {
                returnColor.Red = avgColor.Red / faceCount;
                returnColor.Green = avgColor.Green / faceCount;
                returnColor.Blue = avgColor.Blue / faceCount;
                returnColor.Alpha = avgColor.Alpha / faceCount;
            }

            return returnColor;
        }

        /// <summary>
        /// Averages layer-0 texture coordinates used at a position over S, T, U and V. With none it
        /// returns the unmodified new U3DTextureCoord.
        /// </summary>
        internal U3DTextureCoord currentAvgTexCoord(uint pPositionIndex)
        {
            var returnCoord = new U3DTextureCoord();
            var avgCoord = new U3DTextureCoord();

            var faceList = this.textureCoordUnion(0, pPositionIndex);

            // ReSharper disable once SuggestVarOrType_BuiltInTypes
            var faceCount = faceList.Count;

            for (var facei = 0; facei < faceCount; facei++)
            {
                var faceIndex = faceList[facei];
                var newTexCoord = this.mBlock.TextureCoords[faceIndex];

                avgCoord += newTexCoord;
            }

            if (faceCount > 0)
            {
                returnCoord.S = avgCoord.S / faceCount;
                returnCoord.T = avgCoord.T / faceCount;
                returnCoord.U = avgCoord.U / faceCount;
                returnCoord.V = avgCoord.V / faceCount;
            }

            return returnCoord;
        }

        #endregion
    }
}
