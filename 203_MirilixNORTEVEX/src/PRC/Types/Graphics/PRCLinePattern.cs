/*
 * Represents a dashed line pattern and converts it to and from a PRC stream. Read and Write walk
 * the same field order: type tag, content base, dash count, that many dash/gap lengths, offset,
 * then the scales-with-view flag. A pattern built with the parameterless constructor has no
 * content base until Read sets one. The PRCFile constructor creates the content base up front
 * instead.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    public class PRCLinePattern : PRCDataType {
        private PRCContentPRCBase _contentPRCBase;
        private UInt32 _dashArrayElementCount;
        private double[] _dashGapLengths;
        private double _offset;
        private bool _scalesWithView;

        public PRCContentPRCBase ContentPRCBase {
            get { return _contentPRCBase; }
            private set { _contentPRCBase = value; }
        }

        public UInt32 DashArrayElementCount {
            get { return _dashArrayElementCount; }
            private set { _dashArrayElementCount = value; }
        }

        public double[] DashGapLengths {
            get { return _dashGapLengths; }
            private set { _dashGapLengths = value; }
        }

        public double Offset {
            get { return _offset; }
            private set { _offset = value; }
        }

        public bool ScalesWithView {
            get { return _scalesWithView; }
            private set { _scalesWithView = value; }
        }

        public PRCLinePattern() : base(LinePatternType, true) {
            ContentPRCBase = null;
            DashArrayElementCount = 0;
            DashGapLengths = null;
            Offset = 0;
            ScalesWithView = false;
        }

        /// <summary>
        /// Creates the content base from the file at once, so an instance built here has what Write
        /// needs without being read first.
        /// </summary>
        public PRCLinePattern(PRCFile pFile)
            : base(LinePatternType, true) {
            ContentPRCBase = new PRCContentPRCBase(pFile, IsReferenceable);
            DashArrayElementCount = 0;
            DashGapLengths = null;
            Offset = 0;
            ScalesWithView = false;
        }

        internal static PRCLinePattern Read(PRCReader reader) {
            // The type tag is consumed even when it does not match, so a null return leaves the
            // reader positioned after that tag.
            if (reader.ReadUnsignedInteger() != LinePatternType)
                return null;
            reader.Indent("LinePattern");
            PRCLinePattern retval = new PRCLinePattern();
            retval.ContentPRCBase = PRCContentPRCBase.Read(reader, retval.IsReferenceable, retval);
            retval.DashArrayElementCount = reader.ReadUnsignedInteger("DashArrayElementCount");
            List<double> dashGapLengths = new List<double>();
            // The count drives the loop, so a count of 3 reads three doubles labelled
            // DashGapLengths[0] through DashGapLengths[2]. A count of 0 leaves an empty array.
            for (UInt32 i = 0; i < retval.DashArrayElementCount; i++) {
                dashGapLengths.Add(reader.ReadDouble("DashGapLengths["+i+"]"));
            }
            retval.DashGapLengths = dashGapLengths.ToArray();
            retval.Offset = reader.ReadDouble("Offset");
            retval.ScalesWithView = reader.ReadBoolean("ScalesWithView");
            reader.Dedent("LinePattern");
            return retval;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Write needs ContentPRCBase set, and DashGapLengths must hold at least
            // DashArrayElementCount entries, because it writes the count and then indexes the
            // array up to it. If the count and the array disagree, Read would later consume the
            // wrong number of doubles.
            pWriter.WriteUnsignedInteger(LinePatternType);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(DashArrayElementCount);
            for (int i = 0; i < DashArrayElementCount; i++)
            {
                pWriter.Write(DashGapLengths[i]);
            }
            pWriter.Write(Offset);
            pWriter.Write(ScalesWithView);
        }
    }
}
