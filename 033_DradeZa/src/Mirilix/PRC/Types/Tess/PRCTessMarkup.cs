/*
 * Reads a PRC markup tessellation and turns its code stream into renderable 3D line parts.
 * ExtractPRCTessMarkup reads the base tessellation fields and then the code numbers, text strings,
 * label and a behaviour byte. BuildPart walks CodeNumbers through RecurseBuildPart, and the walk
 * uses two cursors that advance together. m_CodeNumberIndex steps through the codes and
 * m_CoordinatesIndex steps through the base Coordinates. Matrix codes and draw-in-front codes open
 * nested runs that end when a matching closing code comes back. Colour codes change the colour for
 * later polylines. Writing is not supported.
 */
using System;
using System.Collections.Generic;

using SlimDX;
using SlimDX.Direct3D9;

using Mirilix.PRC.Types.Base;
using Mirilix.PRC.Content.Data;

using DradeZa.PDFGraphics3D;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.PRC.Types.Tess
{
    public class PRCTessMarkup : APRCTessBase
    {
        /// <summary>
        /// In a code word, bit 27 marks a matrix and bit 26 marks extra data, bits 21 to 25 give
        /// the extra data type, and the low 20 bits give an integer. For example, 0x04200003 is
        /// extra data of type 1 with integer 3.
        /// </summary>
        public static uint IsMatrixMask = 0x08000000;
        public static uint IsExtraDataMask = 0x04000000;
        public static uint IntegerMask = 0x000FFFFF;
        public static uint ExtraDataTypeMask = 0x03e00000;

        #region fields

        /// <summary>
        /// Starts as white and is replaced by each colour code. It applies to every polyline built
        /// after that code.
        /// </summary>
        private Color4 m_CurrentColor = new Color4(1, 1, 1);

        /// <summary>
        /// Read positions into CodeNumbers and the base Coordinates. They are shared by all the
        /// recursive build methods and are never reset.
        /// </summary>
        private Int32 m_CodeNumberIndex;
        private Int32 m_CoordinatesIndex;

        /// <summary>
        /// Collects every polyline part built during one BuildPart call, including parts from
        /// nested matrix runs.
        /// </summary>
        List<APart3D> m_Parts;

        #endregion fields

        #region properties

        public uint CodeCount { get; private set; }

        public uint[] CodeNumbers { get; private set; }

        public uint TextStringCount { get; private set; }

        public String[] TextStrings { get; private set; }

        public String TessellationLabel { get; private set; }

        public byte Behavior { get; private set; }

        #endregion properties

        #region constructor/destructor

        public PRCTessMarkup()
            : base(PRCObjType.PRC_TYPE_TESS_Markup)
        {
        }

        #endregion constructor/destructor

        #region methods

        /// <summary>
        /// Passing false for pMustReadToken lets a caller that has already consumed the type token
        /// reuse this method.
        /// </summary>
        internal static PRCTessMarkup ExtractPRCTessMarkup(PRCReader pPRCReader, bool pMustReadToken = true)
        {
            if (pMustReadToken && pPRCReader.ReadUnsignedInteger("TessMarkupType(" + PRCObjType.PRC_TYPE_TESS_Markup + ")")
                != PRCObjType.PRC_TYPE_TESS_Markup)
            {
                return null;
            }
            pPRCReader.Indent("TessMarkup");

            PRCTessMarkup r_TessMarkup = new PRCTessMarkup();

            // Reads the base tessellation fields first; the Coordinates that BuildPart consumes
            // come from there.
            r_TessMarkup.ReadBase(pPRCReader);

            r_TessMarkup.CodeCount = pPRCReader.ReadUnsignedInteger("CodeCount");
            List<uint> r_CodeNumbers = new List<uint>();
            for (int i = 0; i < r_TessMarkup.CodeCount; i++)
            {
                r_CodeNumbers.Add(pPRCReader.ReadUnsignedInteger("CodeNumber[" + i + "]"));
            }
            r_TessMarkup.CodeNumbers = r_CodeNumbers.ToArray();

            r_TessMarkup.TextStringCount = pPRCReader.ReadUnsignedInteger("TextStringCount");
            List<string> r_TextStrings = new List<string>();
            for (int i = 0; i < r_TessMarkup.TextStringCount; i++)
            {
                r_TextStrings.Add(pPRCReader.ReadString("TextStrings[" + i + "]"));
            }
            r_TessMarkup.TextStrings = r_TextStrings.ToArray();

            r_TessMarkup.TessellationLabel = pPRCReader.ReadString("TessellationLabel");
            // Stored as a single byte read with ReadCharacter.
            r_TessMarkup.Behavior = pPRCReader.ReadCharacter("Behavior");

            pPRCReader.Dedent("TessMarkup");
            return r_TessMarkup;
        }

        #region build part

        /// <summary>
        /// Consumes codes until the cursor reaches the end of CodeNumbers, then wraps every
        /// collected polyline in one group. The group is named after TessellationLabel when one is
        /// present, and after the parent otherwise.
        /// </summary>
        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, String pParentName,
            Matrix pParentTransform, ModelVisible pVisibility, List<Shader3D> pShaders = null)
        {
            Part3DData r_ParentData = new Part3DData(pDevice, pAnnotation3D, pParentName, pParentTransform, null);

            m_Parts = new List<APart3D>();

            while (m_CodeNumberIndex < CodeNumbers.Length)
            {
                RecurseBuildPart(r_ParentData);
            }

            String r_Name = pParentName;
            if (TessellationLabel != null) { r_Name = TessellationLabel; }
            return new Part3DGroup(pDevice, pAnnotation3D, r_Name, m_Parts, pParentTransform);
        }

        /// <summary>
        /// Handles one code and its count word, consuming any nested codes it opens. It returns
        /// IsMatrixMask for a matrix code, the type for an extra data code, and 0 for a node list.
        /// The enclosing loops use that value to detect their closing codes.
        /// </summary>
        private uint RecurseBuildPart(Part3DData pData)
        {
            var r_CodeNumber = CodeNumbers[m_CodeNumberIndex++];

            uint r_Integer = r_CodeNumber & IntegerMask;
            // Every code is followed by a count word that is always consumed, even where the
            // matrix branch ignores it.
            var r_Count = CodeNumbers[m_CodeNumberIndex++];

            if ((r_CodeNumber & IsMatrixMask) > 0)
            {
                // A matrix code with integer 0 opens nothing. It only returns IsMatrixMask, which
                // ends the innermost open matrix run.
                if (r_Integer > 0)
                {
                    double[] r_Values = new double[16];
                    for (int i = 0; i < 16; i++) { r_Values[i] = Coordinates[m_CoordinatesIndex++]; }
                    // The child transform is the new matrix times the parent transform, so nested
                    // matrices build up from the inside out.
                    Part3DData r_ChildData = new Part3DData(pData.ParentDevice, pData.ParentAnnotation, pData.Name,
                        CreateMatrix(r_Values) * pData.ParentTransform, null);

                    bool r_BreakOut = false;
                    // Keeps building children under the new transform until a child returns
                    // IsMatrixMask.
                    while (r_BreakOut == false)
                    {
                        var r_NewCode = RecurseBuildPart(r_ChildData);
                        if (r_NewCode == IsMatrixMask) { r_BreakOut = true; }
                    }
                }

                return IsMatrixMask;
            }
            else if ((r_CodeNumber & IsExtraDataMask) > 0)
            {
                // Shifts the five type bits down; for example, 0x04200000 gives 1.
                uint r_ExtraDataType = (r_CodeNumber & ExtraDataTypeMask) >> 21;

                switch ((ExtraDataType)r_ExtraDataType)
                {

                    case ExtraDataType.FrameDrawModel:
                        {
                            // any type which is drawn in front of everything
                            DrawFront(pData, r_Integer, r_Count, r_ExtraDataType);
                        }
                        break;

                    default:
                        {
                            ParseExtraData((ExtraDataType)r_ExtraDataType, r_Integer, r_Count, pData);
                            break;
                        }
                }

                // The type fits in five bits, so it can never equal IsMatrixMask or end a matrix
                // run.
                return r_ExtraDataType;
            }
            else // is nodes
            {
                List<double> r_Values = new List<double>();
                for (int i = 0; i < r_Count; i++) { r_Values.Add(Coordinates[m_CoordinatesIndex++]); }
                // Coordinates are grouped in threes, and any leftover is dropped; for example, 7
                // values give 2 points.
                PositionColored[] r_Points = new PositionColored[r_Values.Count / 3];

                int j = 0;
                while (j + 2 < r_Values.Count)
                {
                    r_Points[j / 3] = new PositionColored(new Vector3((float)r_Values[j++],
                        (float)r_Values[j++], (float)r_Values[j++]), m_CurrentColor);
                }

                // Each node list becomes its own line part in the current colour, drawn with
                // ModelVisible.FrontAndBack.
                m_Parts.Add(new Part3DLines(pData.ParentDevice, pData.ParentAnnotation, pData.Name + "polylinemarkup",
                    r_Points, pData.ParentTransform, ModelVisible.FrontAndBack, true));

                return 0;
            }
        }

        /// <summary>
        /// Takes pIntegerCount further code words and pCount coordinates, moving both cursors past
        /// this code's payload.
        /// </summary>
        private void ParseExtraData(uint pIntegerCount, uint pCount, out uint[] pIntegers, out double[] pCoordinates)
        {
            List<uint> r_Integers = new List<uint>();
            for (int i = 0; i < pIntegerCount; i++) { r_Integers.Add(CodeNumbers[m_CodeNumberIndex++]); }
            pIntegers = r_Integers.ToArray();
            List<double> r_Coordinates = new List<double>();
            for (int i = 0; i < pCount; i++) { r_Coordinates.Add(Coordinates[m_CoordinatesIndex++]); }
            pCoordinates = r_Coordinates.ToArray();
        }

        /// <summary>
        /// Skips this code's coordinates. When its integer is above 0, it keeps building nested
        /// codes until one returns the same extra data type, which closes the run.
        /// </summary>
        private void DrawFront(Part3DData pData, uint pIntegerCount, uint pCount, uint pExtraDataType)
        {
            m_CoordinatesIndex += (int)pCount;
            if (pIntegerCount > 0)
            {
                uint r_NewCode;

                do
                {
                    r_NewCode = RecurseBuildPart(pData);
                } while (r_NewCode != pExtraDataType);
            }
        }

        /// <summary>
        /// Fills the matrix row by row from 16 values and narrows each to float.
        /// </summary>
        private static Matrix CreateMatrix(double[] pValues)
        {
            return new Matrix()
            {
                M11 = (float)pValues[0], M12 = (float)pValues[1], M13 = (float)pValues[2], M14 = (float)pValues[3],
                M21 = (float)pValues[4], M22 = (float)pValues[5], M23 = (float)pValues[6], M24 = (float)pValues[7],
                M31 = (float)pValues[8], M32 = (float)pValues[9], M33 = (float)pValues[10], M34 = (float)pValues[11],
                M41 = (float)pValues[12], M42 = (float)pValues[13], M43 = (float)pValues[14], M44 = (float)pValues[15]
            };
        }

        private void ParseExtraData(ExtraDataType pExtraType, uint pIntegerCount, uint pCount, Part3DData pData)
        {
            uint[] r_Integers;
            double[] r_Coordinates;
            ParseExtraData(pIntegerCount, pCount, out r_Integers, out r_Coordinates);

            switch (pExtraType)
            {
                case ExtraDataType.Color:
                    {
                        var i = r_Integers[0];
                        // An index inside the global colour list selects that colour; any other
                        // index selects magenta (1, 0, 1).
                        if (i < FileStructure.FileStructureGlobals.GlobalData.Colors.Count)
                        {
                            m_CurrentColor = new Color4(FileStructure.FileStructureGlobals.GlobalData.Colors[(int)i]);
                        }
                        else
                        {
                            m_CurrentColor = new Color4(1.0f, 0.0f, 1.0f);
                        }
                        break;
                    }

                case ExtraDataType.Font:
                    {
                        uint r_Index = r_Integers[0];
                        break;
                    }

                // Font and text values are read here but build no part; only the cursors move.
                case ExtraDataType.Text:
                    {
                        uint r_TextIndex = r_Integers[0];
                        string r_Text = TextStrings[r_TextIndex];
                        double r_X = r_Coordinates[0];
                        double r_Y = r_Coordinates[1];
                        break;
                    }

                // These types only have their payload consumed by ParseExtraData above.
                case ExtraDataType.Pattern:
                case ExtraDataType.Picture:
                case ExtraDataType.Triangles:
                case ExtraDataType.Quads:

                case ExtraDataType.FaceViewMode:
                case ExtraDataType.FrameDrawModel: // Done above
                case ExtraDataType.FixedSizeModel:

                case ExtraDataType.Symbol:
                case ExtraDataType.Cylinder:
                case ExtraDataType.LineStipple:
                case ExtraDataType.Points:
                case ExtraDataType.Polygon:
                case ExtraDataType.LineWidth:
                    break;

                // A type without a case stops the whole build with an exception.
                default: throw new Exception("bad extra data type");
            }
        }

        #endregion build part

        /// <summary>
        /// Markup can be read and drawn, but this method throws instead of writing it.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            throw new NotSupportedException();
        }

        #endregion methods
    }
}
