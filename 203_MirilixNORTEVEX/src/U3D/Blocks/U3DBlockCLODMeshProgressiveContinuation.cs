using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	/// <summary>
	/// Covers continuation block data type 0xFFFFFF30, as specified in 3D File Format 8.1.
	/// </summary>
	public class U3DBlockCLODMeshProgressiveContinuation : AU3DBlockCLODMeshBaseContinuation
	{
		/// <summary>
		/// The smallest value in this PU3DBlockCLODMeshProgressiveContinuation's
		/// m_oResolutionUpdateList.
		/// </summary>
		private uint m_uiLowestResolution;

		/// <summary>
		/// The largest value in this PU3DBlockCLODMeshProgressiveContinuation's
		/// m_oResolutionUpdateList.
		/// </summary>
		private uint m_uiHighestResolution;

		/// <summary>
		/// Sorts IComparable objects in reverse order (e.g. for lists with descending order sorting).
		/// </summary>
		public U3DBlockCLODMeshProgressiveContinuation.ReverseUIntComparer ReverseComparer = new ReverseUIntComparer();

		/// <summary>
		/// A List of U3DResolutionUpdate objects representing each possible resolution update. 
		/// Describes the nodes being updated at each resolution.
		/// </summary>
		public List<U3DResolutionUpdate> m_oResolutionUpdateList;
		
		/// <summary>
		/// The splitting PU3DBlockCLODMeshProgressiveContinuation's aDiffuseColor count.
		/// </summary>
		public uint PreviousSplitDiffColor;

		/// <summary>
		/// The updating PU3DBlockCLODMeshProgressiveContinuation's aDiffuseColor count.
		/// </summary>
		public uint PreviousUpdateDiffColor;

		/// <summary>
		/// The third PU3DBlockCLODMeshProgressiveContinuation's aDiffuseColor count.
		/// </summary>
		public uint PreviousThirdDiffColor;

		/// <summary>
		/// The splitting PU3DBlockCLODMeshProgressiveContinuation's aSpecularColor count.
		/// </summary>
		public uint PreviousSplitSpecColor;

		/// <summary>
		/// The updating PU3DBlockCLODMeshProgressiveContinuation's aSpecularColor count.
		/// </summary>
		public uint PreviousUpdateSpecColor;

		/// <summary>
		/// The third PU3DBlockCLODMeshProgressiveContinuation's aSpecularColor count.
		/// </summary>
		public uint PreviousThirdSpecColor;

		/// <summary>
		/// The splitting PU3DBlockCLODMeshProgressiveContinuation's a_TextureCoord count.
		/// </summary>
		public uint PreviousSplitTexCoord;

		/// <summary>
		/// The updating PU3DBlockCLODMeshProgressiveContinuation's a_TextureCoord count.
		/// </summary>
		public uint PreviousUpdateTexCoord;

		/// <summary>
		/// The third PU3DBlockCLODMeshProgressiveContinuation's a_TextureCoord count.
		/// </summary>
		public uint PreviousThirdTexCoord;
		
		/// <summary>
		/// A list of lists containing U3DBaseFace indices associated with each vertex with the position Index 
		/// of said List's index in m_oFaceSet.
		/// </summary>
		public List<List<uint>> FaceSet;

		/// <summary>
		/// U3DBlockCLODMeshProgressiveContinuation's Chain Index.
		/// </summary>
		private uint m_uiChainIndex;

		/// <summary>
		/// The U3DBlockCLODMesh associated with this U3DBlockCLODMeshProgressiveContinuation.
		/// There is only one CLODMesh that may be associated with multiple Continuations, however,
		/// the Continuations reference the CLODMesh and do not contain their own internal reference--
		/// see 3.6.9.1.2 CLOD Field Definitions in the 3D File Format for details.
		/// </summary>
		private U3DBlockCLODMesh m_oCLODMesh;

		private U3DBaseMeshDescription m_oMeshDesc;
		private BBVector3[] m_aPosition;
		private BBVector3[] m_aNormal;
		private BBColor4[] m_aDiffuseColor;
		private BBColor4[] m_aSpecularColor;
		private U3DTextureCoord[] m_aTextureCoord;
		private U3DBaseFace[] m_aBaseFaces;
		private List<BBVector3> m_aNormalsList;
		private U3DMeshDescription m_oCurrentMeshDesc;

		/// <summary>
		/// Nullifies all BBColor4 and BBVector3 arrays, the U3DBaseMeshDescription,
		/// the U3DBaseFace array, and deletes the FaceSet array as well as
		/// the resolution update list.
		/// </summary>
		public void NullifyPointers()
		{
			Positions = null;
			Normals = null;
			DiffuseColors = null;
			SpecularColors = null;
			TextureCoords = null;
			BaseFaces = null;
			MeshDescription = null;
			FaceSet = null;
			m_oResolutionUpdateList = null;
			this.CurrentMeshDesc = null;
		}

		/// <summary>
		/// The U3DBlockCLODMeshProgressiveContinuation's Chain Index. This is the index in the CLODMesh's
		/// PU3DBlockCLODMeshProgressiveContinuation list.
		/// </summary>
		public uint ChainIndex
		{
			get { return m_uiChainIndex; }
			private set { m_uiChainIndex = value; }
		}

		/// <summary>
		/// The U3DBlockCLODMesh associated with this U3DBlockCLODMeshProgressiveContinuation.
		/// There is only one CLODMesh that may be associated with multiple Continuations, however,
		/// the Continuations reference the CLODMesh and do not contain their own internal reference--
		/// see 3.6.9.1.2 CLOD Field Definitions in the 3D File Format for details.
		/// </summary>
		public U3DBlockCLODMesh CLODMesh
		{
			get { return m_oCLODMesh; }
			private set { m_oCLODMesh = value; }
		}

		/// <summary>
		/// The U3DBaseMeshDescription of this U3DBlockCLODMeshProgressiveContinuation.
		/// </summary>
		public override U3DBaseMeshDescription MeshDescription
		{
			get { return m_oMeshDesc; }
			protected set { m_oMeshDesc = value; }
		}

		/// <summary>
		/// Represents vertex positions as a 1D array of BBVector3s.
		/// </summary>
		public override BBVector3[] Positions
		{
			get { return m_aPosition; }
			protected set { m_aPosition = value; }
		}

		/// <summary>
		/// Represents vertex normals as 1D array of BBVector3s.
		/// </summary>
		public override BBVector3[] Normals
		{
			get { return m_aNormal; }
			protected set { m_aNormal = value; }
		}

		/// <summary>
		/// Represents vertex diffuse color values as 1D array of BBColor4s.
		/// </summary>
		public override BBColor4[] DiffuseColors
		{
			get { return m_aDiffuseColor; }
			protected set { m_aDiffuseColor = value; }
		}

		/// <summary>
		/// Represents vertex specular color values as 1D array of BBColor4s.
		/// </summary>
		public override BBColor4[] SpecularColors
		{
			get { return m_aSpecularColor; }
			protected set { m_aSpecularColor = value; }
		}

		/// <summary>
		/// Represents vertex texture coordinates as 1D array of U3DTextureCoord.
		/// </summary>
		public override U3DTextureCoord[] TextureCoords
		{
			get { return m_aTextureCoord; }
			protected set { m_aTextureCoord = value; }
		}

		/// <summary>
		/// An array of U3DBaseFaces, containing vertex position values,
		/// normal, color, and texture coordinate index values.
		/// </summary>
		public override U3DBaseFace[] BaseFaces
		{
			get { return m_aBaseFaces; }
			protected set { m_aBaseFaces = value; }
		}

		/// <summary>
		/// Returns a List of Normal BBVector3 values.
		/// </summary>
		public List<BBVector3> NormalsList
		{
			get { return m_aNormalsList; }
			private set { m_aNormalsList = value; }
		}

		/// <summary>
		/// Describes current array sizes for the U3DBaseFace and normal, color, and texture coordinate
		/// value arrays.
		/// </summary>
		public U3DMeshDescription CurrentMeshDesc
		{
			get { return m_oCurrentMeshDesc; }
			protected set { m_oCurrentMeshDesc = value; }
		}

		public U3DBlockCLODMeshProgressiveContinuation( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader ) :
			base( pU3DFile, pType, pU3DReader )
		{
		}

		protected override void ParseData()
		{
			Name = ReadString();
			ChainIndex = ReadU32();
			U3DBlock res = m_oU3DFile.GetResource( U3DResourceType.ModelRes, Name );
			bool firstPU3DBlockCLODMeshProgressiveContinuation = true;

			if( res is U3DBlockCLODMesh )
			{
				CLODMesh = res as U3DBlockCLODMesh;

				if ( CLODMesh.CLODMeshBaseContinuation == null )
				{
					CLODMesh.AttachBaseContinuation(this);
				}
				else
				{
					firstPU3DBlockCLODMeshProgressiveContinuation = false;
				}
			}
			else
			{
				Logging.DoMessageDebug( "Invalid CLODMeshDeclaration" );
				return;
			}

			U3DMeshDescription desc = CLODMesh.MeshDescription;

			if( firstPU3DBlockCLODMeshProgressiveContinuation )
			{
				// if this is the first PU3DBlockCLODMeshProgressiveContinuation, then initialize
				// the values in this PU3DBlockCLODMeshProgressiveContinuation along with the
				// U3DResolutionUpdate list.
				Positions = new BBVector3[desc.PositionCount];
				NormalsList = new List<BBVector3>( (Int32) desc.NormalCount );
				DiffuseColors = new BBColor4[desc.DiffuseColorCount];
				SpecularColors = new BBColor4[desc.SpecularColorCount];
				TextureCoords = new U3DTextureCoord[desc.TextureCoordCount];
				BaseFaces = new U3DBaseFace[desc.FaceCount];
				this.CurrentMeshDesc = new U3DMeshDescription();
				FaceSet = new List<List<uint>>( (Int32) desc.FaceCount );

				m_oResolutionUpdateList = new List<U3DResolutionUpdate>();
			}
			else
			{
				// Initialize the arrays from the other PU3DBlockCLODMeshProgressiveContinuation
				// that contains them.
				// Because this is not the first PU3DBlockCLODMeshProgressiveContinuation, create a
				// reference to the first PU3DBlockCLODMeshProgressiveContinuation and copy
				// over the values in the U3DResolutionUpdate Lists, as well as the
				// physical vertex values.
				if( CLODMesh.CLODMeshBaseContinuation is U3DBlockCLODMeshProgressiveContinuation )
				{
					Positions = CLODMesh.CLODMeshBaseContinuation.Positions;
					NormalsList = new List<BBVector3>( CLODMesh.CLODMeshBaseContinuation.Normals );
					DiffuseColors = CLODMesh.CLODMeshBaseContinuation.DiffuseColors;
					SpecularColors = CLODMesh.CLODMeshBaseContinuation.SpecularColors;
					TextureCoords = CLODMesh.CLODMeshBaseContinuation.TextureCoords;
					BaseFaces = CLODMesh.CLODMeshBaseContinuation.BaseFaces;

					var BlockCLODMeshProgressiveContinuation = CLODMesh.CLODMeshBaseContinuation as U3DBlockCLODMeshProgressiveContinuation;
					this.CurrentMeshDesc = BlockCLODMeshProgressiveContinuation.CurrentMeshDesc;
					FaceSet = BlockCLODMeshProgressiveContinuation.FaceSet;
					m_oResolutionUpdateList = BlockCLODMeshProgressiveContinuation.m_oResolutionUpdateList;
				}
				else // if the base continuation is not a progressive continuation
				{
					Positions = new BBVector3[desc.PositionCount];
					NormalsList = new List<BBVector3>( (Int32) desc.NormalCount );
					DiffuseColors = new BBColor4[desc.DiffuseColorCount];
					SpecularColors = new BBColor4[desc.SpecularColorCount];
					TextureCoords = new U3DTextureCoord[desc.TextureCoordCount];
					BaseFaces = new U3DBaseFace[desc.FaceCount];
					this.CurrentMeshDesc = new U3DMeshDescription();
					FaceSet = new List<List<uint>>( (Int32) desc.FaceCount );

					m_oResolutionUpdateList = new List<U3DResolutionUpdate>();

					// Because this is not the first PU3DBlockCLODMeshProgressiveContinuation, copy
					// this PU3DBlockCLODMeshProgressiveContinuation from an uninitialized
					// PU3DBlockCLODMeshContinuation's contents.
					U3DBlockCLODMeshContinuation BlockCLODMeshContinuation = CLODMesh.CLODMeshBaseContinuation as U3DBlockCLODMeshContinuation;
						BlockCLODMeshContinuation.Positions.CopyTo( Positions, 0 );
						NormalsList.AddRange( BlockCLODMeshContinuation.Normals );
						BlockCLODMeshContinuation.DiffuseColors.CopyTo( DiffuseColors, 0 );
						BlockCLODMeshContinuation.SpecularColors.CopyTo( SpecularColors, 0 );
						BlockCLODMeshContinuation.TextureCoords.CopyTo( TextureCoords, 0 );
						BlockCLODMeshContinuation.BaseFaces.CopyTo( BaseFaces, 0 );

					// Reconstruct the U3DMeshDescription values based on the size of each array.
					CurrentMeshDesc.PositionCount = (uint) BlockCLODMeshContinuation.Positions.Length;
					CurrentMeshDesc.NormalCount = (uint) BlockCLODMeshContinuation.Normals.Length;
					CurrentMeshDesc.DiffuseColorCount = (uint) BlockCLODMeshContinuation.DiffuseColors.Length;
					CurrentMeshDesc.SpecularColorCount = (uint) BlockCLODMeshContinuation.SpecularColors.Length;
					CurrentMeshDesc.TextureCoordCount = (uint) BlockCLODMeshContinuation.TextureCoords.Length;
					CurrentMeshDesc.FaceCount = (uint) BlockCLODMeshContinuation.BaseFaces.Length;

					// Initialize each U3DResolutionUpdate with the positions count from the
					// initial CLODMeshContinuation object.
					for (int i = 0; i < CurrentMeshDesc.PositionCount; i++)
					{
						m_oResolutionUpdateList.Add( new U3DResolutionUpdate() );
					}

					// Initialize the Face Set optimization list.
					for( int faceIndex = 0; faceIndex < BlockCLODMeshContinuation.BaseFaces.Length; faceIndex++ )
					{
						AddToFaceSet(
							BlockCLODMeshContinuation.BaseFaces[faceIndex].CornerInfoArr[0].PositionIndex,
							(uint) faceIndex );
						AddToFaceSet(
							BlockCLODMeshContinuation.BaseFaces[faceIndex].CornerInfoArr[1].PositionIndex,
							(uint) faceIndex );
						AddToFaceSet(
							BlockCLODMeshContinuation.BaseFaces[faceIndex].CornerInfoArr[2].PositionIndex,
							(uint) faceIndex );
					}
				}
			}

			m_uiLowestResolution = ReadU32();
			m_uiHighestResolution = ReadU32();

			// Initialize each U3DResolutionUpdate with the data from this U3DFile.
			// For Continuation objects, the info here describes the data
			// being lost when going up one resolution.
			// For Base objects, the info here describes the data being added when
			// progressing up through the resolutions until before max resolution.
			for( uint count = this.m_uiLowestResolution; count < this.m_uiHighestResolution; count++ )
			{
				U3DResolutionUpdate oUpdate = new U3DResolutionUpdate();
				m_oResolutionUpdateList.Add( oUpdate );
				oUpdate.Initialize( this, count );
			}

			if( NormalsList.Count == 0 )
			{
				Normals = new BBVector3[1];
				Normals[0] = BBVector3.Zero;
			}
			else
			{
				Normals = NormalsList.ToArray();
			}

			MeshDescription =
				new U3DBaseMeshDescription((Int32) this.CurrentMeshDesc.FaceCount,
					(Int32) this.CurrentMeshDesc.PositionCount,
					(Int32) this.CurrentMeshDesc.NormalCount,
					(Int32) this.CurrentMeshDesc.DiffuseColorCount,
					(Int32) this.CurrentMeshDesc.SpecularColorCount,
					(Int32) this.CurrentMeshDesc.TextureCoordCount );

			if( !firstPU3DBlockCLODMeshProgressiveContinuation )
			{
				// Nullify pointers in the previous continuation, because
				// its fields are now held by this continuation.
				var BlockCLODMeshProgressiveContinuation = CLODMesh.CLODMeshBaseContinuation as U3DBlockCLODMeshProgressiveContinuation;
				if( BlockCLODMeshProgressiveContinuation != null )
				{
					BlockCLODMeshProgressiveContinuation.NullifyPointers();
				}

				// Set this continuation in the associated CLODmesh to this object
				CLODMesh.ReplaceBaseContinuation(this);
			}
		}
		
		/// <summary>
		/// Sets the current resolution to the desired resolution.
		/// Ensures the min and max resolution are within the
		/// max and minimum resolutions specified by the associated CLODMesh's
		/// CLODDescription.
		/// </summary>
		/// <param name="res">
		/// The desired vertex resolution--the number of vertices to render.
		/// </param>
		public uint SetResolution( uint res )
		{
			// Ensure that the resolution stays in between the minimum and maximum resolution.
			if( res < CLODMesh.CLODDescription.MinimumResolution )
			{
				res = CLODMesh.CLODDescription.MinimumResolution;
			}

			if( res > CLODMesh.CLODDescription.FinalMaximumResolution )
			{
				res = CLODMesh.CLODDescription.FinalMaximumResolution;
			}

			if( m_oResolutionUpdateList.Count == 0 )
			{
				// Return immediately on 0 resolution update list.
				return CurrentMeshDesc.PositionCount;
			}

			// A resolution can only be reached if the resolution update list describes it.
			if( res > (uint) m_oResolutionUpdateList.Count )
			{
				res = (uint) m_oResolutionUpdateList.Count;
			}

			// Updates resolution by adding the vertices in the resolution update list at the current position count
			// where the current position count starts at the lowest resolution available.
			while( res > CurrentMeshDesc.PositionCount )
			{
				U3DResolutionUpdate oUpdate = m_oResolutionUpdateList[(Int32) CurrentMeshDesc.PositionCount];

				// Update the vertex position count for the new resolution update.
				CurrentMeshDesc.PositionCount++;

				// Update the number of faces, normals, diffuse colors, specular colors, and texture coordinates
				// to account for the vertices added at this update.
				CurrentMeshDesc.FaceCount += (uint) oUpdate.newFaceCount;
				CurrentMeshDesc.NormalCount += (uint) oUpdate.newNormalCount;
				CurrentMeshDesc.DiffuseColorCount += (uint) oUpdate.newDiffuseColorCount;
				CurrentMeshDesc.SpecularColorCount += (uint) oUpdate.newSpecularColorCount;
				CurrentMeshDesc.TextureCoordCount += (uint) oUpdate.newTextureCoordCount;

				// Update the faces--changes the texture coordindices, normal indices, vertex position indices, and
				// diffuse and specular color indices in the U3DBaseFace object. Re-assigns the
				// base face corner info index values to the changed index values specified in the resolution update.
				for( Int32 iUpdateIndex = 0; iUpdateIndex < oUpdate.faceUpdates.Count; iUpdateIndex++ )
				{
					// Obtain the appropriate face update and base face object.
					var oFaceUpdate = oUpdate.faceUpdates[iUpdateIndex];
					if( oFaceUpdate.FaceIndex >= BaseFaces.Length )
					{
						continue;
					}
					var oBaseFace = BaseFaces[oFaceUpdate.FaceIndex];

					// Attribute equal to or larger than 5 implies a texture coordinate index.
					if( (Int32) oFaceUpdate.Attribute >= 5
					    && (Int32) oFaceUpdate.Attribute < 13 )
					{
						// Re-assign the appropriate texture coordinate index in the base face's corner info.
						oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].TextureCoordIndex[(Int32) oFaceUpdate.Attribute - 5] = oFaceUpdate.IncrValue;
						// 5 is where the texture coordinate id values start in the U3DFaceUpdateAttributeType enum.
					}
					else
					{
						// Re-assign the corner info index values to the base face's corner info indices, depending on what the 
						// attribute type is.
						switch( oFaceUpdate.Attribute )
						{
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Position:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].PositionIndex = oFaceUpdate.IncrValue;
								break;
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].NormalIndex = oFaceUpdate.IncrValue;
								break;
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].DiffuseColorIndex = oFaceUpdate.IncrValue;
								break;
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].SpecularColorIndex = oFaceUpdate.IncrValue;
								break;
						}
					}
				}
			}

			// Reverts back to a lower resolution.
			// The values for each attribute are decreased
			// while the index value used to access the U3DResolutionUpdate list is also decreased.
			// This may cause the arrays to be longer than they need to be,
			// but it's more memory efficient than creating entirely new arrays for a decreased resolution
			// where the only change made is a decrease by a certain amount of vertices.
			while( res < CurrentMeshDesc.PositionCount )
			{
				// Decrement by one to specify the appropriate U3DResolutionUpdate index to inverse.
				CurrentMeshDesc.PositionCount--;

				// Obtain the appropriate U3DResolutionUpdate.
				U3DResolutionUpdate oUpdate = m_oResolutionUpdateList[(Int32) CurrentMeshDesc.PositionCount];
				// Decrease each U3DMeshDescription attribute by the appropriate amount.
				CurrentMeshDesc.FaceCount -= (uint) oUpdate.newFaceCount;
				CurrentMeshDesc.NormalCount -= (uint) oUpdate.newNormalCount;
				CurrentMeshDesc.DiffuseColorCount -= (uint) oUpdate.newDiffuseColorCount;
				CurrentMeshDesc.SpecularColorCount -= (uint) oUpdate.newSpecularColorCount;
				CurrentMeshDesc.TextureCoordCount -= (uint) oUpdate.newTextureCoordCount;

				// Deincrement from the faces.
				for( Int32 iUpdateIndex = 0; iUpdateIndex < oUpdate.faceUpdates.Count; iUpdateIndex++ )
				{
					var oFaceUpdate = oUpdate.faceUpdates[iUpdateIndex];
					if( oFaceUpdate.FaceIndex >= BaseFaces.Length )
					{
						continue;
					}
					var oBaseFace = BaseFaces[oFaceUpdate.FaceIndex];

					// Is a texture coordinate update.
					if( (Int32) oFaceUpdate.Attribute >= 5
					    && (Int32) oFaceUpdate.Attribute < 13 )
					{
						oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].TextureCoordIndex[(Int32) oFaceUpdate.Attribute - 5] = oFaceUpdate.DecrValue;
						// the 5 is because of the start of texture coordinate values 
						// in the update attribute type.
					}
					else
					{
						switch( oFaceUpdate.Attribute )
						{
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Position:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].PositionIndex = oFaceUpdate.DecrValue;
								break;
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Normal:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].NormalIndex = oFaceUpdate.DecrValue;
								break;
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Diffuse:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].DiffuseColorIndex = oFaceUpdate.DecrValue;
								break;
							case U3DFaceUpdate.U3DFaceUpdateAttributeType.Specular:
								oBaseFace.CornerInfoArr[oFaceUpdate.CornerIndex].SpecularColorIndex = oFaceUpdate.DecrValue;
								break;
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Adds a U3DBaseFace's index to the index's entry in the FaceSet list.
		/// </summary>
		/// <param name="index">
		/// The index of the vertex.
		/// </param>
		/// <param name="value">
		/// The index of the base face in the U3DBaseFace list.
		/// </param>
		public void AddToFaceSet( uint index, uint value )
		{
			while( FaceSet.Count <= index )
			{
				FaceSet.Add( new List<uint>() );
			}
			if( !FaceSet[(Int32) index].Contains( value ) )
			{
				FaceSet[(Int32) index].Add( value );
			}
		}

		public override string ToString()
		{
			return "Block CLODMeshProgressiveContinuation";
		}

		/// <summary>
		/// Compares integers in reverse order, with a max int going at the
		/// beginning of a list, and 0 at the end of a list.
		/// </summary>
		public class ReverseUIntComparer : IComparer<uint>
		{
			public Int32 Compare( uint x, uint y )
			{
				return (Int32) ( y - x );
			}
		}
	}
}
