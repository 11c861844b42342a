/*
 * Holds a triangle mesh: flat coordinates, optional normals, wire and triangle indices, per-face
 * tessellations and texture coordinates. It can be filled in two ways: Read parses it from a
 * stream after APRCTessBase.Read or its own check has taken the type code, and the second
 * constructor builds it from a vertex list and triangle indices. Write emits the type code and
 * then the same field order that Read consumes. On read it also unpacks coordinates and normals
 * into Positions and Normals; the building constructor fills neither.
 */
using System;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
	/// <summary>
	/// The type code 172 passed to the base and written by Write must match the case that
	/// dispatches to this reader.
	/// </summary>
	public class PRCTess3D : APRCTessBase
	{
		public bool HasFaces { get; private set; }
		public bool HasLoops { get; private set; }
		public bool MustCalculateNormals { get; private set; }
		public byte NormalRecalculationFlags { get; private set; }
		public double CreaseAngle { get; private set; }
		public uint NormalCoordCount { get; private set; }
		public double[] NormalCoords { get; private set; }
		public uint WireIndexCount { get; private set; }
		public uint[] WireIndices { get; private set; }
		public uint TriangulatedIndexCount { get; private set; }
		public uint[] TriangulatedIndices { get; private set; }
		public uint FaceTessellationCount { get; private set; }
		public PRCTessFace[] FaceTessellations { get; private set; }
		public uint TextureCoordCount { get; private set; }
		public double[] TextureCoords { get; private set; }

		//used for Cad rendering
		public BBVector3[] Positions { get; private set; }
		/// <summary>
		/// After Read this holds one entry per full normal triple, or a single zero vector when the
		/// stream has no normals.
		/// </summary>
		public BBVector3[] Normals { get; private set; }

		//METHODS
		//constructor
		public PRCTess3D() : base( 172 )
		{
			this.HasFaces = false;
			this.HasLoops = false;
			this.MustCalculateNormals = false;
			this.NormalRecalculationFlags = 0;
			this.CreaseAngle = 0;
			this.NormalCoordCount = 0;
			this.NormalCoords = null;
			this.WireIndexCount = 0;
			this.WireIndices = null;
			this.TriangulatedIndexCount = 0;
			this.TriangulatedIndices = null;
			this.FaceTessellationCount = 0;
			this.FaceTessellations = null;
			this.TextureCoordCount = 0;
			this.TextureCoords = null;
		}

        /// <summary>
        /// Leaves NormalCoords, WireIndices and TextureCoords null while their counts stay zero, so
        /// Write never indexes them.
        /// </summary>
        public PRCTess3D(System.Collections.Generic.List<BBVector3> pVertices, Int32[] pIndices) : base( 172 )
        {
            //Vertex position data
            this.CoordinatesCount = (UInt32)(pVertices.Count * 3);
            // Vertices are flattened in X, Y, Z order, so vertex k occupies slots 3k to 3k+2.
            this.Coordinates = new double[this.CoordinatesCount];
            for (var i = 0; i < pVertices.Count; i++)
            {
                Coordinates[i * 3] = pVertices[i].X;
                Coordinates[i * 3 + 1] = pVertices[i].Y;
                Coordinates[i * 3 + 2] = pVertices[i].Z;
            }
           
            //Triangle indices
            this.TriangulatedIndexCount = (UInt32)pIndices.Length;
            this.TriangulatedIndices = new UInt32[this.TriangulatedIndexCount];
            for (var i = 0; i < pIndices.Length; i++)
            {
                // Each vertex index is stored as the offset of its X in Coordinates: vertex 2
                // becomes 6.
                TriangulatedIndices[i] = (UInt32)(pIndices[i] * 3);
            }

            //WireFrame Data
            FaceTessellationCount = 1;
            FaceTessellations = new PRCTessFace[1];
            FaceTessellations[0] = new PRCTessFace(this);

            //normals
            IsCalculated = false;
            HasFaces = false;
            HasLoops = false;
            NormalCoordCount = 0;
            // With this set, Write emits NormalRecalculationFlags (still 0) and CreaseAngle after
            // the three booleans.
            MustCalculateNormals = true;
            CreaseAngle = 25.8419;

           
            WireIndexCount = 0;
            TextureCoordCount = 0;
        }

		//STATICS
		internal static PRCTess3D Read( PRCReader prcReader, bool pReadType = true )
		{
			// When called directly with pReadType true, any type code other than 172 returns null;
			// the code has then already been consumed.
			if( pReadType && prcReader.ReadUnsignedInteger() != 172 ) return null;
			prcReader.Indent( "Tess3D" );

			PRCTess3D tess = new PRCTess3D();
			tess.FileStructure = prcReader.CurrentFileStructure;

			tess.ReadBase( prcReader );

            //Grab position Coords.
		    tess.Positions = new BBVector3[tess.CoordinatesCount / 3];
		    // The three increments inside the body advance i: after the first pass i is 3, so the
		    // position lands at 3/3-1 = 0. Leftover coordinates that do not form a full triple are
		    // ignored.
		    for (var i = 0; i + 2 < tess.CoordinatesCount;)
		    {
		        var position = new BBVector3();
		        position.X = tess.Coordinates[i++];
		        position.Y = tess.Coordinates[i++];
		        position.Z = tess.Coordinates[i++];

                tess.Positions[i/3-1] = position;
		    }

            tess.HasFaces = prcReader.ReadBoolean( "HasFaces" );
			tess.HasLoops = prcReader.ReadBoolean( "HasLoops" );
			tess.MustCalculateNormals = prcReader.ReadBoolean( "MustCalculateNormals" );
			// The flags byte and the crease angle are present in the stream only when this boolean
			// is true, and Write follows the same rule.
			if( tess.MustCalculateNormals )
			{
				tess.NormalRecalculationFlags = prcReader.ReadCharacter( "NormalRecalculationFlags" );
				tess.CreaseAngle = prcReader.ReadDouble( "CreaseAngle" );
			}

			tess.NormalCoordCount = prcReader.ReadUnsignedInteger( "NormalCoordCount" );
			if( tess.NormalCoordCount > 0 )
			{
				tess.NormalCoords = new double[tess.NormalCoordCount];
			    // Sized from the count divided by 3, so a count of 7 gives 2 vectors and the
			    // seventh double is kept only in NormalCoords.
			    tess.Normals = new BBVector3[tess.NormalCoordCount / 3];
				for (var i = 0u; i < tess.NormalCoordCount; ++i)
				{
				    tess.NormalCoords[i] = prcReader.ReadDouble();
				}
				for (var i = 0u; i + 2 < tess.NormalCoordCount; i += 3)
				{
				    var n = new BBVector3
				    {
				        X = tess.NormalCoords[i],
				        Y = tess.NormalCoords[i + 1],
				        Z = tess.NormalCoords[i + 2]
				    };
				    tess.Normals[i / 3] = n;
                }
			}
			else
			{
			    // A single zero normal stands in when none are stored, so Normals is never null or
			    // empty after Read.
			    tess.Normals = new [] { BBVector3.Zero };
			}

			tess.WireIndexCount = prcReader.ReadUnsignedInteger( "WireIndexCount" );
			tess.WireIndices = new uint[tess.WireIndexCount];
			for (var i = 0; i < tess.WireIndexCount; ++i)
			{
				tess.WireIndices[i] = prcReader.ReadUnsignedInteger();
			}

			tess.TriangulatedIndexCount = prcReader.ReadUnsignedInteger( "TriangulatedIndexCount" );
			tess.TriangulatedIndices = new uint[tess.TriangulatedIndexCount];
			for (var i = 0u; i < tess.TriangulatedIndexCount; ++i)
			{
				tess.TriangulatedIndices[i] = prcReader.ReadUnsignedInteger();
			}

			tess.FaceTessellationCount = prcReader.ReadUnsignedInteger( "FaceTessellationCount" );
			tess.FaceTessellations = new PRCTessFace[tess.FaceTessellationCount];
			for( int i = 0; i < tess.FaceTessellationCount; ++i )
			{
				prcReader.WriteString( "TessFace " + i );
				// Each face reader gets this tessellation as its owner.
				tess.FaceTessellations[i] = PRCTessFace.Read( prcReader, tess );
			}

			tess.TextureCoordCount = prcReader.ReadUnsignedInteger( "TextureCoordCount" );
			tess.TextureCoords = new double[tess.TextureCoordCount];
			for (var i = 0u; i < tess.TextureCoordCount; ++i)
			{
				tess.TextureCoords[i] = prcReader.ReadDouble( "TextureCoord[" + i + "]" );
			}

			prcReader.Dedent( "Tess3D" );

			return tess;
		}

		//WRITER
		internal override void Write( PRCWriter pWriter )
		{
			// Writes the type code itself, unlike ReadBase's caller, which relies on the code
			// already being consumed before Read runs.
			pWriter.WriteUnsignedInteger( 172 );
			this.WriteBase( pWriter );

			pWriter.WriteBoolean( this.HasFaces );
			pWriter.WriteBoolean( this.HasLoops );
			pWriter.WriteBoolean( this.MustCalculateNormals );
			if( this.MustCalculateNormals )
			{
				// Written with WriteByte; Read takes the same value back with ReadCharacter.
				pWriter.WriteByte( this.NormalRecalculationFlags );
				pWriter.WriteDouble( this.CreaseAngle );
			}

			pWriter.WriteUnsignedInteger(this.NormalCoordCount);
			for (var i = 0; i < this.NormalCoordCount; ++i)
			{
				pWriter.WriteDouble(this.NormalCoords[i]);
			}

			pWriter.WriteUnsignedInteger( this.WireIndexCount );
			for (var i = 0; i < this.WireIndexCount; ++i)
			{
				pWriter.WriteUnsignedInteger(this.WireIndices[i]);
			}

			pWriter.WriteUnsignedInteger( this.TriangulatedIndexCount );
			for (var i = 0; i < this.TriangulatedIndexCount; ++i)
				pWriter.WriteUnsignedInteger(this.TriangulatedIndices[i]);

            pWriter.WriteUnsignedInteger( this.FaceTessellationCount );
			for( int i = 0; i < this.FaceTessellationCount; ++i )
				this.FaceTessellations[i].Write( pWriter );

			pWriter.WriteUnsignedInteger(this.TextureCoordCount);
			for (int i = 0; i < this.TextureCoordCount; ++i)
				pWriter.WriteDouble(this.TextureCoords[i]);
		}


	}

}
