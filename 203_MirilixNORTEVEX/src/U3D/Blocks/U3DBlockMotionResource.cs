/*
 * Holds a motion resource: a name, a track count, two inverse quantization factors and the motion
 * tracks. ParseData reads these in that order and builds one U3DMotionTrack per counted track,
 * with each track reading its own data from this block. GetDefault instead yields an empty
 * resource without reading anything.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    public class U3DBlockMotionResource : U3DBlockCompressed
    {
        private uint mTrackCount;
        private float mTimeInverseQuant;
        private float mRotationInverseQuant;
        private List<U3DMotionTrack> mMotionTracks;

        public uint TrackCount
        {
            get
            {
                return mTrackCount;
            }
            private set
            {
                mTrackCount = value;
            }
        }

        public float TimeInverseQuant
        {
            get
            {
                return mTimeInverseQuant;
            }
            private set
            {
                mTimeInverseQuant = value;
            }
        }

        public float RotationInverseQuant
        {
            get
            {
                return mRotationInverseQuant;
            }
            private set
            {
                mRotationInverseQuant = value;
            }
        }

        public List<U3DMotionTrack> MotionTracks
        {
            get
            {
                return mMotionTracks;
            }
            private set
            {
                mMotionTracks = value;
            }
        }

        /// <summary>
        /// Passing a null reader selects the constructor's branch that sets empty defaults.
        /// </summary>
        internal static U3DBlockMotionResource GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockMotionResource(pU3DFile, U3DBlock.BLOCK_Motion_Resource, null);
        }

        public U3DBlockMotionResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            // With no reader, the fields get empty values so that a default resource is usable: an
            // empty name, zero count and quantizers, and an empty, non-null track list.
            if (pU3DReader == null)
            {
                Name = String.Empty;
                TrackCount = 0;
                TimeInverseQuant = 0;
                RotationInverseQuant = 0;                
                MotionTracks = new List<U3DMotionTrack>();
            }
        }

        protected override void ParseData()
        {
            Name = ReadString();
            TrackCount = ReadU32();
            TimeInverseQuant = ReadF32();
            RotationInverseQuant = ReadF32();

            // The track list is created fresh on every parse and stays empty when TrackCount is 0.
            // Tracks are read strictly in sequence, so each track must consume exactly its own
            // bytes for the next one to start in the right place.
            MotionTracks = new List<U3DMotionTrack>();
            for (int i = 0; i < TrackCount; i++)
            {
                MotionTracks.Add(new U3DMotionTrack(this));
            }
        }

        public override String ToString()
        {
            return "Block MotionResource";
        }
    }
}
