/*
 * Decodes an animation modifier block's payload from the block buffer. The fields come in this
 * order: name, chain index, attribute flags, time scale, a counted list of motion records, and a
 * blend time.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockAnimationModifier : U3DBlockModifier
    {
        #region Position
        public float TimeScale { get; private set; }
        public List<U3DMotionInformation> MotionInformations { get; private set; }

        public float BlendTime { get; private set; }
        #endregion
        private AnimationModiferFlags m_eAttributes;
        /// <summary>
        /// Bit flags packed into one U32; for example, a stored 9 is StartWhenPosible |
        /// SmoothTransition.
        /// </summary>
        [Flags]
        private enum AnimationModiferFlags : UInt32
        {
            StartWhenPosible = 1,
            RootBoneLocked = 2,
            PlaySingleTrack = 4,
            SmoothTransition = 8
        }
        public U3DBlockAnimationModifier(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        protected override void ParseData()
        {
            Name = ReadString();
            m_iChainIndex = ReadU32();
            m_eAttributes = (AnimationModiferFlags)ReadU32();
            TimeScale = ReadF32();
            // The count sets how many U3DMotionInformation records follow. Each record reads its
            // own fields through this block, so BlendTime is read only after the last record.
            UInt32 motionInformationCount = ReadU32();
            MotionInformations = new List<U3DMotionInformation>();
            for (int i = 0; i < motionInformationCount; i++)
            {
                MotionInformations.Add(new U3DMotionInformation(this));
            }
            BlendTime = ReadF32();
        }

        public override string ToString()
        {
            return "Block AnamationModifier";
        }
    }
}
