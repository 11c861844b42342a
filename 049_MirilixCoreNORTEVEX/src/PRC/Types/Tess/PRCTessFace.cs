/*
 * Decodes the per-face part of a PRC 3D tessellation. The face header holds line attributes, wire
 * sizes, a bit set of used entity kinds and a triangulated-data array, and Read walks that array
 * group by group against the shared index array of the owning PRCTess3D to build TriangleFace
 * lists. The used-entity bits are taken lowest first, each claiming the next TriangulatedData
 * entry as its group head, while one running index advances through Tess3D.TriangulatedIndices
 * from TriangulatedDataStart. Fans, strips, plain triangles and textured triangles are expanded
 * into triangles, and other kinds are skipped. Write re-emits the header fields but not the
 * derived triangles.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.SharedUtilities;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
	public class PRCTessFace : PRCDataType
	{
		/** Face uses polyface. */
		public const uint PRC_FACETESSDATA_Polyface = 1;
		/** Face uses triangles. */
		public const uint PRC_FACETESSDATA_Triangle = 2;
		/** Face uses triangles fan. */
		public const uint PRC_FACETESSDATA_TriangleFan = 4;
		/** Face uses triangles stripe. */
		public const uint PRC_FACETESSDATA_TriangleStripe = 8;

		/** Face uses Polyface with 1 normal per face. */
		public const uint PRC_FACETESSDATA_PolyfaceOneNormal = 0x0010;
		/** Face uses Triangles with 1 normal per face. */
		public const uint PRC_FACETESSDATA_TriangleOneNormal = 0x0020;
		/** Face uses triangle fan with 1 normal per face. */
		public const uint PRC_FACETESSDATA_TriangleFanOneNormal = 0x0040;
		/** Face uses triangle stripe with 1 normal per face. */
		public const uint PRC_FACETESSDATA_TriangleStripeOneNormal = 0x0080;

		/** Face uses textured polyface. */
		public const uint PRC_FACETESSDATA_PolyfaceTextured = 0x0100;
		/** Face uses textured triangles. */
		public const uint PRC_FACETESSDATA_TriangleTextured = 0x0200;
		/** Face uses textured triangle fan. */
		public const uint PRC_FACETESSDATA_TriangleFanTextured = 0x0400;
		/** Face uses textured triangles stripe. */
		public const uint PRC_FACETESSDATA_TriangleStripeTextured = 0x0800;

		/** Face uses textured polyface with 1 normal per face. */
		public const uint PRC_FACETESSDATA_PolyfaceOneNormalTextured = 0x1000;
		/** Face uses textured triangles with 1 normal per face. */
		public const uint PRC_FACETESSDATA_TriangleOneNormalTextured = 0x2000;
		/** Face uses textured triangle fan with 1 normal per face. */
		public const uint PRC_FACETESSDATA_TriangleFanOneNormalTextured = 0x4000;
		/** Face uses textured triangle stripe with 1 normal per face. */
		public const uint PRC_FACETESSDATA_TriangleStripeOneNormalTextured = 0x8000;

		// used during wire triangulation
		public const uint PRC_FACETESSDATA_WIRE_IsNotDrawn = 0x4000;
		public const uint PRC_FACETESSDATA_WIRE_IsClosing = 0x8000;

		/// <summary>
		/// Attribute index for each line. Indices are stored on disk as index + 1 and kept here
		/// with 1 subtracted.
		/// </summary>
		public uint LineAttributeCount { get; private set; }
		public int[] LineAttributes { get; private set; }

		/// <summary>
		/// The wire section is read and written verbatim; Read builds no geometry from it.
		/// </summary>
		public uint WireDataStart { get; private set; }
		public uint WireSizeCount { get; private set; }
		public uint[] WireSizes { get; private set; }

		/// <summary>
		/// Bit set of the PRC_FACETESSDATA_* kinds present in this face. Read processes the set
		/// bits from lowest to highest, one per group in TriangulatedData.
		/// </summary>
		public uint UsedEntitiesFlag { get; private set; }

		/// <summary>
		/// Start position of this face inside Tess3D.TriangulatedIndices, plus the group array that
		/// says how many primitives each used kind contributes.
		/// </summary>
		public uint TriangulatedDataStart { get; private set; }
		public uint TriangulatedDataCount { get; private set; }
		public uint[] TriangulatedData { get; private set; }

		public uint TextureCoordIndexCount { get; private set; }

		/**
    * Specify whether the PRCTessFace has (1) or not (0) diffuse RGBA colors by vertex.
    */
		public bool HasVertexColors { get; private set; }
		/**
    * Data structure for the handling of the diffuse RGBA colors by vertex.
    * See {@link PRCVertexColors} data structure.
    */
		public PRCVertexColors VertexColorData { get; private set; }

		/// <summary>
		/// Read and written only when LineAttributeCount is non-zero.
		/// </summary>
		public uint Behavior { get; private set; }

		public int AttributeIndex;

		/**
    * The 3d tessellation containing the vertex data used by this face
    */
		public PRCTess3D Tess3D { get; private set; }

		/**
    * List of triangle faces by which this entity is tessellated
    */
		public List<TriangleFace> TriangleFaces { get; private set; }

		/// <summary>
		/// Empty face for Read to populate; 174 is the code that Read checks and Write emits first.
		/// </summary>
		public PRCTessFace() : base(174, false) {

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
		/// Wraps a whole PRCTess3D as one plain-triangle group starting at index 0, with a triangle
		/// count of TriangulatedIndexCount / 3; for 36 indices that is 12 triangles. This
		/// constructor does not populate TriangleFaces.
		/// </summary>
		public PRCTessFace(PRCTess3D pTess3D) : base(174, false) {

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

		/// <summary>
		/// Static, so every call to Read overwrites it with the index position where that face
		/// stopped.
		/// </summary>
		private static uint lastTriangulatedIndexIndex;

		/// <summary>
		/// Returns null when the leading code is not 174. On inconsistent counts the decoder sets
		/// sane to false, logs a message through the reader and still returns the face with the
		/// triangles built so far.
		/// </summary>
		internal static new PRCTessFace Read(PRCReader prcReader, PRCTess3D pTess3D) {
			if (prcReader.ReadUnsignedInteger() != 174) {
				return null;
			}
			prcReader.Indent("TessFace");
			PRCTessFace tessface = new PRCTessFace();
			tessface.Tess3D = pTess3D;
			tessface.LineAttributeCount = prcReader.ReadUnsignedInteger("LineAttributeCount");
			tessface.LineAttributes = new int[tessface.LineAttributeCount];
			for (int i = 0; i < tessface.LineAttributeCount; i++) {
				// The stored value is index + 1, so a stored 0 becomes -1 and a stored 5 becomes
				// 4.
				tessface.LineAttributes[i] = (int)prcReader.ReadUnsignedInteger("LineAttributes[" + i + "]+1") - 1;
			}
			tessface.WireDataStart = prcReader.ReadUnsignedInteger("WireStartIndex");
			tessface.WireSizeCount = prcReader.ReadUnsignedInteger("WireSizeCount");
			tessface.WireSizes = new uint[tessface.WireSizeCount];
			for (int i = 0; i < tessface.WireSizeCount; i++) {
				tessface.WireSizes[i] = prcReader.ReadUnsignedInteger();
			}
			tessface.UsedEntitiesFlag = prcReader.ReadUnsignedInteger("UsedEntitiesFlag");

			// Running count of per-corner diffuse colors; its final value tells
			// PRCVertexColors.Read how many entries to read.
			uint diffuseIndex = 0;
			// Queues the set bits among the low 16 bits of UsedEntitiesFlag in ascending order.
			// For example, flag 0x0206 queues 2, 4 and then 0x0200, which are triangles, fans and
			// textured triangles.
			Queue<uint> availableUsedEntities = new Queue<uint>(16);
			for (int i = 0; i < 16; i++) {
				if (((1 << i) & tessface.UsedEntitiesFlag) > 0) {
					availableUsedEntities.Enqueue((uint)(1 << i));
				}
			}

			tessface.TriangulatedDataStart = prcReader.ReadUnsignedInteger("TriangulatedStartIndex");
			tessface.TriangulatedDataCount = prcReader.ReadUnsignedInteger("TriangulatedDataCount");
			tessface.TriangulatedData = new uint[tessface.TriangulatedDataCount];
			for (int i = 0; i < tessface.TriangulatedDataCount; i++) {
				tessface.TriangulatedData[i] = prcReader.ReadUnsignedInteger("TriangulatedData[" + i + "]");
			}

			tessface.TextureCoordIndexCount = prcReader.ReadUnsignedInteger("TextureCoordIndexCount");
			tessface.HasVertexColors = prcReader.ReadBoolean("HasVertexColors");
			bool sane = true;
			// A single cursor into Tess3D.TriangulatedIndices is shared by all groups, so the
			// groups consume index data in the order of their flag bits.
			uint index = tessface.TriangulatedDataStart;
			// Each iteration takes the next flag for the group whose head is TriangulatedData[i].
			// The loop ends at the end of the array or when the flags run out, and any remaining
			// entries are left unread.
			for (int i = 0; i < tessface.TriangulatedDataCount && availableUsedEntities.Any(); i++) {
				if ((tessface.UsedEntitiesFlag & availableUsedEntities.Peek()) > 0) {
					uint entityFlag = availableUsedEntities.Dequeue();
					switch (entityFlag) {
						// Fan group: the head is the number of fans, and each fan is followed by
						// its vertex count. The ++i consumes those counts, so i ends on the last
						// one.
						case PRC_FACETESSDATA_TriangleFan:
							{
								// Do Fans
								uint count = tessface.TriangulatedData[i];
								for (int j = 0; j < count; j++) {
									if (i + 1 >= tessface.TriangulatedDataCount) {
										sane = false;
										break;
									}
									uint inner = tessface.TriangulatedData[++i];
									List<TriangleCorner> corners = new List<TriangleCorner>();

									// Each corner reads a normal index (unless normals are
									// computed) and then a position index; the stored values are
									// divided by 3, so 9 becomes 3.
									for (int k = 0; k < inner; k++) {
										TriangleCorner currentCorner = new TriangleCorner();

										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										if (!pTess3D.MustCalculateNormals) {
											currentCorner.NormalIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
										}
										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										currentCorner.PositionIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
										if (tessface.HasVertexColors) {
											currentCorner.DiffuseIndex = diffuseIndex++;
										}

										corners.Add(currentCorner);
										// Each corner after the second closes a triangle with the
										// first corner and the previous one, so 5 corners give
										// (0,1,2), (0,2,3) and (0,3,4).
										if (corners.Count >= 3) {
											TriangleFace triangle = new TriangleFace();
											triangle.Corners = new[]{corners[0], corners[corners.Count - 2], corners[corners.Count - 1]};
											tessface.TriangleFaces.Add(triangle);
										}
									}

									if (!sane) {
										break;
									}
								}
								break;
							}
						// Strip group: it uses the same layout as fans, a head count followed by
						// one vertex count per strip.
						case PRC_FACETESSDATA_TriangleStripe:
							{
								// Do Stripes
								uint count = tessface.TriangulatedData[i];
								for (int j = 0; j < count; j++) {
									if (i + 1 >= tessface.TriangulatedDataCount) {
										sane = false;
										break;
									}
									uint inner = tessface.TriangulatedData[++i];
									Queue<TriangleCorner> corners = new Queue<TriangleCorner>();

									for (int k = 0; k < inner; k++) {
										TriangleCorner currentCorner = new TriangleCorner();

										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										if (!pTess3D.MustCalculateNormals) {
											currentCorner.NormalIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
										}
										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										currentCorner.PositionIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
										if (tessface.HasVertexColors) {
											currentCorner.DiffuseIndex = diffuseIndex++;
										}

										corners.Enqueue(currentCorner);
										// A sliding window of three corners: each new corner after
										// the second emits a triangle and keeps the last two. On
										// odd k the first two corners are swapped to keep the
										// winding consistent, so corners 0 to 4 give (0,1,2),
										// (2,1,3) and (2,3,4).
										if (corners.Count == 3) {
											TriangleCorner a = corners.Dequeue();
											TriangleCorner b = corners.Dequeue();
											TriangleCorner c = corners.Dequeue();

											TriangleFace triangle = new TriangleFace();

											if (k % 2 == 0) {
												triangle.Corners = new[]{a, b, c};
											} else {
												triangle.Corners = new[]{b, a, c};
											}

											corners.Enqueue(b);
											corners.Enqueue(c);
											tessface.TriangleFaces.Add(triangle);
										}
									}

									if (!sane) {
										break;
									}
								}
								break;
							}
						// Plain triangles: the head is the triangle count, and each triangle takes
						// three corners with no further count entries.
						case PRC_FACETESSDATA_Triangle:
							{
								// Do Triangles
								uint count = tessface.TriangulatedData[i];
								for (int j = 0; j < count; j++) {
									TriangleFace triangle = new TriangleFace();

									for (int k = 0; k < 3; k++) {
										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										if (!pTess3D.MustCalculateNormals) {
											triangle.Corners[k].NormalIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
										}
										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										triangle.Corners[k].PositionIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
										if (tessface.HasVertexColors) {
											triangle.Corners[k].DiffuseIndex = diffuseIndex++;
										}
									}
									// A triangle cut short by running out of indices is dropped
									// rather than added.
									if (!sane) {
										break;
									}
									tessface.TriangleFaces.Add(triangle);
								}
								break;
							}
						// For each corner the layout is a normal index, then
						// TextureCoordIndexCount texture indices kept undivided, then the position
						// index.
						case PRC_FACETESSDATA_TriangleTextured:
							{
								// The diffuse counter advances by three per triangle up front, and
								// no corner gets a DiffuseIndex in this group; for example, 4
								// triangles add 12.
								diffuseIndex += tessface.TriangulatedData[i] * 3;
								for (int j = 0; j < tessface.TriangulatedData[i]; j++) {
									TriangleFace triangle = new TriangleFace();

									for (int k = 0; k < 3; k++) {
										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										if (!pTess3D.MustCalculateNormals) {
											triangle.Corners[k].NormalIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
										}
										for (int l = 0; l < tessface.TextureCoordIndexCount; ++l) {
											if (index >= tessface.Tess3D.TriangulatedIndexCount) {
												sane = false;
												break;
											}
											triangle.Corners[k].TextureIndex[l] = tessface.Tess3D.TriangulatedIndices[index++];
										}
										if (index >= tessface.Tess3D.TriangulatedIndexCount) {
											sane = false;
											break;
										}
										triangle.Corners[k].PositionIndex = tessface.Tess3D.TriangulatedIndices[index++] / 3;
									}
									if (!sane) {
										break;
									}
									tessface.TriangleFaces.Add(triangle);
								}
								break;
							}
						// Kinds without a decoder, such as polyface and the one-normal variants,
						// use up their flag but read no indices, and the loop moves on to the next
						// entry.
						default:
							continue;
					}
				}
			}
			if (!sane) {
				prcReader.WriteString("messed up in tess face");
			}
			lastTriangulatedIndexIndex = index;

			if (tessface.HasVertexColors) {
				// Color data follows only when HasVertexColors is set, and the count passed is the
				// number of diffuse slots tallied above.
				tessface.VertexColorData = PRCVertexColors.Read(prcReader, diffuseIndex);
			}

			if (tessface.LineAttributeCount > 0) {
				tessface.Behavior = prcReader.ReadUnsignedInteger("Behavior");
			}
			prcReader.Dedent("TessFace");
			return tessface;
		}
		/// <summary>
		/// Writes the fields in the same order that Read consumes them, adding 1 back to each line
		/// attribute. TriangleFaces is derived data and is not written, and VertexColorData must be
		/// set whenever HasVertexColors is true.
		/// </summary>
		internal void Write(PRCWriter pWriter) {
			pWriter.WriteUnsignedInteger(174);
			pWriter.WriteUnsignedInteger(LineAttributeCount);
			for (int i = 0; i < LineAttributeCount; i++) {
				pWriter.WriteUnsignedInteger((uint)(LineAttributes[i] + 1));
			}
			pWriter.WriteUnsignedInteger(WireDataStart);
			pWriter.WriteUnsignedInteger(WireSizeCount);
			for (int i = 0; i < WireSizeCount; i++) {
				pWriter.WriteUnsignedInteger(WireSizes[i]);
			}

			pWriter.WriteUnsignedInteger(UsedEntitiesFlag);

			pWriter.WriteUnsignedInteger(TriangulatedDataStart);
			pWriter.WriteUnsignedInteger(TriangulatedDataCount);
			for (int i = 0; i < TriangulatedDataCount; i++) {
				pWriter.WriteUnsignedInteger(TriangulatedData[i]);
			}

			pWriter.WriteUnsignedInteger(TextureCoordIndexCount);
			pWriter.WriteBoolean(HasVertexColors);
			if (HasVertexColors) {
				VertexColorData.Write(pWriter);
			}
			if (LineAttributeCount > 0) {
				pWriter.WriteUnsignedInteger(Behavior);
			}
		}
	}
}
