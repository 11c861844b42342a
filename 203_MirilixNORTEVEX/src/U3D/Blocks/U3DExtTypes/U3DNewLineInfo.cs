/*
 * Holds one line of a line set: its shading ID, its two position indices and an optional diffuse
 * color index for each endpoint. A line can be built directly from indices, encoded with Write, or
 * decoded from a line set continuation block. The decoder reads the shading ID and first position,
 * then for each endpoint a local index followed by whatever diffuse, specular and texture data the
 * line set and shading description enable. Encoding and decoding both keep state on the block's
 * CurrentLineSet, so lines must be processed in stream order.
 */
using System;

using Mirilix.NORTEVEX.U3D.Blocks.Compression;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DNewLineInfo
    {
        /// <summary>
        /// aLineAttributes[pWidth+pDepth+pHeight][u32LineCount-pLineCount].lineID Unsigned Integer 3 See 8.
        /// </summary>
        public UInt32 ShadingID;
        /// <summary>
        /// aLineAttributes[u32LineCount-pLineCount].position[0] Local Position Referencing 11 See 4.
        /// </summary>
        public UInt32 FirstPositionIndex;
        /// <summary>
        /// aLineAttributes[u32LineCount-pLineCount].position[1] - Unsigned Integer 4  No data is written, used as part of 2D Interpolator.
        /// </summary>
        public UInt32 SecondPositionIndex;

        /// <summary>
        /// Both arrays are indexed by endpoint, 0 for the first position and 1 for the second; only
        /// the decoding constructor sets the flags.
        /// </summary>
        public Boolean[] HasDiffuseColors;
        public UInt32[] DiffuseColorIndices;

        /// <summary>
        /// The line joins the previous position to pCurPos, so pCurPos 5 gives a line from 4 to 5;
        /// with pCurPos 0 the unsigned subtraction wraps under default unchecked arithmetic.
        /// </summary>
        public U3DNewLineInfo(UInt32 pCurPos)
        {
            this.ShadingID = 0;
            this.FirstPositionIndex = pCurPos - 1;
            this.SecondPositionIndex = pCurPos;

            this.HasDiffuseColors = new Boolean[2] { false, false };
            this.DiffuseColorIndices = new UInt32[2] { 0, 0 };
        }

        /// <summary>
        /// The diffuse indices are stored, but HasDiffuseColors stays false for both endpoints.
        /// </summary>
        public U3DNewLineInfo(UInt32 pFirstPos, UInt32 pSecondPos, UInt32 pFirstDiffuse, UInt32 pSecondDiffuse)
        {
            this.ShadingID = 0;
            this.FirstPositionIndex = pFirstPos;
            this.SecondPositionIndex = pSecondPos;

            this.HasDiffuseColors = new Boolean[2] { false, false };
            this.DiffuseColorIndices = new UInt32[2] { 0, 0 };
            this.DiffuseColorIndices[0] = pFirstDiffuse;
            this.DiffuseColorIndices[1] = pSecondDiffuse;
        }

        public void Write(U3DBlockLineSetContinuation pU3DBlock, UInt32 pCurPos, UInt32 pSplitPosIndex)
        {
            pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, this.ShadingID);
            // The first position is coded as a static value whose range is bounded by pCurPos, so
            // it is expected to be lower than pCurPos.
            pU3DBlock.WriteCompressedStaticU32(pCurPos, this.FirstPositionIndex);
            for (int ii = 0; ii < 2; ++ii)
            {
                // The endpoint number itself is written in the normal-local-index context, and the
                // decoder reads this value at the same point and discards it.
                pU3DBlock.WriteCompressedU32(U3DContexts.cNormalLocalIndex, (UInt32)ii);
                // Diffuse data is emitted only when the line set has diffuse colors and the
                // shading description mapped to this ShadingID has the Diffuse flag; the decoder
                // applies the same test so both stay in step.
                if (pU3DBlock.CurrentLineSet.LineSetDescription.DiffuseColorCount > 0
                    && (pU3DBlock.CurrentLineSet.LineSetDescription.GetShadingDescriptionForShadingID(this.ShadingID).Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse)
                {
                    // Flag 1 means the endpoint's color equals, by ARGB value, the last diffuse
                    // color written in this line set, and no color data follows it.
                    if (pU3DBlock.CurrentLineSet.LastWrittenDiffuseColor.HasValue &&
                        pU3DBlock.CurrentLineSet.DiffuseColors[DiffuseColorIndices[ii]].ToArgb() == pU3DBlock.CurrentLineSet.LastWrittenDiffuseColor.Value)
                    {
                        pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 1);
                    }
                    else
                    {
                        pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 0);

                        // Otherwise the color is written as a quantized difference from the color
                        // predicted at the split position.
                        BBColor4 oReferenceColor = pU3DBlock.CalculatePredictedColorAtSplitPos(true, pCurPos, pSplitPosIndex);
                        U3DColor.WriteRGBA(pU3DBlock,
                                           pU3DBlock.CurrentLineSet.DiffuseColors[DiffuseColorIndices[ii]], oReferenceColor, pU3DBlock.CurrentLineSet.InverseQuantizationValues.DiffuseColorInverseQuant,
                                                U3DContexts.cNormalDiffSigns,
                                                U3DContexts.cVertexColorDiffMagR,
                                                U3DContexts.cVertexColorDiffMagG,
                                                U3DContexts.cVertexColorDiffMagB,
                                                U3DContexts.cVertexColorDiffMagA);

                        // Recording the written color lets the next endpoint, on this line or a
                        // later one, be sent as a duplicate.
                        pU3DBlock.CurrentLineSet.LastWrittenDiffuseColor = pU3DBlock.CurrentLineSet.DiffuseColors[DiffuseColorIndices[ii]].ToArgb();
                    }
                }
            }
        }

        internal U3DNewLineInfo(U3DBlockLineSetContinuation pU3DBlock, UInt32 pCurPos, UInt32 pSplitPosIndex)
        {
            this.ShadingID = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            this.FirstPositionIndex = pU3DBlock.ReadCompressedStaticU32(pCurPos);
            this.SecondPositionIndex = pCurPos;

            this.HasDiffuseColors = new Boolean[2] { false, false};
            this.DiffuseColorIndices = new UInt32[2] { 0, 0 };

            // The lookup is done once for both endpoints. With more than one description, unseen
            // IDs get indices in the order first met, so IDs 7 then 3 map to descriptions 0 and 1,
            // and an index past the list falls back to description 0.
            U3DShadingDescription shadingDescription = pU3DBlock.CurrentLineSet.LineSetDescription.GetShadingDescriptionForShadingID(this.ShadingID);

            for (int ii = 0; ii < 2; ++ii)
            {
                // The endpoint's local index is read only to advance the stream.
                pU3DBlock.ReadCompressedU32(U3DContexts.cNormalLocalIndex);
                if (pU3DBlock.CurrentLineSet.LineSetDescription.DiffuseColorCount > 0 && (shadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse)
                {
                    this.HasDiffuseColors[ii] = true;

                    int iDiffuseDupType = pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);

                    // A new color is appended and given the next index, so with DiffuseCount 3 it
                    // gets index 3 and the count becomes 4.
                    if (iDiffuseDupType == 0)
                    {
                        BBColor4 referenceColor = pU3DBlock.CalculatePredictedColorAtSplitPos(true, pCurPos, pSplitPosIndex);
                        pU3DBlock.CurrentLineSet.DiffuseColorsList.Add(U3DColor.ReadRGBA(pU3DBlock, referenceColor, pU3DBlock.CurrentLineSet.InverseQuantizationValues.DiffuseColorInverseQuant,
                                                                                                        U3DContexts.cNormalDiffSigns,
                                                                                                        U3DContexts.cVertexColorDiffMagR,
                                                                                                        U3DContexts.cVertexColorDiffMagG,
                                                                                                        U3DContexts.cVertexColorDiffMagB,
                                                                                                        U3DContexts.cVertexColorDiffMagA));
                        DiffuseColorIndices[ii] = pU3DBlock.CurrentLineSet.DiffuseCount;
                        pU3DBlock.CurrentLineSet.DiffuseCount++;
                    }
                    else
                    {
                        // A duplicate reuses the most recently decoded color, at index
                        // DiffuseCount minus one.
                        DiffuseColorIndices[ii] = pU3DBlock.CurrentLineSet.DiffuseCount - 1;
                    }
                }

                // Specular colors are decoded against a zero reference and discarded so the stream
                // position stays correct; a duplicate flag reads no further data.
                if (pU3DBlock.CurrentLineSet.LineSetDescription.SpecularColorCount > 0 && (shadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Specular) == U3DShadingDescription.ShadingFlags.Specular)
                {
                    int iSpecularDupType = pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType);

                    if (iSpecularDupType == 0)
                    {
                        U3DColor.ReadRGBA(pU3DBlock, new BBColor4(0x00000000), pU3DBlock.CurrentLineSet.InverseQuantizationValues.SpecularColorInverseQuant,
                                                U3DContexts.cNormalDiffSigns,
                                                U3DContexts.cVertexColorDiffMagR,
                                                U3DContexts.cVertexColorDiffMagG,
                                                U3DContexts.cVertexColorDiffMagB,
                                                U3DContexts.cVertexColorDiffMagA);
                    }
                }

                if (pU3DBlock.CurrentLineSet.LineSetDescription.TextureCoordCount > 0)
                {
                    // Each texture layer in the shading description has its own duplicate flag,
                    // and non-duplicate coordinates are decoded and discarded.
                    for (int jj = 0; jj < shadingDescription.TextureCoordDimensions.Count; ++jj)
                    {
                        int iTexDupType = pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordDupType);

                        if (iTexDupType == 0)
                        {
                            new U3DTextureCoord(pU3DBlock, new U3DTextureCoord(), pU3DBlock.CurrentLineSet.InverseQuantizationValues.TextureCoordInverseQuant,
                                U3DContexts.cTexCoordDiffSigns,
                                U3DContexts.cTexCoordDiffMagU,
                                U3DContexts.cTexCoordDiffMagV,
                                U3DContexts.cTexCoordDiffMagS,
                                U3DContexts.cTexCoordDiffMagT);
                        }
                    }
                }
            }
        }

    }
}
