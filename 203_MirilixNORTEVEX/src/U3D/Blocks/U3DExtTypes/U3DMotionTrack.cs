using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DMotionTrack
    {
        /// <summary>
        /// u8[] Human readable name of the resource. May be empty (single NULL character).
        /// </summary>
        private String m_strName;
        /// <summary>
        /// Specifies the number of discrete time keyframes.
        /// </summary>
        private UInt32 m_u32TimeCount;
        /// <summary>
        /// Specifies the displacement inverse quantization factor.
        /// </summary>
        private float m_f32DisplacementInverseQuant;
        /// <summary>
        /// Specifies the scale inverse quantization factor.
        /// </summary>
        private float m_f32ScaleInverseQuant;
        /// <summary>
        /// Specifies the keyframes.
        /// </summary>
        private List<U3DKeyFrame> keyframes;

        public String Name { get { return m_strName; } private set { m_strName = value; } }

        public UInt32 TimeCount { get { return m_u32TimeCount; } private set { m_u32TimeCount = value; } }

        public float DisplacementInverseQuant { get { return m_f32DisplacementInverseQuant; } private set { m_f32DisplacementInverseQuant = value; } }

        public float ScaleInverseQuant { get { return m_f32ScaleInverseQuant; } private set { m_f32ScaleInverseQuant = value; } }

        public List<U3DKeyFrame> KeyFrames { get { return keyframes; } private set { keyframes = value; } }

        public U3DMotionTrack(U3DBlockMotionResource pU3DBlock)
        {
            Name = pU3DBlock.ReadString();
            TimeCount = pU3DBlock.ReadU32();
            DisplacementInverseQuant = pU3DBlock.ReadF32();
            ScaleInverseQuant = pU3DBlock.ReadF32();

            keyframes = new List<U3DKeyFrame>();

            // Read in the reference key frame
            if (TimeCount > 0)
            {
                keyframes.Add(new U3DKeyFrame(pU3DBlock));

                // Read in each compressed key frame
                for (int i = 1; i < (TimeCount - 1); i++)
                {
                    keyframes.Add(new U3DKeyFrame(pU3DBlock, this, keyframes[i - 1]));
                }

                // Read in the final uncompressed key frame
                if (TimeCount > 1)
                {
                    keyframes.Add(new U3DKeyFrame(pU3DBlock));
                }
            }
        }
    }
}
