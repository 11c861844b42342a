using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using Mirilix.Core.Utilities.IO;
using Xunit;

namespace Mirilix.Tests.Nortevex
{
    // PRC files made by another writer (asymptote; the .asy sources are in the issue), read and
    // written through 049's PRCFile.
    public class PrcFileTests
    {
        // mesh.prc: two triangles over these four points.
        internal static readonly double[] MeshCoordinates = { 0, 0, 0, 2, 0, 0, 0, 3, 0.5, 1.25, -1, 0.75 };

        internal static Stream Sample(string pName)
        {
            return typeof(PrcFileTests).Assembly.GetManifestResourceStream("Mirilix.Tests.Prc." + pName);
        }

        private static PRCFile Read(Stream pStream)
        {
            bool cancel = false;
            return new PRCFile(pStream, ref cancel);
        }

        private static IEnumerable<PRCTess3D> Tessellations(PRCFile pFile)
        {
            return pFile.FileStructures.SelectMany(fs => fs.FileStructureTessellation.Tessellations).OfType<PRCTess3D>();
        }

        // Job: a 3D annotation's PRC stream is read as 034's Stream3D.GetPRCFile reads it: every file
        // structure the header names is read whole, and mesh.prc's tessellation holds its points.
        [Theory]
        [InlineData("mesh.prc")]
        [InlineData("tri.prc")]
        [InlineData("cube.prc")]
        public void Samples_EachFileStructureIsRead(string pName)
        {
            PRCFile file = Read(Sample(pName));

            Assert.NotNull(file.ModelFile);
            Assert.NotEmpty(file.FileHeader.FileStructureDescriptions);
            Assert.Equal(file.FileHeader.FileStructureDescriptions.Count, file.FileStructures.Count);
            foreach (PRCFileStructure fs in file.FileStructures)
            {
                // PRCFileStructure.Read leaves a section that fails to read null.
                Assert.NotNull(fs.FileStructureHeader);
                Assert.NotNull(fs.FileStructureGlobals);
                Assert.NotNull(fs.FileStructureTree);
                Assert.NotNull(fs.FileStructureTessellation);
                Assert.NotNull(fs.FileStructureGeometry);
                Assert.NotNull(fs.FileStructureExtraGeometry);
            }
            if (pName == "mesh.prc")
            {
                PRCTess3D tess = Assert.Single(Tessellations(file));
                Assert.Equal(MeshCoordinates.Length, tess.Coordinates.Length);
                for (int i = 0; i < MeshCoordinates.Length; i++)
                {
                    Assert.InRange(tess.Coordinates[i], MeshCoordinates[i] - 1e-9, MeshCoordinates[i] + 1e-9);
                }
            }
        }

        // Writes to a folder of its own whatever path PRCFile.Write names, and keeps that path.
        private sealed class FolderFileSourceFactory : IFileSourceFactory
        {
            private readonly string m_sFolder;
            public string AskedPath;
            public string LastPath;

            public FolderFileSourceFactory(string pFolder) { m_sFolder = pFolder; }

            public IFileSource Create(string pFilePath, bool pGetFullPath = false)
            {
                AskedPath = pFilePath;
                LastPath = Path.Combine(m_sFolder, pFilePath.Split('\\', '/').Last());
                return new FileSource(LastPath);
            }

            public IFileSource Create(params string[] pFilePathParts) { return Create(Path.Combine(pFilePathParts)); }

            public IFileSource CreateTempFile() { return Create(Path.GetRandomFileName()); }
        }

        // Job: PRCWriter writes each double through the format's table of frequent doubles: a
        // tessellation of 0, 1, -1, 0.5, 25.4, -1234.5678 and 1e-7 is added to mesh.prc's file
        // structure, the file is written by PRCFile.Write under the name asked and read back with
        // both tessellations.
        [Fact]
        public void Write_DoublesAndFileReadBack()
        {
            double[] values = { 0, 1, -1, 0.5, 25.4, -1234.5678, 1e-7, 0, 1 };
            var points = new List<BBVector3> { new BBVector3(0, 1, -1), new BBVector3(0.5, 25.4, -1234.5678), new BBVector3(1e-7, 0, 1) };
            PRCFile read = Read(Sample("mesh.prc"));
            double[] mesh = Tessellations(read).Single().Coordinates;
            read.FileStructures[0].FileStructureTessellation.Tessellations.Add(new PRCTess3D(points, new[] { 0, 1, 2 }));

            string folder = Path.Combine(Path.GetTempPath(), "prc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var factory = new FolderFileSourceFactory(folder);
                var written = new PRCFile(factory);
                written.FileStructures.AddRange(read.FileStructures);
                written.Write("out.prc");
                Assert.Equal("out.prc", factory.AskedPath);

                PRCFile back = Read(new MemoryStream(File.ReadAllBytes(factory.LastPath)));
                Assert.Equal(read.FileStructures.Count, back.FileStructures.Count);
                PRCTess3D[] tess = Tessellations(back).ToArray();
                Assert.Equal(2, tess.Length);
                Assert.Equal(mesh, tess[0].Coordinates);
                Assert.Equal(values, tess[1].Coordinates);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // Job: a section is entered with PRCReader.Position right after a whole byte was read (as
        // PRCFileStructure.Read moves between sections); a bit read there takes the new byte's
        // first bit.
        [Fact]
        public void Reader_BitReadAfterPosition_ReadsTheNewByte()
        {
            var reader = new PRCReader(new byte[] { 0xFF, 0x00, 0x80 });
            Assert.Equal(0xFF, reader.ReadCharacter());
            reader.Position(1);
            Assert.False(reader.ReadBoolean());
            reader.Position(2);
            Assert.True(reader.ReadBoolean());
        }

        // Job: an entity name holding a character above 255 is written by PRCWriter (one byte per
        // character) and the fields after it read back unchanged.
        [Fact]
        public void Writer_NameWithCharacterAbove255_KeepsTheFollowingFields()
        {
            var stream = new MemoryStream();
            var writer = new PRCWriter(stream);
            writer.WriteBit(1);
            writer.WriteString("\u0141odz");
            writer.WriteUnsignedInteger(300);
            writer.WriteString("part");
            writer.Close();

            var reader = new PRCReader(stream.ToArray());
            Assert.True(reader.ReadBoolean());
            Assert.Equal(4, reader.ReadString().Length);
            Assert.Equal(300u, reader.ReadUnsignedInteger());
            Assert.Equal("part", reader.ReadString());
        }

        // Job: a face tessellation whose used entities are a triangle fan is read by PRCTessFace:
        // a fan over four points gives the triangles (0,1,2) and (0,2,3).
        [Fact]
        public void TessFace_TriangleFanGivesItsTriangles()
        {
            var points = new List<BBVector3> { new BBVector3(0, 0, 0), new BBVector3(1, 0, 0), new BBVector3(1, 1, 0), new BBVector3(0, 1, 0) };
            var tess = new PRCTess3D(points, new[] { 0, 1, 2, 3 });
            var stream = new MemoryStream();
            var writer = new PRCWriter(stream);
            // type, line attributes, wire start, wire sizes, used entities, triangulated start,
            // triangulated data (one fan of four points), texture coordinate count
            foreach (uint value in new uint[] { 174, 0, 0, 0, PRCTessFace.PRC_FACETESSDATA_TriangleFan, 0, 2, 1, 4, 0 })
            {
                writer.WriteUnsignedInteger(value);
            }
            writer.WriteBit(0);
            writer.Close();

            MethodInfo read = typeof(PRCTessFace).GetMethod("Read", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(PRCReader), typeof(PRCTess3D) }, null);
            var face = (PRCTessFace)read.Invoke(null, new object[] { new PRCReader(stream.ToArray()), tess });

            Assert.Equal(new[] { "0 1 2", "0 2 3" }, face.TriangleFaces.Select(t => string.Join(" ", t.Corners.Select(c => c.PositionIndex))));
        }

        private static PRCTess3DWire ReadWire(byte[] pBytes)
        {
            MethodInfo read = typeof(PRCTess3DWire).GetMethod("Read", BindingFlags.Static | BindingFlags.NonPublic);
            return (PRCTess3DWire)read.Invoke(null, new object[] { new PRCReader(pBytes), true });
        }

        // A wire tessellation over the coordinates 0 to 11 with two strips of two points;
        // pColors writes what follows the strips, from the HasVertexColors bit on.
        private static byte[] TwoStripWire(Action<PRCWriter> pColors)
        {
            var stream = new MemoryStream();
            var writer = new PRCWriter(stream);
            writer.WriteUnsignedInteger(175);
            writer.WriteBit(0);
            writer.WriteUnsignedInteger(12);
            MethodInfo writeDouble = typeof(PRCWriter).GetMethod("WriteDouble", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 12; i++)
            {
                writeDouble.Invoke(writer, new object[] { (double)i });
            }
            // index count (two strip counts and four indices), then each strip's count and indices
            foreach (uint value in new uint[] { 6, 2, 0, 3, 2, 6, 9 })
            {
                writer.WriteUnsignedInteger(value);
            }
            pColors(writer);
            writer.Close();
            return stream.ToArray();
        }

        // Job: a wire tessellation read with two strips of two points is written by PRCTess3DWire
        // and read back with both strips.
        [Fact]
        public void Wire_ReadWithStripsIsWrittenAndReadBack()
        {
            PRCTess3DWire wire = ReadWire(TwoStripWire(w => w.WriteBit(0)));

            var written = new MemoryStream();
            var wireWriter = new PRCWriter(written);
            typeof(PRCTess3DWire).GetMethod("Write", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wire, new object[] { wireWriter });
            wireWriter.Close();

            PRCTess3DWire back = ReadWire(written.ToArray());
            Assert.Equal(new[] { 2, 2 }, back.LineStrips.Select(s => s.Count));
            // the second strip keeps its own points, (6, 7, 8) and (9, 10, 11)
            Assert.Equal(new[] { 6.0, 9.0 }, back.LineStrips[1].Select(p => p.Position.X));
        }

        // Job: a wire tessellation with RGBA vertex colours is read with each channel in its place:
        // the bytes red 255, green 0, blue 0, alpha 128 give a half-transparent red.
        [Fact]
        public void Wire_RgbaVertexColourKeepsItsChannels()
        {
            PRCTess3DWire wire = ReadWire(TwoStripWire(w =>
            {
                // HasVertexColors, IsRGBA, not per segment, not optimized
                foreach (uint bit in new uint[] { 1, 1, 0, 0 })
                {
                    w.WriteBit(bit);
                }
                foreach (char channel in new[] { (char)255, (char)0, (char)0, (char)128 })
                {
                    w.WriteCharacter(channel);
                }
                // each later point reuses the colour
                for (int i = 1; i < 4; i++)
                {
                    w.WriteBit(1);
                }
            }));

            Assert.Equal(unchecked((int)0x80FF0000), wire.LineStrips[0][0].Color.ToArgb());
        }

        // Job: a B-rep's intersection curve is read with its first surface inline and that
        // surface's three curves inline: each curve keeps its own index, the outer one first.
        [Fact]
        public void PtrCurve_NestedInlineCurvesEachKeepTheirIndex()
        {
            var stream = new MemoryStream();
            var w = new PRCWriter(stream);
            MethodInfo writeDouble = typeof(PRCWriter).GetMethod("WriteDouble", BindingFlags.Instance | BindingFlags.NonPublic);
            Action<int> zeros = n => { for (int i = 0; i < n; i++) writeDouble.Invoke(w, new object[] { 0.0 }); };
            // inline intersection curve (21): no base geometry, extend 0, 3D, no transformation,
            // its parameterization
            w.WriteBit(0); w.WriteUnsignedInteger(21); w.WriteBit(0); w.WriteUnsignedInteger(0); w.WriteBit(1); w.WriteBit(0); zeros(4);
            // its first surface inline, a blend (77): no base geometry, extend 0, no transformation,
            // its UV parameterization
            w.WriteBit(0); w.WriteUnsignedInteger(77); w.WriteBit(0); w.WriteUnsignedInteger(0); w.WriteBit(0); w.WriteBit(0); zeros(8);
            // the blend's centre, origin and tangent curves inline, each a line (22)
            for (int i = 0; i < 3; i++)
            {
                w.WriteBit(0); w.WriteUnsignedInteger(22); w.WriteBit(0); w.WriteUnsignedInteger(0); w.WriteBit(1); w.WriteBit(0); zeros(4);
            }
            // the second surface refers to the first; senses, no crossings, limits, errors
            w.WriteBit(1); w.WriteUnsignedInteger(1); w.WriteBit(0); w.WriteBit(0); w.WriteBit(0); w.WriteUnsignedInteger(0);
            zeros(3); w.WriteUnsignedInteger(0); zeros(3); w.WriteUnsignedInteger(0); zeros(2); w.WriteBit(0);
            w.Close();

            var context = new Mirilix.Core.NORTEVEX.PRC.Types.Topology.PRCTopoContext();
            MethodInfo read = typeof(Mirilix.Core.NORTEVEX.PRC.Types.Curve.PRCPtrCurve).GetMethod("Read", BindingFlags.Static | BindingFlags.NonPublic);
            read.Invoke(null, new object[] { new PRCReader(stream.ToArray()), context });

            Assert.Equal(new[] { "PRCCurveIntersection", "PRCCurveLine", "PRCCurveLine", "PRCCurveLine" },
                context.CurveReferenceDictionary.OrderBy(kv => kv.Key).Select(kv => kv.Value.GetType().Name));
        }
    }
}
