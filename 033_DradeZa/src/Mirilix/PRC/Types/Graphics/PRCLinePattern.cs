/*
 * Represents a PRC line pattern of type 721: a dash-and-gap array, an offset along the line and a
 * flag for scaling with the view. Read checks the type code and fills a default-constructed
 * instance field by field. Write emits the code and the same fields in the same order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCLinePattern : PRCDataType
    {
        #region Public properties
        /// <summary>
        /// The content of PRC_Type4_ContentPRCBase
        /// </summary>
        public PRCContentPRCBase ContentPRCBase 
        {
            get { return _contentPRCBase; }
            private set { _contentPRCBase = value; }
        }

        /// <summary>
        /// The size of the dash array.
        /// </summary>
        public uint DashArrayElementCount
        {
            get { return _dashArrayElementCount; }
            private set { _dashArrayElementCount = value; }
        }

        /// <summary>
        /// The contents of the dash array.
        /// Even-numbered arguments are dash lengths
        /// Odd-numbered arguments are gap lenths
        /// A zero-length argument acts as a dot within the pattern
        /// Sum of all elements must be non-zero.
        /// </summary>
        public double[] DashGapLengths
        {
            get { return _dashArrayElements; }
            private set { _dashArrayElements = value; }
        }

        /// <summary>
        /// The pixel offset of the line pattern from the beginning of the line.
        /// </summary>
        public double Offset
        {
            get { return _offset; }
            private set { _offset = value; }
        }

        /// <summary>
        /// Should the lind pattern scale when the meshes are transformed.
        /// </summary>
        public bool ScalesWithView
        {
            get { return _scalesWithView; }
            private set { _scalesWithView = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Used by Read, which overwrites every field from the stream.
        /// </summary>
        public PRCLinePattern()
            : base(721, true)
        {
            ContentPRCBase = null;
            DashArrayElementCount = 0;
            DashGapLengths = null;
            Offset = 0;
            ScalesWithView = false;
        }

        /// <summary>
        /// Builds an empty pattern with a new content base for the given file. With a count of zero
        /// and no array, Write emits no dash entries.
        /// </summary>
        public PRCLinePattern(PRCFile file)
            : base(721, true)
        {
            ContentPRCBase = new PRCContentPRCBase(file, IsReferenceable, null);
            DashArrayElementCount = 0;
            DashGapLengths = null;
            Offset = 0;
            ScalesWithView = false;
        }
        #endregion

        #region Private members
        private PRCContentPRCBase _contentPRCBase;
        private uint _dashArrayElementCount;
        private double[] _dashArrayElements;
        private double _offset;
        private bool _scalesWithView;
        #endregion

        #region Reader

        internal static PRCLinePattern Read(PRCReader pReader)
        {
            // Returns null without reading further if the type code does not match.
            if (pReader.ReadUnsignedInteger() != (uint)PRCTypes.PRC_TYPE_GRAPH_LinePattern)
                return null;

            pReader.Indent("LinePattern");

            PRCLinePattern pLinePattern = new PRCLinePattern();

            pLinePattern.ContentPRCBase = PRCContentPRCBase.Read(pReader, pLinePattern.IsReferenceable, pLinePattern);
            // The count comes first and sets how many doubles follow; zero gives an empty array.
            pLinePattern.DashArrayElementCount = pReader.ReadUnsignedInteger("DashArrayElementCount");
            List<double> dashGapLengths = new List<double>();

            for (uint i = 0; i < pLinePattern.DashArrayElementCount; i++)
            {
                dashGapLengths.Add(pReader.ReadDouble("DashGapLengths[" + i + "]"));
            }

            pLinePattern.DashGapLengths = dashGapLengths.ToArray();

            // The offset and the scaling flag follow the dash array.
            pLinePattern.Offset = pReader.ReadDouble("Offset");
            pLinePattern.ScalesWithView = pReader.ReadBoolean("ScalesWithView");

            pReader.Dedent("LinePattern");

            return pLinePattern;
        }
        #endregion

        #region Writer

        /// <summary>
        /// Writes DashArrayElementCount entries from DashGapLengths, so the array must hold at
        /// least that many values whenever the count is above zero. ContentPRCBase must be
        /// non-null.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)PRCTypes.PRC_TYPE_GRAPH_LinePattern);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(DashArrayElementCount);
            // The loop is bounded by the stored count, not by the array length.
            for (int i = 0; i < DashArrayElementCount; i++)
            {
                pWriter.Write(DashGapLengths[i]);
            }
            pWriter.Write(Offset);
            pWriter.Write(ScalesWithView);
        }

        #endregion
    }
}
