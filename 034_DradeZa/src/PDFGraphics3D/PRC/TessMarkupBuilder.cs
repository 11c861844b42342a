/*
 * Turns a tessellated PRC markup into a scene node tree by walking two arrays. CodeNumbers is read
 * as pairs of a flag word and a count, and Coordinates supplies the doubles each entity needs.
 * Matrix spans and sphere, cylinder and circle blocks recurse through ProcessNextEntity until
 * their closing code comes back, pushing a combined transform or a new NodeBuilder for that span.
 * Plain entities become line segments, and extra data adds triangles, colors, fonts and glyph text
 * to the NodeBuilder on top of the stack. BuildPart sets up the root builder and identity matrix
 * before the loop and builds the root node at the end.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using DradeZa.Util._3D;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DradeZa.PDFGraphics3D.PRC
{
	/// <summary>
	/// Builds a Part3D from a PRCTessMarkup.
	/// This class mostly has the logic for reading the data
	/// </summary>
	class TessMarkupBuilder
	{
		/// <summary>
		/// Bit 27 of a code word marks a matrix entity; together these masks split one uint into
		/// flag, type and integer parameter.
		/// </summary>
		public static uint IsMatrixMask = 0x08000000; //0000 1000 0000 ...
		public static uint IsExtraDataMask = 0x04000000;// 0000 0100 0000 ...
		/// <summary>
		/// The low 20 bits hold the integer parameter.
		/// </summary>
		public static uint IntegerMask = (uint)0xfffff; // 0000 0000 0000 1111 ...
		/// <summary>
		/// Bits 21 to 25 hold the extra data type, so 0x04400003 has the extra data flag, type 2
		/// and integer parameter 3.
		/// </summary>
		public static uint ExtraDataTypeMask = (uint)0x1F << 21; // 0000 0011 1110 0000 0000 0000 0000 0000

		/// <summary>
		/// Block entities push a NodeBuilder and their closing entity pops it; the bottom entry is
		/// the root that BuildPart builds.
		/// </summary>
		Stack<NodeBuilder> _nodeBuilders = new Stack<NodeBuilder>();
		/// <summary>
		/// Each entry is already combined with the one below it, so Peek gives the full transform
		/// for new points.
		/// </summary>
		Stack<BBMatrix44> _matrixStack = new Stack<BBMatrix44>();

		A3DRenderer _renderer;
		Annotation3D _annotation3D;
		PRCTessMarkup _markup;
		BBColor4 _currentColor;
		
		/// <summary>
		/// Cursors into CodeNumbers and Coordinates; every read advances them, so entities must be
		/// consumed strictly in stream order.
		/// </summary>
		int _codeIndex;
		int _coordIndex;

		/// <summary>
		/// Set by AddSetFont; while it is null, AddText entities draw nothing.
		/// </summary>
		PRCFontKeysSameFont _currentFont;

		private NodeBuilder CurrentNodeBuilder
		{
			get { return _nodeBuilders.Peek(); }
		}

		internal TessMarkupBuilder(A3DRenderer pRenderer, Annotation3D pAnnotation3D, PRCTessMarkup pMarkup)
		{
			_renderer = pRenderer;
			_annotation3D = pAnnotation3D;
			_markup = pMarkup;
		}

		internal static DradeZa.PDFGraphics3D.Scene.APart3D BuildTessMarkupPart(A3DRenderer pRenderer, Annotation3D pAnnotation3D, PRCTessMarkup pMarkup, string pParentName, BBMatrix44 pParentTransform, ModelVisible pVisibility)
		{
			TessMarkupBuilder builder = new TessMarkupBuilder(pRenderer, pAnnotation3D, pMarkup);
			return builder.BuildPart(pParentName, pParentTransform, pVisibility);
		}

		/// <summary>
		/// Resets color and cursors, then consumes entities until CodeNumbers runs out; nested
		/// matrices and blocks are consumed inside the recursive calls, so this loop sees only
		/// top-level entities.
		/// </summary>
		internal APart3D BuildPart(String pParentName, BBMatrix44 pParentTransform, ModelVisible pVisibility)
		{
			Part3DData data = new Part3DData(pParentName, pParentTransform, null);

			_currentColor = new BBColor4(0, 0, 0); // Sets it to black
			_codeIndex = 0;
			_coordIndex = 0;


			// The root builder and identity matrix must be in place before the first entity, since
			// entities peek both stacks.
			_nodeBuilders.Push(new NodeBuilder());
			_matrixStack.Push(BBMatrix44.Identity);

			while (_codeIndex < _markup.CodeNumbers.Length)
			{
				ProcessNextEntity(data);
			}

			string part3DName = pParentName;
			if (_markup.TessellationLabel != null)
			{
				part3DName = _markup.TessellationLabel;
			}

			// The builder on top here is the root only if every block opened in the stream was
			// closed.
			SceneNode parentNode = CurrentNodeBuilder.BuildNode(_renderer, part3DName);
			return new Part3DMarkup(_renderer.Scene, part3DName, parentNode);
		}

		/// <summary>
		/// Copies the 16 doubles in row order: indices 0 to 3 fill the first row, and 12 to 15 fill
		/// the last.
		/// </summary>
		private static BBMatrix44 GetMatrix(double[] doubles)
		{
			BBMatrix44 matrix = new BBMatrix44();
			matrix.M11 = doubles[0];
			matrix.M12 = doubles[1];
			matrix.M13 = doubles[2];
			matrix.M14 = doubles[3];

			matrix.M21 = doubles[4];
			matrix.M22 = doubles[5];
			matrix.M23 = doubles[6];
			matrix.M24 = doubles[7];

			matrix.M31 = doubles[8];
			matrix.M32 = doubles[9];
			matrix.M33 = doubles[10];
			matrix.M34 = doubles[11];

			matrix.M41 = doubles[12];
			matrix.M42 = doubles[13];
			matrix.M43 = doubles[14];
			matrix.M44 = doubles[15];

			return matrix;
		}

		private static void EnsureAvailable(int pIndex, int pLength, uint pCount)
		{
			// Widening to long keeps a large uint count or the subtraction from overflowing; for
			// index 10, length 12 and count 3, only 2 values remain, so it throws.
			if ((long)pCount > (long)pLength - pIndex)
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Reads one entity and returns its kind: IsMatrixMask for any matrix code, the extra data
		/// type for extra data, and 0 for a polyline. The recursive loops here and in ProcessBlock
		/// use this value to recognise their closing code.
		/// </summary>
		uint ProcessNextEntity(Part3DData pData)
		{
			// Matrix and block nesting recurse through here, so very deep nesting raises
			// InsufficientExecutionStackException instead of overflowing the stack.
			RuntimeHelpers.EnsureSufficientExecutionStack();
			uint code = _markup.CodeNumbers[_codeIndex++];
			uint integerParameter = code & TessMarkupBuilder.IntegerMask;
			// For polylines, blocks and extra data, this second word is the number of doubles the
			// entity takes from Coordinates.
			uint innerCodeCount = _markup.CodeNumbers[_codeIndex++];

			if ((code & TessMarkupBuilder.IsMatrixMask) > 0)
			{
				// A matrix code with a non-zero parameter or a count of 16 opens a span. Any other
				// matrix code carries no data and just returns IsMatrixMask, which is the closing
				// code that ends an open span's loop.
				if(integerParameter > 0 || innerCodeCount == 16)
				{
					double[] matrixDoubles = new double[16];
					for (int i = 0; i < 16; i++)
					{
						matrixDoubles[i] = _markup.Coordinates[_coordIndex++];
					}
					BBMatrix44 matrix = GetMatrix(matrixDoubles);
					// The new matrix goes on the left of the current top, the same order AddText
					// uses for its scale, offset and stack matrix.
					matrix = matrix * _matrixStack.Peek();
					_matrixStack.Push(matrix);
					
					uint stopCode;
					do
					{
						stopCode = ProcessNextEntity(pData);
						// pop the matrix at the end of the stream of data that this matrix applies to
					} while (stopCode != TessMarkupBuilder.IsMatrixMask);
					// Popped only after the closing code, so every entity in the span, including
					// nested blocks, sees this transform.
					_matrixStack.Pop();
				}
				return TessMarkupBuilder.IsMatrixMask;
			}
			else if ((code & TessMarkupBuilder.IsExtraDataMask) > 0)
			{
				uint extraDataType = (code & ExtraDataTypeMask) >> 21;

				ExtraDataType edt = (ExtraDataType)extraDataType;
				if (IsBlockType(edt))
				{
					// The integer parameter is passed as the block's inner code count, and the
					// second word as its double count.
					ProcessBlock(extraDataType, integerParameter, innerCodeCount, pData);
				}
				else
				{
					ProcessExtraData(edt, integerParameter, innerCodeCount, pData);
				}
				// Returning the type lets an open block's loop in ProcessBlock stop at the closing
				// entity of the same type.
				return extraDataType;
			}
			else
			{
				// The count must be a multiple of 3, since each pass of the loop below takes three
				// values.
				EnsureAvailable(_coordIndex, _markup.Coordinates.Length, innerCodeCount);
				double[] doubles = new double[innerCodeCount];
				for (int i = 0; i < innerCodeCount; i++)
				{
					doubles[i] = _markup.Coordinates[_coordIndex++];
				}
				
				PositionColored lastDrawn = new PositionColored();

				int doubleIndex = 0;
				while (doubleIndex < innerCodeCount)
				{
					// Repeats each inner point to make separate segments: for points A, B and C
					// this adds A, B, B, C, so the pairs are A-B and B-C.
					if (doubleIndex >= 6) // we have at least 2 points, draw one more
					{
						CurrentNodeBuilder.AddLinePoint(lastDrawn);
					}

					BBMatrix44 transform = _matrixStack.Peek();
					BBVector3 point = new BBVector3(doubles[doubleIndex++], doubles[doubleIndex++], doubles[doubleIndex++]);
					// Points are stored already transformed, in whatever color is current at this
					// moment.
					point = BBVector3.TransformCoordinate(point, ref transform);

					PositionColored currentPoint = new PositionColored(point, _currentColor);
					CurrentNodeBuilder.AddLinePoint(currentPoint);
					lastDrawn = currentPoint;
				}
				return 0;
			}
		}

		private bool IsBlockType(ExtraDataType edt)
		{
			switch (edt)
			{
			case ExtraDataType.AddSphere:
			case ExtraDataType.AddCylinder:
			case ExtraDataType.AddCircle:
				return true;
			}
			return false;
        }

		/// <summary>
		/// Handles both the opening and the closing entity of a sphere, cylinder or circle block,
		/// telling them apart by whether either count is non-zero.
		/// </summary>
		void ProcessBlock(uint pBlockType, uint pInnerCodeCount, uint pDoubleCount, Part3DData pData)
		{
			ExtraDataType edt = (ExtraDataType)pBlockType;
			switch (edt)
			{
			case ExtraDataType.AddSphere:
			case ExtraDataType.AddCylinder:
			case ExtraDataType.AddCircle:
				if (pInnerCodeCount > 0 || pDoubleCount > 0)
				{
					// all these blocks are only made up of doubles
					double x = _markup.Coordinates[_coordIndex++];
					double y = _markup.Coordinates[_coordIndex++];
					double z = _markup.Coordinates[_coordIndex++];
					BBVector3 origin = new BBVector3(x, y, z);

					// The new builder collects everything up to the closing entity; its origin
					// later becomes the node's translation and special-mode anchor.
					NodeBuilder nodeBuilder = new NodeBuilder(edt, origin);
					_nodeBuilders.Push(nodeBuilder);
                }
				else
				{
					// we are done with blocks, encountering something that is outside of a block
					SceneNode blockNode = _nodeBuilders.Pop().BuildNode(_renderer, "doesnt matter");
					CurrentNodeBuilder.AddNode(blockNode);
				}
				break;
			}

			// process all the inner codes
			if (pInnerCodeCount > 0)
			{
				// With a non-zero inner count, the contents are read here until an entity of the
				// same block type returns, that is, the closing entity that popped the builder
				// above. With zero, the block stays open and the caller's loop fills it.
				uint stopType;
				do
				{
					stopType = ProcessNextEntity(pData);
				}
				while (stopType != pBlockType);
			}
		}

		/// <summary>
		/// Checks that both counts fit in what remains of their streams, then copies the values out
		/// and advances both cursors.
		/// </summary>
		void ReadExtraData(uint pInnerCodeCount, uint pDoubleCount, out uint[] pInnerCodes, out double[] pDoubles)
		{
			EnsureAvailable(_codeIndex, _markup.CodeNumbers.Length, pInnerCodeCount);
			EnsureAvailable(_coordIndex, _markup.Coordinates.Length, pDoubleCount);
			pInnerCodes = new uint[pInnerCodeCount];
			for (int i = 0; i < pInnerCodeCount; i++)
			{
				pInnerCodes[i] = _markup.CodeNumbers[_codeIndex++];
			}

			pDoubles = new double[pDoubleCount];
			for (int i = 0; i < pDoubleCount; i++)
			{
				pDoubles[i] = _markup.Coordinates[_coordIndex++];
			}
		}

		/// <summary>
		/// Reads the entity's codes and doubles before the switch, so each case works on local
		/// arrays and both cursors are already past this entity.
		/// </summary>
		void ProcessExtraData(ExtraDataType pExtraDataType, uint pInnerCodeCount, uint pDoublesCount, Part3DData pData)
		{
			uint[] innerCodes;
			double[] doubles;
			ReadExtraData(pInnerCodeCount, pDoublesCount, out innerCodes, out doubles);
			switch(pExtraDataType)
			{
			case ExtraDataType.AddBSplineCurve:
				throw new NotSupportedException();
			case ExtraDataType.AddNURBSCurve:
				throw new NotSupportedException();

			case ExtraDataType.AddTriangle:
				{
					// Adds one shader per entity in the current color, and every triangle from
					// this entity refers to its index.
					uint index = CurrentNodeBuilder.AddShader(_currentColor);
					var matrix = _matrixStack.Peek();
					// Nine doubles make a triangle and any remainder is ignored, so 20 doubles
					// give 2 triangles.
					int tripletCount = doubles.Length / 9;
					int doubleIndex = 0;
					for (int i = 0; i < tripletCount; ++i)
					{
						List<uint> indices = new List<uint>(3);
						for (int j = 0; j < 3; j++)
						{
							double x = doubles[doubleIndex++];
							double y = doubles[doubleIndex++];
							double z = doubles[doubleIndex++];
							BBVector3 point = new BBVector3(x, y, z);
							point = BBVector3.TransformCoordinate(point, ref matrix);
							// Each corner is added as a new point, with no sharing between
							// triangles.
							uint pointIndex = CurrentNodeBuilder.AddTrianglePoint(point);
							indices.Add(pointIndex);
						}
						CurrentNodeBuilder.AddTriangle(indices[0], indices[1], indices[2], index);
					}
					break;
				}

			case ExtraDataType.AddQuad:
				throw new NotSupportedException();
			case ExtraDataType.AddPolyPolyLine:
				throw new NotSupportedException();

			case ExtraDataType.AddSetPolyLineColor:
				throw new NotSupportedException();
			case ExtraDataType.AddSetPolyLineIndexColor:
				throw new NotSupportedException();
            case ExtraDataType.AddSetPolyLineRGBAColor:
                {
                    // The first inner code indexes the global color table; an index past its end
                    // gives the color (1, 0, 1).
                    uint index = innerCodes[0];

                    if (index < _markup.FileStructure.FileStructureGlobals.GlobalData.Colors.Count)
                    {
                        var color = _markup.FileStructure.FileStructureGlobals.GlobalData.Colors[(int)index];
                        // Only red, green and blue are taken from the stored color.
                        _currentColor = new BBColor4(color.Red, color.Green, color.Blue);
                    }
                    else
                    {
                        _currentColor = new BBColor4(1, 0, 1);
                    }
                    
                    break;
                }

			case ExtraDataType.AddSetFont:
				{
                    // This code gets pushed in the binary as index +1.
					uint index = innerCodes[0] - 1u;

					// A stored 0 wraps to uint.MaxValue after the subtraction and fails the bounds
					// check, so, like any index past the table, it leaves the current font
					// unchanged.
					var fonts = _markup.FileStructure.FileStructureGlobals.GlobalData.MarkupSerializationHelper.Font_key_of_font;
					if (index < fonts.Length)
					{
						var fontKey = fonts[index];
						_currentFont = fontKey;
					}

					break;
				}


            case ExtraDataType.AddText:
                {
                    // The first inner code indexes TextStrings.
                    uint stringIndex = innerCodes[0];
                    string text = _markup.TextStrings[(int)stringIndex];
                    double x = doubles[0];
                    double y = doubles[1];

                    if (_currentFont != null)
                    {
                        // Only the first attribute and size entries of the font key are used.
                        bool italic = _currentFont.FontAttributes[0].HasFlag(PRCFontKeysSameFont.FontAttributeEnum.Italic);
                        bool bold = _currentFont.FontAttributes[0].HasFlag(PRCFontKeysSameFont.FontAttributeEnum.Bold);
                        uint size = _currentFont.FontSizes[0];
                        string family = _currentFont.FontName;

                        IFontCache fontCache = Dependencies.PDFFactory.Worker.GetFontCache();
                        // Falls back to an Arial system font when the family has no match.
                        Fonts.Cache.FontItem.SystemFontItem fontItem = fontCache.MatchSystemFont(italic, bold, family) ?? fontCache.MatchSystemFont(italic, bold, "Arial");
                        var ttFont = fontItem.TTFont;

                        uint index = CurrentNodeBuilder.AddShader(_currentColor);
                        var glyphBuilder = new TriangulatedGlyphBuilder();

                        // Running advance in unscaled units; with size 10 and a first glyph width
                        // of 0.5, the second glyph starts 5 units along x.
                        float xOffset = 0;
                        foreach (var c in text)
                        {
                            int encodedCharacter = fontItem.EncodeUnicode(c);
                            var glyphs = ttFont.GetGlyf(glyphBuilder, encodedCharacter, false, 0, false) as TriangulatedGlyph;
                            if (glyphs != null && glyphs.HasTriangles)
                            {
                                var pointMatrix = _matrixStack.Peek();
                                // Each glyph is scaled by the font size, moved along x by the
                                // scaled advance, then placed by the current stack matrix.
                                var transform = BBMatrix44.Scaling(size, size, size) * BBMatrix44.Translation(xOffset *size, 0, 0) * pointMatrix;

                                var points = glyphs.Points.Select(v => BBVector3.TransformCoordinate(new BBVector3(v.X, v.Y, 0), ref transform)).ToList();

                                CurrentNodeBuilder.AddTriangles(points, glyphs.Indices, index);
                            }
                            // The advance grows for every character, even when the glyph produced
                            // no triangles.
                            xOffset += ttFont.GetWidth(encodedCharacter);
                        }
                    }

                    break;
                }


            case ExtraDataType.AddStrokeStyle:
				throw new NotSupportedException();

			case ExtraDataType.AddFillColor:
				throw new NotSupportedException();
			case ExtraDataType.AddFillTexture:
				throw new NotSupportedException();


			case ExtraDataType.AddNURBSSurface:
				throw new NotSupportedException();
			case ExtraDataType.AddAttribute:
				throw new NotSupportedException();


			// block types, should have been handled before
			case ExtraDataType.AddCircle:
			// ProcessNextEntity routes block types to ProcessBlock, so reaching them here, like
			// reaching any unknown type, raises an error.
			case ExtraDataType.AddCylinder:
			case ExtraDataType.AddSphere:
			default:
				throw new Exception("bad extra data type");
			}
		}

		/// <summary>
		/// Collects triangles, line points and child nodes for one level of the tree: either the
		/// root or a single sphere, cylinder or circle block.
		/// </summary>
		class NodeBuilder
		{
			/// <summary>
			/// Null for the root; a block type gives the built node a special mode.
			/// </summary>
			private ExtraDataType? _mode;

			private List<BBVector3> _trianglePoints = new List<BBVector3>();
			private List<uint> _triangleIndices = new List<uint>();
			private List<Shader3D> _triangleShaders = new List<Shader3D>();
			/// <summary>
			/// Holds one shader index per triangle, matching each group of three entries in
			/// _triangleIndices.
			/// </summary>
			private List<uint> _triangleFaceAttributes = new List<uint>();

			/// <summary>
			/// Read in pairs as separate segments.
			/// </summary>
			private List<PositionColored> _linePoints = new List<PositionColored>();

			private List<SceneNode> _subNodes = new List<SceneNode>();
			private BBVector3 _modeOrigin = BBVector3.Zero;

			public NodeBuilder()
			{
				_mode = null;
			}

			public NodeBuilder(ExtraDataType extraDataType, BBVector3 origin)
			{
				_mode = extraDataType;
				_modeOrigin = origin;
			}

			public void AddLinePoint(PositionColored point)
			{
				_linePoints.Add(point);
			}

			public uint AddShader(BBColor4 color)
			{
				// A new shader is appended on every call, so the returned index is the count
				// before adding.
				int index = _triangleShaders.Count;
				_triangleShaders.Add(new Shader3D(new Material3D() { Ambient = color, Diffuse = color }));
				return (uint)index;
			}

			public uint AddTrianglePoint(BBVector3 point)
			{
				int index = _trianglePoints.Count;
				_trianglePoints.Add(point);
				return (uint)index;
			}

			public void AddTriangle(uint a, uint b, uint c, uint shaderIndex)
			{
				_triangleIndices.Add(a);
				_triangleIndices.Add(b);
				_triangleIndices.Add(c);
				_triangleFaceAttributes.Add(shaderIndex);
			}

			public void AddTriangles(List<BBVector3> points, List<int> indices, uint shaderIndex)
			{
				// Glyph indices start at 0, so they are offset by the points already stored: with
				// 10 points present, index 2 becomes 12.
				var baseIndex = _trianglePoints.Count;
				_triangleIndices.AddRange(indices.Select(i => (uint)(baseIndex + i)));
				_trianglePoints.AddRange(points);

				// Adds one face attribute for every three indices.
				for (var i = 0; i < indices.Count / 3; ++i)
				{
					_triangleFaceAttributes.Add(shaderIndex);
				}
			}

			/// <summary>
			/// Appends the mesh and line children to _subNodes, so a second call on the same
			/// builder would add them again.
			/// </summary>
			public SceneNode BuildNode(A3DRenderer renderer, string name)
			{
				// For the root the origin is zero, so this is an identity translation.
				var nodeTransform = BBMatrix44.Translation(_modeOrigin);

				if (_trianglePoints.Any())
				{
					// Normals are passed as an empty list.
					A3DMesh a3dMesh = renderer.Factory.CreateMeshPN(_trianglePoints, new List<BBVector3>(), _triangleIndices.ToArray(), _triangleFaceAttributes.ToArray());
					Part3DMesh part3DMesh = new Part3DMesh(renderer.Scene, name + "mesh", a3dMesh, ModelVisible.FrontAndBack, _triangleShaders);
					_subNodes.Add(part3DMesh.CreateParentNode(name + "mesh", nodeTransform));
				}

				if (_linePoints.Any())
				{
					Part3DLines line = new Part3DLines(renderer, name + "lines", _linePoints.ToArray());
					_subNodes.Add(line.CreateParentNode(name + "lines", nodeTransform));
				}

				SceneNode node = new SceneNode(renderer.Scene, name, nodeTransform, _subNodes);
				if (_mode.HasValue)
				{
                    SpecialMode specialMode = SpecialMode.None;
					// Only the three block types ever create a NodeBuilder with a mode, so the
					// None default is not reached from the shown callers.
					switch (_mode.Value)
					{
					case ExtraDataType.AddCylinder:
						specialMode = SpecialMode.FixedToCameraFixedSize;
						break;
					case ExtraDataType.AddCircle:
						specialMode = SpecialMode.FixedToCamera;
						break;
					case ExtraDataType.AddSphere:
						specialMode = SpecialMode.FixedSize;
						break;
					}

					node.SetSpecialMode(specialMode, _modeOrigin);
				}

				return node;
			}

			public void AddNode(SceneNode node)
			{
				_subNodes.Add(node);
			}
		}

		/// <summary>
		/// Reads points from the coordinate stream with its own cursor, separate from the
		/// builder's.
		/// </summary>
		class MarkupStreamReader
		{
			private PRCTessMarkup _markup;
			private int _coordIndex;

			bool _isInFrameViewMode;

			public MarkupStreamReader(PRCTessMarkup markup)
			{
				_markup = markup;
			}

			public BBVector3 ReadPoint()
			{
				double x = _markup.Coordinates[_coordIndex++];
				double y = _markup.Coordinates[_coordIndex++];
				// In frame view mode a point takes two doubles and z is 0; otherwise it takes
				// three.
				double z = _isInFrameViewMode ? 0 : _markup.Coordinates[_coordIndex++];

				return new BBVector3(x, y, z);
			}
		}
	}
}
