/*
 * Decodes a block of compressed texture parameters from a PRCReader and gives bit-by-bit access to
 * its packed data. Read takes its values in a fixed order: a word count followed by four times
 * that many bytes, a last-integer bit count, a list of references, a tolerance and a float array.
 * It then wraps the stored bytes in an in-memory reader. ReadBool draws bits from that buffer,
 * using currentByte and remainingBits as a shared cursor, so it works only on an instance returned
 * by Read.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.PRC.Types.Tess {
	/// <summary>
	/// PRC PRCCompressedTextureParameter class
	/// </summary>
	public class PRCCompressedTextureParameter {
		//FileInputBuffer
		private BinaryReader inputReader;
		/// <summary>
		/// Holds the bits of the current byte not yet consumed, shifted so the next bit is always
		/// the top bit; remainingBits says how many are left.
		/// </summary>
		private byte currentByte = 0;
		private uint remainingBits = 0;

		// [1,] Parameters for reading integers
		private UInt32 binaryDataCount = 0;
		private byte[] binaryData = null;
		private UInt32 lastIntegerUsedBitCount = 0;

		private UInt32 referenceCount = 0;
		private UInt32[] references = null;
		private double parametersTolerance = 0;

		private float[] parameters;

		/// <summary>
		/// the binary data count
		/// </summary>
		public UInt32 BinaryDataCount {
			get { return binaryDataCount; }
			private set { binaryDataCount = value; }
		}

		/// <summary>
		/// the binary data
		/// </summary>
		public byte[] BinaryData {
			get { return binaryData; }
			private set { binaryData = value;}
		}

		/// <summary>
		/// the the last integer used bit count
		/// </summary>
		public UInt32 LastIntegerUsedBitCount {
			get { return lastIntegerUsedBitCount; }
			private set { lastIntegerUsedBitCount = value; }
		}

		/// <summary>
		/// the reference count
		/// </summary>
		public UInt32 ReferenceCount {
			get { return referenceCount; }
			private set { referenceCount = value; }
		}

		/// <summary>
		/// the refenrences
		/// </summary>
		public UInt32[] References {
			get { return references; }
			private set { references = value; }
		}

		/// <summary>
		/// the parameters tolerance
		/// </summary>
		public Double ParametersTolerance {
			get { return parametersTolerance; }
			private set { parametersTolerance = value; }
		}

		/// <summary>
		/// the parameter array
		/// </summary>
		public float[] Parameters {
			get { return parameters; }
			private set { parameters = value; }
		}

		/// <summary>
		/// Initializes the class
		/// </summary>
		public PRCCompressedTextureParameter() {
			this.inputReader = null;
		}

		/// <summary>
		/// reads a bool
		/// </summary>
		/// <returns>the bool</returns>
		public bool ReadBool() {
			// A new byte is fetched only after all eight bits of the previous one are used; past
			// the end of the buffer, BinaryReader.ReadByte throws EndOfStreamException. Example:
			// byte 0xA0 yields true, false, true, then false five times.
			if (remainingBits == 0) {
				currentByte = inputReader.ReadByte();

				remainingBits = 8;
			}

			bool result = (currentByte >> 7) > 0;
			currentByte <<= 1;
			remainingBits -= 1;

			return result;
		}
		
		internal static PRCCompressedTextureParameter Read(PRCReader prcReader) {
			prcReader.Indent("CompressedTextureParameter");

			PRCCompressedTextureParameter textureParameter = new PRCCompressedTextureParameter();

			// The stored value counts 32-bit words, so 3 words become 12 bytes; checked throws
			// OverflowException if the product exceeds the UInt32 range.
			textureParameter.BinaryDataCount = checked(prcReader.ReadUnsignedInteger("BinaryDataCount") * 4);
			List<byte> binaryDataList = new List<byte>();

			for (uint i = 0; i < textureParameter.BinaryDataCount; i++) {
				// Each character passes through PRCReader.ReverseBits before storage, and ReadBool
				// later consumes the stored bytes top bit first.
				binaryDataList.Add(PRCReader.ReverseBits(prcReader.ReadCharacter()));
			}
			textureParameter.BinaryData = binaryDataList.ToArray();

			prcReader.WriteString("read " + textureParameter.BinaryDataCount + " bytes");

			textureParameter.LastIntegerUsedBitCount = prcReader.ReadUnsignedInteger("LastIntegerUsedBitCount");

			// Created only after BinaryData is complete, so ReadBool sees the whole buffer from
			// its first byte.
			MemoryStream memStream = new MemoryStream(textureParameter.BinaryData);
			textureParameter.inputReader = new BinaryReader(memStream);

			textureParameter.ReferenceCount = prcReader.ReadUnsignedInteger("ReferenceCount");
			List<uint> referenceList = new List<uint>();

			// A count of zero leaves References as an empty array rather than null, and the same
			// holds for BinaryData and Parameters.
			for (uint i = 0; i < textureParameter.ReferenceCount; i++) {
				referenceList.Add(prcReader.ReadNumberOfBitsThenUnsignedInteger());
			}
			textureParameter.References = referenceList.ToArray();

			prcReader.WriteString("read " + textureParameter.ReferenceCount + " references");

			textureParameter.ParametersTolerance = prcReader.ReadDouble("ParametersTolerance");

			// The float count is read only after the tolerance, matching the order in which the
			// stream stores these fields.
			UInt32 paramArraySize = prcReader.ReadUnsignedInteger("ParameterArraySize");

			List<float> parameterList = new List<float>();

			for (uint i = 0; i < paramArraySize; i++) {
				parameterList.Add(prcReader.ReadFloatAsBytes());
			}
			textureParameter.Parameters = parameterList.ToArray();

			prcReader.Dedent("CompressedTextureParameter");

			return textureParameter;
		}
	}
}
