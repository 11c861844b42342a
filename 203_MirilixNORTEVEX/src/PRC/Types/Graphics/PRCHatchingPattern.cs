/*
 * Holds a hatching fill pattern made of line segments and builds it from a PRC stream. Read fills
 * the shared pattern fields first: the content base and the next-pattern reference. It then reads
 * the line count and that many line records. Each record is consumed as a fixed sequence of
 * doubles followed by an integer.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    internal class PRCHatchingPattern : APRCFillPattern {
        private UInt32 _lineCount;
        private HatchingData[] _data;

        public UInt32 LineCount {
            get { return _lineCount; }
            private set { _lineCount = value; }
        }

        public HatchingData[] Lines {
            get { return _data; }
            private set { _data = value; }
        }

        public PRCHatchingPattern() : base(HatchingPatternType) {
            LineCount = 0;
            Lines = null;
        }

        internal static PRCHatchingPattern Read(PRCReader reader) {
            PRCHatchingPattern r = new PRCHatchingPattern();
            r.ContentPRCBase = PRCContentPRCBase.Read(reader, r.IsReferenceable, r);
            // The stored next-pattern reference is one-based, and subtracting 1 makes it
            // zero-based, so a stored 4 becomes 3.
            r.NextPatternIndex = reader.ReadUnsignedInteger() - 1;
            r.LineCount = reader.ReadUnsignedInteger();
            List<HatchingData> lines = new List<HatchingData>();
            // Each record is read as start X, start Y, end X, end Y, angle, then a signed style
            // index, and reordering would misalign every later field. With a count of 0, Lines
            // ends as an empty array, not null.
            for (UInt32 i = 0; i < r.LineCount; i++) {
                HatchingData line = new HatchingData();
                line.StartPoint.X = reader.ReadDouble();
                line.StartPoint.Y = reader.ReadDouble();
                line.EndPoint.X = reader.ReadDouble();
                line.EndPoint.Y = reader.ReadDouble();
                line.Angle = reader.ReadDouble();
                line.StyleIndex =  reader.ReadInteger();
                lines.Add(line);
            }
            r.Lines = lines.ToArray();
            return r;
        }

        public struct HatchingData {
            public BBVector2 StartPoint;
            public BBVector2 EndPoint;
            public double Angle;
            public Int32 StyleIndex;
        }
    }
}
