/*
 * Models a solid fill pattern and reads it from a PRC stream. The fields come in order: content
 * base, a next-pattern reference turned from one-based to zero-based, a material flag and a color
 * index.
 */
using System;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    internal class PRCSolidPattern : APRCFillPattern {
        private bool _isMaterial;
        private UInt32 _colorIndex;
        public bool IsMaterial {
            get { return _isMaterial; }
            private set { _isMaterial = value; }
        }

        public UInt32 ColorIndex {
            get { return _colorIndex; }
            private set { _colorIndex = value; }
        }

        public PRCSolidPattern() : base(SolidPatternType) {
            IsMaterial = false;
            ColorIndex = 0;
        }

        internal static PRCSolidPattern Read(PRCReader reader) {
            PRCSolidPattern r = new PRCSolidPattern();
            r.ContentPRCBase = PRCContentPRCBase.Read(reader, r.IsReferenceable, r);
            r.NextPatternIndex = reader.ReadUnsignedInteger() - 1;
            r.IsMaterial = reader.ReadBoolean();
            // Unlike the next-pattern reference above it, this color index is stored as read,
            // without subtracting 1.
            r.ColorIndex = reader.ReadUnsignedInteger();
            return r;
        }
    }
}
