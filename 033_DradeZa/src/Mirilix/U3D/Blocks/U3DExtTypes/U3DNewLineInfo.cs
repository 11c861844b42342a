/*
 * Represents one line of a line-set continuation, joining position pCurPos - 1 or a decoded
 * earlier position to the current position pCurPos. Write encodes the shading ID, the first
 * position index and, for each endpoint, a local index followed by a diffuse color sent as a
 * difference from a predicted color. The internal constructor reads the same fields in the same
 * order, appends newly decoded diffuse colors to the member's color list, and reads specular and
 * texture-coordinate fields without keeping them. Reader and writer must use the same contexts,
 * order and conditions, or the stream goes out of step.
 */
using Mirilix.U3D.Blocks.Compression;
using Mirilix.U3D.Blocks;
using SlimDX;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DNewLineInfo
    {
        /// <summary>
        /// Selects a shading description of the line set; its attribute flags decide which color
        /// fields follow for each endpoint.
        /// </summary>
        public uint ShadingID;

        /// <summary>
        /// This is index of vertex [a] 
        /// </summary>
        public uint FirstPositionIndex;

        /// <summary>
        /// This is index of a vertex with with either the diffuse, specular or texture coordinate attributes.
        /// This is vertex [b]
        /// </summary>
        public uint SecondPositionIndex;
        /// <summary>
        /// Only the reading constructor sets these; the public constructor leaves both entries
        /// false and zero.
        /// </summary>
        public bool[] HasDiffuseColors;     //Vertices [a] and [b]
        public uint[] DiffuseColorIndices;  //Vertices [a] and [b]


        public U3DNewLineInfo( uint pCurPos )
        {
            ShadingID = 0;

            // For pCurPos 5 the line runs from position 4 to 5; with pCurPos 0 the unsigned
            // subtraction wraps to uint.MaxValue in the default unchecked context.
            FirstPositionIndex = pCurPos - 1;
            SecondPositionIndex = pCurPos;
            HasDiffuseColors = new bool[2];
            DiffuseColorIndices = new uint[2];
        }

        public void Write( U3DBlockLineSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosIndex )
        {
            // The reader decodes ShadingID with this same context, so the two must stay the same.
            pU3DBlock.WriteCompressedU32( U3DContexts.cMotionSignTime, ShadingID );
            // The first index is coded with pCurPos as its static range, so the reader must be
            // given the same pCurPos.
            pU3DBlock.WriteCompressedStaticU32( pCurPos, FirstPositionIndex );

            for( int i = 0; i < 2; i++ )
            {
                // Each endpoint's own position in the pair, 0 or 1, is written as its local index;
                // the reader reads it back and discards it.
                pU3DBlock.WriteCompressedU32( U3DContexts.cNormalLocalIndex, ( uint )i );

                // Both tests are repeated in the reader, so the same colors are expected there.
                if( pU3DBlock.Member.LineSetDescription.DiffuseColorCount > 0
                    && ( pU3DBlock.Member.LineSetDescription.GetShadingDescription( ShadingID ).Attributes & U3DShadingDescription.ShadingFlags.Diffues ) == U3DShadingDescription.ShadingFlags.Diffues )
                {
                    // Duplicate flag 0 means a new color follows; this method never writes the
                    // reuse case.
                    pU3DBlock.WriteCompressedU8( U3DContexts.cVertColorDupType, 0 );

                    // The reader computes the prediction with the same arguments, so only the
                    // difference from it is stored.
                    Color4 lTemp = pU3DBlock.CalculatePredictedColorAtSplitPos( true, pCurPos, pSplitPosIndex );
                    U3DColor.WriteRGBA( pU3DBlock,
                        pU3DBlock.Member.DiffuseColors[DiffuseColorIndices[i]], lTemp,
                        pU3DBlock.Member.InverseQuantizationValues.DiffuseColorInverseQuant,
                        U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA );
                }
            }
        }

        internal U3DNewLineInfo( U3DBlockLineSetContinuation pU3DBlock, uint pCurPos, uint pSplitPosIndex )
        {
            ShadingID = ( uint )pU3DBlock.ReadCompressedU32( U3DContexts.cMotionSignTime );

            FirstPositionIndex = ( uint )pU3DBlock.ReadCompressedStaticU32( pCurPos );
            SecondPositionIndex = pCurPos;

            HasDiffuseColors = new bool[2];
            DiffuseColorIndices = new uint[2];

            // Looked up once because ShadingID stays fixed for both endpoints.
            U3DShadingDescription lShadingDescription = pU3DBlock.Member.LineSetDescription.GetShadingDescription( ShadingID );

            for( int i = 0; i < 2; i++ )
            {
                pU3DBlock.ReadCompressedU32( U3DContexts.cNormalLocalIndex );

                if( pU3DBlock.Member.LineSetDescription.DiffuseColorCount > 0
                    && ( lShadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Diffues ) == U3DShadingDescription.ShadingFlags.Diffues )
                {
                    HasDiffuseColors[i] = true;

                    int lDupFlag = pU3DBlock.ReadCompressedU8( U3DContexts.cVertColorDupType );

                    // A new color gets the next index: with DiffuseCount 3 it is stored at index 3
                    // and the count becomes 4.
                    if( lDupFlag == 0 ) //DiffuseColors
                    {
                        Color4 lColorPrediction = pU3DBlock.CalculatePredictedColorAtSplitPos( true, pCurPos, pSplitPosIndex );

                        //Decoded Difference
                        pU3DBlock.Member.DiffuseColorsList.Add( U3DColor.ReadRGBA( pU3DBlock, lColorPrediction,
                            pU3DBlock.Member.InverseQuantizationValues.DiffuseColorInverseQuant,
                            U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA ) );

                        DiffuseColorIndices[i] = pU3DBlock.Member.DiffuseCount;
                        pU3DBlock.Member.DiffuseCount++;
                    }
                    else
                    {
                        // Any other flag reuses the most recently decoded color; with DiffuseCount
                        // 0 this wraps.
                        DiffuseColorIndices[i] = pU3DBlock.Member.DiffuseCount - 1;
                    }
                }

                // Specular colors are decoded against a zero prediction only to advance the
                // stream; the value is dropped.
                if( pU3DBlock.Member.LineSetDescription.SpecularColorCount > 0
                    && ( lShadingDescription.Attributes & U3DShadingDescription.ShadingFlags.Specular ) == U3DShadingDescription.ShadingFlags.Specular )
                {
                    int lDupFlag = pU3DBlock.ReadCompressedU8( U3DContexts.cVertColorDupType );

                    if( lDupFlag == 0 ) //SpecularColor
                    {
                        //Decoded Difference
                        U3DColor.ReadRGBA( pU3DBlock, new Color4( 0 ), pU3DBlock.Member.InverseQuantizationValues.SpecularColorInverseQuant,
                            U3DContexts.cNormalDiffSigns, U3DContexts.cVertexColorDiffMagR, U3DContexts.cVertexColorDiffMagG, U3DContexts.cVertexColorDiffMagB, U3DContexts.cVertexColorDiffMagA );
                    }
                }

                // Put Texture Coordinate Here
                if( pU3DBlock.Member.LineSetDescription.TextureCoordCount > 0 )
                {
                    // One duplicate flag per texture layer of the shading description; new
                    // coordinates are decoded and dropped.
                    for( int j = 0; j < lShadingDescription.TextureCoordDimensions.Count; j++ )
                    {
                        int lDupFlag = ( int )pU3DBlock.ReadCompressedU8( U3DContexts.cTexCoordDupType );

                        if( lDupFlag == 0 )
                        {
                            //Decoded Difference
                            new U3DTextureCoord( pU3DBlock, new U3DTextureCoord(), pU3DBlock.Member.InverseQuantizationValues.TextureCoordInverseQuant,
                                U3DContexts.cTexCoordDiffSigns, U3DContexts.cTexCoordDiffMagU, U3DContexts.cTexCoordDiffMagV, U3DContexts.cTexCoordDiffMagS, U3DContexts.cTexCoordDiffMagT );


                        }
                    }
                }
            }
        }
    }
}
