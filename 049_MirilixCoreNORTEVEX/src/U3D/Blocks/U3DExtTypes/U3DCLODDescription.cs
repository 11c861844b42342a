using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Used for CLod meshes. 
    /// </summary>
    public class U3DCLODDescription
    {
        /// <summary>
        /// Gets or sets the minimum resolution.
        /// </summary>
        /// <value>The minimum resolution.</value>
        public uint MinimumResolution { get; set; }
        /// <summary>
        /// Gets or sets the final maximum resolution.
        /// </summary>
        /// <value>The final maximum resolution.</value>
        public uint FinalMaximumResolution { get; set; }


        #region CREATE

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DCLODDescription"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DCLODDescription( U3DBlock pU3DBlock )
        {
            this.MinimumResolution = pU3DBlock.ReadU32();
            this.FinalMaximumResolution = pU3DBlock.ReadU32();

        }

        /// <summary>
        /// Gets the clod description size.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetSize()
        {
            // Two U32 fields of four bytes each give 8 bytes, which must match what Write emits.
            return 8;
        }

        /// <summary>
        /// Both resolutions start at zero when the description is not read from a stream.
        /// </summary>
        public U3DCLODDescription()
        {
            this.MinimumResolution = 0;
            this.FinalMaximumResolution = 0;
        }

        #endregion CREATE

        #region WRITE

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write( IU3DWriter writer )
        {
            writer.WriteU32( this.MinimumResolution );
            writer.WriteU32( this.FinalMaximumResolution );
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
            writer.WritePropertyValue( "Minimum Resolution" , this.MinimumResolution );
            writer.WritePropertyValue( "Final Maximum Resolution" , this.FinalMaximumResolution );
            writer.WriteEndObject();
        }


        /// <summary>
        /// From the json.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void FromJson( JObject obj )
        {
            // The keys must match those written by ToJSON; a missing key makes the uint cast
            // throw.
            MinimumResolution = (uint) obj[ "Minimum Resolution" ];
            FinalMaximumResolution = (uint) obj[ "Final Maximum Resolution" ];
        }

        #endregion JSON

    }
}
