/*
 * Represents a graphics style of a PRC file, converts it to and from a stream, and resolves its
 * display color. Read and Write follow one order: type tag, content base, line width, picture
 * flag, pattern index, material flag and color index. Then come transparency and render
 * parameters, each behind a flag, and finally two reserved booleans. Indices are one-based in the
 * stream and zero-based in memory. Read also keeps the reader's current file structure, which
 * Color later uses to reach the global color list.
 */
using System;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    public class PRCStyle : PRCDataType {
        /// <summary>
        /// Each member is a distinct bit, so values can be combined; FrontCulling and NoLighting
        /// together make 10.
        /// </summary>
        public enum RenderingParameterEnum : int{
            HasSpecialCulling = 1,
            FrontCulling = 2,
            BackCulling = 4,
            NoLighting = 8 
        }

        /// <summary>
        /// These two flags are only read and written to keep the stream layout intact; nothing else
        /// in the class uses them.
        /// </summary>
        protected bool m_reserved1;
        protected bool m_reserved2;

        private PRCContentPRCBase _contentPRCBase;
        private double _lineWidth;
        private bool _isVPicture;
        private UInt32 _patternIndex;
        private bool _isMaterial;
        private UInt32 _colorIndex;
        private bool _hasTransparency;
        private byte _transparency;
        private bool _hasRenderParameters;
        private byte _renderParameters;

        public PRCContentPRCBase ContentPRCBase {
            get { return _contentPRCBase; }
            private set { _contentPRCBase = value; }
        }

        public double LineWidth {
            get { return _lineWidth; }
            private set { _lineWidth = value; }
        }

        public bool IsVPicture {
            get { return _isVPicture; }
            private set { _isVPicture = value; }
        }

        public UInt32 PatternIndex {
            get { return _patternIndex; }
            private set { _patternIndex = value; }
        }

        public bool IsMaterial {
            get { return _isMaterial; }
            private set { _isMaterial = value; }
        }

        public UInt32 ColorIndex {
            get { return _colorIndex; }
            private set { _colorIndex = value; }
        }

        public bool HasTransparency {  
            get { return _hasTransparency; }
            private set { _hasTransparency = value; }
        }

        public byte Transparency {
            get { return _transparency; }
            private set { _transparency = value; }
        }

        public bool HasRenderParameters {
            get { return _hasRenderParameters;}
            private set { _hasRenderParameters = value; }
        }

        public byte RenderParameters {
            get { return _renderParameters; }
            private set { _renderParameters = value; }
        }

        public PRCStyle() : base(ContentStyleType, true) {
            LineWidth = 0;
            IsVPicture = false;
            PatternIndex = 0;
            IsMaterial = false;
            ColorIndex = 0;
            HasTransparency = false;
            Transparency = 0;
            HasRenderParameters = false;
            RenderParameters = 0;
            m_reserved1 = false;
            m_reserved2 = false;
        }

        /// <summary>
        /// A mismatched type tag returns null after the tag has been consumed.
        /// </summary>
        internal static PRCStyle Read(PRCReader reader)
        {
            if (reader.ReadUnsignedInteger() != ContentStyleType)
                return null;
            reader.Indent("LineStyle");
            PRCStyle retval = new PRCStyle();
            // This must be set for Color to work, because Color reaches the global data through
            // FileStructure.
            retval.FileStructure = reader.CurrentFileStructure;
            retval.ContentPRCBase = PRCContentPRCBase.Read(reader, retval.IsReferenceable, retval);
            retval.LineWidth = reader.ReadDouble("LineWidth");
            retval.IsVPicture = reader.ReadBoolean("IsVPicture");
            // The pattern and color indices are stored one-based, so a stored 1 becomes 0. Their
            // reads are unlabelled, and WriteString reports the adjusted values.
            retval.PatternIndex = reader.ReadUnsignedInteger()-1;
            reader.WriteString("PatternIndex: " + retval.PatternIndex);
            retval.IsMaterial = reader.ReadBoolean("IsMaterial");
            retval.ColorIndex = reader.ReadUnsignedInteger()-1;
            reader.WriteString("ColorIndex: " + retval.ColorIndex);
            retval.HasTransparency = reader.ReadBoolean("HasTransparency");
            // Transparency and render parameters are present in the stream only when their flags
            // are true. Otherwise nothing is read and both stay 0.
            if (retval.HasTransparency) {
                retval.Transparency = reader.ReadCharacter("Transparency");
            }
            retval.HasRenderParameters = reader.ReadBoolean("HasRenderParameters");
            if (retval.HasRenderParameters) {
                retval.RenderParameters = reader.ReadCharacter("RenerParameters");
            }
            retval.m_reserved1 = reader.ReadBoolean("reserved1");
            retval.m_reserved2 = reader.ReadBoolean("reserved2");
            reader.Dedent("LineStyle");
            return retval;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Write needs ContentPRCBase set, as Read does; the parameterless constructor leaves
            // it null.
            pWriter.WriteUnsignedInteger(ContentStyleType);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.Write(LineWidth);
            pWriter.Write(IsVPicture);
            // Adding 1 restores the one-based indices that Read stripped, so a round trip writes
            // back the values that were read.
            pWriter.WriteUnsignedInteger(PatternIndex+1);
            pWriter.Write(IsMaterial);
            pWriter.WriteUnsignedInteger(ColorIndex+1);
            pWriter.Write(HasTransparency);
            // The optional bytes are written only behind their flags, mirroring Read, so the two
            // reserved booleans land where Read expects them.
            if (HasTransparency) {
                pWriter.WriteByte(Transparency);
            }
            pWriter.Write(HasRenderParameters);
            if (HasRenderParameters) {
                pWriter.WriteByte(RenderParameters);
            }
            pWriter.Write(m_reserved1);
            pWriter.Write(m_reserved2);
        }

        /// <summary>
        /// Color starts from a default BBColor4 and takes an entry from the file's global Colors
        /// list only for non-material styles. The index is cast to int and divided by 3, so a
        /// ColorIndex of 6 selects entry 2. When HasTransparency is set, the raw transparency byte
        /// becomes the alpha, overriding the alpha from the list entry.
        /// </summary>
        internal BBColor4 Color() {
            BBColor4 color = new BBColor4();
            if (!IsMaterial) {
                color = new BBColor4(FileStructure.FileStructureGlobals.GlobalData.Colors[(int) ColorIndex/3]);
            }
            if (HasTransparency) {
                color.Alpha = Transparency;
            }

            return color;
        }
    }
}
