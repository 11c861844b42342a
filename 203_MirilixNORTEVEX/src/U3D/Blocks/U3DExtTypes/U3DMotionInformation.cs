using System;

using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DMotionInformation
    {
        /// <summary>
        /// u8[] Human readable name of the resource. May be empty (single
        /// NULL character).
        /// </summary>
        private String m_strName;
        /// <summary>
        /// Reserved. Default (0)
        /// </summary>
        private UInt32 m_u32Attributes;
        /// <summary>
        /// Specifies the time offset.
        /// </summary>
        private float m_f32TimeOffset;
        /// <summary>
        /// Specifies the time scale.
        /// </summary>
        private float m_f32TimeScale;

        /// <summary>
        /// If set, the motion will cycle continuously until explicitly stopped.
        /// </summary>
        public uint ATTRIB_LOOP = 0x00000001;
        /// <summary>
        /// If set, all motions in the scope will also be automatically started, and
        /// automatically stopped when terminated by this one.
        /// </summary>
        public uint ATTRIB_SYNC = 0x00000002;

        public String Name { get { return m_strName; } private set { m_strName = value; } }

        public UInt32 Attributes { get { return m_u32Attributes; } private set { m_u32Attributes = value; } }

        public float TimeOffset { get { return m_f32TimeOffset; } private set { m_f32TimeOffset = value; } }

        public float TimeScale { get { return m_f32TimeScale; } private set { m_f32TimeScale = value; } }

        internal U3DMotionInformation(U3DBlock pU3DBlock)
        {
            this.Name = pU3DBlock.ReadString();
            this.Attributes = pU3DBlock.ReadU32();
            this.TimeOffset = pU3DBlock.ReadF32();
            this.TimeScale = pU3DBlock.ReadF32();
        }
    }
}
