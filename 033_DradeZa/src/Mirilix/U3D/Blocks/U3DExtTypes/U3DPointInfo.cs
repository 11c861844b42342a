using System;


using Mirilix.U3D.Blocks;
using Mirilix.U3D.Blocks.Compression;
using Mirilix.U3D.Blocks.U3DExtTypes;
using SlimDX;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Point Information structure in Point Blocks. This structure contains 
    /// visual properties of a cluster
    /// </summary>
    internal class U3DPointInfo
    {
        /// <summary>
        /// index of the shading parameters to be applied
        /// </summary>
        public uint ShadingID;

        /// <summary>
        /// Index into the object diffuse color array if diffuse colors are present for the point set
        /// </summary>
        public uint DiffuseIndex;

        /// <summary>
        /// True if the DiffuseIndex is valid
        /// </summary>
        public bool HasDiffuse;

        /// <summary>
        /// Index into the object specular color array if specular colors are present for the point set
        /// </summary>
        public uint SpecularIndex;

        /// <summary>
        /// Index into the objects texture coordinate array if texture coordinates 
        /// are present for the point set
        /// </summary>
        public uint[] TexCoordIndex;

        /// <summary>
        /// Constructor Point Info
        /// </summary>
        /// <param name="pU3DBlock"></param>
        /// <param name="pCurPos"></param>
        public U3DPointInfo( U3DBlockPointSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosition )
        {
            U3DBlockPointSet lMember = pU3DBlock.Member;

            //Load Shading ID & Description
            ShadingID = pU3DBlock.ReadCompressedU32( U3DContexts.cMotionSignTime );
            U3DShadingDescription lShadingDescription = lMember.PointSetDescription.GetShadingDescription( ShadingID );

            pU3DBlock.ReadCompressedU32( U3DContexts.cNormalLocalIndex );

            #region Colors

            #region Load Diffuse Colors
            if( ( lShadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Diffues ) == U3DShadingDescription.ShadingFlags.Diffues )
            {
                HasDiffuse = true;
                uint lDupFlag = pU3DBlock.ReadCompressedU8( U3DContexts.cVertColorDupType );

                if( lDupFlag == 0x00 )
                {
                    Color4 prediction;

                    prediction = lMember.DiffuseColors[lMember.Points[pSplitPosition].DiffuseIndex];

                    // Store Color 
                    DiffuseIndex = lMember.DiffuseCount;
                    lMember.DiffuseColors[lMember.DiffuseCount++] = U3DColor.ReadRGBA( pU3DBlock, prediction,
                        pU3DBlock.Member.InverseQuantizationValues.DiffuseColorInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR,
                        U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB,
                        U3DContexts.cVertexColorDiffMagA );

                }
                else
                {
                    DiffuseIndex = lMember.DiffuseCount - 1;
                }

            }
            #endregion

            #region Load Specular Colors
            if( ( lShadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Specular ) == U3DShadingDescription.ShadingFlags.Specular )
            {
                uint lDupFlag = pU3DBlock.ReadCompressedU8( U3DContexts.cVertColorDupType );

                if( lDupFlag == 0x00 )
                {
                    Color4 prediction;

                    prediction = lMember.SpecularColors[lMember.Points[pSplitPosition].SpecularIndex];

                    // Decode Specular Colors
                    SpecularIndex = lMember.SpecularCount;
                    lMember.SpecularColors[lMember.SpecularCount++] = U3DColor.ReadRGBA( pU3DBlock, prediction,
                        pU3DBlock.Member.InverseQuantizationValues.SpecularColorInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR,
                        U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB,
                        U3DContexts.cVertexColorDiffMagA );
                }
                else
                {
                    // Reuse Specular Colors
                    SpecularIndex = lMember.SpecularCount - 1;
                }
            }

            #endregion

            #endregion

            #region Load Texture Coordinates

            if( lMember.PointSetDescription.TexCoordCount > 0 )
            {
                TexCoordIndex = new uint[lShadingDescription.TextureCoordDimensions.Count];
                for( int i = 0; i < lShadingDescription.TextureCoordDimensions.Count; i++ )
                {
                    uint lDupFlag = pU3DBlock.ReadCompressedU8( U3DContexts.cTexCoordDupType );

                    if( lDupFlag == 0x00 )
                    {
                        U3DTextureCoord tempCoord = new U3DTextureCoord();
                        lMember.TexCoords[lMember.TexCount] = new U3DTextureCoord( pU3DBlock, tempCoord,
                            pU3DBlock.Member.InverseQuantizationValues.TextureCoordInverseQuant,
                            U3DContexts.cTexCoordDiffSigns, U3DContexts.cTexCoordDiffMagU,
                            U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS,
                            U3DContexts.cTexCoordDiffMagT );

                        TexCoordIndex[i] = lMember.TexCount;
                        lMember.TexCount++;


                    }
                    else
                    {
                        // Reuse Texture
                        TexCoordIndex[i] = lMember.TexCount - 1;
                    }
                }
            }

            lMember.PointCount++;
            #endregion
        }
    }
}
