extern alias bim2gltf;
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;
using Module1 = bim2gltf::Module1;
using _iobuf = bim2gltf::_iobuf;
using std = bim2gltf::std;

namespace Mirilix.Tests.Bim2glTF
{
    public unsafe class Bim2glTFModuleTests
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern _iobuf* fopen(string path, string mode);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int fclose(_iobuf* file);

        // Byte I/O on a C FILE as the writer's stream buffer does it: 0xFF is a byte, not the end.
        [Fact]
        public void FileBytesRoundTripWithoutTakingFFForEnd()
        {
            string path = Path.GetTempFileName();
            try
            {
                _iobuf* file = fopen(path, "wb");
                Assert.True(Module1.WriteByteToFile((sbyte)0x41, file));
                Assert.True(Module1.WriteByteToFile((sbyte)-1, file));
                fclose(file);

                file = fopen(path, "rb");
                sbyte value = 0;
                Assert.True(Module1.ReadByteFromFile(&value, file));
                Assert.Equal((sbyte)0x41, value);
                Assert.True(Module1.ReadByteFromFile(&value, file));
                Assert.Equal((sbyte)-1, value);
                Assert.True(Module1.UngetByteFromFile(&value, file));
                value = 0;
                Assert.True(Module1.ReadByteFromFile(&value, file));
                Assert.Equal((sbyte)-1, value);
                value = 7;
                Assert.False(Module1.ReadByteFromFile(&value, file));
                Assert.Equal((sbyte)7, value);
                fclose(file);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Float buffers: nothing for zero, small blocks plain, 4096 bytes and up aligned to 32.
        [Fact]
        public void FloatBuffersTakeTheirAllocationPathBySize()
        {
            Assert.True(Module1.AllocateFloatBuffer(null, 0ul) == null);

            float* small = Module1.AllocateFloatBuffer(null, 1023ul);
            Assert.True(small != null);
            small[1022] = 2.5f;
            Assert.Equal(2.5f, Module1.ReadFloatValue((std.FloatBuffer*)(small + 1022)));
            Module1.delete(small, 4092ul);

            float* big = Module1.AllocateFloatBuffer(null, 1024ul);
            Assert.Equal(0L, (long)big % 32L);
            void* container = (void*)((long*)big)[-1];
            Assert.True((byte*)big - (byte*)container >= 8 && (byte*)big - (byte*)container <= 39);
            big[1023] = 1f;
            Module1.delete(container, 4096ul);

            Assert.Equal(Module1.GetMaxCountLs(null), Module1.GetMaxCountIq(null));
        }

        // Points are gathered in a float vector one value at a time and read back by index.
        [Fact]
        public void FloatVectorCollectsValuesAcrossGrowth()
        {
            long* vector = stackalloc long[3];
            vector[0] = vector[1] = vector[2] = 0;
            for (int i = 0; i < 1500; i++)
            {
                float value = i * 0.5f;
                Module1.SetFloatValue((std.iq*)vector, &value);
            }
            Assert.Equal(1500L, Module1.CountFloatRange((float**)vector, (float**)(vector + 1)));
            Assert.Equal(0f, *Module1.GetFloatAtIndex((std.iq*)vector, 0ul));
            Assert.Equal(749.5f, *Module1.GetFloatAtIndexAlt((std.iq*)vector, 1499ul));
        }

        // An extension pointer has one owner: moving or releasing leaves the old holder empty.
        [Fact]
        public void ExtensionOwnershipMovesAndReleases()
        {
            bim2gltf::Microsoft.glTF.Extension* extension = (bim2gltf::Microsoft.glTF.Extension*)0x1000;
            long first = 0, second = 0;
            Module1.StoreExtensionPointer((std.lv*)&first, extension, null);
            Module1.MoveExtensionOwnership((std.jb*)&second, (std.jb*)&first);
            Assert.Equal(0L, first);
            Assert.Equal(0x1000L, second);
            Module1.MoveExtensionOwnership((std.jb*)&second, (std.jb*)&second);
            Assert.Equal(0x1000L, second);
            Assert.True(Module1.ReleaseExtensionPointer((std.jb*)&second) == extension);
            Assert.Equal(0L, second);
        }

        // Map keys (std::string, short ones kept inline, long ones on the heap) order strictly.
        [Fact]
        public void KeysOrderStrictlyByBytesThenLength()
        {
            long* a = stackalloc long[4], b = stackalloc long[4], c = stackalloc long[4];
            Key(a, "mesh"); Key(b, "mesh"); Key(c, "mesh_primitive_long_name");
            Assert.False(Module1.IsLessKeyValue(null, (std.NodeIteratorBase*)a, (std.NodeIteratorBase*)b));
            Assert.False(Module1.IsLessKeyValue(null, (std.NodeIteratorBase*)b, (std.NodeIteratorBase*)a));
            Assert.True(Module1.IsLessKeyValue(null, (std.NodeIteratorBase*)a, (std.NodeIteratorBase*)c));
            Assert.False(Module1.IsLessKeyValue(null, (std.NodeIteratorBase*)c, (std.NodeIteratorBase*)a));
            Key(b, "mesi");
            Assert.True(Module1.IsLessKeyValue(null, (std.NodeIteratorBase*)c, (std.NodeIteratorBase*)b));
        }

        private static void Key(long* key, string text)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
            byte* chars = (byte*)key;
            if (bytes.Length >= 16)
            {
                chars = (byte*)Marshal.AllocHGlobal(bytes.Length + 1);
                key[0] = (long)chars;
            }
            Marshal.Copy(bytes, 0, (IntPtr)chars, bytes.Length);
            chars[bytes.Length] = 0;
            key[2] = bytes.Length;
            key[3] = bytes.Length >= 16 ? bytes.Length : 15;
        }

        // The writer's constructor has no body here: the failure propagates and no writer is kept,
        // so the next call tries again.
        [Fact]
        public void SharedWriterIsNotKeptWhenConstructionFails()
        {
            Assert.ThrowsAny<Exception>(() => { Module1.GetSharedWriter(); });
            Assert.True(Module1.clb == null);
            Assert.ThrowsAny<Exception>(() => { Module1.GetSharedWriter(); });
        }

        // Character rules of the stream buffer: end of file is -1, and no real byte reads as -1.
        [Fact]
        public void CharacterTraitsKeepEndOfFileApart()
        {
            int eof = Module1.GetEofValue();
            Assert.Equal(0, Module1.ReadMetaOrZero(&eof));
            int other = 0x141;
            Assert.Equal(0x141, Module1.ReadMetaOrZero(&other));
            Assert.Equal((sbyte)0x41, Module1.ReadMetaAsSByte(&other));
            sbyte ff = -1;
            Assert.Equal(255, Module1.ReadCharAsByte(&ff));

            char* text = stackalloc char[6];
            for (int i = 0; i < 5; i++) text[i] = (char)('a' + i);
            Module1.wmemmove(text + 1, text, 4ul);
            Assert.Equal("aabcd", new string(text, 0, 5));
        }
    }
}
