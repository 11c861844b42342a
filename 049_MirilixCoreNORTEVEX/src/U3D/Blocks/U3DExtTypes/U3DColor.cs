using System;
using System.Linq;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Class for helpter functions to read and write 3d colors
    /// </summary>
    public static class U3DColor
    {   
        #region Functions
         # region GetDefault
        /// <summary>
        /// Returns the default u3d color
        /// </summary>
        /// <returns>BBColor4.</returns>
        public static BBColor4 GetDefault()
        {
            // The default is a mid grey with red, green and blue each at 0.75; alpha is left to
            // BBColor4's three-argument constructor.
            return new BBColor4( 0.75f , 0.75f , 0.75f );
        }
        #endregion GetDefault
        #region ReadRGB
        /// <summary>
        /// Read a unquanitized RGB color from the U3DBlock 
        /// </summary>
        /// <param name="pU3DBlock">The u3d block</param>
        /// <returns></returns>
        public static BBColor4 ReadRGB( U3DBlock pU3DBlock )
        {
            var pRed = pU3DBlock.ReadF32();
            var pGreen = pU3DBlock.ReadF32();
            var pBlue = pU3DBlock.ReadF32();

            return new BBColor4( pRed , pGreen , pBlue );

        }
        #endregion ReadRGB
        #region WriteRGB
        /// <summary>
        /// Write a unquantitized color to the writer
        /// </summary>
        /// <param name="color">The color to write</param>
        /// <param name="writer">The writer</param>
        public static void WriteRGB( BBColor4 color , IU3DWriter writer )
        {
            // Red         float32 6
            writer.WriteF32( color.Red );
            // Green
            writer.WriteF32( color.Green );
            // Blue
            writer.WriteF32( color.Blue );
        }

        #endregion WriteRGB
        #region WriteRGBA
        /// <summary>
        /// Write RGBA format color to the writer
        /// </summary>
        /// <param name="color">The Color to write</param>
        /// <param name="writer">The file writer</param>
        public static void WriteRGBA( BBColor4 color, IU3DWriter writer )
        {
            // Red         float32 6
            writer.WriteF32( color.Red );
            // Green
            writer.WriteF32( color.Green );
            // Blue
            writer.WriteF32( color.Blue );
            // Alpha       float32 6
            writer.WriteF32( color.Alpha );
        }
        #endregion WriteRGBA
        #region ReadRGBA
        /// <summary>
        /// Reads an RGBA color from a U3D block
        /// </summary>
        /// <param name="pU3DBlock">The data source</param>
        /// <returns>The read BBColor4</returns>
        public static BBColor4 ReadRGBA( U3DBlock pU3DBlock )
        {
            var red = pU3DBlock.ReadF32();
            var green = pU3DBlock.ReadF32();
            var blue = pU3DBlock.ReadF32();
            var alpha = pU3DBlock.ReadF32();

            // Alpha is passed first because this BBColor4 constructor takes alpha before red,
            // green and blue, even though the stream holds it last.
            return new BBColor4( alpha, red , green , blue );
        }
        #endregion ReadRGBA
        #region WriteRGBAQuantitized
        /// <summary>
        /// Write a RGBA value that is in a quantitized form of a U3DBlock
        /// </summary>
        /// <param name="pU3DBlock">The block to write the color to</param>
        /// <param name="color">The color to write</param>
        /// <param name="pPrediction">prediction</param>
        /// <param name="pInverseQuant">The inverse quant</param>
        /// <param name="pCxSign">The sign context</param>
        /// <param name="pCxR">The red context</param>
        /// <param name="pCxG">The green context.</param>
        /// <param name="pCxB">The blue context</param>
        /// <param name="pCxA">The alpha context</param>
        public static void WriteRGBA( U3DBlock pU3DBlock ,  BBColor4 color , BBColor4 pPrediction , float pInverseQuant,
            U3DContexts pCxSign ,
            U3DContexts pCxR ,
            U3DContexts pCxG ,
            U3DContexts pCxB ,
            U3DContexts pCxA )
        {
            byte pSignMask = 0;
            float pDiffR = 0;
            float pDiffG = 0;
            float pDiffB = 0;
            float pDiffA = 0;
    
            // Each channel is stored as its difference from the prediction in quantization steps.
            // For example, red 0.5 against a prediction of 0.25 with step 0.0625 gives 4.
            pDiffR = ( color.Red - pPrediction.Red ) / pInverseQuant;
            pDiffG = ( color.Green - pPrediction.Green ) / pInverseQuant;
            pDiffB = ( color.Blue - pPrediction.Blue ) / pInverseQuant;
            pDiffA = ( color.Alpha - pPrediction.Alpha ) / pInverseQuant;
            // The stream holds magnitudes only, so a negative difference sets a bit in the sign
            // mask and is made positive: red is 1, green 2, blue 4 and alpha 8.
            if ( pDiffR < 0 )
            {
                pSignMask |= 1;
                pDiffR = -( pDiffR );
            }
            if ( pDiffG < 0 )
            {
                pSignMask |= 2;
                pDiffG = -( pDiffG );
            }
            if ( pDiffB < 0 )
            {
                pSignMask |= 4;
                pDiffB = -( pDiffB );
            }
            if ( pDiffA < 0 )
            {
                pSignMask |= 8;
                pDiffA = -( pDiffA );
            }

            pU3DBlock.WriteCompressedU8( pCxSign , pSignMask );
            // Each step count is rounded to the nearest whole number, so 3.9 steps is written as 4.
            pU3DBlock.WriteCompressedU32( pCxR , (UInt32) Math.Round( pDiffR ) );
            pU3DBlock.WriteCompressedU32( pCxG , (UInt32) Math.Round( pDiffG ) );
            pU3DBlock.WriteCompressedU32( pCxB , (UInt32) Math.Round( pDiffB ) );
            pU3DBlock.WriteCompressedU32( pCxA , (UInt32) Math.Round( pDiffA ) );
        }

        #endregion WriteRGBAQuantitized
        #region ReadRGBAQuantitized
        /// <summary>
        /// Quantitized reader for RGBA on a U3DBlock
        /// </summary>
        /// <param name="pU3DBlock">The block to read the color from.</param>
        /// <param name="pPrediction">The current prediction</param>
        /// <param name="pInverseQuant">The inverse quantitization</param>
        /// <param name="pCxSign">The sign context.</param>
        /// <param name="pCxR">The r context.</param>
        /// <param name="pCxG">The g context.</param>
        /// <param name="pCxB">The b context.</param>
        /// <param name="pCxA">The alpha context</param>
        /// <returns></returns>
        public static BBColor4 ReadRGBA( U3DBlock pU3DBlock , BBColor4 pPrediction , float pInverseQuant ,
            U3DContexts pCxSign ,
            U3DContexts pCxR ,
            U3DContexts pCxG ,
            U3DContexts pCxB ,
            U3DContexts pCxA )
        {
            var pSignMask = pU3DBlock.ReadCompressedU8( pCxSign );
            var pDiffR = pU3DBlock.ReadCompressedU32( pCxR );
            var pDiffG = pU3DBlock.ReadCompressedU32( pCxG );
            var pDiffB = pU3DBlock.ReadCompressedU32( pCxB );
            var pDiffA = pU3DBlock.ReadCompressedU32( pCxA );

            // The reverse of the quantized write: the sign bit picks the sign, then the step count
            // is multiplied by the step size and added to the prediction. The long cast keeps
            // large U32 values correct when they are negated.
            var lvAlpha = pPrediction.Alpha + ( ( ( pSignMask & 0x08 ) > 0 ? (-(long) pDiffA) : (long) pDiffA ) * pInverseQuant );
            var lvRed = pPrediction.Red + ( ( ( pSignMask & 0x01 ) > 0 ? ( -(long) pDiffR ) : (long) ( pDiffR ) ) * pInverseQuant );
            var lvGreen = pPrediction.Green + ( ( ( pSignMask & 0x02 ) > 0 ? ( -(long) pDiffG ) : (long) pDiffG ) * pInverseQuant );
            var lvBlue = pPrediction.Blue + ( ( ( pSignMask & 0x04 ) > 0 ? ( -(long) pDiffB ) : (long) ( pDiffB ) ) * pInverseQuant );

            // Alpha goes first here as well, to match the four-argument BBColor4 constructor.
            var value = new BBColor4( lvAlpha , lvRed , lvGreen , (float) lvBlue );
            return value;
        }

        #endregion ReadRGBAQuantitized
        #region WriteRGBX
        /// <summary>
        /// Write a RGBX value on a U3DWriter 
        /// </summary>
        /// <param name="color">The color to write</param>
        /// <param name="writer">The U3DWriter to write the color to</param>
        public static void WriteRGBX( BBColor4 color, IU3DWriter writer )
        {
            // Red         float32 6
            writer.WriteF32( color.Red );
            // Green
            writer.WriteF32( color.Green );
            // Blue
            writer.WriteF32( color.Blue );
            // Alpha should be 1
            writer.WriteF32( color.Alpha );
        }

        #endregion WriteRGBX
        #region ReadRGBX
        /// <summary>
        /// Read an RGBX value from a U3Dblock
        /// </summary>
        /// <param name="pU3DBlock">The U3D block to read from</param>
        /// <returns></returns>
        public static BBColor4 ReadRGBX( U3DBlock pU3DBlock )
        {
            var red = pU3DBlock.ReadF32();
            var green = pU3DBlock.ReadF32();
            var blue = pU3DBlock.ReadF32();
            var alpha = pU3DBlock.ReadF32();

            // The fourth float is read only to advance the stream; the colour is built from red,
            // green and blue alone.
            return new BBColor4( red, green, blue);

        }
        #endregion ReadRGBX
        #endregion Functions
    }
        

    
    

}
