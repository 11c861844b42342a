/*
 * Converts a 4x4 matrix to and from the U3D binary form and a JSON array of four rows. Binary
 * reading and writing both use the order M11, M12 through M44, one 32-bit float per element, so
 * Read restores what Write emitted at float precision.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public static class U3DMatrix
	{
		public static void Write(BBMatrix44 m, IU3DWriter writer)
		{
			// Each element is narrowed to a 32-bit float, so any extra precision is lost.
			writer.WriteF32((float)m.M11);
			writer.WriteF32((float)m.M12);
			writer.WriteF32((float)m.M13);
			writer.WriteF32((float)m.M14);
			writer.WriteF32((float)m.M21);
			writer.WriteF32((float)m.M22);
			writer.WriteF32((float)m.M23);
			writer.WriteF32((float)m.M24);
			writer.WriteF32((float)m.M31);
			writer.WriteF32((float)m.M32);
			writer.WriteF32((float)m.M33);
			writer.WriteF32((float)m.M34);
			writer.WriteF32((float)m.M41);
			writer.WriteF32((float)m.M42);
			writer.WriteF32((float)m.M43);
			writer.WriteF32((float)m.M44);
		}

		public static BBMatrix44 Read(U3DBlock pU3DBlock)
		{
			// Object-initializer assignments run in textual order, which is the order the floats
			// appear in the stream.
			return new BBMatrix44()
			{
				M11 = pU3DBlock.ReadF32(),
				M12 = pU3DBlock.ReadF32(),
				M13 = pU3DBlock.ReadF32(),
				M14 = pU3DBlock.ReadF32(),

				M21 = pU3DBlock.ReadF32(),
				M22 = pU3DBlock.ReadF32(),
				M23 = pU3DBlock.ReadF32(),
				M24 = pU3DBlock.ReadF32(),

				M31 = pU3DBlock.ReadF32(),
				M32 = pU3DBlock.ReadF32(),
				M33 = pU3DBlock.ReadF32(),
				M34 = pU3DBlock.ReadF32(),

				M41 = pU3DBlock.ReadF32(),
				M42 = pU3DBlock.ReadF32(),
				M43 = pU3DBlock.ReadF32(),
				M44 = pU3DBlock.ReadF32()
			};
		}

		public static void ToJSON(string title, BBMatrix44 matrix, JsonTextWriter writer)
		{
			writer.WritePropertyName(title);
			writer.WriteStartArray();
			writer.WriteStartArray();
			// Each row is written with no formatting so its four values stay on one line, and
			// indenting is switched back on before the next row.
			writer.Formatting = Formatting.None;
			writer.WriteValue(matrix.M11);
			writer.WriteValue(matrix.M12);
			writer.WriteValue(matrix.M13);
			writer.WriteValue(matrix.M14);
			writer.WriteEndArray();
			// This sets Indented whatever formatting the writer had on entry.
			writer.Formatting = Formatting.Indented;
			
			writer.WriteStartArray();
			writer.Formatting = Formatting.None;
			writer.WriteValue(matrix.M21);
			writer.WriteValue(matrix.M22);
			writer.WriteValue(matrix.M23);
			writer.WriteValue(matrix.M24);
			writer.WriteEndArray();
			writer.Formatting = Formatting.Indented;

			writer.WriteStartArray();
			writer.Formatting = Formatting.None;
			writer.WriteValue(matrix.M31);
			writer.WriteValue(matrix.M32);
			writer.WriteValue(matrix.M33);
			writer.WriteValue(matrix.M34);
			writer.WriteEndArray();
			writer.Formatting = Formatting.Indented;

			writer.WriteStartArray();
			writer.Formatting = Formatting.None;
			writer.WriteValue(matrix.M41);
			writer.WriteValue(matrix.M42);
			writer.WriteValue(matrix.M43);
			writer.WriteValue(matrix.M44);
			writer.WriteEndArray();
			writer.Formatting = Formatting.Indented;

			writer.WriteEndArray();
		}

		public static BBMatrix44 FromJSON(JArray jArray)
		{
			// Starts from identity, but every one of the 16 elements is overwritten from
			// jArray[r][c], which expects the nested row layout that ToJSON produces.
			BBMatrix44 m = BBMatrix44.Identity;
			for (int r = 0; r < 4; ++r)
			{
				for (int c = 0; c < 4; ++c)
				{
					double v = (double)jArray[r][c];
					m[r, c] = v;
				}
			}

			return m;
		}
	}
}
