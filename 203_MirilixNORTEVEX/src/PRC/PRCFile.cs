/*
 * Loads and saves a PRC container made of three parts: a header that describes a series of file
 * structures, the file structures themselves, and a zlib-compressed model-file block. To read, a
 * constructor creates a reader and resets static per-type counters. It then parses the header and
 * reads each described file structure into both a list and a map keyed by structure ID. Last, it
 * seeks to the model-file byte range, decompresses it and parses it. Writing runs the other way,
 * building a new header from the serialized sizes. The instance also hands out UUIDs and
 * file-structure IDs from its own counters.
 */
using Mirilix.NORTEVEX.PRC.Content;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.NORTEVEX.PRC.Types.ASM;
using Mirilix.NORTEVEX.PRC.Types.RI;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.NORTEVEX.PRC.Types.Tess;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.NORTEVEX.PRC
{
	public class PRCFile
	{
		/// <summary>
		/// Set only by the loading constructors, and closed in Read's finally block, so it cannot
		/// be reused after loading.
		/// </summary>
		private PRCReader m_Reader;

		protected List<PRCFileStructure> m_FileStructures = new List<PRCFileStructure>();

		private Dictionary<PRCUniqueId, PRCFileStructure> m_FileMap = new Dictionary<PRCUniqueId, PRCFileStructure>();

		/// <summary>
		/// Feeds the third word of GenerateUUID. Starting at 0 means the first UUID gets 1.
		/// </summary>
		private uint m_UUIDCpt;

		private uint m_FileStructureIDCpt;

		private PRCFileHeader m_FileHeader;

		private PRCModelFile m_ModelFile;

		internal static uint g_counterPRCFile = 8137u;

		internal static uint g_CounterPRCFileDebug = 8137u;

		internal static PRCUniqueId g_null_UUID = new PRCUniqueId(0u, 0u, 0u, 0u);

		public PRCFileHeader FileHeader
		{
			get
			{
				return this.m_FileHeader;
			}
			private set
			{
				this.m_FileHeader = value;
			}
		}

		public List<PRCFileStructure> FileStructures
		{
			get
			{
				return this.m_FileStructures;
			}
		}

		public PRCModelFile ModelFile
		{
			get
			{
				return this.m_ModelFile;
			}
			private set
			{
				this.m_ModelFile = value;
			}
		}

		public PRCFile()
		{
			this.m_UUIDCpt = 0u;
			this.m_FileStructureIDCpt = 0u;
			this.FileHeader = null;
			this.m_FileStructures = new List<PRCFileStructure>();
			this.m_FileMap = new Dictionary<PRCUniqueId, PRCFileStructure>();
			// A new empty file still gets a model file bound to it, whereas the loading
			// constructors leave ModelFile null if reading stops early.
			this.ModelFile = new PRCModelFile(this);
		}

		public PRCFile(string fileName, ref bool pLoadCanceled)
		{
			this.m_Reader = new PRCReader(fileName);
			this.m_Reader.CurrentFile = this;
			this.Read(ref pLoadCanceled);
		}

		public PRCFile(Stream pStream, ref bool pLoadCanceled)
		{
			this.m_Reader = new PRCReader(pStream);
			this.m_Reader.CurrentFile = this;
			this.Read(ref pLoadCanceled);
		}

		protected void Read(ref bool pLoadCanceled)
		{
			// When the load is canceled before it starts, nothing is parsed, so FileHeader and
			// ModelFile stay null.
			if (pLoadCanceled)
			{
				this.m_Reader.Close();
				return;
			}
			try
			{
				// The counters are static and so shared by every PRCFile; they are reset here so
				// each load counts from zero.
				PRCFile.Init_globals();
				this.FileHeader = PRCFileHeader.Read(this.m_Reader);
				int count = this.FileHeader.FileStructureDescriptions.Count;
				if (count > 0)
				{
					this.m_FileMap = new Dictionary<PRCUniqueId, PRCFileStructure>();
					this.m_FileStructures = new List<PRCFileStructure>();
					int fileStructureIndex = 0;
					while (fileStructureIndex < count)
					{
						// Cancellation ends only the structure loop. The model file below is still
						// read.
						if (pLoadCanceled)
						{
							break;
						}
						// A structure that fails to read is skipped, and the loop moves on to the
						// next index.
						try
						{
							PRCFileStructure pRCFileStructure = PRCFileStructure.Read(this.FileHeader, fileStructureIndex, this.m_Reader, ref pLoadCanceled);
							pRCFileStructure.ParentFile = this;
							this.m_FileStructures.Add(pRCFileStructure);
							this.m_FileMap.Add(pRCFileStructure.FileStructureHeader.FileStructureID, pRCFileStructure);
						}
						catch
						{
						}
						fileStructureIndex++;
					}
				}
				// The compressed block length is end minus start. For example, offsets 1000 and
				// 1600 read 600 bytes.
				this.m_Reader.Position((int)this.FileHeader.ModelFileDataStartOffset);
				byte[] data = this.m_Reader.ReadBytes((int)(this.FileHeader.ModelFileDataEndOffset - this.FileHeader.ModelFileDataStartOffset));
				byte[] array = PRCFileStructure.ZLibDecompress(data);
				PRCReader pRCReader = this.m_Reader.CreatePRCReader(array);
				// The leading bit is read and discarded. Write emits a 0 bit in this position.
				pRCReader.ReadBoolean("bit");
				this.ModelFile = PRCModelFile.ReadModelFile(pRCReader, this);
				pRCReader.Close();
			}
			finally
			{
				// The reader is closed on both success and exception.
				if (this.m_Reader != null)
				{
					this.m_Reader.Close();
				}
			}
		}

		private static void Init_globals()
		{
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

		internal PRCFileStructure GetPRCFileStructure(PRCUniqueId UUID)
		{
			PRCFileStructure result = null;
			// Returns null when no structure has this ID.
			this.m_FileMap.TryGetValue(UUID, out result);
			return result;
		}

		internal PRCUniqueId GenerateUUID()
		{
			PRCUniqueId uuid = new PRCUniqueId();
			uuid.ID[0] = 614134190u;
			uuid.ID[1] = 840246372u;
			// Pre-increment, so the first UUID uses 1. The fourth word is whole seconds since 1970
			// taken from local time.
			uuid.ID[2] = (this.m_UUIDCpt += 1u);
			uuid.ID[3] = (uint)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
			return uuid;
		}

		internal uint NextFileStructureID()
		{
			// Pre-increment: the first call returns 1.
			return this.m_FileStructureIDCpt += 1u;
		}

		internal uint peekNextFileStructureID()
		{
			// Returns what NextFileStructureID would return, without advancing the counter.
			return this.m_FileStructureIDCpt + 1u;
		}

		public void Write(string pFilename)
		{
			MemoryStream memoryStream = new MemoryStream();
			PRCWriter pRCWriter = new PRCWriter(memoryStream);
			pRCWriter.WriteBit(0u);
			this.ModelFile.Write(pRCWriter);
			pRCWriter.Close();
			byte[] array = PRCFileStructure.ZLibCompress(memoryStream.ToArray());
			// Every structure is serialized into one shared buffer, and each Write returns the
			// description the new header needs.
			List<PRCFileStructureDescription> list = new List<PRCFileStructureDescription>(this.FileStructures.Count);
			MemoryStream output = new MemoryStream();
			PRCWriter pRCWriter2 = new PRCWriter(output);
			foreach (PRCFileStructure current in this.FileStructures)
			{
				list.Add(current.Write(pRCWriter2));
			}
			pRCWriter2.Close();
			byte[] array2 = output.ToArray();
			// The previous header is passed along; it is null for a file built with the default
			// constructor.
			this.FileHeader = new PRCFileHeader(this, list, array2.Length, array.Length, this.FileHeader);
			// The output layout is the header, then all structure bytes, then the compressed model
			// bytes.
			PRCWriter pRCWriter3 = new PRCWriter(File.Create(pFilename));
			this.FileHeader.Write(pRCWriter3);
			pRCWriter3.WriteBytes(array2);
			pRCWriter3.WriteBytes(array);
			pRCWriter3.Close();
		}
	}
}
