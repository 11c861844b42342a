/*
 * Parses an animation modifier block into a name, chain index, flag bits, time scale, a list of
 * motion entries and a blend time. It is read only; no WriteData override is given.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockAnimationModifier : U3DBlockModifier
	{
		/// <summary>
		/// Bit flags read straight from a u32. Bits outside these four are kept in the value but
		/// have no name.
		/// </summary>
		[Flags]
		private enum AnimationModiferFlags : uint
		{
			StartWhenPosible	= 0x1 << 0,
			RootBoneLocked		= 0x1 << 1,
			PlaySingleTrack		= 0x1 << 2,
			SmoothTransition	= 0x1 << 3
		}

		#region Constructors

		public U3DBlockAnimationModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
		}

		#endregion

		#region Properties

		public float TimeScale
		{
			get 
			{
				return m_fTimeScale;
			}
			private set
			{
				m_fTimeScale = value;
			}
		}

		public List<U3DMotionInformation> MotionInformations
		{
			get
			{
				return m_oMotionInformations;
			}
			private set
			{
				m_oMotionInformations = value;
			}
		}

		public float BlendTime
		{
			get
			{
				return m_fBlendTime;
			}
			private set
			{
				m_fBlendTime = value;
			}
		}

		#endregion

		#region Data members

		private AnimationModiferFlags m_uModifierFlags;
		private float m_fTimeScale;

        private List<U3DMotionInformation> m_oMotionInformations;
		private float m_fBlendTime;

		#endregion

		#region Protected methods

		/// <summary>
		/// The field order here is the payload layout. The motion count is a u32, and each
		/// U3DMotionInformation reads its own fields from this block before BlendTime is read last.
		/// </summary>
		protected override void ParseData()
		{
			Name = ReadString();

			m_iChainIndex = ReadU32();
			m_uModifierFlags = (AnimationModiferFlags)ReadU32();
			TimeScale = ReadF32();

			uint motionCount = ReadU32();
			MotionInformations = new List<U3DMotionInformation>();
			for (int i = 0 ; i < motionCount ; i++)
			{
				MotionInformations.Add(new U3DMotionInformation(this));
			}
			BlendTime = ReadF32();
		}

		public override string ToString()
		{
			return "Block AnamationModifier";
		}

		#endregion
	}
}
