/*
 * Holds the fields every representation item shares: graphics content, a local coordinate system
 * index and a tessellation index. ReadItem reads a type code and hands off to the matching
 * subclass Read, which calls ReadBase to fill these fields before reading its own. WriteBase emits
 * the same fields in the same order. Indices are kept zero-based with -1 meaning none, and
 * subclasses test for -1 in BuildPart before looking anything up.
 */
using System;
using System.IO;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Misc;
using Mirilix.PRC.Types.Tess;
using DradeZa.Annotations;
using SlimDX.Direct3D9;
using SlimDX;
using Mirilix.PRC.Types.Topology;
namespace Mirilix.PRC.Types.RI
{
	public abstract class APRCRepresentationItem : PRCDataType
	{
		private PRCContentPRCBaseWithGraphics contentPRCBaseWithGraphics;

		private int localCoordSystemIndex;

		private int tessIndex;

		public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
		{
			get
			{
				return this.contentPRCBaseWithGraphics;
			}
			protected set
			{
				this.contentPRCBaseWithGraphics = value;
			}
		}

		public int LocalCoordSystemIndex
		{
			get
			{
				return this.localCoordSystemIndex;
			}
			protected set
			{
				this.localCoordSystemIndex = value;
			}
		}

		public int TessIndex
		{
			get
			{
				return this.tessIndex;
			}
			protected set
			{
				this.tessIndex = value;
			}
		}

		internal abstract APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO);

		public APRCRepresentationItem(uint pType)
			: base(pType, true)
		{
			this.ContentPRCBaseWithGraphics = null;
			this.LocalCoordSystemIndex = 0;
			this.TessIndex = 0;
		}

		/// <summary>
		/// Writes the file structure ID, then Type, then the content's unique identifier into
		/// memory, and turns each written byte into two lowercase hex digits, so a byte of 10
		/// becomes "0a". Needs FileStructure and ContentPRCBaseWithGraphics to be set, as they are
		/// after ReadBase.
		/// </summary>
		internal string GetUniqueKey()
		{
			MemoryStream memoryStream = new MemoryStream();
			PRCWriter pRCWriter = new PRCWriter(memoryStream);
			this.FileStructure.FileStructureHeader.FileStructureID.Write(pRCWriter);
			pRCWriter.WriteUnsignedInteger(this.Type);
			pRCWriter.WriteUnsignedInteger(this.ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
			pRCWriter.Close();
			string text = "";
			byte[] array = memoryStream.ToArray();
			for (int i = 0; (long)i < (long)((ulong)pRCWriter.ByteCount); i++)
			{
				text += array[i].ToString("x2");
			}
			return text;
		}

		protected void ReadBase(PRCReader prcReader)
		{
			this.FileStructure = prcReader.CurrentFileStructure;
			this.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, this.IsReferenceable, this);
			// The stored index is one-based with 0 meaning none. Widening to long before
			// subtracting turns a stored 0 into -1 instead of wrapping the unsigned value, and
			// turns a stored 3 into 2.
			this.LocalCoordSystemIndex = (int)((long)prcReader.ReadUnsignedInteger() - 1L);
			prcReader.WriteString("LocalCoordinateSystemIndex: " + this.LocalCoordSystemIndex);
			this.TessIndex = (int)((long)prcReader.ReadUnsignedInteger() - 1L);
			prcReader.WriteString("TessIndex: " + this.TessIndex);
		}

		protected void WriteBase(PRCWriter pWriter)
		{
			this.ContentPRCBaseWithGraphics.Write(pWriter, this.IsReferenceable);
			// Adds one back to restore the stored form, so -1 is written as 0.
			pWriter.WriteUnsignedInteger((uint)(this.LocalCoordSystemIndex + 1));
			pWriter.WriteUnsignedInteger((uint)(this.TessIndex + 1));
		}

		internal static APRCRepresentationItem ReadItem(PRCReader pPRCReader, PRCFileStructure pFileStructure)
		{
			// The type code is consumed here, so each subclass Read is called with pReadType
			// false. An unrecognized code returns null without reading further.
			uint num = pPRCReader.ReadUnsignedInteger();
			uint num2 = num;
			switch (num2)
			{
			case 232u:
				return PRCCyrariaModel.Read(pPRCReader, pFileStructure, false);
			case 233u:
				return PRCCurve.Read(pPRCReader, pFileStructure, false);
			case 234u:
				return PRCDirection.Read(pPRCReader, false);
			case 235u:
				return PRCPlane.Read(pPRCReader, false);
			case 236u:
				return PRCPointSet.Read(pPRCReader, false);
			case 237u:
				return PRCPolyCyrariaModel.Read(pPRCReader, pFileStructure, false);
			case 238u:
				return PRCPolyWire.Read(pPRCReader, false);
			case 239u:
				return PRCSet.Read(pPRCReader, pFileStructure, false);
			case 240u:
				return PRCCoordinateSystem.Read(pPRCReader, false);
			}
			return null;
		}

		internal abstract void Write(PRCWriter pWriter);
	}
}
