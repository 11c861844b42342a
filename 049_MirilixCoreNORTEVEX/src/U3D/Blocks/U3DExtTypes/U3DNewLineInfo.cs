using System;
using System.Linq;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DNewLineInfo
    {
        #region Public Members

        public uint ShadingID;
        /// <summary>
        /// The position index for the start of the line segment.
        /// </summary>
        public uint FirstPositionIndex;
        /// <summary>
        /// The position index for the end of the line segment.
        /// </summary>
        public uint SecondPositionIndex;
        /// <summary>
        /// Index 0 is for the first position, Index 1 is for the second position.
        /// </summary>
        public bool[] HasDiffuseColors;
        /// <summary>
        /// Index 0 is for the first position, Index 1 is for the second position.
        /// </summary>
        public uint[] DiffuseColorIndices;

        public U3DNewLineInfo(uint pCurPos)
        {
            this.ShadingID = 0;
            this.FirstPositionIndex = pCurPos - 1;
            this.SecondPositionIndex = pCurPos;
            this.HasDiffuseColors = new bool[2];
            this.DiffuseColorIndices = new uint[2];
        }

        public U3DNewLineInfo(uint pFirstPos, uint pSecondPos, uint pFirstDiffuse, uint pSecondDiffuse)
        {
            this.ShadingID = 0;
            this.FirstPositionIndex = pFirstPos;
            this.SecondPositionIndex = pSecondPos;
            this.HasDiffuseColors = new bool[2];
            this.DiffuseColorIndices = new uint[2];
            this.DiffuseColorIndices[0] = pFirstDiffuse;
            this.DiffuseColorIndices[1] = pSecondDiffuse;
        }

        public void Write(U3DBlockLineSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosIndex)
        {
            pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, this.ShadingID);
            pU3DBlock.WriteCompressedStaticU32(pCurPos, this.FirstPositionIndex);
            //Only two vertices per line segment   

            for (int i = 0; i < 2; i++)
            {
                pU3DBlock.WriteCompressedU32(U3DContexts.cNormalLocalIndex, (uint)i);
                //Only write Vertex colors if we have DiffuseColors
                if (pU3DBlock.LineSet.LineSetDescription.DiffuseColorCount > 0
                    && (pU3DBlock.LineSet.LineSetDescription.GetShadingDesc(this.ShadingID).Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse)
                {
                    if (pU3DBlock.LineSet.LastWrittenDiffuseColor != null && pU3DBlock.LineSet.DiffuseColors[(int)this.DiffuseColorIndices[i]].ToArgb() == pU3DBlock.LineSet.LastWrittenDiffuseColor.Value)
                    {
                        //Duplicate
                        pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 1);
                    }
                    else
                    {
                        pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 0);
                        BBColor4 pDiffuseColorPred = pU3DBlock.CalculatePredictedColorAtSplitPos(true, pCurPos, pSplitPosIndex);
                        //If we write the position as writtenAhead we do not know what the following position is and what colors to reference.

                        //The logic for writing differential versus direct colors is in the WriteRGBA function.
                        U3DColor.WriteRGBA(pU3DBlock, pU3DBlock.LineSet.DiffuseColors[(int)this.DiffuseColorIndices[i]], pDiffuseColorPred, pU3DBlock.LineSet.InverseQuantizationValues.DiffuseColorInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                        pU3DBlock.LineSet.LastWrittenDiffuseColor = pU3DBlock.LineSet.DiffuseColors[(int)this.DiffuseColorIndices[i]].ToArgb();
                    }
                }
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Internal constructor for reading from stream
        /// </summary>
        /// <param name="pCurPos">Current line segment row (not the vertex index)</param>
        internal U3DNewLineInfo(U3DBlockLineSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosIndex)
        {
            this.ShadingID = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            this.FirstPositionIndex = pU3DBlock.ReadCompressedStaticU32(pCurPos);            
            this.SecondPositionIndex = pCurPos;
            this.HasDiffuseColors = new bool[2];
            this.DiffuseColorIndices = new uint[2];

            U3DShadingDescription shadingDesc = pU3DBlock.LineSet.LineSetDescription.GetShadingDesc(this.ShadingID);
            for (int i = 0; i < 2; i++)
            {
                pU3DBlock.ReadCompressedU32(U3DContexts.cNormalLocalIndex);
                if (pU3DBlock.LineSet.LineSetDescription.DiffuseColorCount > 0 && (shadingDesc.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse)
                {
                    this.HasDiffuseColors[i] = true;
                    //Determines if duplicate
                    if (pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType) == 0)
                    {
                        //There is a special case where the two vertices that make up
                        //a segment have different vertex colors.
                        //Line a ->b,c->d,d->e
                        //In this case vertex c is the split position for line c->d.
                        //But, the color at vertex c is written before the position at vertex d.
                        //So, we must use the position at vertex b as the split position for vertex c.
                        BBColor4 pDiffuseColPred = pU3DBlock.CalculatePredictedColorAtSplitPos(true, pCurPos, pSplitPosIndex);


                        pU3DBlock.LineSet.DiffuseColorsList.Add(U3DColor.ReadRGBA(pU3DBlock, pDiffuseColPred, pU3DBlock.LineSet.InverseQuantizationValues.DiffuseColorInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA));
                        this.DiffuseColorIndices[i] = pU3DBlock.LineSet.DiffuseCount;
                        pU3DBlock.LineSet.DiffuseCount++;
                    }
                    else
                    {
                        this.DiffuseColorIndices[i] = pU3DBlock.LineSet.DiffuseCount - 1;
                    }
                }
                //Check if there is a Specular color
                if (pU3DBlock.LineSet.LineSetDescription.SpecularColorCount > 0 && (shadingDesc.Attributes & U3DShadingDescription.ShadingFlags.Specular) == U3DShadingDescription.ShadingFlags.Specular)
                {
                    //Determines if duplicate
                    if (pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType) == 0)
                    {
                        //Specular colors are read but intentionally not kept,
                        //so previous colors are not carried over.
                        U3DColor.ReadRGBA(pU3DBlock, new BBColor4(0), pU3DBlock.LineSet.InverseQuantizationValues.SpecularColorInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                    }
                }
                if (pU3DBlock.LineSet.LineSetDescription.TextureCoordCount > 0)
                {
                    for (int j = 0; j < shadingDesc.TextureCoordDimensions.Count; j++)
                    {
                        //Determines if duplicate. We should never have duplicate coords so doesn't need checking.
                        if (pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordDupType) == 0)
                        {
                            U3DTextureCoord t = new U3DTextureCoord(pU3DBlock, new U3DTextureCoord(), pU3DBlock.LineSet.InverseQuantizationValues.TextureCoordInverseQuant, U3DContexts.cTexCoordDiffSigns, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                        }
                    }
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Used when we do not read or write vertex colors to the stream
        /// </summary>
        public void RemoveVertexColors()
        {
            this.DiffuseColorIndices = null;
            for (int i = 0; i < this.HasDiffuseColors.Length; i++)
                this.HasDiffuseColors[i] = false;
        }
        #endregion
    }
}
