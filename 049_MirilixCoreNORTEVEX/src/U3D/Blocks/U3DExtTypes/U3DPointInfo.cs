/*
 * Decodes and encodes the attributes of one point in a point set other than its position: a
 * shading ID, then a diffuse color, a specular color and texture coordinates, each present only
 * when the point set's shading description asks for it. Decoded colors and coordinates are
 * appended to the point set's shared arrays, and the point keeps only indices into them. Each
 * color is sent either as a one-byte duplicate flag, which reuses the most recently added entry,
 * or as new values predicted from the point at the split position. Both directions must read and
 * write the fields in the same order and under the same compression contexts, or the stream falls
 * out of step.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// A single point
    /// </summary>
    public class U3DPointInfo
    {
        #region Public Members
        /// <summary>
        /// Selects the shading description through GetShadingDesc, which falls back to the first
        /// description for an unknown ID.
        /// </summary>
        public uint ShadingID;
        /// <summary>
        /// Index into the point set's DiffuseColors array, not a color value.
        /// </summary>
        public uint DiffuseIndex;
        public bool HasDiffuse;
        /// <summary>
        /// Index into the point set's SpecularColors array; only set when the shading description
        /// has the Specular flag.
        /// </summary>
        public uint SpecularIndex;

        /// <summary>
        /// One entry per texture coordinate dimension in the shading description, each an index
        /// into the point set's TexCoords array; null when there are no texture coordinates.
        /// </summary>
        public uint[] TexCoordIndex;
        #endregion

        /// <summary>
        /// Builds a point that always carries a diffuse color at the given index, with shading ID
        /// 0, specular index 0 and no texture coordinates.
        /// </summary>
        public U3DPointInfo(uint pDiffuseIndex)
        {
            this.ShadingID = 0;
            this.HasDiffuse = true;
            this.DiffuseIndex = pDiffuseIndex;
            this.SpecularIndex = 0;
            this.TexCoordIndex = null;
        }

        #region Public Stream Methods
        //Used to read in point information we do not
        //actually story the diffuse, specular, normals, and position just index.
        //And the texture coordinates
        public U3DPointInfo(U3DBlockPointSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosition)
        {
            U3DBlockPointSet pointSet = pU3DBlock.PointSet;
            // The shading ID is read under the motion-sign context, and Write must use that same
            // context.
            this.ShadingID = pU3DBlock.ReadCompressedU32(U3DContexts.cMotionSignTime);
            U3DShadingDescription shadingDesc = pointSet.PointSetDescription.GetShadingDesc(this.ShadingID);
            // The value read here is discarded. Write always sends 0 at this position.
            pU3DBlock.ReadCompressedU32(U3DContexts.cNormalLocalIndex);
            // Diffuse data is present only when the shading description for this point's shading
            // ID has the Diffuse flag.
            if ((shadingDesc.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse)
            {
                this.HasDiffuse = true;
                //Determines if duplicate
                if (pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType) == 0)
                {
                    // Prediction falls back to black when the split position is not yet a decoded
                    // point. PointCount is raised only at the end of this constructor, so the
                    // point being read never predicts from itself.
                    BBColor4 diffuseColorPredufuse = BBColor4.Black;
                    if (pSplitPosition < pointSet.PointCount)
                        diffuseColorPredufuse = pointSet.DiffuseColors[pointSet.Points[pSplitPosition].DiffuseIndex];
                    // A new color is appended at the current DiffuseCount, and this point stores
                    // that slot. For example, with DiffuseCount 3 the color goes to slot 3 and the
                    // count becomes 4.
                    this.DiffuseIndex = pointSet.DiffuseCount;
                    pointSet.DiffuseColors[pointSet.DiffuseCount++] = U3DColor.ReadRGBA(pU3DBlock, diffuseColorPredufuse, pointSet.InverseQuantizationValues.DiffuseColorInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                }
                else
                {
                    // A duplicate reuses the color most recently added to the array. For example,
                    // with DiffuseCount 4 the index is 3.
                    this.DiffuseIndex = pointSet.DiffuseCount - 1;
                }
            }
            //check if there is a Specular color
            if ((shadingDesc.Attributes & U3DShadingDescription.ShadingFlags.Specular) == U3DShadingDescription.ShadingFlags.Specular)
            {
                //Determines if duplicate
                if (pU3DBlock.ReadCompressedU8(U3DContexts.cVertColorDupType) == 0)
                {
                    // Specular colors follow the same scheme as diffuse colors: black unless the
                    // split-position point is already decoded, and otherwise that point's specular
                    // color.
                    BBColor4 specularPred = BBColor4.Black;
                    if (pSplitPosition < pointSet.PointCount)
                        specularPred = pointSet.SpecularColors[pointSet.Points[pSplitPosition].SpecularIndex];
                    this.SpecularIndex = pointSet.SpecularCount;
                    pointSet.SpecularColors[pointSet.SpecularCount++] = U3DColor.ReadRGBA(pU3DBlock, specularPred, pointSet.InverseQuantizationValues.SpecularColorInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                }
                else
                {
                    this.SpecularIndex = pointSet.SpecularCount - 1;
                }
            }
            // Texture coordinates are gated by the point set's overall TexCoordCount. The number
            // read per point comes from the shading description's dimension count.
            if (pointSet.PointSetDescription.TexCoordCount > 0)
            {
                this.TexCoordIndex = new uint[shadingDesc.TextureCoordDimensions.Count];
                for (int i = 0; i < shadingDesc.TextureCoordDimensions.Count; i++)
                {
                    //Determines if duplicate
                    if (pU3DBlock.ReadCompressedU8(U3DContexts.cTexCoordDupType) == 0)
                    {
                        // Texture coordinates are predicted from a default-constructed coordinate,
                        // not from the split position.
                        U3DTextureCoord temp2 = new U3DTextureCoord();
                        pointSet.TexCoords[pointSet.TexCount] = new U3DTextureCoord(pU3DBlock, temp2, pointSet.InverseQuantizationValues.TextureCoordInverseQuant, U3DContexts.cTexCoordDiffSigns, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                        this.TexCoordIndex[i] = pointSet.TexCount;
                        pointSet.TexCount++;
                    }
                    else
                    {
                        this.TexCoordIndex[i] = pointSet.TexCount - 1;
                    }
                }
            }
            // Counting the point only after all its attributes are read keeps it out of the range
            // that later predictions may use.
            pointSet.PointCount++;
        }

        /// <summary>
        /// Writes out a single point's information other than position
        /// </summary>
        /// <param name="pU3DBlock">The current block we are writing out to</param>
        /// <param name="pCurPos">This positions current index</param>
        /// <param name="pSplitPosition"></param>
        public void Write(U3DBlockPointSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosition)
        {
            U3DBlockPointSet pointSet = pU3DBlock.PointSet;
            // Must mirror the read constructor step for step: shading ID, local index, diffuse,
            // specular, then texture coordinates.
            pU3DBlock.WriteCompressedU32(U3DContexts.cMotionSignTime, this.ShadingID);
            U3DShadingDescription shadingDesc = pointSet.PointSetDescription.GetShadingDesc(this.ShadingID);
            //Number of Local Normals
            pU3DBlock.WriteCompressedU32(U3DContexts.cNormalLocalIndex, 0);//we never write normals currently

            // The attribute blocks are gated only by the shading description's flags, matching the
            // read side's diffuse and specular checks.
            if ((shadingDesc.Attributes & U3DShadingDescription.ShadingFlags.Diffuse) == U3DShadingDescription.ShadingFlags.Diffuse)
            {
                //Check if this is a duplicate.
                if (pU3DBlock.PointSet.LastWrittenDiffuseColor != null && pU3DBlock.PointSet.DiffuseColors[this.DiffuseIndex].ToArgb() == pU3DBlock.PointSet.LastWrittenDiffuseColor.Value)
                {
                    // The duplicate flag is sent when this color's ARGB equals the last color
                    // written in full. The reader then maps it to its last added color.
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 1);
                }
                else
                {
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 0);
                    BBColor4 pPrededufuseColor = BBColor4.Black;
                    // The first point is predicted from black. Other points are predicted from the
                    // diffuse color of the point at the split position.
                    if (pCurPos != 0)
                        pPrededufuseColor = pointSet.DiffuseColors[pointSet.Points[pSplitPosition].DiffuseIndex];
                    //The logic for writing differential versus direct colors is in the WriteRGBA function.
                    U3DColor.WriteRGBA(pU3DBlock, pointSet.DiffuseColors[DiffuseIndex], pPrededufuseColor, pointSet.InverseQuantizationValues.DiffuseColorInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                    // Only colors written in full update the duplicate reference, so a run of
                    // equal colors compares against the first of them.
                    pU3DBlock.PointSet.LastWrittenDiffuseColor = pointSet.DiffuseColors[DiffuseIndex].ToArgb();
                }
            }

            //Check for Specular Colors
            if ((shadingDesc.Attributes & U3DShadingDescription.ShadingFlags.Specular) == U3DShadingDescription.ShadingFlags.Specular)
            {
                // Specular duplicates are tracked separately from diffuse ones through
                // LastWrittenSpecularColor.
                if (pU3DBlock.PointSet.LastWrittenSpecularColor != null && pU3DBlock.PointSet.SpecularColors[this.SpecularIndex].ToArgb() == pU3DBlock.PointSet.LastWrittenSpecularColor.Value)
                {
                    //Duplicate
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 1);
                }
                else
                {
                    pU3DBlock.WriteCompressedU8(U3DContexts.cVertColorDupType, 0);
                    BBColor4 pPreSpecularColor = BBColor4.Black;
                    if (pCurPos != 0)
                        pPreSpecularColor = pointSet.SpecularColors[pointSet.Points[pSplitPosition].SpecularIndex];
                    U3DColor.WriteRGBA(pU3DBlock, pointSet.SpecularColors[SpecularIndex], pPreSpecularColor, pointSet.InverseQuantizationValues.SpecularColorInverseQuant, U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA);
                    pU3DBlock.PointSet.LastWrittenSpecularColor = pointSet.SpecularColors[SpecularIndex].ToArgb();
                }
            }

            //Check for TexCoords
            if (pointSet.PointSetDescription.TexCoordCount > 0)
            {
                // One flag and, unless it is a duplicate, one coordinate are written per
                // dimension, in the order the reader expects.
                for (int i = 0; i < shadingDesc.TextureCoordDimensions.Count; i++)
                {
                    //Check if this is a duplicate.
                    if (pU3DBlock.PointSet.LastWrittenTextureCoord != null && pointSet.TexCoords[TexCoordIndex[i]].Equals(pU3DBlock.PointSet.LastWrittenTextureCoord))
                    {
                        pU3DBlock.WriteCompressedU8(U3DContexts.cTexCoordDupType, 1);
                    }
                    else
                    {
                        pU3DBlock.WriteCompressedU8(U3DContexts.cTexCoordDupType, 0);
                        // A default coordinate is used as the predictor, matching the reader's
                        // default-constructed prediction.
                        U3DTextureCoord pTexCoordPred = new U3DTextureCoord();
                        pointSet.TexCoords[TexCoordIndex[i]].Write(pU3DBlock, pTexCoordPred, pointSet.InverseQuantizationValues.TextureCoordInverseQuant, U3DContexts.cTexCoordDiffSigns, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT);
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Allows the client to remove vertex colors when writing lines
        /// </summary>
        public void RemoveVertexColors()
        {
            // Only the HasDiffuse flag changes; DiffuseIndex keeps its value.
            this.HasDiffuse = false;
        }
        #endregion
    }
}
