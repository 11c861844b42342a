/*
 * Parses and re-emits a PRC face tessellation record, turning its triangle blocks into
 * TriangleFace corner lists that index into the parent PRCTess3D's shared TriangulatedIndices
 * buffer. Read consumes the fields in this order: the type tag, line attributes, wire sizes, a bit
 * set of used tessellation schemes, one count per scheme, texture and colour settings. It then
 * walks the parent's index buffer from TriangulatedDataStart to build faces, and finally reads
 * optional vertex colours and Behavior. Write emits the same header fields in the same order, but
 * not the corner indices, which stay in the parent. The parent passed to the constructor or to
 * Read must already hold its index buffer.
 */
using System.Collections.Generic;

using TriangleFace = Mirilix.NORTEVEX.Meshing.TriangleFace;
using FaceCornerData = Mirilix.NORTEVEX.Meshing.FaceCornerData;
using UIVector2 = Mirilix.NORTEVEX.Meshing.UIVector2;
using MeshInformation = Mirilix.NORTEVEX.Meshing.MeshInformation;
using PRCVertexColors = Mirilix.NORTEVEX.PRC.Content.Data.PRCVertexColors;

namespace Mirilix.NORTEVEX.PRC.Types.Tess {
	public class PRCTessFace : PRCDataType {
		public uint LineAttributeCount { get; private set; }
		/// <summary>
		/// Zero-based after Read: each value on disk is stored plus one, so a stored 5 becomes 4
		/// and a stored 0 becomes -1. Write adds the one back.
		/// </summary>
		public int[] LineAttributes { get; private set; }
		public uint WireDataStart { get; private set; }
		public uint WireSizeCount { get; private set; }
		public uint[] WireSizes { get; private set; }
		public uint UsedEntitiesFlag { get; private set; }
		public uint TriangulatedDataStart { get; private set; }
		public uint TriangulatedDataCount { get; private set; }
		/// <summary>
		/// Holds one count per scheme bit set in UsedEntitiesFlag, taken in ascending bit order.
		/// For plain or textured triangles the count is triangles, so 4 means 12 corners.
		/// </summary>
		public uint[] TriangulatedData { get; private set; }
		public uint TextureCoordIndexCount { get; private set; }
		public bool HasVertexColors { get; private set; }
		public PRCVertexColors VertexColorData { get; private set; }
		/// <summary>
		/// Read and written only when LineAttributeCount is above zero; otherwise it keeps its
		/// constructor value.
		/// </summary>
		public uint Behavior { get; private set; }
		public PRCTess3D Tess3D { get; private set; }
		/// <summary>
		/// Filled only by Read, and only for the plain and textured triangle schemes.
		/// </summary>
		public List<TriangleFace> TriangleFaces { get; private set; }

		public int AttributeIndex;

		/// <summary>
		/// Empty instance used by Read, which then fills the fields from the stream.
		/// </summary>
		public PRCTessFace()
			: base((uint)PRCType.PRC_TYPE_TESS_Face, false) {
			LineAttributeCount = 0;
			LineAttributes = null;

			WireDataStart = 0;
			WireSizeCount = 0;
			WireSizes = null;

			UsedEntitiesFlag = 0;

			TriangulatedDataStart = 0;
			TriangulatedDataCount = 0;
			TriangulatedData = null;

			TextureCoordIndexCount = 0;
			HasVertexColors = false;
			VertexColorData = null;

			Behavior = 0;

			Tess3D = null;

			TriangleFaces = new List<TriangleFace>();
		}

		/// <summary>
		/// Builds a face that covers the whole parent index buffer as a single triangle block. With
		/// 36 indices in pTess3D, TriangulatedData holds one entry of 12 and UsedEntitiesFlag marks
		/// only plain triangles.
		/// </summary>
		public PRCTessFace(PRCTess3D pTess3D)
			: base((uint)PRCType.PRC_TYPE_TESS_Face, false) {
			LineAttributeCount = 0;
			LineAttributes = null;

			WireDataStart = 0;
			WireSizeCount = 0;
			WireSizes = null;

			UsedEntitiesFlag = PRC_FACETESSDATA_Triangle;

			TriangulatedDataStart = 0;
			TriangulatedDataCount = 1;
			TriangulatedData = new uint[TriangulatedDataCount];
			TriangulatedData[0] = pTess3D.TriangulatedIndexCount / 3;

			TextureCoordIndexCount = 0;
			HasVertexColors = false;
			Behavior = 1;

			Tess3D = pTess3D;

			TriangleFaces = new List<TriangleFace>();
		}

		internal static PRCTessFace Read(PRCReader prcReader, PRCTess3D parentTess3D) {
			// The tag is consumed even when it does not match, and null is then returned without
			// reading further.
			if (prcReader.ReadUnsignedInteger(null) != (uint)PRCType.PRC_TYPE_TESS_Face) return null;

			prcReader.Indent("TessFace");
			PRCTessFace tessFace = new PRCTessFace();
			tessFace.Tess3D = parentTess3D;

			tessFace.LineAttributeCount = prcReader.ReadUnsignedInteger("LineAttributeCount");
			tessFace.LineAttributes = new int[tessFace.LineAttributeCount];
			for (int i = 0; i < tessFace.LineAttributeCount; i++) {
				tessFace.LineAttributes[i] = (int)(prcReader.ReadUnsignedInteger("LineAttributes[" + i + "]+1") - 1);
			}

			tessFace.WireDataStart = prcReader.ReadUnsignedInteger("WireStartIndex");
			tessFace.WireSizeCount = prcReader.ReadUnsignedInteger("WireSizeCount");
			tessFace.WireSizes = new uint[tessFace.WireSizeCount];
			for (int i = 0; i < tessFace.WireSizeCount; i++) {
				tessFace.WireSizes[i] = prcReader.ReadUnsignedInteger(null);
			}

			tessFace.UsedEntitiesFlag = prcReader.ReadUnsignedInteger("UsedEntitiesFlag");

			uint resultingTriangleCount = 0;

			// Queue up the used entities.
			Queue<uint> usedEntities = new Queue<uint>(16);
			// Bits 0 to 15 are enqueued from low to high. For a flag of 0x0202 the queue holds
			// 0x0002 then 0x0200, and TriangulatedData[0] and [1] belong to them in that order.
			for (int i = 0; i < 16; ++i) {
				if (((1 << i) & tessFace.UsedEntitiesFlag) > 0) {
					usedEntities.Enqueue((uint)(1 << i));
				}
			}

			tessFace.TriangulatedDataStart = prcReader.ReadUnsignedInteger("TriangulatedStartIndex");
			tessFace.TriangulatedDataCount = prcReader.ReadUnsignedInteger("TriangulatedDataCount");
			tessFace.TriangulatedData = new uint[tessFace.TriangulatedDataCount];
			for (int i = 0; i < tessFace.TriangulatedDataCount; i++) {
				tessFace.TriangulatedData[i] = prcReader.ReadUnsignedInteger("TriangulatedData[" + i + "]");
			}
			tessFace.TextureCoordIndexCount = prcReader.ReadUnsignedInteger("TextureCoordIndexCount");
			tessFace.HasVertexColors = prcReader.ReadBoolean("HasVertexColors");

			bool readSuccessfully = true;
			uint workingPosition = tessFace.TriangulatedDataStart; // index in triangulated indices

			// The triangulation data corresponds actually to several tesslation schemes.
			// These schemes are organized in the same order as the the usedEntities field.
			// That means there could be coding for segments, polylines, polyfaces, triangles, 
			// quads, triangle fans and triangle stripes in a same data set.
			// Current implementation expects only triangles, by the writer's default.
			for (int i = 0; i < tessFace.TriangulatedDataCount; ++i) {
				// Each TriangulatedData entry dequeues the next scheme, and entries beyond the
				// number of set bits are ignored. Schemes that build nothing here leave
				// workingPosition unchanged.
				if (usedEntities.Count > 0 && (tessFace.UsedEntitiesFlag & usedEntities.Peek()) > 0) {
					switch (usedEntities.Dequeue()) {
						case PRC_FACETESSDATA_Polyface:
						case PRC_FACETESSDATA_TriangleOneNormal:
						case PRC_FACETESSDATA_TriangleFan:
						case PRC_FACETESSDATA_TriangleStripe: {
								break;
							}
						case PRC_FACETESSDATA_Triangle: {
								// Counts corners, not triangles: 4 triangles add 12, and this
								// total later sizes the vertex colour read.
								resultingTriangleCount += tessFace.TriangulatedData[i] * 3;
								for (int j = 0; j < tessFace.TriangulatedData[i]; ++j) {
									TriangleFace tempFace = new TriangleFace();
									for (int k = 0; k < 3; ++k) {
										if (tessFace.HasVertexColors) {
											// Records the index buffer position of this corner's
											// first entry, taken before the position is advanced.
											tempFace.Corners[k].DiffuseIndex = workingPosition;
										}
										// Checks bounds before every read from the shared buffer.
										// On overrun the partial triangle is dropped, the block
										// stops, and readSuccessfully stays false for the rest of
										// Read.
										if (workingPosition > tessFace.Tess3D.TriangulatedIndexCount - 1) {
											readSuccessfully = false;
											break;
										}
										// When the parent stores normals, each corner uses two
										// entries, normal then position; otherwise it uses just
										// the position. Dividing by 3 turns a stored index such as
										// 9 into 3.
										if (!parentTess3D.MustCalculateNormals) tempFace.Corners[k].NormalIndex = tessFace.Tess3D.TriangulatedIndices[workingPosition++] / 3;
										if (workingPosition > tessFace.Tess3D.TriangulatedIndexCount - 1) {
											readSuccessfully = false;
											break;
										}
										tempFace.Corners[k].PositionIndex = tessFace.Tess3D.TriangulatedIndices[workingPosition++] / 3;
									}
									if (!readSuccessfully) break;
									tessFace.TriangleFaces.Add(tempFace);
								}
								break;
							}
						case PRC_FACETESSDATA_TriangleTextured: {
								resultingTriangleCount += tessFace.TriangulatedData[i] * 3;
								for (int j = 0; j < tessFace.TriangulatedData[i]; ++j) {
									TriangleFace tempFace = new TriangleFace();
									for (int k = 0; k < 3; ++k) {
										if (workingPosition > tessFace.Tess3D.TriangulatedIndexCount - 1) {
											readSuccessfully = false;
											break;
										}
										if (!parentTess3D.MustCalculateNormals) tempFace.Corners[k].NormalIndex = tessFace.Tess3D.TriangulatedIndices[workingPosition++] / 3;
										// Texture entries sit between normal and position,
										// TextureCoordIndexCount of them per corner, and are kept
										// without dividing by 3. With normals and two texture
										// entries, a corner spans four entries.
										for (int p = 0; p < tessFace.TextureCoordIndexCount; p++) {
											if (workingPosition > tessFace.Tess3D.TriangulatedIndexCount - 1) {
												readSuccessfully = false;
												break;
											}
											tempFace.Corners[k].TextureIndex[p] = tessFace.Tess3D.TriangulatedIndices[workingPosition++];
										}
										if (workingPosition > tessFace.Tess3D.TriangulatedIndexCount - 1) {
											readSuccessfully = false;
											break;
										}
										tempFace.Corners[k].PositionIndex = tessFace.Tess3D.TriangulatedIndices[workingPosition++] / 3;
									}
									if (!readSuccessfully) break;
									tessFace.TriangleFaces.Add(tempFace);
								}
								break;
							}
						case PRC_FACETESSDATA_PolyfaceOneNormalTextured:
						case PRC_FACETESSDATA_PolyfaceOneNormal:
						case PRC_FACETESSDATA_PolyfaceTextured:
						case PRC_FACETESSDATA_TriangleFanOneNormalTextured:
						case PRC_FACETESSDATA_TriangleFanTextured:
						case PRC_FACETESSDATA_TriangleStripeOneNormalTextured:
						case PRC_FACETESSDATA_TriangleStripeTextured: {
								break;
							}
						// Schemes with no case here, such as TriangleFanOneNormal, have already
						// been dequeued and are skipped.
						default: {
								continue;
							}
					}
				}
			}
			// A failed walk is only reported through the reader; the partly filled face is still
			// returned.
			if (!readSuccessfully) {
				prcReader.WriteString("messed up in tess face");
			}

			if (tessFace.HasVertexColors) {
				// Expects colour data for every triangle corner counted above, so for 4 triangles
				// a count of 12 is passed.
				tessFace.VertexColorData = PRCVertexColors.Read(prcReader, resultingTriangleCount);
			}

			if (tessFace.LineAttributeCount > 0) {
				tessFace.Behavior = prcReader.ReadUnsignedInteger("Behavior");
			}
			prcReader.Dedent("TessFace");
			return tessFace;
		}

		/// <summary>
		/// Emits fields in the same order Read consumes them. VertexColorData must be set when
		/// HasVertexColors is true, and LineAttributes and WireSizes must hold at least their
		/// counts.
		/// </summary>
		internal void Write(PRCWriter prcWriter) {
			prcWriter.WriteUnsignedInteger((uint)PRCType.PRC_TYPE_TESS_Face);

			prcWriter.WriteUnsignedInteger(LineAttributeCount);
			for (int i = 0; i < LineAttributeCount; ++i) {
				prcWriter.WriteUnsignedInteger((uint)(LineAttributes[i] + 1));
			}

			prcWriter.WriteUnsignedInteger(WireDataStart);
			prcWriter.WriteUnsignedInteger(WireSizeCount);
			for (int i = 0; i < WireSizeCount; ++i) {
				prcWriter.WriteUnsignedInteger(WireSizes[i]);
			}

			prcWriter.WriteUnsignedInteger(UsedEntitiesFlag);

			prcWriter.WriteUnsignedInteger(TriangulatedDataStart);

			prcWriter.WriteUnsignedInteger(TriangulatedDataCount);
			for (int i = 0; i < TriangulatedDataCount; ++i) {
				prcWriter.WriteUnsignedInteger(TriangulatedData[i]);
			}

			prcWriter.WriteUnsignedInteger(TextureCoordIndexCount);
			prcWriter.Write(HasVertexColors);

			if (HasVertexColors) {
				VertexColorData.Write(prcWriter);
			}

			if (LineAttributeCount > 0) {
				prcWriter.WriteUnsignedInteger(Behavior);
			}
		}

		/// <summary>
		/// Single-bit flags combined in UsedEntitiesFlag; their bit order fixes the order of the
		/// TriangulatedData entries.
		/// </summary>
		public const uint PRC_FACETESSDATA_Polyface = 0x0001;
		public const uint PRC_FACETESSDATA_Triangle = 0x0002;
		public const uint PRC_FACETESSDATA_TriangleFan = 0x0004;
		public const uint PRC_FACETESSDATA_TriangleStripe = 0x0008;
		public const uint PRC_FACETESSDATA_PolyfaceOneNormal = 0x0010;
		public const uint PRC_FACETESSDATA_TriangleOneNormal = 0x0020;
		public const uint PRC_FACETESSDATA_TriangleFanOneNormal = 0x0040;
		public const uint PRC_FACETESSDATA_TriangleStripeOneNormal = 0x0080;

		public const uint PRC_FACETESSDATA_PolyfaceTextured = 0x00000100;
		public const uint PRC_FACETESSDATA_TriangleTextured = 0x00000200;
		public const uint PRC_FACETESSDATA_TriangleFanTextured = 0x00000400;
		public const uint PRC_FACETESSDATA_TriangleStripeTextured = 0x00000800;
		public const uint PRC_FACETESSDATA_PolyfaceOneNormalTextured = 0x00001000;
		public const uint PRC_FACETESSDATA_TriangleOneNormalTextured = 0x00002000;
		public const uint PRC_FACETESSDATA_TriangleFanOneNormalTextured = 0x00004000;
		public const uint PRC_FACETESSDATA_TriangleStripeOneNormalTextured = 0x00008000;

		/// <summary>
		/// These share bit values with TriangleFanOneNormalTextured and
		/// TriangleStripeOneNormalTextured, so a value holding them cannot be read without knowing
		/// which field it came from.
		/// </summary>
		public const uint PRC_FACETESSDATA_WIRE_IsNotDrawn = 0x00004000;
		public const uint PRC_FACETESSDATA_WIRE_IsClosing = 0x00008000;
	}
}
