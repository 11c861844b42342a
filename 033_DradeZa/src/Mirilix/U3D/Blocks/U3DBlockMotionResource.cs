/*
 * Holds a motion resource block, which ParseData reads as a name, a track count, time and rotation
 * inverse quantization floats, and then that many motion tracks that each parse themselves from
 * this block. When there is no reader, the constructor sets empty defaults, and newMotionResource
 * uses this to create an empty resource tied to a file.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.U3D.Blocks
{
	public class U3DBlockMotionResource : U3DBlockCompressed
	{
		#region Properties

		private uint m_uiTrackCount;
		public uint TrackCount
		{
			get { return m_uiTrackCount; }
			private set { m_uiTrackCount = value; }
		}
		
		private float m_fTimeInverseQuant;
		public float TimeInverseQuant
		{
			get { return m_fTimeInverseQuant; }
			private set { m_fTimeInverseQuant = value; }
		}
		
		private float m_fRotationInverseQuant;
		public float RotationInverseQuant
		{
			get { return m_fRotationInverseQuant; }
			private set { m_fRotationInverseQuant = value; }
		}
		
		private List<U3DExtTypes.U3DMotionTrack> m_oMotionTracks;
		public List<U3DExtTypes.U3DMotionTrack> MotionTracks
		{
			get { return m_oMotionTracks; }
			private set { m_oMotionTracks = value; }
		}
		#endregion

        internal static U3DBlockMotionResource newMotionResource(U3DFile pU3DFile)
        {
            return new U3DBlockMotionResource(pU3DFile, (uint)BLOCK_Motion_Resource, null);
        }

		public U3DBlockMotionResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
			base(pU3DFile, pType, pU3DReader)
		{
			// A null reader means there is no data to parse, so every property gets an empty or
			// zero value and MotionTracks is an empty list rather than null.
			if (pU3DReader == null)
			{
				this.Name = string.Empty;
				this.TrackCount = 0;
				this.TimeInverseQuant = 0.0f;
				this.RotationInverseQuant = 0.0f;
				this.MotionTracks = new List<U3DExtTypes.U3DMotionTrack>();
			}
		}

		protected override void ParseData()
        {
			this.Name = ReadString();		
			this.TrackCount = ReadU32();		
			this.TimeInverseQuant = ReadF32();		
			this.RotationInverseQuant= ReadF32();		
			this.MotionTracks = new List<U3DExtTypes.U3DMotionTrack>();
			// The loop runs once per track, so a count of zero leaves an empty list.
			for (int i = 0; i < this.TrackCount; i++)
				this.MotionTracks.Add(new U3DExtTypes.U3DMotionTrack(this));
		}
		
		public override String ToString()
		{
			return "Block MotionResource";
		}
	}
}
