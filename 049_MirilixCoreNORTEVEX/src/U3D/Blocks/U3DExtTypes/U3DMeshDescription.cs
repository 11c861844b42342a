/*
 * Holds the header of a mesh: attributes and seven 32-bit counts followed by ShadingCount shading
 * descriptions. It is filled from a U3D block or from a JSON object, written back to a block or to
 * JSON with the same property names, and sized by GetSize. GetShadingDesc hands out descriptions
 * to shading IDs in the order the IDs are first seen.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DMeshDescription
	{
		public const uint ATTRIB_DEFAULT = 0;
		public const uint ATTRIB_EXCLUDE_NORMALS = 1;

		public uint Attributes { get; set; }

		public uint FaceCount { get; set; }

		public uint PositionCount { get; set; }

		public uint NormalCount { get; set; }

		public uint DiffuseColorCount { get; set; }

		public uint SpecularColorCount { get; set; }

		public uint TextureCoordCount { get; set; }

		public uint ShadingCount { get; private set; }

		public List<U3DShadingDescription> ShadingDescriptions { get; private set; }

		Dictionary<uint, int> m_oShadingIDDict;

		public U3DMeshDescription(U3DBlock pU3DBlock)
		{
			m_oShadingIDDict = new Dictionary<uint, int>();
			Attributes = pU3DBlock.ReadU32();
			FaceCount = pU3DBlock.ReadU32();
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

		/// <summary>
		/// Leaves ShadingDescriptions null until AddShadingDescription or FromJson creates it;
		/// ToJSON checks for that.
		/// </summary>
		public U3DMeshDescription()
		{
			m_oShadingIDDict = new Dictionary<uint, int>();
			Attributes = 0;
			FaceCount = 0;
			PositionCount = 0;
			NormalCount = 0;
			DiffuseColorCount = 0;
			SpecularColorCount = 0;
			TextureCoordCount = 0;
			ShadingCount = 0;
		}

		public int GetSize()
		{
			// The eight 4-byte fields give a fixed 32-byte header.
			int iSize = 4 * 8;
			for (int i = 0; i < ShadingCount; i++)
			{
				iSize += ShadingDescriptions[i].GetSize();
			}
			return iSize;
		}

		public void Write(IU3DWriter writer, bool writeExtraFace)
		{
			writer.WriteU32(Attributes);
			// Only the written count gains one; FaceCount itself is unchanged, so a FaceCount of
			// 10 is written as 11 when writeExtraFace is true.
			uint sendFaceCount = FaceCount;
			if (writeExtraFace)
				++sendFaceCount;
			writer.WriteU32(sendFaceCount);
			writer.WriteU32(PositionCount);
			writer.WriteU32(NormalCount);
			writer.WriteU32(DiffuseColorCount);
			writer.WriteU32(SpecularColorCount);
			writer.WriteU32(TextureCoordCount);
			writer.WriteU32(ShadingCount);
			// Loops on ShadingCount, not the list length, so ShadingCount must not exceed the
			// number of descriptions.
			for (int i = 0; i < ShadingCount; i++)
			{
				ShadingDescriptions[i].Write(writer);
			}
		}

		public void ToJSON(JsonTextWriter writer)
		{
			writer.WriteStartObject();
			// The property names here are the keys FromJson reads back.
			writer.WritePropertyValue("Attributes", Attributes);
			writer.WritePropertyValue("Face Count", FaceCount);
			writer.WritePropertyValue("Position Count", PositionCount);
			writer.WritePropertyValue("Normal Count", NormalCount);
			writer.WritePropertyValue("Diffuse Color Count", DiffuseColorCount);
			writer.WritePropertyValue("Specular Color Count", SpecularColorCount);
			writer.WritePropertyValue("Texture Coord Count", TextureCoordCount);
			writer.WritePropertyValue("Shading Count", ShadingCount);
			if(ShadingDescriptions != null)
			{
				writer.WritePropertyName("Shading Descriptions");
				writer.WriteStartArray();
				foreach(U3DShadingDescription shadingDesc in ShadingDescriptions)
				{
					shadingDesc.ToJSON(writer);
				}
				writer.WriteEndArray();
			}
			writer.WriteEndObject();
		}

		public void FromJson(JObject obj)
		{
			Attributes = (uint)obj["Attributes"];
			FaceCount = (uint)obj["Face Count"];
			PositionCount = (uint)obj["Position Count"];
			NormalCount = (uint)obj["Normal Count"];
			DiffuseColorCount = (uint)obj["Diffuse Color Count"];
			SpecularColorCount = (uint)obj["Specular Color Count"];
			TextureCoordCount = (uint)obj["Texture Coord Count"];
			// ShadingCount is taken from its own property, independently of the array below, and
			// Write relies on it.
			ShadingCount = (uint)obj["Shading Count"];

			if (ShadingDescriptions != null)
			{
				ShadingDescriptions = null;
			}

			// When the array is absent ShadingDescriptions stays null; otherwise only its object
			// entries are parsed and any other token is skipped.
			JArray jsonShadingDesriptions = (JArray)obj["Shading Descriptions"];
			if (jsonShadingDesriptions != null)
			{
				ShadingDescriptions = new List<U3DShadingDescription>();
				foreach (JObject jsonShadingDescription in jsonShadingDesriptions.OfType<JObject>())
				{
					U3DShadingDescription shadingDesc = new U3DShadingDescription();
					shadingDesc.ParseJson(jsonShadingDescription);
					ShadingDescriptions.Add(shadingDesc);
				}
			}
		}

		public void AddShadingDescription(U3DShadingDescription shadingDescription)
		{
			if (ShadingDescriptions == null)
				ShadingDescriptions = new List<U3DShadingDescription>();
			ShadingDescriptions.Add(shadingDescription);
			// Keeps ShadingCount equal to the list length after each add.
			ShadingCount = (uint)ShadingDescriptions.Count;
		}

		internal U3DShadingDescription GetShadingDesc(uint pShadingID)
		{
			if (ShadingDescriptions.Count == 1)
			{
				return ShadingDescriptions[0];
			}

			int index = 0;
			if (!m_oShadingIDDict.TryGetValue(pShadingID, out index))
			{
				// An unseen ID gets the next free slot, so IDs 7 then 2 map to indices 0 and 1,
				// and later calls with 7 return description 0 again.
				index = m_oShadingIDDict.Count;
				m_oShadingIDDict.Add(pShadingID, index);
			}

			if (index < ShadingDescriptions.Count)
			{
				return ShadingDescriptions[index];
			}

			// Once more distinct IDs have been seen than there are descriptions, the extra ones
			// fall back to the first description.
			return ShadingDescriptions[0];
		}
	}
}
