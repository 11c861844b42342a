/*
 * Holds the layer index, line-style index and 16-bit behaviour flags of a graphics entity, and
 * converts them to and from the PRC stream. Read and Write mirror each other. Both indices are
 * zero-based in memory, with -1 meaning none, and are stored as unsigned value plus one. The flags
 * follow as two bytes, low byte first. Equality and hashing use the same three fields, so two
 * instances with equal values work as the same key.
 */
using System;
using Mirilix.Utilities;

namespace Mirilix.PRC.Types
{
    /// <summary>
    /// The state of this PRCGraphicsData. It is used by a B-Rep Entity to know what is
    /// the color applicable to this B-Rep Entity and how it has to be interpreted.
    /// </summary>
    public class PRCGraphicsData
    {
        #region fields
        /// <summary>Index in the table of PRCLayer.</summary>
        private Int32 m_iLayerIndex;
        /// <summary>Index in the table of PRCPictureDataOnly + 1.</summary>
        private Int32 m_iIndexOfLineStyle;
        /// <summary>The behavior bit field of the graphics object.</summary>
        private ushort m_uiBehaviourBitField;
        #endregion

        #region properties
        /// <summary>Index in the table of PRCLayer.</summary>
        public Int32 LayerIndex
        {
            get
            {
                return this.m_iLayerIndex;
            }
            set
            {
                this.m_iLayerIndex = value;
            }
        }

        /// <summary>Index in the table of PRCPictureDataOnly + 1.</summary>
        public Int32 IndexOfLineStyle
        {
            get
            {
                return this.m_iIndexOfLineStyle;
            }
            set
            {
                this.m_iIndexOfLineStyle = value;
            }
        }

        /// <summary>The behavior bit field of the graphics object.</summary>
        public ushort BehaviourBitField
        {
            get
            {
                return this.m_uiBehaviourBitField;
            }
            set
            {
                this.m_uiBehaviourBitField = value;
            }
        }

        #endregion

        #region constructors
        /// <summary>
        /// Defaults to layer 0 and line style 0, which Write stores as 1 and 1. The shader-index
        /// constructor differs by marking the layer absent.
        /// </summary>
        public PRCGraphicsData()
        {
            this.LayerIndex = 0;
            this.IndexOfLineStyle = 0;
            this.BehaviourBitField = 0;
        }

        #region wingraphs constructors

        /// <summary>
        /// Marks the layer absent with -1, which Write stores as 0. The given index becomes the
        /// line style, and the behaviour flags are set to 1.
        /// </summary>
        public PRCGraphicsData(Int32 pShaderIndex)
        {
            this.LayerIndex = -1;
            this.IndexOfLineStyle = pShaderIndex;
            this.BehaviourBitField = 1;
        }

        public PRCGraphicsData(Int32 pLayerIndex, Int32 pIndexOfLineStyle, ushort pBehaviorBitField)
        {
            this.LayerIndex = pLayerIndex;
            this.IndexOfLineStyle = pIndexOfLineStyle;
            this.BehaviourBitField = pBehaviorBitField;
        }
        #endregion wingraphs constructors

        #endregion

        #region operations

        #region static operations
        public static PRCGraphicsData Read(PRCReader prcReader)
        {
            prcReader.Indent("GraphicsData");

            PRCGraphicsData oGraphicsData = new PRCGraphicsData();

            // A stored 0 becomes -1 for no layer, and a stored 3 becomes index 2. Write adds the
            // one back, so a round trip returns the same stored value.
            oGraphicsData.LayerIndex = (int)prcReader.ReadUnsignedInteger("LayerIndex+1") - 1;
            oGraphicsData.IndexOfLineStyle = (int)prcReader.ReadUnsignedInteger("IndexOfLineStyle+1") - 1;

            // The flags arrive low byte first. A low byte of 0x01 and a high byte of 0x02 combine
            // to 0x0201, which is 513.
            byte uLSB = prcReader.ReadCharacter();
            byte uMSB = prcReader.ReadCharacter();
            ushort uiBehaviorBitField = uMSB;
            uiBehaviorBitField = (ushort)((uiBehaviorBitField << 8) | uLSB);
            oGraphicsData.BehaviourBitField = uiBehaviorBitField;
            prcReader.WriteString("BehaviorBitField: " + oGraphicsData.BehaviourBitField);

            prcReader.Dedent("GraphicsData");

            return oGraphicsData;
        }
        #endregion

        #region non-static operations
        internal void Write(PRCWriter prcWriter)
        {
            // Adding one before the cast turns the -1 "none" value into a stored 0, which matches
            // Read's subtraction.
            prcWriter.WriteUnsignedInteger((uint)(this.LayerIndex + 1));
            prcWriter.WriteUnsignedInteger((uint)(this.IndexOfLineStyle + 1));

            // The value is split in the same low-then-high order that Read expects, so the flags
            // survive a round trip unchanged.
            byte uLSB = (byte)(this.BehaviourBitField & 0x00FF);
            byte uMSB = (byte)((this.BehaviourBitField & 0xFF00) >> 8);
            prcWriter.WriteByte(uLSB);
            prcWriter.WriteByte(uMSB);
        }
        #endregion

        #region Equals methods & Comparison Operators

        public override bool Equals(object obj)
        {
            // Any argument that is not a PRCGraphicsData becomes null through "as", and the
            // operator then reports it as unequal.
            return this == (obj as PRCGraphicsData);
        }

        public override int GetHashCode()
        {
            // The hash is built from the same three fields that == compares, so equal instances
            // hash alike. For layer 1, style 2 and flags 3 the hash is 1000 + 200 + 3 = 1203.
            return LayerIndex * 1000 + IndexOfLineStyle * 100 + BehaviourBitField;
        }

        public static bool operator ==(PRCGraphicsData x, PRCGraphicsData y)
        {
            // The reference check comes first, so two nulls compare equal. If only one side is
            // null, the result is unequal before any field is read.
            if (ReferenceEquals(x, y))
                return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;
            return x.BehaviourBitField == y.BehaviourBitField && x.IndexOfLineStyle == y.IndexOfLineStyle && x.LayerIndex == y.LayerIndex;
        }

        public static bool operator !=(PRCGraphicsData x, PRCGraphicsData y)
        {
            return !(x == y);
        }
        #endregion

        #endregion
    }
}
