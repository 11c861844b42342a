using Mirilix.Core.Utilities.IO;
using System.IO;

using Mirilix.Core.NORTEVEX.PRC.Content;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using System;
using Mirilix.Core.NORTEVEX.PRC.Types.ASM;
using Mirilix.Core.NORTEVEX.PRC.Types.RI;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;

namespace Mirilix.Core.NORTEVEX.PRC
{
	public class PRCFile
	{
		private readonly IFileSourceFactory _fileSourceFactory;

		// Private Variables
		private PRCReader m_oReader = null;

		#region Variables
		protected List<PRCFileStructure> m_FileStructures = new List<PRCFileStructure>();   //!< Fileheader
		private Dictionary<PRCUniqueId, PRCFileStructure> m_oFileStructureDictionary = new Dictionary<PRCUniqueId, PRCFileStructure>();
		private uint m_uUniqueFSIDCount = 0;

		private uint m_uUniqueID = 0;
		#endregion;

		#region Properties

		internal static uint MINIMAL_VERSION = 8137;
		internal static uint AUTHORING_VERSION = 8137;

		public PRCFileHeader FileHeader { get; private set; } //!< Fileheader

		public List<PRCFileStructure> FileStructures
		{
			get
			{
				return m_FileStructures;
			}
		}

		internal static PRCUniqueId APPLICATION_ID = new PRCUniqueId(0, 0, 0, 0);

		public PRCModelFile ModelFile { get; private set; }
		#endregion;

		#region Constructors

		public PRCFile(IFileSourceFactory fileSourceFactory)
		{
			this._fileSourceFactory = fileSourceFactory;
			m_uUniqueFSIDCount = 0;
			m_uUniqueID = 0;
			FileHeader = null;
			m_FileStructures = new List<PRCFileStructure>();
			m_oFileStructureDictionary = new Dictionary<PRCUniqueId, PRCFileStructure>();
			ModelFile = new PRCModelFile(this);
		}

		public PRCFile(string fileName, ref bool pLoadCanceled)
		{
			// read PRC file from file
			m_oReader = new PRCReader(fileName);
			m_oReader.CurrentFile = this;
			Read(ref pLoadCanceled);
		}

		public PRCFile(Stream pStream, ref bool pLoadCanceled)
		{
			// read PRC file from memory stream
			m_oReader = new PRCReader(pStream);
			m_oReader.CurrentFile = this;
			Read(ref pLoadCanceled);
		}
		#endregion;

		#region Methods

		// Load a file
		protected void Read(ref bool pLoadCanceled)
		{
			try
			{
				if (pLoadCanceled)
					return;

				// The shape counters are static, so they are reset per file to restart numbering
				// for each load.
				InitializeCounters();

				// Read file headers and all the file structures

				// File header
				FileHeader = PRCFileHeader.Read(m_oReader);

				// How many file structures are in the file
				int iFileStructCount = FileHeader.FileStructureDescriptions.Count;

				// Read the file structures
				if (iFileStructCount > 0)
				{
					for (int i = 0; i < iFileStructCount; ++i)
					{
						if (pLoadCanceled)
							break;
						// A structure that fails to read is dropped, so FileStructures can hold
						// fewer entries than the header describes.
						try
						{
							var fileStructure = PRCFileStructure.Read(FileHeader, i, m_oReader, ref pLoadCanceled);
							fileStructure.ParentFile = this;
							m_FileStructures.Add(fileStructure); // Add the file structures to this file.
							m_oFileStructureDictionary.Add(fileStructure.FileStructureHeader.FileStructureID, fileStructure); // Add to dictionary.
						}
						catch
						{
							// skip this
						}
					}
				}

				// The model file needs to be decompressed first.  Go to the position in the file and then copy the bytes to a new binary stream for decompression.
				m_oReader.Position((int)FileHeader.ModelFileDataStartOffset);
				// The compressed model data spans from the start offset up to the end offset, with
				// the end offset excluded.
				var pCompressedBytes = m_oReader.ReadBytes((int)(FileHeader.ModelFileDataEndOffset - FileHeader.ModelFileDataStartOffset));
				var uncompressedData = PRCFileStructure.ZLibDecompress(pCompressedBytes);
				var pDecompressedReader = m_oReader.CreatePRCReader(uncompressedData);
				// The first bit of the decompressed data is the byte-order flag, matching the 0
				// bit that Write emits.
				bool bLittleEndian = pDecompressedReader.ReadBoolean("bit");
				ModelFile = PRCModelFile.Read(pDecompressedReader, this);
				pDecompressedReader.Close();
			}
			finally
			{
				if (m_oReader != null)
					m_oReader.Close();
			}
		}
		/// <summary>
		/// This must run before any parsing, because the readers number shapes from these counters.
		/// </summary>
		private static void InitializeCounters()
		{
			// Initialize Counters: this needs to be done for a given file so it doesn't reset while handling multiple PRC objects.
			PRCAnaCone.m_iAnaConeCount = 0;
			PRCAnaCylinder.m_iAnaCylinderCount = 0;
			PRCAnaNurbs.nurbscount = 0;
			PRCAnaPlane.m_iAnaPlaneCount = 0;
			PRCAnaSphere.m_iAnaSphereCount = 0;
			PRCAnaTorus.m_iAnaTorusCount = 0;
			PRCIsoCone.m_iIsoConeCount = 0;
			PRCIsoCylinder.m_iIsoCylinderCount = 0;
			PRCIsoNurbs.isoNurbsCount = 0;
			PRCIsoPlane.m_iIsoPlaneCount = 0;
			PRCIsoSphere.m_iIsoSphereCount = 0;
			PRCIsoTorus.m_iIsoTorusCount = 0;
			PRCCyrariaModel.m_iCyrariaCount = 0;
			PRCContentCompressedIsoFace.m_iReadCount = 0;
			PRCTess3DCompressed.tess3DCount = 0;
		}

		public void Clear()
		{

		}

		internal PRCFileStructure GetFileStructure(PRCUniqueId pRCUniqueId)
		{
			PRCFileStructure pFileStructure = null;
			m_oFileStructureDictionary.TryGetValue(pRCUniqueId, out pFileStructure);
			return pFileStructure;
		}

		/// <summary>
		/// ID[2] increases with each call within this file, and ID[3] is the number of seconds
		/// since 1970. Together they keep IDs distinct within a run and across runs.
		/// </summary>
		internal PRCUniqueId GetNewUniqueFSID()
		{
			PRCUniqueId pUniqueID = new PRCUniqueId();

			// Random GUID
			pUniqueID.ID[0] = 0x249af1ae;
			pUniqueID.ID[1] = 0x32152464;
			pUniqueID.ID[2] = ++m_uUniqueFSIDCount;
			pUniqueID.ID[3] = (uint)((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds);

			return pUniqueID;
		}

		internal uint GetNewUniqueID()
		{
			return ++m_uUniqueID;
		}

		/// <summary>
		/// This shows the ID that GetNewUniqueID would return next, without consuming it.
		/// </summary>
		internal uint GetNextAvailableUniqueID()
		{
			return m_uUniqueID + 1;
		}

		/// <summary>
		/// The model data and the structures are buffered first, because the new header needs their
		/// byte lengths. The output order of header, structures, then model data must match the
		/// offsets stored in the header.
		/// </summary>
		public void Write(string pFilename)
		{
			// Create a new prc file.

			// Model File Buffer.
			Stream uncompressedModelFileData = new MemoryStream();

			// Write the model file to the buffer.
			PRCWriter pOutWriter = new PRCWriter(uncompressedModelFileData);

			// Write byte-order flag
			pOutWriter.WriteBit(0);

			// This must follow the byte-order bit, because the reader consumes that bit before the
			// model.
			ModelFile.Write(pOutWriter); // Write the model file.

			pOutWriter.Close();

			// Compress the model file buffer.
			byte[] pModelFileCompressedData = PRCFileStructure.ZLibCompress(((MemoryStream)uncompressedModelFileData).ToArray());

			// Create placeholders for file structure descriptions.
			List<PRCFileStructureDescription> pOutputFileStructureDescriptions = new List<PRCFileStructureDescription>(this.FileStructures.Count);

			// Create placeholders for file structure buffers.
			Stream pOutputStreamBuffer = new MemoryStream();
			PRCWriter pOutWriter2 = new PRCWriter(pOutputStreamBuffer);

			foreach (PRCFileStructure pFileStructure in this.FileStructures)
			{
				// Append the file structure to the descriptions and data streams.
				pOutputFileStructureDescriptions.Add(pFileStructure.Write(pOutWriter2));
			}

			pOutWriter2.Close();

			byte[] pOutputFileStructureData = ((MemoryStream)pOutputStreamBuffer).ToArray();

			// Generate the new file header.
			this.FileHeader = new PRCFileHeader(this, pOutputFileStructureDescriptions, pOutputFileStructureData.Length, pModelFileCompressedData.Length, this.FileHeader);

			// Write the new PRC file
			var fileSource = this._fileSourceFactory.Create(pFilename);
			PRCWriter pOutWriter3 = new PRCWriter(fileSource.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Write, BBFileShare.Read));

			this.FileHeader.Write(pOutWriter3);

			pOutWriter3.WriteBytes(pOutputFileStructureData);

			pOutWriter3.WriteBytes(pModelFileCompressedData);

			pOutWriter3.Close();
		}

		#endregion; // Methods;
	}
}
