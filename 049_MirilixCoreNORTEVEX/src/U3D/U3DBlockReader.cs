/*
 * Reads U3D primitive values from a BinaryReader that the caller supplies and owns. Each Read
 * method passes straight through to the matching BinaryReader call, so byte order and
 * end-of-stream behavior are those of BinaryReader. Strings and 4-byte alignment mirror
 * U3DBlockWriter.
 */
using System;
using System.IO;

namespace Mirilix.Core.NORTEVEX.U3D
{
    public class U3DBlockReader : IU3DReader
    {
        private BinaryReader _reader;

        public U3DBlockReader(BinaryReader reader)
        {
            _reader = reader;
        }
        
        public Byte ReadU8()
        {
            Byte tmp = _reader.ReadByte();
            return tmp;
        }

        public UInt16 ReadU16()
        {
            UInt16 tmp = _reader.ReadUInt16();
            return tmp;
        }

        public UInt32 ReadU32()
        {
            UInt32 tmp = _reader.ReadUInt32();
            return tmp;
        }

        public UInt64 ReadU64()
        {
            UInt64 tmp = _reader.ReadUInt64();
            return tmp;
        }

        public Int16 ReadI16()
        {
            Int16 tmp = _reader.ReadInt16();
            return tmp;
        }

        public Int32 ReadI32()
        {
            Int32 tmp = _reader.ReadInt32();
            return tmp;
        }

        public Int64 ReadI64()
        {
            Int64 tmp = _reader.ReadInt64();
            return tmp;
        }

        public float ReadF32()
        {
            float tmp = _reader.ReadSingle();
            return tmp;
        }

        public double ReadF64()
        {
            double tmp = _reader.ReadDouble();
            return tmp;
        }

        public byte[] ReadBytes(int pCount)
        {
            return _reader.ReadBytes(pCount);
        }

        public string ReadString()
        {
            // A string is stored as a U16 length followed by that many bytes; a length of zero
            // returns an empty string without reading further.
            ushort strLen = ReadU16();
            if (strLen <= 0)
            {
                return String.Empty;
            }

            byte[] strBuffer = _reader.ReadBytes(strLen);
            MemoryStream stream = new MemoryStream(strBuffer);
            // The bytes are read into their own buffer first, so the main stream always advances
            // by exactly the stored length; trailing NUL characters are then removed.
            return new string(new BinaryReader(stream).ReadChars(strLen)).Trim('\0');
        }
        public string ReadString(out ushort pLength)
        {
            pLength = ReadU16();
            if (pLength <= 0)
            {
                return String.Empty;
            }

            byte[] strBuffer = _reader.ReadBytes(pLength);
            MemoryStream stream = new MemoryStream(strBuffer);
            return new string(new BinaryReader(stream).ReadChars(pLength)).Trim('\0');
        }

        public void AlignTo4Byte()
        {
            // Skips padding up to the next multiple of 4 in the base stream. Example: position 10
            // gives mod 2, so 2 bytes are skipped to reach 12.
            int mod = (int)_reader.BaseStream.Position % 4;
            if (mod > 0)
            {
                _reader.ReadBytes(4 - mod);
                return;
            }
        }
    }
}
