/*
 * Reads a hatching fill pattern of type 724 from a PRC stream: the shared content base, a link to
 * the next pattern, then a counted list of hatch line records.
 */
using System.Collections.Generic;
using SlimDX;

namespace Mirilix.PRC.Types.Graphics
{
    internal class PRCHatchingPattern : APRCFillPattern
    {
        #region Internal structures

        /// <summary>
        /// One hatch line: two 2D points, an angle and a style index, read in that order.
        /// </summary>
        public struct HatchingData
        {
            public Vector2 StartPoint;
            public Vector2 EndPoint;
            public double Angle;
            public int StyleIndex;
        }
        #endregion

        public uint LineCount
        {
            get { return _lineCount; }
            private set { _lineCount = value; }
        }

        public HatchingData[] Lines
        {
            get { return _lines; }
            private set { _lines = value; }
        }
        
        private uint _lineCount;
        private HatchingData[] _lines;
        
        public PRCHatchingPattern() :
            base(724)
        {
            LineCount = 0;
            Lines = null;
        }

        /// <summary>
        /// No type code is read here, so the reader must already be positioned at the content base.
        /// </summary>
        internal static PRCHatchingPattern Read(PRCReader pReader)
        {
            PRCHatchingPattern pPattern = new PRCHatchingPattern();

            pPattern.ContentPRCBase = PRCContentPRCBase.Read(pReader, pPattern.IsReferenceable, pPattern);

            // The next-pattern index is stored one-based in the stream and kept zero-based.
            pPattern.NextPatternIndex = pReader.ReadUnsignedInteger() - 1;

            pPattern.LineCount = pReader.ReadUnsignedInteger();
            List<HatchingData> lines = new List<HatchingData>();

            for (uint i = 0; i < pPattern.LineCount; i++)
            {
                HatchingData line = new HatchingData();
                // Coordinates arrive as doubles and are narrowed to float for Vector2, while the
                // angle stays a double.
                line.StartPoint.X = (float)pReader.ReadDouble();
                line.StartPoint.Y = (float)pReader.ReadDouble();
                line.EndPoint.X = (float)pReader.ReadDouble();
                line.EndPoint.Y = (float)pReader.ReadDouble();
                line.Angle = pReader.ReadDouble();
                line.StyleIndex = pReader.ReadInteger();
                lines.Add(line);
            }

            // A count of zero yields an empty array rather than null.
            pPattern.Lines = lines.ToArray();

            return pPattern;
        }
    }
}
