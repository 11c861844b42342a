/*
 * Decodes and encodes one point record of a compressed point-set continuation. Each record holds a
 * position predicted from an earlier "split" position, an optional run of local normals, and the
 * point's shading attributes (diffuse color, specular color, texture coordinates).
 * U3DPointDescription handles the position and normals and hands the attributes to U3DPointInfo.
 * Both classes read or write through the continuation block and append to the shared point set
 * returned by GetU3DBlockPointSet. Counters such as PositionCount, DiffuseCount, TexCount and
 * PointCount grow as records are processed, so records must go in position order for split indices
 * and duplicate references to land on entries that are already filled.
 */
using System;
using System.IO;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// U3DPointDescription from U3D specification
    /// </summary>
    internal class U3DPointDescription
    {
        /// <summary>
        /// Index of the earlier position this record is predicted from; it is coded as a static U32
        /// whose range is the current position.
        /// </summary>
        private uint _splitPosition;
        private uint _currentPosition;

        /// <summary>
        /// Builds a record for writing that always splits from the immediately preceding position.
        /// For example, pCurrentPos 5 gives split 4, while 0 and 1 both give split 0.
        /// </summary>
        public U3DPointDescription(uint pCurrentPos)
        {
            _splitPosition = pCurrentPos < 2 ? 0 : pCurrentPos - 1;
            _currentPosition = pCurrentPos;
        }

        /// <summary>
        /// Decodes one record straight into the shared point set; the instance fields are left at
        /// zero because the decoded data goes into the point set's arrays.
        /// </summary>
        public U3DPointDescription(U3DBlockPointSetContinuation pU3DBlock, uint pCurPos)
        {
            BBVector3 split = BBVector3.Zero;
            var current = pU3DBlock.GetU3DBlockPointSet();

            uint curSplit = 0;
            // A static U32 needs a range of at least one, so position 0 reads with range 1 and its
            // only accepted value is 0.
            if (pCurPos == 0) //if we are the first position, we do not need to reference the split position
            {
                curSplit = pU3DBlock.ReadCompressedStaticU32(1);
            }
            else
            {
                curSplit = pU3DBlock.ReadCompressedStaticU32(pCurPos);
            }
            // Math.Max keeps position 0 legal with split 0; for position 3 the accepted splits are
            // 0 to 2, so prediction never uses an undecoded position.
            if (curSplit >= Math.Max(pCurPos, 1u)) //the split position must refer to an already decoded position
            {
                throw new InvalidDataException("Split position " + curSplit + " is out of range for position " + pCurPos + ".");
            }
            // Position 0 has no predecessor, so its delta is taken from the zero vector.
            if (pCurPos != 0)
            {
                split = current.Positions[curSplit];
            }
            // The position arrives as a quantized difference from the split position and is scaled
            // by PositionInverseQuant; it is stored at its own index, not at PositionCount.
            current.Positions[pCurPos] = U3DVector.ReadU3DVector3(pU3DBlock, split, current.InverseQuantizationValues.PositionInverseQuant,
                    U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX,
                    U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);
            current.PositionCount++;

            //Normal Counts
            uint normalLocalCount = pU3DBlock.ReadCompressedU32(U3DContexts.cNumLocalNormals);
            // Local normals are predicted from the normal at the split index and appended at
            // NormalCount, so NormalCount can run ahead of PositionCount.
            if (normalLocalCount > 0)
            {
                split = current.Normals[curSplit];
                for (int i = 0; i < normalLocalCount; i++)
                {
                    current.Normals[current.NormalCount++] = U3DVector.ReadU3DVector3(pU3DBlock, split, current.InverseQuantizationValues.NormalInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cNormalDiffMagX, U3DContexts.cNormalDiffMagY, U3DContexts.cNormalDiffMagZ);
                }
            }
            // Each U3DPointInfo constructor raises PointCount as its last step, so successive
            // iterations fill consecutive slots of Points.
            uint numTimeSpatialUpdates = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            for (int i = 0; i < numTimeSpatialUpdates; i++)
            {
                current.Points[current.PointCount] = new U3DPointInfo(pU3DBlock, (uint)i, curSplit);
            }
        }

        /// <summary>
        /// Must emit fields in exactly the order the reading constructor consumes them. It expects
        /// Positions and Points to already hold data at _currentPosition and at the split index.
        /// </summary>
        public void Write(U3DBlockPointSetContinuation pU3DBlock)
        {
            BBVector3 split = BBVector3.Zero;
            var current = pU3DBlock.GetU3DBlockPointSet();

            // Uses range 1 for position 0, as the reader does, so the written split of 0 decodes
            // within range.
            if (_currentPosition == 0) //special case when there is no split position
            {
                pU3DBlock.WriteCompressedStaticU32(1, _splitPosition);
            }
            else
            {
                pU3DBlock.WriteCompressedStaticU32(_currentPosition, _splitPosition);
                split = current.Positions[_splitPosition];
            }

            // Encodes the position as a difference from the split position, or from the zero
            // vector for position 0, mirroring the reader.
            U3DVector.WriteU3DVector3(current.Positions[_currentPosition], pU3DBlock, split, current.InverseQuantizationValues.PositionInverseQuant,
                                        U3DContexts.cPositionDiffSigns, U3DContexts.cPositionDiffMagX, U3DContexts.cPositionDiffMagY, U3DContexts.cPositionDiffMagZ);
            current.PositionCount++; //after we write this position, it is added to the PointSet

            // A count of zero tells the reader to expect no local normals for this position.
            pU3DBlock.WriteCompressedU32(U3DContexts.cNumLocalNormals, 0); //At this time we do not support local normals

            // Always declares one point info per position and takes it from Points at the
            // position's own index.
            pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, 1);
            current.Points[_currentPosition].Write(pU3DBlock, _currentPosition, _splitPosition);
        }
    }

    /// <summary>
    /// U3DPointInfo from U3D specification
    /// </summary>
    public class U3DPointInfo
    {
        public uint ShadingID;
        public uint DiffuseIndex;
        public bool HasDiffuse;
        public uint SpecularIndex;
        /// <summary>
        /// One entry per texture layer of the point's shading description, each an index into the
        /// point set's TexCoords; it is null when the point set has no texture coordinates.
        /// </summary>
        public uint[] TexCoordIndex; //used if more than one texCoord

        /// <summary>
        /// Builds a point for writing with shading description 0 and a diffuse color at index
        /// pDiffuseIndex of the point set's DiffuseColors.
        /// </summary>
        public U3DPointInfo(uint pDiffuseIndex)
        {
            ShadingID = 0;
            HasDiffuse = true;
            DiffuseIndex = pDiffuseIndex;
            SpecularIndex = 0;
            TexCoordIndex = null;
        }

        /// <summary>
        /// Reads in stream order: shading id, local normal index, diffuse data, specular data, then
        /// one texture coordinate per layer. Each part is present only if the selected shading
        /// description asks for it.
        /// </summary>
        public U3DPointInfo(U3DBlockPointSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosition)
        {
            var current = pU3DBlock.GetU3DBlockPointSet();
            uint point = current.PointCount;
            ShadingID = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            // The shading description selected here decides which of the following attribute
            // fields are present in the stream.
            U3DShadingDescription sd = current.PointSetDescription.GetShadingDescription(ShadingID);

            uint localNormalIndex = pU3DBlock.ReadCompressedU32(U3DContexts.cNormalLocalIndex);

            if ((sd.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse) // does this have a Diffuse Color
            {
                HasDiffuse = true;
                uint dupType = pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);
                // A dupType of 0 means a new color follows, coded against the split point's color.
                // Any other value reuses the most recently decoded color.
                if (dupType == 0) //we are a unique color
                {
                    BBColor4 split = BBColor4.Black;
                    // The split point's color is used only if that point has already been decoded;
                    // otherwise black is used. For example, split 4 with PointCount 3 predicts
                    // from black.
                    if (pSplitPosition < current.PointCount)
                    {
                        split = current.DiffuseColors[current.Points[pSplitPosition].DiffuseIndex]; //just use RGB
                    }
                    // Captures the slot before DiffuseCount is incremented, so the point refers to
                    // the color just decoded.
                    DiffuseIndex = current.DiffuseCount;
                    current.DiffuseColors[current.DiffuseCount++] = U3DColor.ReadRGBA(pU3DBlock, split, current.InverseQuantizationValues.DiffuseColorInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB,
                        U3DContexts.cVertexColorDiffMagA);
                }
                else
                {
                    //this Point is Diffuse, A, and does not own the color
                    DiffuseIndex = current.DiffuseCount - 1;
                }
            }

            // Specular colors follow the same duplicate-or-new scheme as diffuse, using their own
            // array and counter.
            if ((sd.Attributes & U3DShadingDescription.ShadingFlags.Specular) == U3DShadingDescription.ShadingFlags.Specular) // does thie have a Specular Color
            {
                uint dupType = pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);
                if (dupType == 0) //We are a unique color
                {
                    BBColor4 split = BBColor4.Black;
                    if (pSplitPosition < current.PointCount)
                    {
                        split = current.SpecularColors[current.Points[pSplitPosition].SpecularIndex]; //just use RGB
                    }
                    SpecularIndex = current.SpecularCount;
                    current.SpecularColors[current.SpecularCount++] = U3DColor.ReadRGBA(pU3DBlock, split, current.InverseQuantizationValues.SpecularColorInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB,
                        U3DContexts.cVertexColorDiffMagA);
                }
                else
                {
                    //this Point is Specular, A, and does not own the color
                    SpecularIndex = current.SpecularCount - 1;
                }
            }

            // Texture data is present only when the point set declares texture coordinates; there
            // is one entry for each layer in the shading description.
            if (current.PointSetDescription.TexCoordCount > 0)
            {
                TexCoordIndex = new uint[sd.TextureCoordDimensions.Count];
                for (int i = 0; i < sd.TextureCoordDimensions.Count; i++) //Foreach texture layer
                {
                    //Read in the texture data
                    uint dupType = pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordDupType);
                    if (dupType == 0)
                    {
                        // New texture coordinates are predicted from a freshly constructed
                        // coordinate, not from the split point.
                        U3DTextureCoord split = new U3DTextureCoord();
                        current.TexCoords[current.TexCount] = new U3DTextureCoord(pU3DBlock, split, current.InverseQuantizationValues.TextureCoordInverseQuant,
                        U3DContexts.cTexCoordDiffSigns, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                        TexCoordIndex[i] = current.TexCount;
                        current.TexCount++;
                    }
                    else
                    {
                        // A duplicate reuses the most recently decoded texture coordinate.
                        TexCoordIndex[i] = current.TexCount - 1;
                    }
                }
            }
            // Incremented only after all attributes, so the split check above never treats the
            // point being decoded as available.
            current.PointCount++;
        }

        /// <summary>
        /// Emits the same fields in the same order as the reading constructor; pCurPos only decides
        /// whether a split color exists.
        /// </summary>
        public void Write(U3DBlockPointSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosition)
        {
            var current = pU3DBlock.GetU3DBlockPointSet();
            pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, ShadingID);
            U3DShadingDescription sd = current.PointSetDescription.GetShadingDescription(ShadingID);

            // Local normal index 0, matching the zero local normals written for the position.
            pU3DBlock.WriteCompressedU32(U3DContexts.cNormalLocalIndex, 0); //for now, we do not support local normals

            if ((sd.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse) // does this have a Diffuse Color
            {
                // Duplicate detection compares with the last color actually written, not with the
                // split color. The reader also reuses its last decoded color, and
                // LastWrittenDiffuseColor changes only when a new color is written, so both sides
                // stay in step. For colors red, red, blue, the flags written are 0, 1, 0.
                if (pU3DBlock.GetU3DBlockPointSet().LastWrittenDiffuseColor != null && pU3DBlock.GetU3DBlockPointSet().DiffuseColors[DiffuseIndex].ToArgb() == current.LastWrittenDiffuseColor.Value)
                {
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, (byte)1); //We are the same
                }
                else
                {
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, (byte)0); //we are a unique color
                    BBColor4 split = BBColor4.Black;
                    // Position 0 is coded against black. The reader also uses black there, because
                    // with split 0 and PointCount 0 it finds no decoded split point.
                    if (pCurPos != 0)
                    {
                        split = current.DiffuseColors[current.Points[pSplitPosition].DiffuseIndex]; //split with the previous point
                    }
                    U3DColor.WriteRGBA(pU3DBlock, current.DiffuseColors[DiffuseIndex], split, current.InverseQuantizationValues.DiffuseColorInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB,
                        U3DContexts.cVertexColorDiffMagA);
                    // Stored as ARGB so the next point can be compared by value.
                    current.LastWrittenDiffuseColor = current.DiffuseColors[DiffuseIndex].ToArgb();
                }
            }

            // Specular uses the same scheme as diffuse, with its own last-written value.
            if ((sd.Attributes & U3DShadingDescription.ShadingFlags.Specular) == U3DShadingDescription.ShadingFlags.Specular) // does this have a Specular Color
            {
                if (pU3DBlock.GetU3DBlockPointSet().LastWrittenSpecularColor != null && pU3DBlock.GetU3DBlockPointSet().SpecularColors[SpecularIndex].ToArgb() == current.LastWrittenSpecularColor.Value)
                {
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, (byte)1); //We are the same
                }
                else
                {
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, (byte)0); //We are a unique color
                    BBColor4 split = BBColor4.Black;
                    if (pCurPos != 0)
                    {
                        split = current.SpecularColors[current.Points[pSplitPosition].SpecularIndex]; //split with the previous point
                    }
                    U3DColor.WriteRGBA(pU3DBlock, current.SpecularColors[SpecularIndex], split, current.InverseQuantizationValues.SpecularColorInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB,
                        U3DContexts.cVertexColorDiffMagA);
                    current.LastWrittenSpecularColor = current.SpecularColors[SpecularIndex].ToArgb();
                }
            }

            // For each layer, flag 1 is written when the coordinate equals the last written one.
            // Otherwise the coordinate is written against a fresh coordinate, as the reader
            // predicts it.
            if (current.PointSetDescription.TexCoordCount > 0)
            {
                for (int i = 0; i < sd.TextureCoordDimensions.Count; i++) //Foreach texture layer
                {
                    if (pU3DBlock.GetU3DBlockPointSet().LastWrittenTextureCoord != null && pU3DBlock.GetU3DBlockPointSet().TexCoords[TexCoordIndex[i]].Equals(pU3DBlock.GetU3DBlockPointSet().LastWrittenTextureCoord))
                    {
                        pU3DBlock.WriteCompressedU8(U3DContexts.cTexCoordDupType, (byte)1);
                    }
                    else
                    {
                        pU3DBlock.WriteCompressedU8(U3DContexts.cTexCoordDupType, (byte)0);
                        U3DTextureCoord splitTex = new U3DTextureCoord();
                        current.TexCoords[TexCoordIndex[i]].Write(pU3DBlock, splitTex, current.InverseQuantizationValues.TextureCoordInverseQuant,
                            U3DContexts.cTexCoordDiffSigns, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                    }
                }
            }
        }
    }
}
