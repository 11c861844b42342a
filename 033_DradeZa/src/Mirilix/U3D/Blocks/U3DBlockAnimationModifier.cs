/*
 * Decodes an animation modifier's data in a fixed order: name, chain index, flag word, time scale,
 * a counted list of motion entries, then blend time. All of this runs inside the base constructor,
 * so the properties are set before this constructor's body runs.
 */
using System;
using System.Collections.Generic;

using Mirilix.U3D.Blocks.U3DExtTypes;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockAnimationModifier : U3DBlockModifier
    {
        #region Constructors and Destructors

        public float TimeScale { get; private set; }

        public List<U3DMotionInformation> MotionInformations { get; private set; }

        public float BlendTime { get; private set; }

        public U3DBlockAnimationModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        #region Protected Methods and Operators

        protected override void ParseData()
        {
            // Each read advances the shared data buffer, so the order of these reads is the block
            // layout.
            this.Name = this.ReadString();
            this.m_iChainIndex = this.ReadU32();
            this.m_nAnimationModifierFlags = (AnimationModiferFlags)this.ReadU32();
            this.TimeScale = this.ReadF32();
            var numMotionInformation = this.ReadU32();
            this.MotionInformations = new List<U3DMotionInformation>();
            // A zero count leaves an empty, non-null list.
            for (var i = 0u; i < numMotionInformation; i++)
            {
                // Each entry reads its own fields through this block's Read methods, continuing
                // from the current buffer position.
                this.MotionInformations.Add(new U3DMotionInformation(this));
            }
            this.BlendTime = this.ReadF32();
        }
        #endregion

        [Flags]
        enum AnimationModiferFlags : uint
        {
            StartWhenPosible = 0x00000001,
            RootBoneLocked = 0x00000002,
            PlaySingleTrack = 0x00000004,
            SmoothTransition = 0x00000008
        }

        #region Fields

        AnimationModiferFlags m_nAnimationModifierFlags;

        #endregion

        #endregion

        #region Object Methods

        public override string ToString()
        {
            return "Block AnamationModifier";
        }
        #endregion
    }
}
