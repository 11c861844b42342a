/*
 * Holds the header of a line set: eight 32-bit counts followed by one shading description per
 * ShadingCount, read from a block, written back in the same order, and sized by GetSize.
 * GetShadingDesc maps a shading ID to one of these descriptions and caches each mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DLineSetDescription
	{
		public uint LineSetReserved { get; private set; }

		public uint LineCount { get; set; }

		public uint PositionCount { get; set; }

		public uint NormalCount { get; private set; }

		public uint DiffuseColorCount { get; set; }

		public uint SpecularColorCount { get; set; }

		public uint TextureCoordCount { get; private set; }

		public uint ShadingCount { get; private set; }

		public List<U3DShadingDescription> ShadingDescriptions { get; private set; }

		Dictionary<uint, int> m_oShadingIDDict;

		public U3DLineSetDescription()
		{
			m_oShadingIDDict = new Dictionary<uint, int>();
			LineSetReserved = 0;
			LineCount = 0;
			PositionCount = 0;
			NormalCount = 0;
			DiffuseColorCount = 0;
			SpecularColorCount = 0;
			TextureCoordCount = 0;
			ShadingCount = 0;
			// ShadingCount is 0 here, so this creates an empty list.
			ShadingDescriptions = new List<U3DShadingDescription>((int) ShadingCount);
		}

		public U3DLineSetDescription(U3DBlock pU3DBlock)
		{
			m_oShadingIDDict = new Dictionary<uint, int>();
			LineSetReserved = pU3DBlock.ReadU32();
			LineCount = pU3DBlock.ReadU32();
			PositionCount = pU3DBlock.ReadU32();
			NormalCount = pU3DBlock.ReadU32();
			DiffuseColorCount = pU3DBlock.ReadU32();
			SpecularColorCount = pU3DBlock.ReadU32();
			TextureCoordCount = pU3DBlock.ReadU32();
			ShadingCount = pU3DBlock.ReadU32();

			ShadingDescriptions = new List<U3DShadingDescription>();
			for (int n = 0; n < ShadingCount; n++)
			{
				ShadingDescriptions.Add(new U3DShadingDescription(pU3DBlock));
			}
		}

		public void Write(IU3DWriter writer)
		{
			writer.WriteU32(LineSetReserved);
			writer.WriteU32(LineCount);
			writer.WriteU32(PositionCount);
			writer.WriteU32(NormalCount);
			writer.WriteU32(DiffuseColorCount);
			writer.WriteU32(SpecularColorCount);
			writer.WriteU32(TextureCoordCount);
			writer.WriteU32(ShadingCount);
			// Writes ShadingCount descriptions, so the count must not exceed the list's length;
			// AddShadingDescription keeps the two equal.
			for (int i = 0; i < ShadingCount; i++)
			{
				ShadingDescriptions[i].Write(writer);
			}
		}

		public int GetSize()
		{
			// Eight 4-byte counts make a fixed 32-byte header before the shading descriptions.
			int iSize = 4 * 8;
			for (int i = 0; i < ShadingCount; i++)
			{
				iSize += ShadingDescriptions[i].GetSize();
			}
			return iSize;
		}

		internal U3DShadingDescription GetShadingDesc(uint pShadingID)
		{
			// With a single description every ID maps to it and the cache is bypassed.
			if (ShadingDescriptions.Count == 1)
			{
				return ShadingDescriptions[0];
			}

			int index = 0;
			if (!m_oShadingIDDict.TryGetValue(pShadingID, out index))
			{
				// An ID within range selects the description at that index and any other falls
				// back to index 0; with three descriptions, ID 2 gives index 2 and ID 5 gives
				// index 0.
				index = pShadingID < (uint)ShadingDescriptions.Count ? (int)pShadingID : 0;
				m_oShadingIDDict.Add(pShadingID, index);
			}

			if(index < ShadingDescriptions.Count)
			{
				return ShadingDescriptions[index];
			}

			return ShadingDescriptions[0];
		}

		public void AddShadingDescription(U3DShadingDescription shadingDescription)
		{
			if (ShadingDescriptions == null)
				ShadingDescriptions = new List<U3DShadingDescription>();
			ShadingDescriptions.Add(shadingDescription);
			ShadingCount = (uint)ShadingDescriptions.Count;
		}
	}
}
