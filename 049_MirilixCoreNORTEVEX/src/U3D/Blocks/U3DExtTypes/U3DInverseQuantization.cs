using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Step sizes for quantized positions, normals, texture coordinates, diffuse colours and
    /// specular colours. Each stored integer is multiplied by its step size to recover the value.
    /// </summary>
    public class U3DInverseQuantization
    {
        /// <summary>
        /// Gets or sets the position inverse quant.
        /// </summary>
        /// <value>The position inverse quant.</value>
        public float PositionInverseQuant { get; set; }
        /// <summary>
        /// Gets or sets the normal inverse quant.
        /// </summary>
        /// <value>The normal inverse quant.</value>
        public float NormalInverseQuant { get; set; }
        /// <summary>
        /// Gets or sets the texture coord inverse quant.
        /// </summary>
        /// <value>The texture coord inverse quant.</value>
        public float TextureCoordInverseQuant { get; set; }
        /// <summary>
        /// Gets or sets the diffuse color inverse quant.
        /// </summary>
        /// <value>The diffuse color inverse quant.</value>
        public float DiffuseColorInverseQuant { get; set; }
        /// <summary>
        /// Gets or sets the specular color inverse quant.
        /// </summary>
        /// <value>The specular color inverse quant.</value>
        public float SpecularColorInverseQuant { get; set; }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DInverseQuantization"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DInverseQuantization( U3DBlock pU3DBlock )
        {
            this.PositionInverseQuant = pU3DBlock.ReadF32();
            this.NormalInverseQuant = pU3DBlock.ReadF32();
            this.TextureCoordInverseQuant = pU3DBlock.ReadF32();
            this.DiffuseColorInverseQuant = pU3DBlock.ReadF32();
            this.SpecularColorInverseQuant = pU3DBlock.ReadF32();

            // A NaN position step would make every position it dequantizes NaN, so the normal step
            // is used in its place.
            if ( Single.IsNaN( this.PositionInverseQuant ) )
            {
                // it is invalid
                this.PositionInverseQuant = this.NormalInverseQuant;
            }
        }

        #endregion constructor
        #region create

        /// <summary>
        /// Gets the inverse quant size.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public Int32 GetSize()
        {
            // Five F32 fields of four bytes each give 20 bytes, which must match Write.
            return 20;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DInverseQuantization"/> class.
        /// </summary>
        public U3DInverseQuantization()
        {
            // 6.1035156e-05 is 1/16384; the position step is separate and larger.
            this.DiffuseColorInverseQuant = 6.1035156e-05f;
            this.NormalInverseQuant = 6.1035156e-05f;
            this.PositionInverseQuant = 0.00020812837f;
            this.SpecularColorInverseQuant = 6.1035156e-05f;
            this.TextureCoordInverseQuant = 6.1035156e-05f;
        }

        #endregion create



        #region WRITE

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write( IU3DWriter writer )
        {
            writer.WriteF32( this.PositionInverseQuant );
            writer.WriteF32( this.NormalInverseQuant );
            writer.WriteF32( this.TextureCoordInverseQuant );
            writer.WriteF32( this.DiffuseColorInverseQuant );
            writer.WriteF32( this.SpecularColorInverseQuant );
        }

        #endregion WRITE

        #region JSON

        /// <summary>
        /// Writes a property name as well as an object, so it must be called while an enclosing
        /// JSON object is open.
        /// </summary>
        public void ToJSON( JsonTextWriter writer )
        {
            writer.WritePropertyName( "Inverse Quantization" );
            writer.WriteStartObject();
            writer.WritePropertyValue( "Position Inverse Quant" , this.PositionInverseQuant );
            writer.WritePropertyValue( "Normal Inverse Quant" , this.NormalInverseQuant );
            writer.WritePropertyValue( "Texture Coord Inverse Quant" , this.TextureCoordInverseQuant );
            writer.WritePropertyValue( "Diffuse Color Inverse Quant" , this.DiffuseColorInverseQuant );
            writer.WritePropertyValue( "Specular Color Inverse Quant" , this.SpecularColorInverseQuant );
            writer.WriteEndObject();
        }


        public void ParseJson( JObject obj )
        {
            // Expects the outer object that ToJSON wrote into and steps down into its "Inverse
            // Quantization" member.
            obj = (JObject) obj[ "Inverse Quantization" ];
            this.PositionInverseQuant = (float) obj[ "Position Inverse Quant" ];
            this.NormalInverseQuant = (float) obj[ "Normal Inverse Quant" ];
            this.TextureCoordInverseQuant = (float) obj[ "Texture Coord Inverse Quant" ];
            this.DiffuseColorInverseQuant = (float) obj[ "Diffuse Color Inverse Quant" ];
            this.SpecularColorInverseQuant = (float) obj[ "Specular Color Inverse Quant" ];
        }

        #endregion JSON

    }
}
