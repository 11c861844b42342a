using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Six element counts of a base mesh, read and written as consecutive U32 values in a fixed
    /// order.
    /// </summary>
    public class U3DBaseMeshDescription
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBaseMeshDescription"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DBaseMeshDescription( U3DBlock pU3DBlock )
        {
            // The read order here must match Write and stay face, position, normal, diffuse,
            // specular, texture coordinate.
            this.FaceCount = pU3DBlock.ReadU32();
            this.PositionCount = pU3DBlock.ReadU32();
            this.NormalCount = pU3DBlock.ReadU32();
            this.DiffuseColorCount = pU3DBlock.ReadU32();
            this.SpecularColorCount = pU3DBlock.ReadU32();
            this.TextureCoordCount = pU3DBlock.ReadU32();

        }

        #endregion

        #region TYPES

        /// <summary>
        /// Gets the face count.
        /// </summary>
        /// <value>The face count.</value>
        public uint FaceCount { get; internal set; }
        /// <summary>
        /// Gets the position count.
        /// </summary>
        /// <value>The position count.</value>
        public uint PositionCount { get; internal set; }
        /// <summary>
        /// Gets the normal count.
        /// </summary>
        /// <value>The normal count.</value>
        public uint NormalCount { get; internal set; }
        /// <summary>
        /// Gets the diffuse color count.
        /// </summary>
        /// <value>The diffuse color count.</value>
        public uint DiffuseColorCount { get; internal set; }
        /// <summary>
        /// Gets the specular color count.
        /// </summary>
        /// <value>The specular color count.</value>
        public uint SpecularColorCount { get; internal set; }
        /// <summary>
        /// Gets the texture coord count.
        /// </summary>
        /// <value>The texture coord count.</value>
        public uint TextureCoordCount { get; internal set; }


        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBaseMeshDescription"/> class.
        /// </summary>
        /// <param name="faceCount">The face count.</param>
        /// <param name="positionCount">The position count.</param>
        /// <param name="normalCount">The normal count.</param>
        /// <param name="diffuseColorCount">The diffuse color count.</param>
        /// <param name="specularColorCount">The specular color count.</param>
        /// <param name="textureCoordCount">The texture coord count.</param>
        public U3DBaseMeshDescription( int faceCount, int positionCount, int normalCount, int diffuseColorCount, int specularColorCount, int textureCoordCount )
        {
            SetValues( faceCount,  positionCount,  normalCount,  diffuseColorCount,  specularColorCount,  textureCoordCount );
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="faceCount">The face count.</param>
        /// <param name="positionCount">The position count.</param>
        /// <param name="normalCount">The normal count.</param>
        /// <param name="diffuseColorCount">The diffuse color count.</param>
        /// <param name="specularColorCount">The specular color count.</param>
        /// <param name="textureCoordCount">The texture coord count.</param>
        public void SetValues( int faceCount, int positionCount, int normalCount, int diffuseColorCount, int specularColorCount, int textureCoordCount )
        {
            // Negative ints wrap when cast to uint, for example -1 becomes 4294967295, so callers
            // should pass non-negative counts.
            FaceCount = (uint) faceCount;
            PositionCount = (uint) positionCount;
            NormalCount = (uint) normalCount;
            DiffuseColorCount = (uint) diffuseColorCount;
            SpecularColorCount = (uint) specularColorCount;
            TextureCoordCount = (uint) textureCoordCount;
        }



        #region WRITE

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write( IU3DWriter writer, bool writeExtraFace )
        {
            var faceCount = FaceCount;
            // Only the written count is raised; FaceCount itself is unchanged, so calling Write
            // twice with true still writes FaceCount + 1 each time.
            if ( writeExtraFace )
            {
                faceCount++;
            }
            writer.WriteU32( faceCount );
            writer.WriteU32( this.PositionCount );
            writer.WriteU32( this.NormalCount );
            writer.WriteU32( this.DiffuseColorCount );
            writer.WriteU32( this.SpecularColorCount );
            writer.WriteU32( this.TextureCoordCount );
        }

        #endregion WRITE
        #region JSON

        /// <summary>
        /// To the JSON.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void ToJSON( JsonTextWriter writer )
        {
            writer.WriteStartObject();
            writer.WritePropertyValue( "Face Count" , this.FaceCount );
            writer.WritePropertyValue( "Position Count" , this.PositionCount );
            writer.WritePropertyValue( "Normal Count" , this.NormalCount );
            writer.WritePropertyValue( "Diffuse Color Count" , this.DiffuseColorCount );
            writer.WritePropertyValue( "Specular Color Count" , this.SpecularColorCount );
            writer.WritePropertyValue( "Texture Coord Count" , this.TextureCoordCount );
            writer.WriteEndObject();
        }


        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void ParseJson( JObject obj )
        {
            // Each key must be present; a missing key gives a null token and the uint cast throws.
            this.FaceCount = (uint) obj["Face Count"];
            this.PositionCount = (uint) obj["Position Count"];
            this.NormalCount = (uint) obj["Normal Count"];
            this.DiffuseColorCount = (uint) obj["Diffuse Color Count"];
            this.SpecularColorCount = (uint) obj["Specular Color Count"];
            this.TextureCoordCount = (uint) obj["Texture Coord Count"];
        }

        #endregion JSON

    }
}
