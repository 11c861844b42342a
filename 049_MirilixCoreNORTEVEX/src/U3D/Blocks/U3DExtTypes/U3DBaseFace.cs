using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// A triangle face of a base mesh: one shading ID and exactly three corners. Every method
    /// assumes CornerInfoArr holds three entries.
    /// </summary>
    public class U3DBaseFace
    {

        /// <summary>
        /// Gets the shading ID.
        /// </summary>
        /// <value>The shading ID.</value>
        public UInt32 ShadingID { get; private set; }

        /// <summary>
        /// Gets the corner info arr.
        /// </summary>
        /// <value>The corner info arr.</value>
        public U3DBaseCornerInfo[] CornerInfoArr { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBaseFace"/> class.
        /// </summary>
        /// <param name="pU3DBlockCLODBaseMeshContinuation">The p U3D block CLOD base mesh continuation.</param>
        public U3DBaseFace( U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation )
        {
            // The shading ID is read before the corners because each corner is read using it, so
            // this order must match Write.
            this.ShadingID = pU3DBlockCLODBaseMeshContinuation.ReadCompressedU32( U3DContexts.cMotionSignTime );

            CornerInfoArr = new U3DBaseCornerInfo[ 3 ];
            for ( int lv_i = 0; lv_i < 3; lv_i++ )
            {
                // Each corner reads its own data from the stream in turn, so the corners come out
                // in stream order 0, 1, 2.
                CornerInfoArr[ lv_i ] = new U3DBaseCornerInfo( ShadingID, pU3DBlockCLODBaseMeshContinuation );
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBaseFace"/> class.
        /// </summary>
        /// <param name="pU3dNewFacePositionInfo">The p U3d new face position info.</param>
        public U3DBaseFace( U3DNewFacePositionInfo pU3dNewFacePositionInfo)
        {
            this.ShadingID = pU3dNewFacePositionInfo.ShadingID;
            this.CornerInfoArr = new U3DBaseCornerInfo[ 3 ];
            for ( int lv_i = 0; lv_i < 3; lv_i++ )
            {
                // Only position indices are set here; the other corner fields keep whatever
                // U3DBaseCornerInfo's parameterless constructor gives them.
                this.CornerInfoArr[ lv_i ] = new U3DBaseCornerInfo();
            }

            this.CornerInfoArr[0].PositionIndex = pU3dNewFacePositionInfo.CornerA;
            this.CornerInfoArr[1].PositionIndex = pU3dNewFacePositionInfo.CornerB;
            this.CornerInfoArr[2].PositionIndex = pU3dNewFacePositionInfo.CornerC;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBaseFace"/> class.
        /// </summary>
        /// <param name="shadingID">The shading ID.</param>
        /// <param name="cornerInfoArr">The corner info arr.</param>
        public U3DBaseFace( uint shadingID , U3DBaseCornerInfo[] cornerInfoArr )
        {
            this.ShadingID     = shadingID;
            // The array is stored as given, not copied, so later changes by the caller show
            // through this face.
            this.CornerInfoArr = cornerInfoArr;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBaseFace"/> class.
        /// </summary>
        /// <param name="pShadingID">The p shading ID.</param>
        /// <param name="pPositionIndex0">The p position index0.</param>
        /// <param name="pPositionIndex1">The p position index1.</param>
        /// <param name="pPositionIndex2">The p position index2.</param>
        public U3DBaseFace(uint pShadingID, uint pPositionIndex0, uint pPositionIndex1, uint  pPositionIndex2  )
        {
            this.ShadingID = pShadingID;
            this.CornerInfoArr = new U3DBaseCornerInfo[ 3 ];
            for ( int lv_i = 0; lv_i < 3; lv_i++ )
            {
                CornerInfoArr[lv_i] = new U3DBaseCornerInfo();
            }

            this.CornerInfoArr[ 0 ].PositionIndex = pPositionIndex0;
            this.CornerInfoArr[ 1 ].PositionIndex = pPositionIndex1;
            this.CornerInfoArr[ 2 ].PositionIndex = pPositionIndex2;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBaseFace"/> class.
        /// </summary>
        /// <param name="obj">The obj.</param>
        internal U3DBaseFace(JObject obj, U3DMeshDescription meshDescription) => ParseJson(obj, meshDescription);

        #region clone
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>U3DBaseFace.</returns>
        public U3DBaseFace Clone()
        {
            // Each corner is cloned so the copy shares no corner objects with this face.
            var cornerInfoArr = new U3DBaseCornerInfo[ 3 ];


            cornerInfoArr[ 0 ] = CornerInfoArr[ 0 ].Clone();
            cornerInfoArr[ 1 ] = CornerInfoArr[ 1 ].Clone();
            cornerInfoArr[ 2 ] = CornerInfoArr[ 2 ].Clone();

            return new U3DBaseFace( ShadingID , cornerInfoArr );
        }
        #endregion clone

        #region write
        /// <summary>
        /// Writes the specified p U3D block CLOD base mesh continuation.
        /// </summary>
        /// <param name="pU3DBlockCLODBaseMeshContinuation">The p U3D block CLOD base mesh continuation.</param>
        public void Write( U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation )
        {
           
            // Written in the same order the stream constructor reads: shading ID first, then three
            // corners that depend on it.
            pU3DBlockCLODBaseMeshContinuation.WriteCompressedU32( U3DContexts.cMotionSignTime, this.ShadingID );
            for ( int lv_i = 0; lv_i < 3; lv_i++ )
            {
                CornerInfoArr[ lv_i ].Write( pU3DBlockCLODBaseMeshContinuation, ShadingID );
            }
        }
        #endregion write

        #region json
        /// <summary>
        /// To the JSON.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void ToJSON( JsonTextWriter writer, U3DMeshDescription meshDescription)
        {
            writer.WriteStartObject();
            writer.WritePropertyValue( "Shading ID" , this.ShadingID );
            writer.WritePropertyName( "Corners" );
            writer.WriteStartArray();

            for ( int lv_i = 0; lv_i < 3; lv_i++ )
            {
                // Corners are passed the shading ID and mesh description, so the same ones must be
                // supplied to ParseJson to read the output back.
                CornerInfoArr[lv_i].ToJSON( writer, meshDescription, ShadingID);
            }

            writer.WriteEndArray();
            writer.WriteEndObject();
        }


        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void ParseJson( JObject obj, U3DMeshDescription meshDescription )
        {
            this.ShadingID = (uint) obj["Shading ID"];
            this.CornerInfoArr = new U3DBaseCornerInfo[ 3 ];

            JArray cornerArr = (JArray) obj[ "Corners" ];

            for ( int lv_i = 0; lv_i < 3; lv_i++ )
            {
                CornerInfoArr[ lv_i ] = new U3DBaseCornerInfo();
                // Each corner entry is cast to JArray; a JSON file with fewer than three corners
                // makes the indexer throw.
                CornerInfoArr[ lv_i ].ParseJson((JArray) cornerArr[lv_i], meshDescription, ShadingID);
                
            }

        }
        #endregion json

        #region ToString()
        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "U3DBaseFace: ("
                   + this.CornerInfoArr[ 0 ].PositionIndex
                   + "," + this.CornerInfoArr[ 1 ].PositionIndex
                   + "," + this.CornerInfoArr[ 2 ].PositionIndex
                   + ")";
        }

        /// <summary>
        /// Remaps every corner's position index through the map. An index with no entry in the map
        /// makes the dictionary throw, and the face is left partly updated.
        /// </summary>
        public void UpdatePositionIndicies(Dictionary<uint, uint> positionIndexMap)
        {
            for (int i = 0; i < 3; i++)
            {
                CornerInfoArr[i].PositionIndex = positionIndexMap[CornerInfoArr[i].PositionIndex];
            }
        }

        #endregion ToString()
    }
}
