/*
 * Parses a motion resource block: a name, a track count, two inverse-quantization floats and one
 * U3DMotionTrack for each counted track. Built without a reader, as GetDefault does, it starts
 * with an empty name, zero counts and an empty track list instead.
 */
using System.Collections.Generic;
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockMotionResource : U3DBlockCompressed
    {
        public U3DBlockMotionResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
            // A null reader means the block is being created rather than parsed, so it is given
            // defaults that ParseData would otherwise set.
            if (pU3DReader == null)
            {
                Name = string.Empty;
                TrackCount = 0;
                TimeInverseQuant = 0.0f;
                RotationInverseQuant = 0.0f;
                MotionTracks = new List<U3DExtTypes.U3DMotionTrack>();
            }
        }

        /// <summary>
        /// Builds an empty motion resource bound to the file, with no stream behind it.
        /// </summary>
        internal static U3DBlockMotionResource GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockMotionResource(pU3DFile, U3DBlock.BLOCK_Motion_Resource, null);
        }

        /// <summary>
        /// Read from the data; the shown code does not change it when tracks are added to
        /// MotionTracks.
        /// </summary>
        public uint TrackCount { get; private set; }
        public float TimeInverseQuant { get; private set; }
        public float RotationInverseQuant { get; private set; }
        public List<Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DMotionTrack> MotionTracks { get; private set; }

        protected override void ParseData()
        {
            this.Name = this.ReadString();
            this.TrackCount = this.ReadU32();
            this.TimeInverseQuant = this.ReadF32();
            this.RotationInverseQuant = this.ReadF32();

            this.MotionTracks = new List<U3DExtTypes.U3DMotionTrack>();
            // Each U3DMotionTrack reads its own fields from this block, so the tracks are consumed
            // in order, straight after the two floats.
            for (int i = 0; i < this.TrackCount; i++)
            {
                this.MotionTracks.Add(new U3DExtTypes.U3DMotionTrack(this));
            }
        }

        public override string ToString()
        {
            return "Block MotionResource";
        }
    } // U3DBlockMotionResource
} // namespace
