/*
 * Turns a PRC markup tessellation, a stream of code numbers paired with a stream of coordinate
 * doubles, into a group of colored line parts. Build resets two read cursors and repeatedly calls
 * ReadCommand, which consumes a code number and a count and dispatches on its bit flags. Matrix
 * blocks read 16 coordinates and process nested commands under the combined transform. Polyline
 * extra data nests further commands, other extra data sets the current color, is consumed and
 * ignored, or throws when unknown, and plain codes become one Part3DLines of points in the current
 * color. The collected parts end up in one Part3DGroup, titled by the markup's label when it has
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.Tess;

using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.BB3D.Renderers;

using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC
{
	/// <summary>
	/// Builds Tessellations based on Markup Text Tessellations
	/// </summary>
	internal class TessMarkupBuilder
	{
		/// <summary>
		/// Bitmask to check to see if the data stored here is a matrix
		/// </summary>
		public static UInt32 IsMatrixMask = 0x0800_0000;

		/// <summary>
		/// Bitmask to check to see if the data here is extra data
		/// </summary>
		public static UInt32 IsExtraDataMask = 0x0400_0000;

		/// <summary>
		/// Bitmask for lower 20 bits representing maximum number of integers here
		/// </summary>
		public static UInt32 IntegerMask = 0x000F_FFFF;

		/// <summary>
		/// Bitmask that some ExtraTypes use to hold values for doubles or integers
		/// </summary>
		public static UInt32 ExtraDataTypeMask = 0x03E0_0000;

        /// <summary>
        /// Handed to each line part and to the final group.
        /// </summary>
        Annotation3D annotation3D;
		PRCTessMarkup markup;
		/// <summary>
		/// Color given to line points; starts white in Build and changes only on COLOUR_MARKUP.
		/// </summary>
		BBColor4 currentColor;
		/// <summary>
		/// Read cursor into markup.CodeNumbers; each command consumes two entries plus any command
		/// data.
		/// </summary>
		int codeIndex;
		/// <summary>
		/// Read cursor into markup.Coordinates, shared by matrices, lines and extra data, so each
		/// must consume its values in stream order.
		/// </summary>
		int coordinateIndex;
		/// <summary>
		/// Line parts in reading order; nested matrix or polyline blocks add to the same flat list.
		/// </summary>
		List<APart3D> parts;
		A3DRenderer renderer;


        /// <summary>
        /// One fresh builder per markup, so cursors and color never carry over between markups.
        /// </summary>
        internal static APart3D Build(A3DRenderer pRenderer, Annotation3D pAnnotation3D, PRCTessMarkup pMarkup, string pTitle, BBMatrix44 pBaseTransform, ModelVisible pModelVisible)
        {
            var builder = new TessMarkupBuilder(pRenderer, pAnnotation3D, pMarkup);
            return builder.Build(pTitle, pBaseTransform, pModelVisible);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pRenderer">The renderer to use to draw the scene.</param>
        /// <param name="pAnnotation3D">Instance of a 3D Annotation that is the parent of the tessellation.</param>
        /// <param name="pMarkup">The specific tessellation markup to loading.</param>
        internal TessMarkupBuilder(A3DRenderer pRenderer, Annotation3D pAnnotation3D, PRCTessMarkup pMarkup)
        {
            this.renderer = pRenderer;
            this.annotation3D = pAnnotation3D;
            this.markup = pMarkup;
        }


        /// <summary>
        /// Resetting the state here makes each Build call start at the beginning of both streams.
        /// </summary>
        internal APart3D Build(string pTitle, BBMatrix44 pBaseTransform, ModelVisible pModelVisible)
        {
            Part3DData lPartLeaf = new Part3DData(pTitle, pBaseTransform, -1);      
            this.currentColor = new BBColor4(1.0f, 1.0f, 1.0f);
            this.codeIndex = 0;
            this.coordinateIndex = 0;
            this.parts = new List<APart3D>();
            // Each command reads at least two code numbers, so the loop always advances; a single
            // leftover number makes the second read throw.
            while (this.codeIndex < this.markup.CodeNumbers.Length)
            {
                this.ReadCommand(lPartLeaf);
            }

            string lTitle = pTitle;
            if (this.markup.TessellationLabel != null)
            {
                lTitle = this.markup.TessellationLabel;
            }
            return new Part3DGroup(this.renderer, this.annotation3D, lTitle, this.parts, pBaseTransform);
        }


        uint ReadCommand(Part3DData pPartLeaf)
        {
            uint[] allCodeNumbers = this.markup.CodeNumbers;
            // The first number carries flags and a 20-bit command-data count in its low bits; the
            // second is an instruction count whose use depends on the kind of command.
            uint lCodeNumber = allCodeNumbers[this.codeIndex++];
            
            uint lCommandData = lCodeNumber & IntegerMask;
            uint lInstructionData = allCodeNumbers[this.codeIndex++];

			// isMatrix
			if ((lCodeNumber & IsMatrixMask) > 0)
            {
				// Non-zero command data opens a matrix block; zero closes one, returning the mask
				// without reading anything.
				if (lCommandData > 0)
                {
                    double[] lMatrix = new double[16];
                    for (int i = 0; i < 16; ++i)
                    {
                        lMatrix[i] = this.markup.Coordinates[this.coordinateIndex++];
                    }
                    // The block's transform is this matrix times the current leaf's transform, so
                    // nested blocks compose.
                    Part3DData lMatrixLeaf = new Part3DData(pPartLeaf.Name, CreateMatrix(lMatrix) * pPartLeaf.ParentTransform, -1);

                    uint lNextCommand;
                    // Commands inside the block are read into the new leaf until one returns
                    // IsMatrixMask.
                    do
                    {
                        lNextCommand = this.ReadCommand(lMatrixLeaf);
                    } while (lNextCommand != TessMarkupBuilder.IsMatrixMask);     
                }     
                return TessMarkupBuilder.IsMatrixMask;
            }

            // isExtraData
			if ((lCodeNumber & IsExtraDataMask) > 0)
			{
		       // Bits 21 to 25 hold the extra-data type, a value from 0 to 31.
		       var lExtraDataType = (lCodeNumber & TessMarkupBuilder.ExtraDataTypeMask) >> 21;
		        var lType = (ExtraDataType)lExtraDataType;

                // Polyline markup acts as a container: its contents are read as ordinary commands
                // rather than as extra data.
                if (lType == ExtraDataType.POLYLINE_MARKUP)
                {
                    this.SkipExtraData(lExtraDataType, lCommandData, lInstructionData, pPartLeaf);
                }
                else
                {
                    this.ReadExtraData(lType, lCommandData, lInstructionData, pPartLeaf);
                }

                // The type value is returned so an enclosing polyline block can recognise its
                // closing code.
                return lExtraDataType;
			}


            // line
            EnsureAvailable(lInstructionData, this.coordinateIndex, this.markup.Coordinates.Count());
            double[] newLines = new double[lInstructionData];
            for (int i = 0; i < lInstructionData; ++i)
            {
                newLines[i] = this.markup.Coordinates[this.coordinateIndex++];
            }

            // Doubles are grouped as x, y, z, e.g. 9 values give 3 points, all in the current
            // color.
            var colorLines = new PositionColored[lInstructionData / 3];
            int j = 0;
            while (j < lInstructionData)
            {
                colorLines[j / 3] = new PositionColored(new BBVector3(newLines[j++], newLines[j++], newLines[j++]), this.currentColor);
            }

            // Each line command becomes its own part, drawn on both sides under the leaf's
            // transform.
            this.parts.Add(new Part3DLines(renderer, this.annotation3D, pPartLeaf.Name + "polylinemarkup", colorLines, pPartLeaf.ParentTransform, ModelVisible.FrontAndBack, true));
            return 0;
        }

        
        void ReadData(uint pCommandDataNumber, uint pInstructionDataNumber, out uint[] pCommandData, out double[] pInstructionData)
        {
            uint[] allCodeNumbers = this.markup.CodeNumbers;
            // Both checks run before copying, so a short stream throws without moving either
            // cursor.
            EnsureAvailable(pCommandDataNumber, this.codeIndex, allCodeNumbers.Length);
            EnsureAvailable(pInstructionDataNumber, this.coordinateIndex, this.markup.Coordinates.Count());
            uint[] commandData = new uint[pCommandDataNumber];            
            for (int k = 0; k < pCommandDataNumber; ++k)
            {
                commandData[k] = allCodeNumbers[this.codeIndex++];
            }

            double[] instructionData = new double[pInstructionDataNumber];
            for (int k = 0; k < pInstructionDataNumber; ++k)
            {
                instructionData[k] = this.markup.Coordinates[this.coordinateIndex++];
            }

            pCommandData = commandData;
            pInstructionData = instructionData;
        }


        static void EnsureAvailable(uint pCount, int pIndex, int pLength)
        {
            // Math.Max keeps the remaining count at zero when the index is past the end; e.g.
            // length 10, index 7 and count 4 leave 3 available and throw.
            if (pIndex < 0 || pCount > (uint)Math.Max(0, pLength - pIndex))
            {
                throw new IndexOutOfRangeException();
            }
        }


        void SkipExtraData(uint pExtraDataType, uint pCommandDataNumber, uint pInstructionDataNumber, Part3DData pPartLeaf)
        {
            // With zero command data the code is itself a closing marker and nothing nested is
            // read; otherwise commands go to the same leaf until one returns the same type.
            if (pCommandDataNumber > 0)
            {
                uint lNextCommand;
                do
                {
                    lNextCommand = this.ReadCommand(pPartLeaf);
                } while (lNextCommand != pExtraDataType);
            }        
        }



        /// <summary>
        /// Builds a matrix from 16 values in row order
        /// </summary>
        /// <param name="pMatrix"></param>
        static BBMatrix44 CreateMatrix(double[] pMatrix)
        {
            // Values fill rows first: pMatrix[0..3] become M11 to M14, and pMatrix[12..15] become
            // M41 to M44.
            return new BBMatrix44() 
            {
                M11 = pMatrix[0], M12 = pMatrix[1], M13 = pMatrix[2], M14 = pMatrix[3],
                M21 = pMatrix[4], M22 = pMatrix[5], M23 = pMatrix[6], M24 = pMatrix[7],
                M31 = pMatrix[8], M32 = pMatrix[9], M33 = pMatrix[10], M34 = pMatrix[11],
                M41 = pMatrix[12], M42 = pMatrix[13], M43 = pMatrix[14], M44 = pMatrix[15]
            };
        }


        void ReadExtraData(ExtraDataType pExtraDataType, uint pCommandDataNumber, uint pInstructionDataNumber, Part3DData pPartLeaf)
        {       
            uint[] commandData;
            double[] instructionData;
            // Data is read for every type, including ignored ones, so both cursors stay aligned
            // with the stream.
            this.ReadData(pCommandDataNumber, pInstructionDataNumber, out commandData, out instructionData);


            switch (pExtraDataType)
            {
            case ExtraDataType.COLOUR_MARKUP:
                // The first command value indexes the file's global color table; an out-of-range
                // index gives magenta (1, 0, 1) instead of throwing.
                uint colorID = commandData[0];
                if (colorID < this.markup.FileStructure.FileStructureGlobals.GlobalData.Colors.Count)
                {
                    BBColor3 color = this.markup.FileStructure.FileStructureGlobals.GlobalData.Colors[(int)colorID];
                    this.currentColor = new BBColor4(color.Red, color.Green, color.Blue);
                }
                else
                {
                    this.currentColor = new BBColor4(1.0f, 0.0f, 1.0f);
                }
                break;
            // Point and text markup read their values but add no part.
            case ExtraDataType.POINT_MARKUP:
                uint _pointID = commandData[0];
                break;
            case ExtraDataType.TEXT_MARKUP:
                uint stringID = commandData[0];
                string textString = this.markup.TextStrings[stringID];
                double x_coord = instructionData[0];
                double y_coord = instructionData[1];
                break;
            default:
                // Types matched by no case throw; the types listed after this are accepted and
                // skipped.
                throw new Exception("bad extra data type");             

			case ExtraDataType.LAYER_INDEX_MARKUP:
			case ExtraDataType.ELEMENT_INDEX_MARKUP:
			case ExtraDataType.PLANE_MARKUP:
			case ExtraDataType.PICTURE_MARKUP:

			case ExtraDataType.POLYLINE_MARKUP:
			case ExtraDataType.EDGE_ATTR_MARKUP:
			case ExtraDataType.CONE_EXTRA_MARKUP:
			case ExtraDataType.PART_TYPE_MARKUP:
			case ExtraDataType.WIDTH_MARKUP:
			case ExtraDataType.ARROW_MARKUP:
			case ExtraDataType.FONT_MARKUP:
			case ExtraDataType.LINE_STYLE_MARKUP:
			case ExtraDataType.LINE_WIDTH_MARKUP:
				// not handled
				break;
            }

        }

    }
}
