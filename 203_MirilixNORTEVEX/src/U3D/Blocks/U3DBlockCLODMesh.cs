/*
 * Declaration block for a CLOD mesh. It holds a name, chain index and mesh, CLOD, resource and
 * skeleton descriptions, each read from or written to this block in that order. When created with
 * no reader, as through GetDefault, the descriptions start empty. Edits through
 * AddShadingDescription or SetName store a GetSize estimate in m_iDataSize. Continuation blocks
 * are attached later through the setter methods.
 */
using System;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockCLODMesh : U3DBlock
	{
		private uint m_iChainIndex;

		public U3DMeshDescription		MeshDescription;
		private U3DCLODDescription		m_oCLODDescription;

		private U3DSkeletonDescription	m_oBaseMeshSkeletonDescription;
		private AU3DBlockCLODMeshBaseContinuation m_oCLODMeshBaseContinuation;

		private U3DResourceDescription _oResourceDescription;

		public U3DCLODDescription CLODDescription
		{
			get
			{
				return m_oCLODDescription;
			}
			set
			{
				m_oCLODDescription = value;
			}
		}

		public U3DResourceDescription ResourceDescription
		{
			get
			{
				return _oResourceDescription;
			}
			private set
			{
				_oResourceDescription = value;
			}
		}

		public AU3DBlockCLODMeshBaseContinuation CLODMeshBaseContinuation
		{
			get
			{
				return m_oCLODMeshBaseContinuation;
			}
			set
			{
				m_oCLODMeshBaseContinuation = value;
			}
		}

		/// <summary>
		/// Passing a null reader makes the base constructor read nothing and this constructor fill
		/// in empty descriptions.
		/// </summary>
		public static U3DBlock GetDefault(U3DFile pU3DFile)
		{
			return new U3DBlockCLODMesh(pU3DFile, U3DBlock.BLOCK_CLOD_Mesh_Generator1, null);
		}

		#region Constructors

		public U3DBlockCLODMesh(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
			// With a reader, ParseData has already filled these fields from the base constructor,
			// so this branch only covers new blocks.
			if (pU3DReader == null)
			{
				Name = String.Empty;
				m_iChainIndex = 0;
				MeshDescription = new U3DMeshDescription();
				m_oCLODDescription = new U3DCLODDescription();
				ResourceDescription = new U3DResourceDescription();
				m_oBaseMeshSkeletonDescription = new U3DSkeletonDescription();
			}
		}

		public void AddShadingDescription(U3DShadingDescription shadingDescription)
		{
			MeshDescription.AddShadingDescription(shadingDescription);

			// Keeps Size current after the edit. WriteBlock later replaces this value with the
			// real serialized length.
			m_iDataSize = GetSize();
		}

		public void SetName(string newName)
		{
			Name = newName;
			m_iDataSize = GetSize();
		}

		protected override void ParseData()
		{
			Name = ReadString();
			m_iChainIndex = ReadU32();
			MeshDescription = new U3DMeshDescription(this);
			m_oCLODDescription = new U3DCLODDescription(this);
			ResourceDescription = new U3DResourceDescription(this);
			m_oBaseMeshSkeletonDescription = new U3DSkeletonDescription(this);
		}

		/// <summary>
		/// 6 covers the 2-byte string prefix and the 4-byte chain index. Name.Length counts
		/// characters, which matches UTF-8 bytes only for ASCII. For example, "Box" gives 9 plus
		/// the description sizes.
		/// </summary>
		public int GetSize()
		{
			int result = 6;

			if (Name != null)
			{
				result += Name.Length;
			}
			if (MeshDescription != null)
			{
				result += MeshDescription.GetSize();
			}
			if (m_oCLODDescription != null)
			{
				result += m_oCLODDescription.GetSize();
			}
			if (ResourceDescription != null)
			{
				result += ResourceDescription.GetSize();
			}
			if (m_oBaseMeshSkeletonDescription != null)
			{
				result += m_oBaseMeshSkeletonDescription.GetSize();
			}
			return result;
		}

		protected override void WriteData()
		{
			WriteString(Name);
			WriteU32(m_iChainIndex);

			MeshDescription.Write(this);
			m_oCLODDescription.Write(this);
			ResourceDescription.Write(this);
			m_oBaseMeshSkeletonDescription.Write(this);
		}

		#endregion

		#region Data members

		/// <summary>
		/// Counts texture coordinate dimensions on the first shading description only, and returns
		/// 0 when there is none.
		/// </summary>
		public uint TextureLayerCount
		{
			get
			{
				if (MeshDescription != null && MeshDescription.ShadingCount > 0)
				{
					return (uint)MeshDescription.ShadingDescriptions[0].TextureCoordDimensions.Count;
				}

				return 0;
			}
		}

		/// <summary>
		/// Replaces any existing continuation, only logging a debug message when one was already
		/// set. SetCLODMeshContinuation below replaces it without that message.
		/// </summary>
		internal void SetCLODMeshBaseContinuation(AU3DBlockCLODMeshBaseContinuation continuationCLOD)
		{
			if (this.m_oCLODMeshBaseContinuation != null)
			{
				Logging.DoMessageDebug("U3DBlockCLODMeshBaseContinuation already set!");
			}

			this.m_oCLODMeshBaseContinuation = continuationCLOD;
		}

		internal void SetCLODMeshContinuation(AU3DBlockCLODMeshBaseContinuation continuationCLOD)
		{
			this.m_oCLODMeshBaseContinuation = continuationCLOD;
		}

		#endregion
		public override string ToString()
		{
			return "Block " + "CLODMeshDeclaration" + " : " + Name;
		}
	}
}
